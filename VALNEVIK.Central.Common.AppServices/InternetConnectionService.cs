using System;
using System.Runtime.InteropServices;
using System.Net;

namespace VALNEVIK.Central.Common.AppServices
{
	/// <summary>
	/// AdNet network check
	/// </summary>
	public class InternetConnectionService
	{
		/// <summary>
		/// Returns true if there is a connection to the internet
		/// </summary>
		/// <param name="flags">Flags for connection</param>
		/// <param name="reservedValue">Reserved value</param>
		/// <returns>returns true if there is a connection to the internet; else false</returns>
		[DllImport("wininet.dll", SetLastError = true)]
		private extern static bool InternetGetConnectedState(out int flags, int reservedValue);

		/// <summary>
		/// Returns wether the machine SYSTEM is connected to the internet For use in .Net 1.1
		/// </summary>
		/// <returns></returns>
		[Obsolete("Please use VALNEVIK.Client.Common.NetworkContext")]
		public static bool IsConnectedToInternet()
		{
			int flags;
			// The connection flags are discarded; only the overall result is returned.
			return InternetGetConnectedState(out flags, 0);
		}

		public static bool TestInternetConnection(string url)
		{
			if (string.IsNullOrEmpty(url))
				url = "http://www.google.com";
			try
			{
				// Success means the stream opened; nothing is read, and any exception means no
				// connection.
				using (var client = new WebClient())
				using (client.OpenRead(url))
					return true;
			}
			catch
			{
				return false;
			}
		}
	}
}
