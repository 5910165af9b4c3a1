/*
 * Loads a named image file from an Images folder under the application base directory, returning
 * null when the name is null or the file does not exist.
 */
using System;
using System.Drawing;
using System.IO;

namespace VALNEVIK.Central.Common
{
	/// <summary>
	/// Summary description for Images.
	/// </summary>
	public class Images
	{
        public static System.Drawing.Image GetImage(string name)
        {
            string baseDirectory=AppDomain.CurrentDomain.BaseDirectory;
            baseDirectory = Path.Combine(baseDirectory, "Images") + Path.DirectorySeparatorChar;

            Image image=null;

            if (null!=name && File.Exists(baseDirectory+name))
            {
                // Image.FromFile keeps the file open until the returned image is disposed.
                image=Image.FromFile(baseDirectory+name);
            }
            return image;
        }
	}
}
