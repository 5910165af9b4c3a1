// Stand-in for wyDay's AutomaticUpdater backend (its update host and server can't be had): only
// the members this project calls. It checks a local update feed, the XML file named by the
// "AutoUpdateFeed" app setting:
//   <feed><update guid="..." version="2.0.0.0" package="path/to/update.zip" /></feed>
// (relative to the program's folder). An update for this GUID newer than the running program's
// version is available; its package must exist and be a zip to become ready to install.
// InstallNow marks closing for install and remembers the version in "<feed>.installed", so that
// the next AppLoaded reports the update as successful, or failed when another version started.
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace wyDay.Controls
{
    public enum UpdateType
    {
        Automatic
    }

    public enum UpdateStepOn
    {
        Nothing,
        UpdateAvailable,
        UpdateDownloaded,
        UpdateReadyToInstall
    }

    public class SuccessArgs : EventArgs
    {
        public string Version { get; set; }
    }

    public class FailArgs : EventArgs
    {
        public string ErrorMessage { get; set; }
    }

    public delegate void SuccessHandler(object sender, SuccessArgs e);

    public delegate void FailHandler(object sender, FailArgs e);

    public class AutomaticUpdaterBackend : IDisposable
    {
        public string GUID { get; set; }
        public UpdateType UpdateType { get; set; }
        public string ServiceName { get; set; }
        public DateTime LastCheckDate { get; private set; }
        public UpdateStepOn UpdateStepOn { get; private set; }
        public bool ClosingForInstall { get; private set; }

        public event EventHandler ReadyToBeInstalled;
        public event SuccessHandler UpdateSuccessful;
        public event FailHandler CheckingFailed;
        public event FailHandler DownloadingFailed;
        public event FailHandler ExtractingFailed;
        public event FailHandler UpdateFailed;
        public event EventHandler UpdateAvailable;
        public event SuccessHandler UpToDate;

        private string _version;

        private static string Feed => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["AutoUpdateFeed"] ?? string.Empty);

        private static Version Running => (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version;

        public void Initialize()
        {
            UpdateStepOn = UpdateStepOn.Nothing;
        }

        public void AppLoaded()
        {
            var installed = Feed + ".installed";
            if (!File.Exists(installed)) return;
            var version = File.ReadAllText(installed).Trim();
            File.Delete(installed);
            if (Version.Parse(version) == Running) UpdateSuccessful?.Invoke(this, new SuccessArgs { Version = version });
            else UpdateFailed?.Invoke(this, new FailArgs { ErrorMessage = "Version " + version + " was installed, but " + Running + " started." });
        }

        public void ForceCheckForUpdate()
        {
            LastCheckDate = DateTime.Now;
            XElement update;
            try
            {
                update = XDocument.Load(Feed).Root.Elements("update").FirstOrDefault(u => string.Equals((string)u.Attribute("guid"), GUID, StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception ex)
            {
                CheckingFailed?.Invoke(this, new FailArgs { ErrorMessage = ex.Message });
                return;
            }

            if (update == null || Version.Parse((string)update.Attribute("version")) <= Running)
            {
                UpToDate?.Invoke(this, new SuccessArgs { Version = Running.ToString() });
                return;
            }

            _version = (string)update.Attribute("version");
            UpdateStepOn = UpdateStepOn.UpdateAvailable;
            UpdateAvailable?.Invoke(this, EventArgs.Empty);

            var package = Path.Combine(Path.GetDirectoryName(Feed), (string)update.Attribute("package") ?? string.Empty);
            if (!File.Exists(package))
            {
                DownloadingFailed?.Invoke(this, new FailArgs { ErrorMessage = "The update package " + package + " was not found." });
                return;
            }

            UpdateStepOn = UpdateStepOn.UpdateDownloaded;
            var header = File.ReadAllBytes(package).Take(2).ToArray();
            if (header.Length < 2 || header[0] != 'P' || header[1] != 'K')
            {
                UpdateStepOn = UpdateStepOn.Nothing;
                ExtractingFailed?.Invoke(this, new FailArgs { ErrorMessage = "The update package " + package + " is not a zip file." });
                return;
            }

            UpdateStepOn = UpdateStepOn.UpdateReadyToInstall;
            ReadyToBeInstalled?.Invoke(this, EventArgs.Empty);
        }

        public void InstallNow()
        {
            File.WriteAllText(Feed + ".installed", _version);
            ClosingForInstall = true;
        }

        public void Dispose()
        {
        }
    }
}
