using System;
using wyDay.Controls;

namespace VALNEVIK.OnlinePm.Sync.Common.AutoUpdate
{
    /// <summary>
    /// Thin proxy over the wyDay AutomaticUpdater so the update flow can be driven without the real
    /// control.
    /// </summary>
    public interface IAutoUpdaterProxy : IDisposable
    {
        event EventHandler ReadyToBeInstalled; // Occurs when an update has been downloaded and extracted and is ready to be installed.
        event SuccessHandler UpdateSuccessful; // Occurs when the update has been successfully installed.
        event FailHandler CheckingFailed; // Occurs when checking if an update is available failed
        event FailHandler DownloadingFailed; // Occurs when downloading an update fails
        event FailHandler ExtractingFailed; // Occurs when the downloaded install cannot be unpacked (usually a compression problem)
        event FailHandler UpdateFailed; // Occurs when the install failed the test specified using the code test, or if the updated app was not started when UpdateStepOn is set to Started or UpdateStep5_Finish is set to Started.
        event EventHandler UpdateAvailable; // Occurs when an update is available
        event SuccessHandler UpToDate; // Occurs when updater http call is successful and no UpdateAvailable is fired

        /// <summary>
        /// Leave blank if a custom update URL is used.
        /// </summary>
        string Guid { get; set; } // The GUID of your application (leave blank if using a custom UpdateURL)
        UpdateType UpdateType { get; set; }
        DateTime LastCheckDate { get; }
        bool ClosingForInstall { get; }
        /// <summary>
        /// Must match the installed Windows service name when UpdateType is ForService.
        /// </summary>
        string ServiceName { get; set; } // Used if UpdateType.ForService is chosen. The name of the service being updated.
        UpdateStepOn UpdateStepOn { get; }

        /// <summary>
        /// Call Initialize before AppLoaded, and AppLoaded once the host has started, so a pending
        /// update step can finish.
        /// </summary>
        void Initialize();
        void AppLoaded();
        void InstallNow();
        void ForceCheckForUpdate();
    }
}
