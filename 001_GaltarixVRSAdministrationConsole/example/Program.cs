/*
 * Runs one command-line command against the profile repository and prints the result. Main creates
 * the shared proxy, initializes it from the configured installation type, and passes the arguments
 * to Run. Main terminates the proxy whichever way Run exits. Run dispatches on the first argument.
 * Most commands go through the proxy singleton. The password and listing commands instead open a
 * short-lived service client, which CreateClient builds from the same settings. The exit code is 0
 * when a command ran and 2 when the command or its argument count was not recognized.
 */
using System;
using System.Collections;
using System.Linq;
using System.ServiceModel;
using Galtarix.VRS.Administration.Console.VRSRepository;
using VRSRepositoryServer.Services;

namespace VRSRepositoryExample
{
  /// <summary>
  /// The console's part: sets up the proxy, runs one command through it and prints what the call
  /// returned.
  /// </summary>
  internal static class Program
  {
    /// <summary>
    /// Mirrors the argument counts that the case guards in Run check. Publish takes one or more
    /// profile names after the folder.
    /// </summary>
    private const string c_Usage = "usage: vrs-example.sh settings | sync-time | publish <scanner> <folder> <profile>... | required <scanner>"
      + " | download <scanner> | publish-training <scanner> | download-training <scanner> | delete <scanner> <profile>"
      + " | password | set-password <password> | check-password <password> | list [<folder>]";

    private static int Main( string[] args )
    {
      // CreateInstance must come before GetInstance, and Initialize before any proxy call, because
      // Run only fetches the instance created here.
      VRSRepositoryServiceProxy.CreateInstance();
      VRSRepositoryServiceProxy.GetInstance().Initialize( VRSRepositoryUtilities.GetInstallationType() );
      try
      {
        if ( !Run( args ) )
        {
          // Exit code 2 means a usage error. Any command that ran gives 0, whatever result the
          // repository reported.
          Console.WriteLine( c_Usage );
          return 2;
        }
        return 0;
      }
      finally
      {
        // Runs on every exit from the try block, including the usage path and an exception thrown
        // by a command.
        VRSRepositoryServiceProxy.GetInstance().Terminate();
      }
    }

    /// <summary>
    /// Returns false when the command or its arguments are missing.
    /// </summary>
    private static bool Run( string[] args )
    {
      VRSRepositoryServiceProxy proxy = VRSRepositoryServiceProxy.GetInstance();
      // With no arguments the command is empty, so no case matches and the default branch leads to
      // the usage text.
      string command = args.Length > 0 ? args[0] : string.Empty;
      string message;
      switch ( command )
      {
        case "settings":
          PrintSettings();
          return true;
        case "sync-time":
          Console.WriteLine( "SetDefaultProfileSyncTime: {0}", VRSRepositoryUtilities.SetDefaultProfileSyncTime() );
          Console.WriteLine( "SetLastSyncTime: {0}", VRSRepositoryUtilities.SetLastSyncTime() );
          PrintSettings();
          return true;
        // Arguments come as scanner, folder, then profile names, and the proxy takes them as list,
        // folder, scanner. For example, "publish S F A B" publishes A and B from F for scanner S.
        case "publish" when args.Length >= 4:
          Print( proxy.PublishProfile( new ArrayList( args.Skip( 3 ).ToArray() ), args[2], args[1], out message ), message );
          return true;
        case "required" when args.Length == 2:
          // DownloadRequired returns a bool rather than a RepositoryActionResult, so it is printed
          // directly instead of through Print.
          Console.WriteLine( "{0} {1}", proxy.DownloadRequired( args[1], out message ), message );
          return true;
        case "download" when args.Length == 2:
          Print( proxy.DownloadProfiles( args[1], out message ), message );
          return true;
        case "publish-training" when args.Length == 2:
          Print( proxy.PublishTrainingData( args[1], out message ), message );
          return true;
        case "download-training" when args.Length == 2:
          Print( proxy.DownloadTrainingData( args[1], out message ), message );
          return true;
        case "delete" when args.Length == 3:
          Print( proxy.DeletePublishedProfile( args[1], args[2], out message ), message );
          return true;
        // These four commands share one client. password accepts any extra arguments, set-password
        // and check-password need exactly one, and list takes zero or one, which is the folder.
        case "password":
        case "set-password" when args.Length == 2:
        case "check-password" when args.Length == 2:
        case "list" when args.Length <= 2:
          using ( VRSRepositoryServiceClient client = CreateClient() )
          {
            // The argument is args[1] only when exactly two arguments were given. So list without
            // a folder passes null, and RunClient then calls the parameterless List.
            RunClient( client, command, args.Length == 2 ? args[1] : null );
          }
          return true;
        default:
          return false;
      }
    }

