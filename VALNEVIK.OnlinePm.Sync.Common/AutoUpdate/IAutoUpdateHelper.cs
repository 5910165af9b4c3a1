/*
 * Contract for a disposable auto-update component: Start begins its work, and callers assign
 * Action callbacks for pre-installation cleanup and for an up-to-date result.
 */
using System;

namespace VALNEVIK.OnlinePm.Sync.Common.AutoUpdate
{
    public interface IAutoUpdateHelper : IDisposable
    {
        void Start();
        Action PreInstallationCleanup { get; set; }
        Action UpToDate { get; set; }
        bool StartupUpdateCheckNotPerformed { get; set; }
    }
}
