/*
 * Declares a disposable presenter; Program calls Run before starting the message loop.
 */
namespace VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces
{
    using System;

    public interface IStatusPresenter : IDisposable
    {
        void Run();
    }
}
