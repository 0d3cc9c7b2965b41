// Stand-in of the repository service's host: serves the store folder at http://localhost:<port>/,
// deleting profiles in the server profile folder within it,
// and, while it runs, registers the service as Running with the service control manager stand-in.
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceProcess;
using VRSRepositoryServer.Services;

namespace VRSRepositoryServer
{
  public static class Program
  {
    public const string c_ServiceName = "Galtarix VRS Repository Service";

    public static ServiceHost Open( int port, string storeFolder, string profileFolder )
    {
      ServiceHost host = new ServiceHost( new VRSRepositoryService( storeFolder, profileFolder ), new Uri( string.Format( "http://localhost:{0}/", port ) ) );
      BasicHttpBinding binding = new BasicHttpBinding()
      {
        TransferMode = TransferMode.Streamed,
        MaxReceivedMessageSize = int.MaxValue
      };
      host.AddServiceEndpoint( typeof( IVRSRepositoryService ), binding, string.Empty );
      host.Open();
      return host;
    }

    /// <summary>
    /// Runs until its standard input closes.
    /// </summary>
    public static int Main( string[] args )
    {
      int port;
      if ( args.Length != 3 || !int.TryParse( args[0], out port ) )
      {
        Console.Error.WriteLine( "usage: VRSRepositoryServer <port> <store folder> <profile folder>" );
        return 1;
      }
      ServiceHost host = Open( port, args[1], args[2] );
      string services = Environment.GetEnvironmentVariable( ServiceController.c_FolderVariable );
      string registration = string.IsNullOrEmpty( services ) ? null : Path.Combine( services, c_ServiceName );
      if ( registration != null )
      {
        Directory.CreateDirectory( services );
        File.WriteAllText( registration, ServiceControllerStatus.Running.ToString() );
      }
      Console.WriteLine( "listening on port {0}", port );
      Console.In.ReadToEnd();
      host.Close();
      if ( registration != null )
      {
        File.Delete( registration );
      }
      return 0;
    }
  }
}
