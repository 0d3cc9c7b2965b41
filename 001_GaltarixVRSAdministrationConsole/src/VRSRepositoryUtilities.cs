/*
 * Holds shared enums, names and settings for the repository console, and reads or writes
 * configuration through exported functions of the native KfxConfigIO library. Properties wrap
 * those reads and substitute defaults when a value is empty or blank. The typed get and set
 * helpers turn native status codes and exceptions into empty strings, -1 or false, logging
 * failures to the Windows event log. WriteToEventLog is the logging path the proxy and these
 * helpers use, and it never throws.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Xml.Serialization;
using Galtarix.VRS.Administration.Console.VRSRepository.Properties;
using VRSRepositoryServer.Services;

namespace Galtarix.VRS.Administration.Console.VRSRepository
{
  /// <summary>
  /// GetInstallationType maps a configured string onto these names; any other value, including
  /// empty, becomes Standalone.
  /// </summary>
  public enum InstallationType
  {
    Server,
    Workstation,
    Standalone
  }

  /// <summary>
  /// Initial is the starting value that the proxy's operations replace as they progress.
  /// SuccessServer and SuccessLocal are the success values, and the rest report failures.
  /// </summary>
  public enum RepositoryActionResult
  {
    Initial,
    // Success
    SuccessServer,  // Server profile(s) was copied to local folder or to server folder
    SuccessLocal,   // Only local profiles were copied to the server

    // Failed
    NoServerFiles,
    NoLocalFiles,
    ServerDownloadFailed,
    ServerPublishFailed,
    LocalDownloadFailed,
    LocalPublishFailed,
    LocalFolderUndefined,
    ProfileNotOverwritten,
    FolderNotFound,
    FilesNotFound,
    CopyException,
    ServiceException
  }

  public static class VRSRepositoryUtilities
  {
    public const string c_epName = "VRSRepositoryService";
    public const string c_epAddress = "http://{0}:";
    public const string c_ServiceName = "Galtarix VRS Repository Service";
    public const string c_VirtualRescanCategory = @"KFXREGISTRY\Registry\HKEY_LOCAL_MACHINE\Software\Galtarix\VirtualRescan";
    public const string c_SharedServer = "SharedElementServer";
    public const string c_InstallDir = "InstallDirectory";
    public const string c_InstallType = "InstallType";
    public const string c_ProfileSyncTime = "ProfileSyncTime";
    public const string c_SyncTimeTicks = "SyncTimeTicks";
    public const string c_ServerProfileFolder = "SERVERPROFILEFOLDER";
    public const string c_ProfilePublishPort = "PROFILEPUBLISHPORT";
    public const string kcio_VRSSETTINGS = "VRSSETTINGS";
    public const string kcio_GALTARIX200 = "GALTARIX200";
    public const string kcio_DEFAULTS = "Defaults";
    public const string kcio_ProfileDirectory = "ProfileDirectory";


    /// <summary>
    /// Evaluates to VRSSETTINGS\GALTARIX200\Defaults, the category from which ProfilesFolder reads
    /// ProfileDirectory.
    /// </summary>
    public const string kcio_GALTARIX200_PATH_DEFAULTS = kcio_VRSSETTINGS + @"\" + kcio_GALTARIX200 + @"\" + kcio_DEFAULTS;


    public const string c_Profiles = "Profiles";


    /// <summary>
    /// The native library is searched only in the assembly's own directory, and every wrapper below
    /// treats a zero return as success.
    /// </summary>
    [DllImport("KfxConfigIO.dll", EntryPoint = "KCIO_GetConfigParamStr", CallingConvention = CallingConvention.StdCall)]
    [DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory)]
    private static extern int KCIO_GetConfigParamStr( string pszCategoryPath, string pszParamName,
                                                     StringBuilder pszParamValue, ref int pnParamSize,
                                                     string pszParamDfltValue );

    [DllImport("KfxConfigIO.dll", EntryPoint = "KCIO_SetConfigParamStr", CallingConvention = CallingConvention.StdCall)]
    [DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory)]
    private static extern int KCIO_SetConfigParamStr( string pszCategoryPath, string pszParamName,
                                                     string pszParamValue );

    /// <summary>
    /// GetConfigParamInt passes the default pointer as IntPtr.Zero.
    /// </summary>
    [DllImport("KfxConfigIO.dll", EntryPoint = "KCIO_GetConfigParamInt", CallingConvention = CallingConvention.StdCall)]
    [DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory)]
    private static extern int KCIO_GetConfigParamInt( string pszCategoryPath, string pszParamName,
                                                     out int pnParamValue, IntPtr pnParamDfltValue );

    [DllImport("KfxConfigIO.dll", EntryPoint = "KCIO_SetConfigParamInt", CallingConvention = CallingConvention.StdCall)]
    [DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory)]
    private static extern int KCIO_SetConfigParamInt( string pszCategoryPath, string pszParamName, int nParamValue );


    public const string c_localhost = "localhost";
    public const string c_ProfileExt = ".cps";
    public const string c_DeletedProfileExt = ".deleted";
    public const string c_bin = "bin";
    public const string c_APC = "APC";
    /// <summary>
    /// Extensions for the per-scanner download marker, the downloaded-profile mark and the
    /// local-override marker, all kept in the profiles folder.
    /// </summary>
    public const string c_DownloadExt = ".download";
    public const string c_SharedExt = ".shared";
    public const string c_LocalExt = ".local";
    public const string c_PublishPort = "3581";
    public const string c_VRS_REP = "Galtarix VRS Repository";
    /// <summary>
    /// Hour written by SetDefaultProfileSyncTime, which GetProfileSyncTime turns into today at
    /// 03:00.
    /// </summary>
    public const int c_DefaultSyncTime = 3;

    /// <summary>
    /// Read from configuration on every access; an empty or whitespace-only value falls back to
    /// c_PublishPort.
    /// </summary>
    public static string CustomizedProfilePort
    {
      get
      {
        string port = GetConfigParamString(c_VirtualRescanCategory, c_ProfilePublishPort);
        if (string.IsNullOrEmpty(port) || (port.Trim().Length == 0))
        {
          port = c_PublishPort;
        }
        return port;
      }
    }

    /// <summary>
    /// Server-side root folder for published profiles, defaulting to c_Profiles when the setting is
    /// unset or blank.
    /// </summary>
    public static string CustomizedServerProfileFolder
    {
      get
      {
        string serverProfiles = GetConfigParamString(c_VirtualRescanCategory, c_ServerProfileFolder);
        if (string.IsNullOrEmpty(serverProfiles) || (serverProfiles.Trim().Length == 0))
        {
          serverProfiles = c_Profiles;
        }
        return serverProfiles;
      }
    }

    /// <summary>
    /// Empty when not configured, which CreateServiceClient treats as the local machine.
    /// </summary>
    public static string SharedElementServer
    {
      get
      {
        return GetConfigParamString(c_VirtualRescanCategory, c_SharedServer);
      }
    }

    public static string InstallationDirectory
    {
      get
      {
        return GetConfigParamString(c_VirtualRescanCategory, c_InstallDir);
      }
    }

    /// <summary>
    /// Cache for ProfilesFolder: the first resolved value is kept for the life of the process, so a
    /// later configuration change is not seen.
    /// </summary>
    private static string sm_strProfilesFolder = string.Empty;
    // ProfileDir read from KCIO
    public static string ProfilesFolder
    {
      get
      {
        if (string.IsNullOrEmpty(sm_strProfilesFolder))
        {
          string profilesFolder = GetConfigParamString(kcio_GALTARIX200_PATH_DEFAULTS, kcio_ProfileDirectory);
          if (string.IsNullOrEmpty(profilesFolder) || (profilesFolder.Trim().Length == 0))
          {
            // Fallback when ProfileDirectory is unset or blank: a Galtarix\Vrs\Profiles folder
            // under the all-users application data folder.
            string commonApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            profilesFolder = Path.Combine(commonApplicationData, @"Galtarix\Vrs\Profiles");
          }
          sm_strProfilesFolder = profilesFolder;
        }

        return sm_strProfilesFolder;
      }
    }

    public static string TrainingDataFolder
    {
      get
      {
        return Path.Combine(ProfilesFolder, c_APC);
      }
    }

    /// <summary>
    /// The comparison is exact and case-sensitive against the enum names. GetConfigParamString
    /// returns an empty string rather than null on failure, so Equals can always be called here.
    /// </summary>
    public static InstallationType GetInstallationType()
    {
      string installType = GetConfigParamString(c_VirtualRescanCategory, c_InstallType);
      if (installType.Equals(InstallationType.Server.ToString()))
      {
        return InstallationType.Server;
      }
      if (installType.Equals(InstallationType.Workstation.ToString()))
      {
        return InstallationType.Workstation;
      }

      return InstallationType.Standalone;
    }

    /// <summary>
    /// A read failure yields -1, and any hour outside 0 to 23 gives DateTime.MinValue; a stored
    /// value of 14 gives today at 14:00.
    /// </summary>
    public static DateTime GetProfileSyncTime()
    {
      int syncHour = GetConfigParamInt(c_VirtualRescanCategory, c_ProfileSyncTime);
      DateTime syncTime = ( syncHour >= 0 && syncHour <= 23 )
        ? DateTime.Today + new TimeSpan( syncHour, 0, 0 )
        : DateTime.MinValue;
      return syncTime;
    }

    public static bool SetDefaultProfileSyncTime()
    {
      bool result = SetConfigParamInt(c_VirtualRescanCategory, c_ProfileSyncTime, c_DefaultSyncTime);
      if (!result)
      {
        WriteToEventLog(c_VRS_REP, "SetProfileSyncTime(): Write to GaltarixReg.xml failed", EventLogEntryType.Warning);
      }
      return result;
    }

    /// <summary>
    /// The stored value is DateTime ticks as written by SetLastSyncTime; missing or unparsable text
    /// gives DateTime.MinValue.
    /// </summary>
    public static DateTime GetLastSyncTime()
    {
      string syncTimeTicks = GetConfigParamString(c_VirtualRescanCategory, c_SyncTimeTicks);
      long syncTicks;
      DateTime lastSyncTime = (!string.IsNullOrEmpty(syncTimeTicks) && long.TryParse(syncTimeTicks, out syncTicks))
        ? new DateTime(syncTicks)
        : DateTime.MinValue;
      return lastSyncTime;
    }

    public static bool SetLastSyncTime()
    {
      bool result = SetConfigParamString(c_VirtualRescanCategory, c_SyncTimeTicks, DateTime.Now.Ticks.ToString());
      if (!result)
      {
        WriteToEventLog(c_VRS_REP, "SetLastSyncTime(): Write to GaltarixReg.xml failed", EventLogEntryType.Warning);
      }
      return result;
    }

    /// <summary>
    /// Calls the native function twice: first with a null buffer so it reports the needed length in
    /// nStrLen, then with a buffer of that capacity. Any non-zero status, or an exception such as
    /// the library failing to load, returns an empty string.
    /// </summary>
    public static string GetConfigParamString(string strCategoryPath, string strParamName)
    {
      string strParamValue = string.Empty;

      try
      {
        int nStrLen = 0;
        int nResult = KCIO_GetConfigParamStr(strCategoryPath, strParamName, null, ref nStrLen, null);
        if (nResult == 0)
        {
          StringBuilder strBuilder = new StringBuilder(nStrLen);
          nResult = KCIO_GetConfigParamStr(strCategoryPath, strParamName, strBuilder, ref nStrLen, null);
          if (nResult == 0)
          {
            strParamValue = strBuilder.ToString();
          }
        }
      }
      catch (Exception exc)
      {
        WriteToEventLog(c_VRS_REP, string.Format("GetConfigParamString(): {0}", exc.Message), EventLogEntryType.Error);
        return String.Empty;
      }

      return strParamValue;
    }

    /// <summary>
    /// Returns true only for a zero status; an exception leaves the initial -1, so it reports
    /// false.
    /// </summary>
    private static bool SetConfigParamString(string strCategoryPath, string strParamName, string strParamValue)
    {
      int nResult = -1;
      try
      {
        nResult = KCIO_SetConfigParamStr(strCategoryPath, strParamName, strParamValue);
      }
      catch (Exception exc)
      {
        WriteToEventLog(c_VRS_REP, string.Format("SetConfigParamStr(): {0}", exc.Message), EventLogEntryType.Error);
      }

      return (nResult == 0);
    }

    /// <summary>
    /// Returns -1 for a non-zero status or an exception, which callers cannot tell apart from a
    /// stored value of -1.
    /// </summary>
    private static int GetConfigParamInt(string strCategoryPath, string strParamName)
    {
      int nParamValue = 0;
      try
      {
        int nResult = KCIO_GetConfigParamInt(strCategoryPath, strParamName, out nParamValue, IntPtr.Zero);
        if (nResult != 0)
        {
          nParamValue = -1;
        }
      }
      catch (Exception exc)
      {
        WriteToEventLog(c_VRS_REP, string.Format("GetConfigParamInt(): {0}", exc.Message), EventLogEntryType.Error);
        nParamValue = -1;
      }
      return nParamValue;
    }

    private static bool SetConfigParamInt(string strCategoryPath, string strParamName, int nParamValue)
    {
      int nResult = -1;
      try
      {
        nResult = KCIO_SetConfigParamInt(strCategoryPath, strParamName, nParamValue);
      }
      catch (Exception exc)
      {
        WriteToEventLog(c_VRS_REP, string.Format("SetConfigParamInt(): {0}", exc.Message), EventLogEntryType.Error);
      }
      return (nResult == 0);
    }

    /// <summary>
    /// Creates a short-lived EventLog bound to the given source for each message. Every exception
    /// is swallowed so that logging never makes the calling operation fail.
    /// </summary>
    public static void WriteToEventLog(string eventSource, string eventMsg, EventLogEntryType eventType)
    {
      try
      {
        using (EventLog myLog = new EventLog())
        {
          myLog.Source = eventSource;
          myLog.WriteEntry(eventMsg, eventType);
        }
      }
      catch (Exception)
      {
      }
    }
  }
}
