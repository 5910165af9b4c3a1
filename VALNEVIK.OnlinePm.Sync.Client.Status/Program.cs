/*
 * Starts the status client as a single-instance WinForms app. The static constructor runs before
 * Main: it builds the StructureMap container and claims a named system mutex, and a second process
 * exits at once. Main then starts the auto-updater, sets the SSL version and initialises the
 * practice database manager. Last, it runs the presenter and enters a message loop that has no
 * main form.
 */
namespace VALNEVIK.OnlinePm.Sync.Client.Status
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading;
    using System.Windows.Forms;
    using VALNEVIK.OnlinePm.Sync.Common.AutoUpdate;
    using VALNEVIK.OnlinePm.Sync.Common.Helpers;
    using VALNEVIK.OnlinePm.Sync.Common.Interfaces;
    using StructureMap;


    [ExcludeFromCodeCoverage]
    internal static class Program
    {
        /// <summary>
        /// Kept in a static field so the mutex stays referenced for the whole life of the process.
        /// </summary>
        private static readonly Mutex AppMutex;
        private static readonly IContainer Container;

        static Program()
        {
            Container = Bootstrap();

            var logger = Container.GetInstance<ISyncLogger>();

            bool isParent;
            try
            {
                logger.Trace("Program: Try acquire mutex");
                AppMutex = new Mutex(false, "VALNEVIK.OnlinePm.Sync.Client.Status", out isParent);
                logger.Trace("Program: isParent = " + isParent);
            }
            catch
            {
                logger.Trace("Program: Mutex error");
                isParent = false;
            }

            if (isParent)
            {
                return;
            }

            logger.Trace("Program: Not Parent so exiting");
            Environment.Exit(0);
        }

        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            var autoUpdater = Container.GetInstance<IAutoUpdateHelper>();
            autoUpdater.Start();

            // Set client SSL version
            SslHelper.SetSslVersion();

            var presenter = Container.GetInstance<Interfaces.IStatusPresenter>();
            var dbManager = Container.GetInstance<IPracticeDbManager>();
            dbManager.Init();

            presenter.Run();

            // With no form argument, this loop keeps running until Application.Exit is called.
            Application.Run();
        }

        private static IContainer Bootstrap()
        {
            // Ioc.Bootstrap must register everything resolved here.
            return new Container(Ioc.Bootstrap);
        }
    }
}
