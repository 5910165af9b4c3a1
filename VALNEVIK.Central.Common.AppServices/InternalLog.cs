/*
 * Writes diagnostic lines for the logging code itself, outside the Logger event pipeline;
 * LogToEventLog uses it to report its own write failures. Debug goes to standard output, while
 * Info, Warning and Error go to standard error, and every line is also sent to Trace listeners.
 */
using System;
using System.Diagnostics;

namespace VALNEVIK.Central.Common.AppServices
{
	internal static class InternalLog
	{
		#region PREFIX MESSAGES

		private const string ERROR_PREFIX = "InernalLog:ERROR ";
		private const string WARNING_PREFIX = "InernalLog:WARNING ";
		private const string INFO_PREFIX = "InernalLog:INFO ";
		private const string DEBUG_PREFIX	= "InernalLog:DEBUG ";

		#endregion PREFIX MESSAGES

		/// <summary>
		/// Any write failure is swallowed, so reporting a logging problem never throws back into
		/// the caller.
		/// </summary>
		private static void WriteOutLine(string message)
		{
			try
			{
                Console.Out.WriteLine(message);
                Trace.WriteLine(message);
			}
			catch 
			{
			}
		}

		private static void WriteErrorLine(string message)
		{
			try
			{
                Console.Error.WriteLine(message);
                Trace.WriteLine(message);
			}
			catch 
			{
			}
		}

		#region PUBLIC METHODS

		public static void Debug(string message)
		{
			Debug(message, null);
		}

		public static void Debug(string message, Exception exception)
		{
			WriteOutLine(DEBUG_PREFIX + message);


			// A null exception adds nothing; otherwise its ToString text, stack trace included,
			// follows as a separate line.
			if(exception != null)
			{
				WriteOutLine(exception.ToString());
			}
		}

		public static void Info(string message)
		{
			Info(message, null);
		}

		public static void Info(string message, Exception exception)
		{
			WriteErrorLine(INFO_PREFIX + message);

			if(exception != null)
			{
				WriteErrorLine(exception.ToString());
			}
		}

		public static void Warning(string message)
		{
			Warning(message, null);
		}

		public static void Warning(string message, Exception exception)
		{
			WriteErrorLine(WARNING_PREFIX + message);

			if(exception != null)
			{
				WriteErrorLine(exception.ToString());
			}
		}

		public static void Error(string message)
		{
			Error(message, null);
		}

		public static void Error(string message, Exception exception)
		{
			WriteErrorLine(ERROR_PREFIX + message);

			if(exception != null)
			{
				WriteErrorLine(exception.ToString());
			}
		}

		#endregion PUBLIC METHODS
	}
}
