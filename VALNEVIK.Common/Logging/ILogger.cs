/*
 * Logs info and warning messages as text and errors as exceptions.
 */
using System;

namespace VALNEVIK.Common.Logging
{
    public interface ILogger
    {
        void Info(string message);
        void Warn(string message);
        void Error(Exception exception);
    }
}
