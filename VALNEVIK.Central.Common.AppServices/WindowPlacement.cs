using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

namespace VALNEVIK.Central.Common.AppServices
{
	/// <summary>
	/// This type allows the Windows "restore" state of a control to be serialized in a
	/// character encoding safe manner, suitable for export as an XML node.
	/// </summary>
	public class WindowPlacement
	{
		[Serializable]
		public struct RECT
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;

			public RECT(int left, int top, int right, int bottom)
			{
				Left = left;
				Top = top;
				Right = right;
				Bottom = bottom;
			}
		}

		[Serializable]
		public struct POINT
		{
			public int X;
			public int Y;

			public POINT(int x, int y)
			{
				X = x;
				Y = y;
			}
		}

		[Serializable]
		public struct WINDOWPLACEMENT
		{
			public int length;
			public int flags;
			public int showCmd;
			public POINT minPosition;
			public POINT maxPosition;
			public RECT normalPosition;
		}

		static readonly Encoding AsciiEncoding = new System.Text.ASCIIEncoding();
		static readonly XmlSerializer Serializer = new XmlSerializer(typeof(WINDOWPLACEMENT));

		private const int SW_SHOWNORMAL = 1;
		private const int SW_SHOWMINIMIZED = 2;

		[DllImport("user32.dll")]
		private static extern bool SetWindowPlacement(IntPtr hWnd, [In] ref WINDOWPLACEMENT lpwndpl);

		[DllImport("user32.dll")]
		private static extern bool GetWindowPlacement(IntPtr hWnd, out WINDOWPLACEMENT lpwndpl);

		/// <summary>
		/// Sets the Windows Placement details for a form
		/// </summary>
		/// <param name="windowHandle"></param>
		/// <param name="placementXml"></param>
		public static void SetPlacement(IntPtr windowHandle, string placementXml)
		{
			if (string.IsNullOrEmpty(placementXml)) return;

			WINDOWPLACEMENT placement;

			// Placement XML is written as ASCII by GetPlacement, so it is read back with the same
			// encoding.
			byte[] xmlBytes = AsciiEncoding.GetBytes(placementXml);

			try
			{
				using (MemoryStream memoryStream = new MemoryStream(xmlBytes))
				{
					placement = (WINDOWPLACEMENT)Serializer.Deserialize(memoryStream);
				}

				// SetWindowPlacement requires length to hold the struct size; flags are cleared
				// before restoring.
				placement.length = Marshal.SizeOf(typeof(WINDOWPLACEMENT));
				placement.flags = 0;
				// A window saved minimized is restored as normal so it does not reopen hidden in
				// the taskbar.
				placement.showCmd = (placement.showCmd == SW_SHOWMINIMIZED) ? SW_SHOWNORMAL : placement.showCmd;
				SetWindowPlacement(windowHandle, ref placement);
			}
			catch (System.InvalidOperationException)
			{
				//Placement XML was probably invalid. Continue on...
			}
		}

		/// <summary>
		/// Gets the Windows Placement details from a form
		/// </summary>
		/// <param name="windowHandle"></param>
		/// <returns></returns>
		public static string GetPlacement(IntPtr windowHandle)
		{
			WINDOWPLACEMENT placement;
			// The return value is ignored, so a failed call serializes whatever the struct holds.
			GetWindowPlacement(windowHandle, out placement);
			using (MemoryStream memoryStream = new MemoryStream())
			using (var xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.ASCII))
			{
				Serializer.Serialize(xmlTextWriter, placement);
				byte[] xmlBytes = memoryStream.ToArray();
				return AsciiEncoding.GetString(xmlBytes);
			}
		}

	}
}
