using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using Galtarix.VRS.Administration.Console.VRSRepository;
using Xunit;

namespace VRSRepository.Tests
{
  [Collection("repository")]
  public class RepositoryTests
  {
    private readonly RepositoryFixture m_Fixture;

    public RepositoryTests(RepositoryFixture fixture)
    {
      m_Fixture = fixture;
    }

    private string Local(string name)
    {
      return Path.Combine(m_Fixture.Profiles, name);
    }

    [Fact]
    public void J1_SettingsAreReadFromTheStore()
    {
      Assert.Equal(InstallationType.Workstation, VRSRepositoryUtilities.GetInstallationType());
      Assert.Equal("localhost", VRSRepositoryUtilities.SharedElementServer);
      Assert.Equal(m_Fixture.Port.ToString(), VRSRepositoryUtilities.CustomizedProfilePort);
      Assert.Equal(RepositoryFixture.c_ServerProfiles, VRSRepositoryUtilities.CustomizedServerProfileFolder);
      Assert.Equal(@"C:\VRS", VRSRepositoryUtilities.InstallationDirectory);
      Assert.Equal(m_Fixture.Profiles, VRSRepositoryUtilities.ProfilesFolder);
      Assert.Equal(Path.Combine(m_Fixture.Profiles, "APC"), VRSRepositoryUtilities.TrainingDataFolder);

      Assert.True(VRSRepositoryUtilities.SetDefaultProfileSyncTime());
      Assert.Equal(DateTime.Today.AddHours(3), VRSRepositoryUtilities.GetProfileSyncTime());
      DateTime before = DateTime.Now;
      Assert.True(VRSRepositoryUtilities.SetLastSyncTime());
      Assert.InRange(VRSRepositoryUtilities.GetLastSyncTime(), before, DateTime.Now);
    }

    [Fact]
    public void UnsetOrOutOfRangeSettingsFallBack()
    {
      string[] settings = File.ReadAllLines(m_Fixture.Settings);
      try
      {
        string category = VRSRepositoryUtilities.c_VirtualRescanCategory + @"\";
        string[] changed = { @"\ProfileSyncTime=", @"\SyncTimeTicks=", @"\PROFILEPUBLISHPORT=", @"\InstallType=", @"\SERVERPROFILEFOLDER=" };
        File.WriteAllLines(m_Fixture.Settings, settings.Where(line => !changed.Any(line.Contains))
          .Concat(new[] { category + "SyncTimeTicks=soon", category + "PROFILEPUBLISHPORT= " }));
        Assert.Equal(DateTime.MinValue, VRSRepositoryUtilities.GetProfileSyncTime());
        Assert.Equal(DateTime.MinValue, VRSRepositoryUtilities.GetLastSyncTime());
        Assert.Equal("3581", VRSRepositoryUtilities.CustomizedProfilePort);
        Assert.Equal("Profiles", VRSRepositoryUtilities.CustomizedServerProfileFolder);
        File.AppendAllText(m_Fixture.Settings, category + "ProfileSyncTime=24\n" + category + "InstallType=server\n");
        Assert.Equal(DateTime.MinValue, VRSRepositoryUtilities.GetProfileSyncTime());
        Assert.Equal(InstallationType.Standalone, VRSRepositoryUtilities.GetInstallationType());
      }
      finally
      {
        File.WriteAllLines(m_Fixture.Settings, settings);
      }
    }

