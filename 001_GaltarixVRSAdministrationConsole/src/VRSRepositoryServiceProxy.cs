/*
 * Keeps one shared proxy that publishes scanner profiles and training data to the repository
 * service and downloads them back into the local profiles folder. Callers create the instance,
 * call Initialize with the installation type, then use the public operations. Each operation first
 * runs CheckServiceClient, which rebuilds the WCF client when it is missing or faulted, and
 * reports failures as a RepositoryActionResult plus a message instead of throwing. Downloads
 * record the server's last publish time in a per-scanner marker file, which DownloadRequired later
 * compares with the server's current time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.ServiceProcess;
using Galtarix.VRS.Administration.Console.VRSRepository.Properties;
using VRSRepositoryServer.Services;
using System.Windows.Forms;


namespace Galtarix.VRS.Administration.Console.VRSRepository
{
  public class VRSRepositoryServiceProxy
  {
    /// <summary>
    /// Shared instance: CreateInstance replaces it on every call, and GetInstance returns whatever
    /// was stored last.
    /// </summary>
    private static VRSRepositoryServiceProxy m_ProxyManager;
    /// <summary>
    /// Null when the service could not be reached at creation; CheckServiceClient retries creation
    /// on each public call.
    /// </summary>
    private VRSRepositoryServiceClient m_ServiceClient;

    /// <summary>
    /// Message of the last exception thrown inside CreateServiceClient. It is empty when creation
    /// failed only because the service was not running, and the public methods then fall back to a
    /// resource message.
    /// </summary>
    private string m_ServiceExceptionMessage = string.Empty;
    /// <summary>
    /// Set by Initialize; when true, CreateServiceClient builds a client even if the local Windows
    /// service is not running.
    /// </summary>
    private bool m_Workstation;
    private bool m_Server;
    private bool m_Standalone;

    public static VRSRepositoryServiceProxy CreateInstance()
    {
      m_ProxyManager = new VRSRepositoryServiceProxy();
      return m_ProxyManager;
    }

    /// <summary>
    /// Throws until CreateInstance has been called at least once.
    /// </summary>
    public static VRSRepositoryServiceProxy GetInstance()
    {
      if ( m_ProxyManager == null )
        throw new Exception( Resources.ServiceProxy_Error_NotInitialized );
      return m_ProxyManager;
    }

    /// <summary>
    /// The flags must be set before CreateServiceClient, because it reads m_Workstation to decide
    /// whether a stopped local service still allows a client.
    /// </summary>
    public void Initialize( InstallationType installType )
    {
      m_Workstation = installType == InstallationType.Workstation;
      m_Server = installType == InstallationType.Server;
      m_Standalone = installType == InstallationType.Standalone;

      CreateServiceClient();
    }

    /// <summary>
    /// Only a faulted-channel exception is caught: it is logged and the channel is aborted. The
    /// field is cleared in every case so the next call creates a new client.
    /// </summary>
    public void Terminate()
    {
      try
      {
        if ( m_ServiceClient != null )
          m_ServiceClient.Close();
      }
      catch ( CommunicationObjectFaultedException e )
      {
        VRSRepositoryUtilities.WriteToEventLog(VRSRepositoryUtilities.c_VRS_REP, string.Format("Terminate(): {0}", e.Message), System.Diagnostics.EventLogEntryType.Error);
        m_ServiceClient.Abort();
      }
      finally
      {
        m_ServiceClient = null;
      }
    }


    /// <summary>
    /// Returns true when the local marker is missing or does not hold a number, and true when the
    /// server's last publish time is later than the stored ticks. A service failure returns false
    /// with the message in excMessage. Example: marker ticks for 10:00 and server publish at 11:00
    /// give true, while equal times give false.
    /// </summary>
    public bool DownloadRequired(string scannerName, out string excMessage)
    {
      bool result = false;
      excMessage = string.Empty;
      // Marker path is ProfilesFolder combined with the scanner name plus c_DownloadExt, which is
      // the same file StoreLastPublished writes.
      string downloadName = string.Format("{0}{1}", scannerName, VRSRepositoryUtilities.c_DownloadExt);
      string downloadFile = Path.Combine(VRSRepositoryUtilities.ProfilesFolder, downloadName);
      if (File.Exists(downloadFile))
      {
        string downloadTicks = File.ReadAllText(downloadFile);
        long ticks;
        if (Int64.TryParse(downloadTicks, out ticks))
        {
          DateTime downloadDate = new DateTime(ticks);
          try
          {
            CheckServiceClient();
            DateTime publishDate = m_ServiceClient.LastPublish(Path.Combine(VRSRepositoryUtilities.CustomizedServerProfileFolder, scannerName));
            result = publishDate > downloadDate;
          }
          catch (Exception exc)
          {
            excMessage = exc.Message;
            VRSRepositoryUtilities.WriteToEventLog(VRSRepositoryUtilities.c_VRS_REP, excMessage, System.Diagnostics.EventLogEntryType.Error);
          }
        }
        else
        {
          result = true;
        }
      }
      else
      {
        result = true;
      }
      return result;
    }

    /// <summary>
    /// The publish time is stored only on SuccessServer, and its error, if any, replaces
    /// excMessage, so a successful download can still return a message. Without a client, the
    /// stored creation error is reported, or a resource text if there is none.
    /// </summary>
    public RepositoryActionResult DownloadProfiles(string defaultScannerName, out string excMessage)
    {
      excMessage = string.Empty;
      if (CheckServiceClient())
      {
        RepositoryActionResult result = DownloadServerProfiles(defaultScannerName, out excMessage);
        if (result == RepositoryActionResult.SuccessServer)
        {
          StoreLastPublished(defaultScannerName, out excMessage);
        }
        return result;
      }
      else
      {
        excMessage = string.IsNullOrEmpty(m_ServiceExceptionMessage)
          ? Resources.Error_CannotCreateDownloadService
          : m_ServiceExceptionMessage;
        return RepositoryActionResult.ServiceException;
      }
    }

    /// <summary>
    /// Hands off to PublishServerProfile once a client exists; otherwise it returns
    /// ServiceException with the creation error or a resource message.
    /// </summary>
    public RepositoryActionResult PublishProfile(ArrayList profileNames, string profilePath, string defaultScannerName, out string excMessage)
    {
      excMessage = string.Empty;
      if ( CheckServiceClient() )
        return PublishServerProfile( profileNames, profilePath, defaultScannerName, out excMessage );
      else
      {
        excMessage = string.IsNullOrEmpty( m_ServiceExceptionMessage )
          ? Resources.Error_CannotCreatePublishService
          : m_ServiceExceptionMessage;

        return RepositoryActionResult.ServiceException;
      }
    }

    /// <summary>
    /// Same flow as DownloadProfiles but for training data; the same per-scanner marker file is
    /// updated after a successful download.
    /// </summary>
    public RepositoryActionResult DownloadTrainingData(string defaultScannerName, out string excMessage)
    {
      excMessage = string.Empty;
      if (CheckServiceClient())
      {
        RepositoryActionResult result = DownloadServerTrainingData(defaultScannerName, out excMessage);
        if (result == RepositoryActionResult.SuccessServer)
        {
          StoreLastPublished(defaultScannerName, out excMessage);
        }
        return result;
      }
      else
      {
        excMessage = string.IsNullOrEmpty(m_ServiceExceptionMessage)
          ? Resources.Error_CannotCreateDownloadService
          : m_ServiceExceptionMessage;
        return RepositoryActionResult.ServiceException;
      }
    }

    /// <summary>
    /// Publishing never touches the download marker; only downloads record a publish time.
    /// </summary>
    public RepositoryActionResult PublishTrainingData(string defaultScannerName, out string excMessage)
    {
      excMessage = string.Empty;
      if ( CheckServiceClient() )
        return PublishServerTrainingData(defaultScannerName, out excMessage);
      else
      {
        excMessage = string.IsNullOrEmpty( m_ServiceExceptionMessage )
          ? Resources.Error_CannotCreatePublishService
          : m_ServiceExceptionMessage;

        return RepositoryActionResult.ServiceException;
      }
    }

    /// <summary>
    /// Deletes a published profile named by profileToDelete plus c_ProfileExt. The machine, domain
    /// and user names are joined with colons and appended to the virtual path after another colon,
    /// giving a path shaped like name.cps:HOST:DOMAIN:user. If no client can be created, the result
    /// stays Initial and excMessage stays empty; exceptions give ServiceException.
    /// </summary>
    public RepositoryActionResult DeletePublishedProfile(string scannerName, string profileToDelete, out string excMessage)
    {
      RepositoryActionResult result = RepositoryActionResult.Initial;
      excMessage = string.Empty;
      try
      {
        string machineName = Environment.MachineName;
        string domain = Environment.UserDomainName;
        string user = Environment.UserName;
        string forHash = machineName + ":" + domain + ":" + user;

        profileToDelete = profileToDelete + VRSRepositoryUtilities.c_ProfileExt;


        if (CheckServiceClient())
        {
          m_ServiceClient.DeleteFile(new StorageFileInfo()
          {
            Profile = true,
            VirtualPath = profileToDelete + ":" + forHash,
            ScannerName = scannerName
          });
          result = RepositoryActionResult.SuccessServer;
        }
      }
      catch (Exception exc)
      {
        excMessage = exc.Message;
        result = RepositoryActionResult.ServiceException;
        VRSRepositoryUtilities.WriteToEventLog(VRSRepositoryUtilities.c_VRS_REP, string.Format("DeletePublishedProfile(): {0}", excMessage), System.Diagnostics.EventLogEntryType.Error);
      }
      return result;
    }

    /// <summary>
    /// Returns false only when CreateServiceClient left the field null, either because the service
    /// is not running on a non-workstation install or because creation threw. A faulted client is
    /// aborted before replacement because a faulted channel cannot be reused.
    /// </summary>
    private bool CheckServiceClient()
    {
      if (m_ServiceClient == null)
      {
        CreateServiceClient();
      }
      else if (m_ServiceClient.State == CommunicationState.Faulted)
      {
        m_ServiceClient.Abort();
        CreateServiceClient();
      }
      return m_ServiceClient != null;
    }

    /// <summary>
    /// Clears the field and the stored message first, so a failed attempt leaves no stale client or
    /// old error behind.
    /// </summary>
    private void CreateServiceClient()
    {
      try
      {
        m_ServiceClient = null;
        m_ServiceExceptionMessage = string.Empty;
        ServiceController[] services = ServiceController.GetServices();
        bool serviceRunning = false;
        // Stops at the first service whose name matches exactly; if none matches, serviceRunning
        // stays false.
        for (int ixService = 0; ixService < services.Length; ixService++)
        {
          if (services[ixService].ServiceName.Equals(VRSRepositoryUtilities.c_ServiceName))
          {
            serviceRunning = services[ixService].Status == ServiceControllerStatus.Running;
            break;
          }
        }

        if (serviceRunning || m_Workstation)
        {
          // An empty shared-server setting means the local machine.
          string machineName = string.IsNullOrEmpty(VRSRepositoryUtilities.SharedElementServer)
            ? VRSRepositoryUtilities.c_localhost
            : VRSRepositoryUtilities.SharedElementServer;

          string epAddress = string.Format(VRSRepositoryUtilities.c_epAddress + VRSRepositoryUtilities.CustomizedProfilePort, machineName);
          EndpointAddress endpointAddress = new EndpointAddress(epAddress);
          m_ServiceClient = new VRSRepositoryServiceClient(endpointAddress);
          VRSRepositoryUtilities.WriteToEventLog(VRSRepositoryUtilities.c_VRS_REP, string.Format("CreateServiceClient(): port {0}", VRSRepositoryUtilities.CustomizedProfilePort), System.Diagnostics.EventLogEntryType.Information);
        }
      }
      catch (Exception exc)
      {
        m_ServiceExceptionMessage = exc.Message;
        VRSRepositoryUtilities.WriteToEventLog(VRSRepositoryUtilities.c_VRS_REP, string.Format("CreateServiceClient(): {0}", m_ServiceExceptionMessage), System.Diagnostics.EventLogEntryType.Error);
      }
    }

    /// <summary>
    /// Asks the server for the scanner's last publish time and writes its ticks as text to the
    /// marker file that DownloadRequired reads. Failures are logged and returned in excMessage,
    /// never thrown.
    /// </summary>
    private void StoreLastPublished(string scannerName, out string excMessage)
    {
      excMessage = string.Empty;
      try
      {
        string profilesFolder = VRSRepositoryUtilities.ProfilesFolder;
        DateTime lastPublish = m_ServiceClient.LastPublish(Path.Combine(VRSRepositoryUtilities.CustomizedServerProfileFolder, scannerName));
        string downloadFile = string.Format("{0}\\{1}{2}", profilesFolder, scannerName, VRSRepositoryUtilities.c_DownloadExt);
        File.WriteAllText(downloadFile, lastPublish.Ticks.ToString());
      }
      catch (Exception exc)
      {
        excMessage = exc.Message;
        VRSRepositoryUtilities.WriteToEventLog(VRSRepositoryUtilities.c_VRS_REP, string.Format("StoreLastPublished(): {0}", excMessage), System.Diagnostics.EventLogEntryType.Error);
      }
    }

    /// <summary>
    /// Uploads every file under the training data folder, including subfolders, to the server under
    /// the scanner name. No files gives FilesNotFound, and the first failed upload stops the loop
    /// with ServiceException, leaving earlier uploads on the server.
    /// </summary>
    private RepositoryActionResult PublishServerTrainingData(string scannerName, out string excMessage)
    {
      RepositoryActionResult result = RepositoryActionResult.Initial;
      excMessage = string.Empty;
      // The cursor is saved so that both the success path and the exception path can restore it
      // after the wait cursor.
      Cursor cursor = Cursor.Current;
      try
      {
        string strFolder = VRSRepositoryUtilities.TrainingDataFolder;
        string strPublishFolder = VRSRepositoryUtilities.ProfilesFolder;
        string[] files = Directory.GetFiles(strFolder, "*.*", SearchOption.AllDirectories);
        if (files.Length > 0)
        {
          int index;
          string relativePath;
          string pathToPublish;

          Cursor.Current = Cursors.WaitCursor;
          foreach (string filepath in files)
          {
            // Skips the profiles folder and the separator after it. Example: profiles folder C:\P
            // and file C:\P\APC\a.dat give APC\a.dat, published as <server
            // folder>\<scanner>\APC\a.dat, which is where DownloadServerTrainingData lists from.
            index = filepath.IndexOf(strPublishFolder) + strPublishFolder.Length + 1;
            relativePath = filepath.Substring(index, filepath.Length - index);
            relativePath = Path.Combine(scannerName, relativePath);
            pathToPublish = Path.Combine(VRSRepositoryUtilities.CustomizedServerProfileFolder, relativePath);
            using (Stream stream = new FileStream(filepath, FileMode.Open, FileAccess.Read))
            {
              m_ServiceClient.PutFile(new FileUploadMessage()
              {
                VirtualPath = pathToPublish,
                DataStream = stream
              });
            }
          }
          Cursor.Current = cursor;
          result = RepositoryActionResult.SuccessServer;
        }
        else
        {
          result = RepositoryActionResult.FilesNotFound;
        }
      }
      catch (Exception exc)
      {
        Cursor.Current = cursor;
        excMessage = exc.Message;
        result = RepositoryActionResult.ServiceException;
        VRSRepositoryUtilities.WriteToEventLog(VRSRepositoryUtilities.c_VRS_REP, string.Format("PublishServerTrainingData(): {0}", excMessage), System.Diagnostics.EventLogEntryType.Error);
      }
      return result;
    }

    /// <summary>
    /// Replaces the local training data folder with the server's copy listed under &lt;server
    /// folder&gt;\&lt;scanner&gt;\APC. An empty server listing returns NoServerFiles and leaves
    /// local files untouched.
    /// </summary>
    private RepositoryActionResult DownloadServerTrainingData(string scannerName, out string excMessage)
    {
      RepositoryActionResult result = RepositoryActionResult.Initial;
      excMessage = string.Empty;
      Cursor cursor = Cursor.Current;
      try
      {
        StorageFileInfo[] fileInfos = m_ServiceClient.List(Path.Combine(Path.Combine(VRSRepositoryUtilities.CustomizedServerProfileFolder, scannerName), VRSRepositoryUtilities.c_APC));
        string strFolder = VRSRepositoryUtilities.TrainingDataFolder;

        if (fileInfos.Length > 0)
        {
          if (Directory.Exists(strFolder))
          {
            try
            {
              // A failed delete is only logged; the download continues, and FileMode.Create
              // overwrites files of the same name.
              Directory.Delete(strFolder, true);
            }
            catch (Exception exc)
            {
              VRSRepositoryUtilities.WriteToEventLog(VRSRepositoryUtilities.c_VRS_REP, exc.Message, System.Diagnostics.EventLogEntryType.Error);
            }
          }
          if (!Directory.Exists(strFolder))
          {
            Directory.CreateDirectory(strFolder);
          }

          string fileToDownload;
          string downloadFolder;
          Cursor.Current = Cursors.WaitCursor;
          // Set before the loop. A null stream switches it to FilesNotFound, and later files do
          // not switch it back, though they are still copied.
          result = RepositoryActionResult.SuccessServer;
          foreach (StorageFileInfo fileInfo in fileInfos)
          {
            // CombineWithinFolder throws for a server path that resolves outside the folder, which
            // ends the whole download as ServiceException.
            fileToDownload = CombineWithinFolder(strFolder, fileInfo.VirtualPath);
            downloadFolder = Path.GetDirectoryName(fileToDownload);
            if (!Directory.Exists(downloadFolder))
            {
              Directory.CreateDirectory(downloadFolder);
            }
            using (Stream stream = m_ServiceClient.GetFile(fileInfo))
            {
              if (stream == null)
              {
                result = RepositoryActionResult.FilesNotFound;
              }
              else
              {
                using (FileStream fs = new FileStream(fileToDownload, FileMode.Create))
                {
                  stream.CopyTo(fs);
                }
              }
            }
          }
          Cursor.Current = cursor;
        }
        else
        {
          result = RepositoryActionResult.NoServerFiles;
        }
      }
      catch (Exception exc)
      {
        Cursor.Current = cursor;
        excMessage = exc.Message;
        result = RepositoryActionResult.ServiceException;
        VRSRepositoryUtilities.WriteToEventLog(VRSRepositoryUtilities.c_VRS_REP, string.Format("DownloadServerTrainingData(): {0}", excMessage), System.Diagnostics.EventLogEntryType.Error);
      }
      return result;
    }

    /// <summary>
    /// Uploads each named profile, read from profilePath as the name plus c_ProfileExt, to
    /// &lt;server folder&gt;\&lt;scanner&gt;\name plus c_ProfileExt. An empty list returns
    /// SuccessServer without contacting the service, and the first failure stops the loop.
    /// </summary>
    private RepositoryActionResult PublishServerProfile(ArrayList profilesToPublish, string profilePath, string scannerName, out string excMessage)
    {
      RepositoryActionResult result = RepositoryActionResult.Initial;
      excMessage = string.Empty;

      try
      {
        foreach ( string profile in profilesToPublish )
        {
          string relativePath = profile + VRSRepositoryUtilities.c_ProfileExt;
          string filepath = Path.Combine(profilePath, relativePath);
          relativePath = Path.Combine(scannerName, relativePath);
          string pathToPublish = Path.Combine( VRSRepositoryUtilities.CustomizedServerProfileFolder, relativePath );
          using (Stream stream = new FileStream(filepath, FileMode.Open, FileAccess.Read))
          {
            m_ServiceClient.PutFile(new FileUploadMessage()
            {
              VirtualPath = pathToPublish,
              DataStream = stream
            });
          }
        }

        result = RepositoryActionResult.SuccessServer;
      }
      catch ( Exception exc )
      {
        excMessage = exc.Message;
        result = RepositoryActionResult.ServiceException;
        VRSRepositoryUtilities.WriteToEventLog(VRSRepositoryUtilities.c_VRS_REP, string.Format("PublishServerProfile(): {0}", excMessage), System.Diagnostics.EventLogEntryType.Error);
      }

      return result;
    }

    /// <summary>
    /// Syncs the scanner's server profiles into the profiles folder: it downloads each listed
    /// profile, then removes the ones the server lists as deleted. A profile with a local marker
    /// file (c_LocalExt) is neither overwritten nor deleted.
    /// </summary>
    private RepositoryActionResult DownloadServerProfiles(string scannerName, out string excMessage)
    {
      RepositoryActionResult result = RepositoryActionResult.Initial;
      excMessage = string.Empty;
      try
      {
        string profilesFolder = VRSRepositoryUtilities.ProfilesFolder;

        if (!Directory.Exists(profilesFolder))
        {
          Directory.CreateDirectory(profilesFolder);
        }
        string fileToDownload;

        StorageFileInfo[] fileInfos = m_ServiceClient.List(Path.Combine(VRSRepositoryUtilities.CustomizedServerProfileFolder, scannerName));
        if (fileInfos.Length > 0)
        {
          // Once any stream is null this stays true, so later successful downloads cannot turn the
          // result back into SuccessServer.
          bool profileMissing = false;
          foreach (StorageFileInfo fileInfo in fileInfos)
          {
            fileToDownload = CombineWithinFolder(profilesFolder, fileInfo.VirtualPath + VRSRepositoryUtilities.c_LocalExt);
            if (!File.Exists(fileToDownload))
            {
              fileToDownload = CombineWithinFolder(profilesFolder, fileInfo.VirtualPath + VRSRepositoryUtilities.c_ProfileExt);
              using (Stream stream = m_ServiceClient.GetFile(fileInfo))
              {
                if (stream == null)
                {
                  result = RepositoryActionResult.FilesNotFound;
                  profileMissing = true;
                }
                else
                {
                  using (FileStream fs = new FileStream(fileToDownload, FileMode.Create))
                  {
                    stream.CopyTo(fs);
                  }
                  //// Mark downloaded profile
                  fileToDownload = CombineWithinFolder(profilesFolder, fileInfo.VirtualPath + VRSRepositoryUtilities.c_SharedExt);
                  // The mark holds the local download time as text in the full date/time pattern.
                  File.WriteAllText( fileToDownload, DateTime.Now.ToString("F"));
                  // A profile the server had no stream for keeps FilesNotFound, so it is retried.
                  if (!profileMissing)
                  {
                    result = RepositoryActionResult.SuccessServer;
                  }
                }
              }
            }
            //// Profile with local mark is not overwritten
            else if (result == RepositoryActionResult.Initial)
            {
              // This only moves Initial to FilesNotFound, so a later download can still raise the
              // result to SuccessServer. Example: the first profile has a local marker (Initial to
              // FilesNotFound) and the second downloads (SuccessServer).
              result = RepositoryActionResult.FilesNotFound;
            }
          }
        }

        // Deletions are listed from a c_DeletedProfileExt subfolder of the scanner's server
        // folder. Each listed name removes the local profile and its shared mark unless a local
        // marker exists.
        StorageFileInfo[] deletedFileInfos = m_ServiceClient.List(Path.Combine(Path.Combine(VRSRepositoryUtilities.CustomizedServerProfileFolder, scannerName),
          VRSRepositoryUtilities.c_DeletedProfileExt));
        if (deletedFileInfos.Length > 0)
        {
          foreach (StorageFileInfo deletedFileInfo in deletedFileInfos)
          {
            fileToDownload = CombineWithinFolder(profilesFolder, deletedFileInfo.VirtualPath + VRSRepositoryUtilities.c_LocalExt);
            if (!File.Exists(fileToDownload))
            {
              fileToDownload = CombineWithinFolder(profilesFolder, deletedFileInfo.VirtualPath + VRSRepositoryUtilities.c_ProfileExt);
              // Delete profile file
              DeleteFile(fileToDownload);
              // Delete "shared" mark file
              fileToDownload = CombineWithinFolder(profilesFolder, deletedFileInfo.VirtualPath + VRSRepositoryUtilities.c_SharedExt);
              DeleteFile(fileToDownload);
            }
          }
        }

        // NoServerFiles applies only when both listings are empty. If the server lists only
        // deletions, the result stays Initial, and DownloadProfiles then does not store the
        // publish time.
        if (fileInfos.Length == 0 && deletedFileInfos.Length == 0)
        {
          result = RepositoryActionResult.NoServerFiles;
        }
      }
      catch (Exception exc)
      {
        excMessage = exc.Message;
        result = RepositoryActionResult.ServiceException;
        VRSRepositoryUtilities.WriteToEventLog(VRSRepositoryUtilities.c_VRS_REP, string.Format("DownloadServerProfiles(): {0}", excMessage), System.Diagnostics.EventLogEntryType.Error);
      }

      return result;
    }

    /// <summary>
    /// Resolves relativePath against folder and throws InvalidDataException unless the result lies
    /// inside it; an empty folder means the current directory. The trailing separator in the prefix
    /// stops a sibling such as C:\P2\x from passing for folder C:\P, and the comparison ignores
    /// case. Example: folder C:\P with ..\x resolves to C:\x and throws.
    /// </summary>
    private static string CombineWithinFolder(string folder, string relativePath)
    {
      string basePath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
      string fullPath = Path.GetFullPath(Path.Combine(basePath, relativePath));
      string prefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString())
        ? basePath
        : basePath + Path.DirectorySeparatorChar;
      if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
      {
        throw new InvalidDataException(string.Format("Path '{0}' is outside the folder '{1}'.", relativePath, basePath));
      }
      return fullPath;
    }

    /// <summary>
    /// Clears the read-only attribute first because File.Delete refuses read-only files; a missing
    /// file is ignored.
    /// </summary>
    private void DeleteFile(string strFilePath)
        {
            if (File.Exists(strFilePath))
            {
                FileAttributes attributes = File.GetAttributes(strFilePath);
                File.SetAttributes(strFilePath, attributes & ~FileAttributes.ReadOnly);

                File.Delete(strFilePath);
            }
        }
    }
}
