using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.AccessControl;
using Microsoft.Win32;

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
		/// source; it is locked on each use.
		/// </summary>
		static List<string> s_SourceList = new List<string>();

		/// <summary>
		/// The descriptor of a log whose key holds no CustomSD value yet: the default of the
		/// Application log.
		/// </summary>
		const string DEFAULT_LOG_CUSTOM_SD = "O:BAG:SYD:(D;;0xf0007;;;AN)(D;;0xf0007;;;BG)(A;;0xf0007;;;SY)(A;;0x7;;;BA)(A;;0x7;;;SO)(A;;0x3;;;IU)(A;;0x3;;;SU)(A;;0x3;;;S-1-5-3)(A;;0x3;;;S-1-5-33)(A;;0x1;;;S-1-5-32-573)";

		/// <summary>
		/// Create event log source.
		/// This is different from .NET method since it includes event log fix for different win 2k3/vista/win7/win 2008
		/// </summary>
		public static bool CreateSource(string source, string logName)
		{
			if (string.IsNullOrEmpty(source)) { throw new ArgumentException("source"); }
			if (string.IsNullOrEmpty(logName)) { throw new ArgumentException("logName"); }

			lock (s_SourceList)
				if (s_SourceList.Contains(source))
					return true;

			string sourcePath = HKLM_EVENTLOG_ROOT_KEY + logName;
			try
			{
				if (!EventLog.SourceExists(source))
					EventLog.CreateEventSource(source, logName);

				// The CustomSD value is read from the log's key, not the source's; a missing key
				// makes GetValue return null, and the exception is caught below. A missing value
				// gives the default descriptor, so a whole descriptor is written back.
				string fixedPermission = Registry.GetValue(sourcePath, "CustomSD", DEFAULT_LOG_CUSTOM_SD) as string;
				// Appends an ACE granting authenticated users write access to the log, only if it
				// is not already present.
				if (fixedPermission.IndexOf("(A;;0x0002;;;AU)") == -1)
					fixedPermission += "(A;;0x0002;;;AU)";

				Registry.SetValue(sourcePath, "CustomSD", fixedPermission);//NOTE: MS suggested syntax for allow unauth pon win vista reg key
				lock (s_SourceList)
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
				if (EventLog.SourceExists(source))
				{
					// Only sources that exist are deleted; a missing source still returns true.
					EventLog.DeleteEventSource(source);
					lock (s_SourceList)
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
