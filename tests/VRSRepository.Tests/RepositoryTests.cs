/*
 * Runs the repository library end to end against the fixture's server. The tests cover settings,
 * proxy setup, publishing, downloading, training data, deletion and direct client calls. All tests
 * share one fixture, so each uses its own scanner name to keep published files apart. The only
 * test that rewrites the settings file restores it in a finally block.
 */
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
    public void SettingsAreReadFromTheStore()
    {
      Assert.Equal(InstallationType.Workstation, VRSRepositoryUtilities.GetInstallationType());
      Assert.Equal("localhost", VRSRepositoryUtilities.SharedElementServer);
      Assert.Equal(m_Fixture.Port.ToString(), VRSRepositoryUtilities.CustomizedProfilePort);
      Assert.Equal(RepositoryFixture.c_ServerProfiles, VRSRepositoryUtilities.CustomizedServerProfileFolder);
      Assert.Equal(@"C:\VRS", VRSRepositoryUtilities.InstallationDirectory);
      Assert.Equal(m_Fixture.Profiles, VRSRepositoryUtilities.ProfilesFolder);
      // Training data lives in an APC subfolder of the profiles folder.
      Assert.Equal(Path.Combine(m_Fixture.Profiles, "APC"), VRSRepositoryUtilities.TrainingDataFolder);

      Assert.True(VRSRepositoryUtilities.SetDefaultProfileSyncTime());
      // The default sync time is 3:00 today.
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
        // Drops these keys and adds an unparsable SyncTimeTicks and a blank port, so each getter
        // must fall back.
        string[] changed = { @"\ProfileSyncTime=", @"\SyncTimeTicks=", @"\PROFILEPUBLISHPORT=", @"\InstallType=", @"\SERVERPROFILEFOLDER=" };
        File.WriteAllLines(m_Fixture.Settings, settings.Where(line => !changed.Any(line.Contains))
          .Concat(new[] { category + "SyncTimeTicks=soon", category + "PROFILEPUBLISHPORT= " }));
        Assert.Equal(DateTime.MinValue, VRSRepositoryUtilities.GetProfileSyncTime());
        Assert.Equal(DateTime.MinValue, VRSRepositoryUtilities.GetLastSyncTime());
        // A blank port gives 3581, and a missing server folder gives Profiles.
        Assert.Equal("3581", VRSRepositoryUtilities.CustomizedProfilePort);
        Assert.Equal("Profiles", VRSRepositoryUtilities.CustomizedServerProfileFolder);
        File.AppendAllText(m_Fixture.Settings, category + "ProfileSyncTime=24\n" + category + "InstallType=server\n");
        // Hour 24 is out of range and also yields MinValue. The lowercase install type is not
        // taken as Server and gives Standalone.
        Assert.Equal(DateTime.MinValue, VRSRepositoryUtilities.GetProfileSyncTime());
        Assert.Equal(InstallationType.Standalone, VRSRepositoryUtilities.GetInstallationType());
      }
      finally
      {
        File.WriteAllLines(m_Fixture.Settings, settings);
      }
    }

    [Fact]
    public void ProxySetUpAndServerInstallWithoutService()
    {
      // Clears the private static instance so GetInstance can be checked before CreateInstance.
      typeof(VRSRepositoryServiceProxy).GetField("m_ProxyManager", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
      Exception notInitialized = Assert.Throws<Exception>(() => VRSRepositoryServiceProxy.GetInstance());
      Assert.Equal("The Virtual Rescan Service Proxy is not initialized.", notInitialized.Message);

      VRSRepositoryServiceProxy proxy = VRSRepositoryServiceProxy.CreateInstance();
      Assert.Same(proxy, VRSRepositoryServiceProxy.GetInstance());
      proxy.Initialize(InstallationType.Server);
      string message;
      // With a server install and no registered service, downloads and publishes fail with
      // ServiceException. A delete returns Initial instead.
      Assert.Equal(RepositoryActionResult.ServiceException, proxy.DownloadProfiles("Server", out message));
      Assert.Equal("Failed to create the Download Service.", message);
      Assert.Equal(RepositoryActionResult.ServiceException, proxy.PublishTrainingData("Server", out message));
      Assert.Equal("Failed to create the Publish Service.", message);
      Assert.Equal(RepositoryActionResult.Initial, proxy.DeletePublishedProfile("Server", "any", out message));
      proxy.Terminate();
    }

    [Fact]
    public void ServerInstallConnectsWhileItsServiceRuns()
    {
      // The registration is a file named after the service in the services folder, and it holds
      // the service's state.
      string registration = Path.Combine(m_Fixture.Services, VRSRepositoryUtilities.c_ServiceName);
      VRSRepositoryServiceProxy proxy = VRSRepositoryServiceProxy.CreateInstance();
      string message;
      try
      {
        File.WriteAllText(registration, "Stopped");
        proxy.Initialize(InstallationType.Server);
        Assert.Equal(RepositoryActionResult.ServiceException, proxy.DownloadProfiles("Running", out message));
        File.WriteAllText(registration, "Running");
        // Initialize reads the state again on each call. Running reaches the server, which has
        // nothing for this scanner.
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
    public void PublishProfiles()
    {
      m_Fixture.Publish("Publish", "PublishedA", "PublishedB");
      // Published profiles land under the store, then the server profile folder, then the scanner.
      Assert.Equal("PublishedB", File.ReadAllText(Path.Combine(m_Fixture.Store, RepositoryFixture.c_ServerProfiles, "Publish", "PublishedB.cps")));

      string message;
      // A name with no file in the source folder makes the publish fail with a message.
      Assert.Equal(RepositoryActionResult.ServiceException,
        m_Fixture.Proxy().PublishProfile(new ArrayList { "missing" }, m_Fixture.Folder, "Publish", out message));
      Assert.NotEmpty(message);
    }

    [Fact]
    public void DownloadProfiles()
    {
      m_Fixture.Publish("Download", "DownloadedA", "DownloadedB");
      VRSRepositoryServiceProxy proxy = m_Fixture.Proxy();
      string message;
      Assert.Equal(RepositoryActionResult.SuccessServer, proxy.DownloadProfiles("Download", out message));
      Assert.Equal("DownloadedA", File.ReadAllText(Local("DownloadedA.cps")));
      // Each downloaded profile gets a .shared marker, and the scanner gets a .download file
      // holding a positive number.
      Assert.True(File.Exists(Local("DownloadedB.shared")));
      Assert.True(long.Parse(File.ReadAllText(Local("Download.download"))) > 0);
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
      // A .local marker keeps the download from overwriting that profile. The result is then
      // FilesNotFound and no .shared marker is written.
      Assert.Equal(RepositoryActionResult.FilesNotFound, proxy.DownloadProfiles("Local", out message));
      Assert.Equal("mine", File.ReadAllText(Local("Kept.cps")));
      Assert.False(File.Exists(Local("Kept.shared")));
      // A scanner with nothing published gives NoServerFiles.
      Assert.Equal(RepositoryActionResult.NoServerFiles, proxy.DownloadProfiles("Nothing", out message));
    }

    [Fact]
    public void DownloadRequiredFollowsPublishing()
    {
      m_Fixture.Publish("Required", "RequiredA");
      VRSRepositoryServiceProxy proxy = m_Fixture.Proxy();
      string message;
      Assert.True(proxy.DownloadRequired("Required", out message));
      proxy.DownloadProfiles("Required", out message);
      // After a download nothing is required and the message is empty. A new publish makes a
      // download required again.
      Assert.False(proxy.DownloadRequired("Required", out message));
      Assert.Empty(message);
      m_Fixture.Publish("Required", "RequiredB");
      Assert.True(proxy.DownloadRequired("Required", out message));
    }

    [Fact]
    public void PublishAndDownloadTrainingData()
    {
      string training = VRSRepositoryUtilities.TrainingDataFolder;
      Directory.CreateDirectory(Path.Combine(training, "sub"));
      File.WriteAllText(Path.Combine(training, "sub", "Training.dat"), "trained");
      VRSRepositoryServiceProxy proxy = m_Fixture.Proxy();
      string message;
      Assert.Equal(RepositoryActionResult.SuccessServer, proxy.PublishTrainingData("Training", out message));
      // Training data is stored in an APC subfolder of the scanner's folder and keeps its own
      // subfolders.
      Assert.True(File.Exists(Path.Combine(m_Fixture.Store, RepositoryFixture.c_ServerProfiles, "Training", "APC", "sub", "Training.dat")));

      Directory.Delete(training, true);
      // The download recreates the deleted training folder, including its subfolders.
      Assert.Equal(RepositoryActionResult.SuccessServer, proxy.DownloadTrainingData("Training", out message));
      Assert.Equal("trained", File.ReadAllText(Path.Combine(training, "sub", "Training.dat")));
      Assert.Equal(RepositoryActionResult.NoServerFiles, proxy.DownloadTrainingData("Untrained", out message));
    }

    [Fact]
    public void DeletedProfileIsRemovedLocallyOnDownload()
    {
      m_Fixture.Publish("Delete", "Deleted", "Remaining");
      VRSRepositoryServiceProxy proxy = m_Fixture.Proxy();
      string message;
      proxy.DownloadProfiles("Delete", out message);
      Assert.True(File.Exists(Local("Deleted.shared")));

      Assert.Equal(RepositoryActionResult.SuccessServer, proxy.DeletePublishedProfile("Delete", "Deleted", out message));
      // Deleting on the server makes a download required again. That download removes the profile
      // and its marker locally, while other profiles stay.
      Assert.True(proxy.DownloadRequired("Delete", out message));
      Assert.Equal(RepositoryActionResult.SuccessServer, proxy.DownloadProfiles("Delete", out message));
      Assert.False(File.Exists(Local("Deleted.cps")));
      Assert.False(File.Exists(Local("Deleted.shared")));
      Assert.True(File.Exists(Local("Remaining.cps")));
    }

    [Fact]
    public void ClientCalls()
    {
      m_Fixture.Publish("Client", "Listed");
      using (VRSRepositoryServiceClient client = new VRSRepositoryServiceClient(new EndpointAddress("http://localhost:" + m_Fixture.Port)))
      {
        // The listing takes the server profile folder and the scanner as a virtual path, and
        // returns names without the .cps extension.
        Assert.Equal(new[] { "Listed" }, client.List(RepositoryFixture.c_ServerProfiles + @"\Client").Select(info => info.VirtualPath));
        Assert.True(client.SetPassword("secret"));
        Assert.True(client.IsPasswordProtected());
        Assert.NotEmpty(client.CheckPassword("wrong"));
        // CheckPassword returns an empty string on a match and non-empty text otherwise.
        Assert.Equal(string.Empty, client.CheckPassword("secret"));
      }
    }
  }
}
