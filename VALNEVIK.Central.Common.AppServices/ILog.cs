namespace VALNEVIK.Central.Common.AppServices
{
    /// <summary>
    /// An observer that Logger hands each log event to.
    /// </summary>
    public interface ILog
    {
        void Log(object sender, LogEventArgs e);
    }
}
