// Stand-in of the Windows service control manager (System.ServiceProcess), whose
// ServiceController.GetServices() Mono does not implement on Linux. The services are the files
// in the folder named by the environment variable SERVICES_FOLDER: one file a service, named
// after it, its text the status ("Running" or "Stopped").
using System;
using System.IO;
using System.Linq;

namespace System.ServiceProcess
{
  public enum ServiceControllerStatus
  {
    Stopped = 1,
    Running = 4
  }

  public class ServiceController
  {
    public const string c_FolderVariable = "SERVICES_FOLDER";

    public string ServiceName { get; private set; }
    public ServiceControllerStatus Status { get; private set; }

    /// <summary>
    /// No folder, or a missing one, means no services are installed.
    /// </summary>
    public static ServiceController[] GetServices()
    {
      string folder = Environment.GetEnvironmentVariable(c_FolderVariable);
      if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
      {
        return new ServiceController[0];
      }
      return Directory.GetFiles(folder).Select(file => new ServiceController()
      {
        ServiceName = Path.GetFileName(file),
        Status = (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), File.ReadAllText(file).Trim())
      }).ToArray();
    }
  }
}