    private static void RunClient( VRSRepositoryServiceClient client, string command, string argument )
    {
      switch ( command )
      {
        case "password":
          Console.WriteLine( "IsPasswordProtected: {0}", client.IsPasswordProtected() );
          break;
        case "set-password":
          Console.WriteLine( "SetPassword: {0}", client.SetPassword( argument ) );
          break;
        case "check-password":
          string result = client.CheckPassword( argument );
          // A null or empty reply means the password matched. Any other text is printed as the
          // server returned it.
          Console.WriteLine( "CheckPassword: {0}", string.IsNullOrEmpty( result ) ? "(matches)" : result );
          break;
        default:
          StorageFileInfo[] infos = argument == null ? client.List() : client.List( argument );
          Console.WriteLine( "List: {0} file(s)", infos.Length );
          foreach ( StorageFileInfo info in infos )
          {
            Console.WriteLine( "  {0}{1}", info.VirtualPath, info.Profile ? " (profile)" : string.Empty );
          }
          break;
      }
    }

    /// <summary>
    /// A client built the way VRSRepositoryServiceProxy builds its own.
    /// </summary>
    private static VRSRepositoryServiceClient CreateClient()
    {
      // Falls back to the local machine when no shared server is configured.
      string machineName = string.IsNullOrEmpty( VRSRepositoryUtilities.SharedElementServer )
        ? VRSRepositoryUtilities.c_localhost
        : VRSRepositoryUtilities.SharedElementServer;
      // The configured port is appended to the address pattern, and the machine name is then
      // formatted into the joined string.
      string epAddress = string.Format( VRSRepositoryUtilities.c_epAddress + VRSRepositoryUtilities.CustomizedProfilePort, machineName );
      return new VRSRepositoryServiceClient( new EndpointAddress( epAddress ) );
    }

    private static void Print( RepositoryActionResult result, string message )
    {
      Console.WriteLine( "{0} {1}", result, message );
    }

    private static void PrintSettings()
    {
      Console.WriteLine( "InstallType: {0}", VRSRepositoryUtilities.GetInstallationType() );
      Console.WriteLine( "SharedElementServer: {0}", VRSRepositoryUtilities.SharedElementServer );
      Console.WriteLine( "ProfilePublishPort: {0}", VRSRepositoryUtilities.CustomizedProfilePort );
      Console.WriteLine( "ServerProfileFolder: {0}", VRSRepositoryUtilities.CustomizedServerProfileFolder );
      Console.WriteLine( "InstallationDirectory: {0}", VRSRepositoryUtilities.InstallationDirectory );
      Console.WriteLine( "ProfilesFolder: {0}", VRSRepositoryUtilities.ProfilesFolder );
      Console.WriteLine( "TrainingDataFolder: {0}", VRSRepositoryUtilities.TrainingDataFolder );
      Console.WriteLine( "ProfileSyncTime: {0}", VRSRepositoryUtilities.GetProfileSyncTime() );
      Console.WriteLine( "LastSyncTime: {0}", VRSRepositoryUtilities.GetLastSyncTime() );
    }
  }
}
