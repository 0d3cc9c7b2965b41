/*
 * Implements the repository service contract as a WCF client, where each contract method hands its
 * arguments unchanged to the channel that ClientBase creates and returns the service's reply. The
 * endpoint configuration name is fixed, the address comes from the caller, and disposal closes or
 * aborts depending on the channel state.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.IO;
using VRSRepositoryServer.Services;

namespace Galtarix.VRS.Administration.Console.VRSRepository
{
  public class VRSRepositoryServiceClient : ClientBase<IVRSRepositoryService>, IVRSRepositoryService, IDisposable
  {
    /// <summary>
    /// The binding comes from the endpoint configuration named by c_epName, while the caller's
    /// address replaces any configured address.
    /// </summary>
    public VRSRepositoryServiceClient( EndpointAddress remoteAddress )
      : base(VRSRepositoryUtilities.c_epName, remoteAddress )
    {
    }

    public Stream GetFile( StorageFileInfo getFileInfo )
    {
      return Channel.GetFile( getFileInfo );
    }

    public void PutFile( FileUploadMessage msg )
    {
      Channel.PutFile( msg );
    }

    public void DeleteFile( StorageFileInfo deleteFileInfo )
    {
      Channel.DeleteFile( deleteFileInfo );
    }

    /// <summary>
    /// Lists with a null virtual path, forwarded as-is to the service.
    /// </summary>
    public StorageFileInfo[] List()
    {
      return List( null );
    }

    public StorageFileInfo[] List( string virtualPath )
    {
      return Channel.List( virtualPath );
    }

    public bool IsPasswordProtected()
    {
      return Channel.IsPasswordProtected();
    }

    public bool SetPassword( string password )
    {
      return Channel.SetPassword( password );
    }

    public string CheckPassword( string password )
    {
      return Channel.CheckPassword( password );
    }

    public DateTime LastPublish(string scannerName)
    {
      return Channel.LastPublish(scannerName);
    }

    /// <summary>
    /// Closes only an opened channel and aborts any other, so disposing a client that was never
    /// opened or has faulted does not throw from Close and still releases the channel.
    /// </summary>
    void IDisposable.Dispose()
    {
      if ( State == CommunicationState.Opened )
      {
        Close();
      }
      else
      {
        Abort();
      }
    }
  }
}
