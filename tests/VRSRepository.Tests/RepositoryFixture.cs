/*
 * Sets up one shared environment for the repository tests. It consists of a temporary folder with
 * a settings file, a local profiles folder and a services folder, plus an in-process server on a
 * free loopback port. The constructor writes the settings and sets the environment variables
 * before opening the server. Dispose closes the server and deletes the folder. Proxy builds a
 * proxy as the console does, and Publish runs a real publish through it.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Galtarix.VRS.Administration.Console.VRSRepository;
using Xunit;

namespace VRSRepository.Tests
{
  /// <summary>
  /// One settings file, profiles folder and stub server for the whole run: the library caches its
  /// profiles folder after the first read.
  /// </summary>
  public class RepositoryFixture : IDisposable
  {
    public const string c_ServerProfiles = "SharedProfiles";
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "vrs-tests-" + Guid.NewGuid().ToString("N"));
    public readonly string Settings;
    public readonly string Store;
    public readonly string Services;
    public readonly string Profiles;
    public readonly int Port;
    private readonly ServiceHost m_Host;

    public RepositoryFixture()
    {
      Settings = Path.Combine(Folder, "settings.txt");
      Store = Path.Combine(Folder, "store");
      Services = Path.Combine(Folder, "services");
      Profiles = Path.Combine(Folder, "Profiles");
      Directory.CreateDirectory(Services);
      TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      // Port 0 lets the system pick a free port. The listener is stopped so the server can bind
      // that port.
      Port = ((IPEndPoint)listener.LocalEndpoint).Port;
      listener.Stop();
      string category = VRSRepositoryUtilities.c_VirtualRescanCategory + @"\";
      // Each line is a key under its category path. SettingsAreReadFromTheStore reads these values
      // back, so changing one here changes what that test expects.
      File.WriteAllLines(Settings, new[]
      {
        category + "InstallType=Workstation",
        category + "SharedElementServer=localhost",
        category + "PROFILEPUBLISHPORT=" + Port,
        category + VRSRepositoryUtilities.c_ServerProfileFolder + "=" + c_ServerProfiles,
        category + @"InstallDirectory=C:\VRS",
        VRSRepositoryUtilities.kcio_GALTARIX200_PATH_DEFAULTS + @"\ProfileDirectory=" + Profiles
      });
      // Set before the server opens and before any test calls the library, which the tests expect
      // to read this settings file and services folder.
      Environment.SetEnvironmentVariable("KFXCONFIGIO_FILE", Settings);
      Environment.SetEnvironmentVariable("SERVICES_FOLDER", Services);
      m_Host = VRSRepositoryServer.Program.Open(Port, Store, c_ServerProfiles);
    }

    /// <summary>
    /// The proxy as the console sets it up.
    /// </summary>
    public VRSRepositoryServiceProxy Proxy()
    {
      VRSRepositoryServiceProxy proxy = VRSRepositoryServiceProxy.CreateInstance();
      proxy.Initialize(VRSRepositoryUtilities.GetInstallationType());
      return proxy;
    }

    /// <summary>
    /// Publishes profiles of the given names, each holding its name, for the scanner.
    /// </summary>
    public void Publish(string scanner, params string[] names)
    {
      string source = Path.Combine(Folder, "source");
      Directory.CreateDirectory(source);
      foreach (string name in names)
      {
        // Each file holds its own name, which the tests read back to tell profiles apart.
        File.WriteAllText(Path.Combine(source, name + ".cps"), name);
      }
      string message;
      Assert.Equal(RepositoryActionResult.SuccessServer,
        Proxy().PublishProfile(new System.Collections.ArrayList(names), source, scanner, out message));
    }

    public void Dispose()
    {
      m_Host.Close();
      Directory.Delete(Folder, true);
    }
  }

  /// <summary>
  /// xUnit never runs tests of one collection in parallel. Some of these tests rewrite the settings
  /// file, so they depend on that.
  /// </summary>
  [CollectionDefinition("repository")]
  public class RepositoryCollection : ICollectionFixture<RepositoryFixture>
  {
  }
}