    [Fact]
    public void J2_ProxySetUpAndServerInstallWithoutService()
    {
      typeof(VRSRepositoryServiceProxy).GetField("m_ProxyManager", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
      Exception notInitialized = Assert.Throws<Exception>(() => VRSRepositoryServiceProxy.GetInstance());
      Assert.Equal("The Virtual Rescan Service Proxy is not initialized.", notInitialized.Message);

      VRSRepositoryServiceProxy proxy = VRSRepositoryServiceProxy.CreateInstance();
      Assert.Same(proxy, VRSRepositoryServiceProxy.GetInstance());
      proxy.Initialize(InstallationType.Server);
      string message;
      Assert.Equal(RepositoryActionResult.ServiceException, proxy.DownloadProfiles("J2", out message));
      Assert.Equal("Failed to create the Download Service.", message);
      Assert.Equal(RepositoryActionResult.ServiceException, proxy.PublishTrainingData("J2", out message));
      Assert.Equal("Failed to create the Publish Service.", message);
      Assert.Equal(RepositoryActionResult.Initial, proxy.DeletePublishedProfile("J2", "any", out message));
      proxy.Terminate();
    }

    [Fact]
    public void ServerInstallConnectsWhileItsServiceRuns()
    {
      string registration = Path.Combine(m_Fixture.Services, VRSRepositoryUtilities.c_ServiceName);
      VRSRepositoryServiceProxy proxy = VRSRepositoryServiceProxy.CreateInstance();
      string message;
      try
      {
        File.WriteAllText(registration, "Stopped");
        proxy.Initialize(InstallationType.Server);
        Assert.Equal(RepositoryActionResult.ServiceException, proxy.DownloadProfiles("Running", out message));
        File.WriteAllText(registration, "Running");
        proxy.Initialize(InstallationType.Server);
        Assert.Equal(RepositoryActionResult.NoServerFiles, proxy.DownloadProfiles("Running", out message));
      }
      finally
      {
        File.Delete(registration);
        proxy.Terminate();
      }
    }

    [Fact]
    public void J3_PublishProfiles()
    {
      m_Fixture.Publish("J3", "J3a", "J3b");
      Assert.Equal("J3b", File.ReadAllText(Path.Combine(m_Fixture.Store, RepositoryFixture.c_ServerProfiles, "J3", "J3b.cps")));

      string message;
      Assert.Equal(RepositoryActionResult.ServiceException,
        m_Fixture.Proxy().PublishProfile(new ArrayList { "missing" }, m_Fixture.Folder, "J3", out message));
      Assert.NotEmpty(message);
    }

    [Fact]
    public void J4_DownloadProfiles()
    {
      m_Fixture.Publish("J4", "J4a", "J4b");
      VRSRepositoryServiceProxy proxy = m_Fixture.Proxy();
      string message;
      Assert.Equal(RepositoryActionResult.SuccessServer, proxy.DownloadProfiles("J4", out message));
      Assert.Equal("J4a", File.ReadAllText(Local("J4a.cps")));
      Assert.True(File.Exists(Local("J4b.shared")));
      Assert.True(long.Parse(File.ReadAllText(Local("J4.download"))) > 0);
      proxy.Terminate();
    }

    [Fact]
    public void DownloadKeepsLocalProfilesAndReportsEmptyServer()
    {
      m_Fixture.Publish("Local", "Kept");
      Directory.CreateDirectory(m_Fixture.Profiles);
      File.WriteAllText(Local("Kept.cps"), "mine");
      File.WriteAllText(Local("Kept.local"), string.Empty);
      VRSRepositoryServiceProxy proxy = m_Fixture.Proxy();
      string message;
      Assert.Equal(RepositoryActionResult.FilesNotFound, proxy.DownloadProfiles("Local", out message));
      Assert.Equal("mine", File.ReadAllText(Local("Kept.cps")));
      Assert.False(File.Exists(Local("Kept.shared")));
      Assert.Equal(RepositoryActionResult.NoServerFiles, proxy.DownloadProfiles("Nothing", out message));
    }

    [Fact]
    public void J5_DownloadRequiredFollowsPublishing()
    {
      m_Fixture.Publish("J5", "J5a");
      VRSRepositoryServiceProxy proxy = m_Fixture.Proxy();
      string message;
      Assert.True(proxy.DownloadRequired("J5", out message));
      proxy.DownloadProfiles("J5", out message);
      Assert.False(proxy.DownloadRequired("J5", out message));
      Assert.Empty(message);
      m_Fixture.Publish("J5", "J5b");
      Assert.True(proxy.DownloadRequired("J5", out message));
    }

    [Fact]
    public void J6_J7_PublishAndDownloadTrainingData()
    {
      string training = VRSRepositoryUtilities.TrainingDataFolder;
      Directory.CreateDirectory(Path.Combine(training, "sub"));
      File.WriteAllText(Path.Combine(training, "sub", "J6.dat"), "trained");
      VRSRepositoryServiceProxy proxy = m_Fixture.Proxy();
      string message;
      Assert.Equal(RepositoryActionResult.SuccessServer, proxy.PublishTrainingData("J6", out message));
      Assert.True(File.Exists(Path.Combine(m_Fixture.Store, RepositoryFixture.c_ServerProfiles, "J6", "APC", "sub", "J6.dat")));

      Directory.Delete(training, true);
      Assert.Equal(RepositoryActionResult.SuccessServer, proxy.DownloadTrainingData("J6", out message));
      Assert.Equal("trained", File.ReadAllText(Path.Combine(training, "sub", "J6.dat")));
      Assert.Equal(RepositoryActionResult.NoServerFiles, proxy.DownloadTrainingData("J7", out message));
    }

    [Fact]
    public void J8_DeletedProfileIsRemovedLocallyOnDownload()
    {
      m_Fixture.Publish("J8", "J8gone", "J8kept");
      VRSRepositoryServiceProxy proxy = m_Fixture.Proxy();
      string message;
      proxy.DownloadProfiles("J8", out message);
      Assert.True(File.Exists(Local("J8gone.shared")));

      Assert.Equal(RepositoryActionResult.SuccessServer, proxy.DeletePublishedProfile("J8", "J8gone", out message));
      Assert.True(proxy.DownloadRequired("J8", out message));
      Assert.Equal(RepositoryActionResult.SuccessServer, proxy.DownloadProfiles("J8", out message));
      Assert.False(File.Exists(Local("J8gone.cps")));
      Assert.False(File.Exists(Local("J8gone.shared")));
      Assert.True(File.Exists(Local("J8kept.cps")));
    }

    [Fact]
    public void J9_ClientCalls()
    {
      m_Fixture.Publish("J9", "J9a");
      using (VRSRepositoryServiceClient client = new VRSRepositoryServiceClient(new EndpointAddress("http://localhost:" + m_Fixture.Port)))
      {
        Assert.Equal(new[] { "J9a" }, client.List(RepositoryFixture.c_ServerProfiles + @"\J9").Select(info => info.VirtualPath));
        Assert.True(client.SetPassword("secret"));
        Assert.True(client.IsPasswordProtected());
        Assert.NotEmpty(client.CheckPassword("wrong"));
        Assert.Equal(string.Empty, client.CheckPassword("secret"));
      }
    }
  }
}
