namespace VALNEVIK.OnlinePm.Sync.Common.Constants
{
    /// <summary>
    /// Keys used throughout Common, Sync Client and Status Application.
    /// These keys are used as the app.config keys and should be framework agnostic
    /// </summary>
    public static class AppSettingKeys
    {
        public const string RetryLogInterval = "RetryLogInterval";
        public const string LogTraceOutputToConsole = "LogTraceOutputToConsole";
    }
}
