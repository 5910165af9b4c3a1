/*
 * Declares a disposable view that is run and then updated from a StatusFormModel.
 */
namespace VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces
{
    using System;
    using VALNEVIK.OnlinePm.Sync.Client.Status.Models;

    public interface IStatusView : IDisposable
    {
        void Run();

        void UpdateForm(StatusFormModel model);
    }
}
