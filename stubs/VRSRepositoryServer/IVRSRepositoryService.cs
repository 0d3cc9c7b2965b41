// Stand-in of the repository service's contract: just what VRSRepositoryServiceClient uses.
using System;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace VRSRepositoryServer.Services
{
  [ServiceContract]
  public interface IVRSRepositoryService
  {
    [OperationContract]
    Stream GetFile( StorageFileInfo getFileInfo );

    [OperationContract]
    void PutFile( FileUploadMessage msg );

    [OperationContract]
    void DeleteFile( StorageFileInfo deleteFileInfo );

    [OperationContract]
    StorageFileInfo[] List( string virtualPath );

    [OperationContract]
    bool IsPasswordProtected();

    [OperationContract]
    bool SetPassword( string password );

    [OperationContract]
    string CheckPassword( string password );

    [OperationContract]
    DateTime LastPublish( string scannerName );
  }

  [DataContract]
  public class StorageFileInfo
  {
    [DataMember]
    public string VirtualPath { get; set; }

    [DataMember]
    public bool Profile { get; set; }

    [DataMember]
    public string ScannerName { get; set; }
  }

  [MessageContract]
  public class FileUploadMessage
  {
    [MessageHeader(MustUnderstand = true)]
    public string VirtualPath { get; set; }

    [MessageBodyMember]
    public Stream DataStream { get; set; }
  }
}
