/*
 * Static pass-through to CommonDataProvider for image records: add one, look one up by file name,
 * or list all.
 */
using System.Data;
using PelraNex;
using DorreTor.Components.Providers;

namespace DorreTor.Components
{
	/// <summary>
	/// Summary description for Images.
	/// </summary>
	public class Images
	{
		public Images()
		{
		}


        public static _Image AddImage(_Image img)
        {
            return CommonDataProvider.AddImage(img);
        }

        public static string GetImage(string filename)
        {
            string[] images = CommonDataProvider.GetImages(filename);
            // Returns the first match for the file name, or an empty string when there is none.
            return images.Length > 0 ? images[0] : string.Empty;
        }

        public static DataTable getImages()
        {
            
            return CommonDataProvider.GetImages();
        }


	}
}
