// Stand-in of the repository service: keeps published profiles, training data, deletion records
// and the password in a store folder.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;

namespace VRSRepositoryServer.Services
{
  [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
  public class VRSRepositoryService : IVRSRepositoryService
  {
    private const string c_ProfileExt = ".cps";
    private const string c_DeletedFolder = ".deleted";
    private const string c_TrainingFolder = "APC";
    private const string c_PasswordFile = ".password";

    private readonly string m_StoreFolder;
    private readonly string m_ProfileFolder;

    /// <summary>
    /// profileFolder is the server profile folder within the store, as the server's own setting
    /// names it; deletions happen there.
    /// </summary>
    public VRSRepositoryService( string storeFolder, string profileFolder )
    {
      m_StoreFolder = Path.GetFullPath( storeFolder );
      m_ProfileFolder = profileFolder;
      Directory.CreateDirectory( m_StoreFolder );
    }

    /// <summary>
    /// Resolves a virtual path, with either separator, within the store.
    /// </summary>
    private string StorePath( string virtualPath )
    {
      string relativePath = ( virtualPath ?? string.Empty ).Replace( '\\', '/' ).Replace( '/', Path.DirectorySeparatorChar );
      return Path.Combine( m_StoreFolder, relativePath );
    }

    /// <summary>
    /// Takes the info that List returned, whose ScannerName holds the listed folder.
    /// </summary>
    public Stream GetFile( StorageFileInfo getFileInfo )
    {
      string name = getFileInfo.Profile ? getFileInfo.VirtualPath + c_ProfileExt : getFileInfo.VirtualPath;
      return File.OpenRead( StorePath( Path.Combine( getFileInfo.ScannerName ?? string.Empty, name ) ) );
    }

    /// <summary>
    /// Publishing a profile withdraws an earlier deletion record of it.
    /// </summary>
    public void PutFile( FileUploadMessage msg )
    {
      string path = StorePath( msg.VirtualPath );
      Directory.CreateDirectory( Path.GetDirectoryName( path ) );
      using ( FileStream fs = File.Create( path ) )
      {
        msg.DataStream.CopyTo( fs );
      }
      string deletedRecord = Path.Combine( Path.GetDirectoryName( path ), c_DeletedFolder, Path.GetFileName( path ) );
      if ( path.EndsWith( c_ProfileExt ) && File.Exists( deletedRecord ) )
      {
        File.Delete( deletedRecord );
      }
    }

    /// <summary>
    /// VirtualPath is "&lt;name&gt;.cps:&lt;machine&gt;:&lt;domain&gt;:&lt;user&gt;"; the deletion
    /// is recorded in &lt;profile folder&gt;\&lt;scanner&gt;\.deleted, where the proxy looks for it.
    /// </summary>
    public void DeleteFile( StorageFileInfo deleteFileInfo )
    {
      int colon = deleteFileInfo.VirtualPath.IndexOf( ':' );
      string name = deleteFileInfo.VirtualPath.Substring( 0, colon );
      string folder = StorePath( Path.Combine( m_ProfileFolder, deleteFileInfo.ScannerName ) );
      string deletedFolder = Path.Combine( folder, c_DeletedFolder );
      Directory.CreateDirectory( deletedFolder );
      File.Delete( Path.Combine( folder, name ) );
      File.WriteAllText( Path.Combine( deletedFolder, name ),
        string.Format( "{0} {1:o}", deleteFileInfo.VirtualPath.Substring( colon + 1 ), DateTime.Now ) );
    }

    /// <summary>
    /// The profiles directly in the folder, by name without extension; in a training data folder,
    /// every file below it by its path relative to that folder.
    /// </summary>
    public StorageFileInfo[] List( string virtualPath )
    {
      string folder = StorePath( virtualPath );
      if ( !Directory.Exists( folder ) )
      {
        return new StorageFileInfo[0];
      }
      if ( Path.GetFileName( folder ) == c_TrainingFolder )
      {
        return Directory.GetFiles( folder, "*", SearchOption.AllDirectories ).Select( file => new StorageFileInfo()
        {
          VirtualPath = file.Substring( folder.Length + 1 ),
          ScannerName = virtualPath
        } ).ToArray();
      }
      return Directory.GetFiles( folder, "*" + c_ProfileExt ).Select( file => new StorageFileInfo()
      {
        Profile = true,
        VirtualPath = Path.GetFileNameWithoutExtension( file ),
        ScannerName = virtualPath
      } ).ToArray();
    }

    private string PasswordFile
    {
      get
      {
        return Path.Combine( m_StoreFolder, c_PasswordFile );
      }
    }

    private static string Hash( string password )
    {
      using ( SHA256 sha = SHA256.Create() )
      {
        return Convert.ToBase64String( sha.ComputeHash( Encoding.UTF8.GetBytes( password ) ) );
      }
    }

    public bool IsPasswordProtected()
    {
      return File.Exists( PasswordFile );
    }

    public bool SetPassword( string password )
    {
      File.WriteAllText( PasswordFile, Hash( password ) );
      return true;
    }

    public string CheckPassword( string password )
    {
      if ( !IsPasswordProtected() || File.ReadAllText( PasswordFile ) == Hash( password ) )
      {
        return string.Empty;
      }
      return "The password does not match.";
    }

    /// <summary>
    /// The newest write time of any file below the folder, DateTime.MinValue when there is none.
    /// </summary>
    public DateTime LastPublish( string scannerName )
    {
      string folder = StorePath( scannerName );
      if ( !Directory.Exists( folder ) )
      {
        return DateTime.MinValue;
      }
      return Directory.GetFiles( folder, "*", SearchOption.AllDirectories )
        .Select( File.GetLastWriteTime ).DefaultIfEmpty( DateTime.MinValue ).Max();
    }
  }
}
