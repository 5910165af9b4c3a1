using System;

namespace VALNEVIK.OnlinePm.Sync.Common.Exceptions
{
    /// <summary>
    /// PracticeDbManager failed to read the lookup file or the practice databases.
    /// </summary>
    public class PracticeDbManagerException : Exception
    {
        public PracticeDbManagerException(string message) : base(message)
        {
        }
    }
}
