using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.AccessControl;
using VALNEVIK.Central.Common.PFramework;
using Microsoft.Win32;
using LogType = System.Diagnostics.EventLog;

namespace VALNEVIK.Central.Common.AppServices
{
	/// <summary>
	/// This class wraps the .net event log to solve the issue that it creates source key on several location.
	/// This causes event log to fail when upgrade DLL with different path.
	/// </summary>
	public static class EventLogWrapper
	{
		const string HKLM_EVENTLOG_ROOT_KEY = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\EventLog\";
		/// <summary>
		/// Remembers sources already set up in this process so the registry work runs once per
		/// source; the list is not locked.
		/// </summary>
		static List<string> s_SourceList = new List<string>();

		/// <summary>
		/// Create event log source.
		/// This is different from .NET method since it includes event log fix for different win 2k3/vista/win7/win 2008
		/// </summary>
		public static bool CreateSource(string source, string logName)
		{
			if (string.IsNullOrEmpty(source)) { throw new ArgumentException("source"); }
			if (string.IsNullOrEmpty(logName)) { throw new ArgumentException("logName"); }

			if (s_SourceList.Contains(source))
				return true;

			string sourcePath = HKLM_EVENTLOG_ROOT_KEY + logName;
			try
			{
				if (!LogType.SourceExists(source))
					LogType.CreateEventSource(source, logName);

				// The CustomSD value is read from the log's key, not the source's; a missing key
				// makes GetValue return null, and the exception is caught below.
				string fixedPermission = Registry.GetValue(sourcePath, "CustomSD", string.Empty) as string;
				// Appends an ACE granting authenticated users write access to the log, only if it
				// is not already present.
				if (fixedPermission.IndexOf("(A;;0x0002;;;AU)") == -1)
					fixedPermission += "(A;;0x0002;;;AU)";

				Registry.SetValue(sourcePath, "CustomSD", fixedPermission);//NOTE: MS suggested syntax for allow unauth pon win vista reg key
				if(!s_SourceList.Contains(source))
					s_SourceList.Add(source);
			}
			catch (Exception exp)
			{
				InternalLog.Error(string.Format("Fail to create event log properly: {0}", exp.Message));
				return false;
			}
			return true;
		}

		/// <summary>
		/// Delete event log source.
		/// This is different from .NET method since it includes event log fix for different win 2k3/vista/win7/win 2008
		/// </summary>
		public static bool DeleteSource(string source)
		{
			if (string.IsNullOrEmpty(source))
				throw new ArgumentException("source");

			try
			{
				if (LogType.SourceExists(source))
				{
					// Only sources that exist are deleted; a missing source still returns true.
					LogType.DeleteEventSource(source);
					if (s_SourceList.Contains(source))
						s_SourceList.Remove(source);
				}
			}
			catch (Exception exp)
			{
				InternalLog.Error(string.Format("Fail to delete event log properly: {0}", exp.Message));
				return false;
			}
			return true;
		}

	}
}
