/*
 * Builds HTML for a file path. Image extensions get an img tag, audio and video extensions get an
 * embedded media object sized by Width and Height, and anything else gets a link whose text is the
 * file name. FileRenderString picks the template from the lowercased extension, so the only state
 * is the constructor's path and the two sizes.
 */
using System;
using System.Web;
using System.IO;

namespace PelraNex.Scripting
{
	public class FileRender
	{
		/// <summary>
		/// The path as given to the constructor; FileName reduces it to its last segment.
		/// </summary>
		private string fileName;
		/// <summary>
		/// Default media object size in pixels, 500 by 400, used until Width or Height is set.
		/// </summary>
		private int width=500;
		private int height=400;
		public int Width{
			get{return width;}
			set{width=value;}
		}
		public int Height{
			get{return height;}
			set{height=value;}
		}

		/// <summary>
		/// Each extension list is one dotted string searched with IndexOf; for example, .mp3 is
		/// found at index 8.
		/// </summary>
		string mediaExt=".avi.wav.mp3";
		string imageExt=".gif.jpg.jpeg.png";
		/// <summary>
		/// Placeholder {0} takes the file path in all three templates, and aCode's {1} takes the
		/// file name.
		/// </summary>
		string imageCode="<img src='{0}' border='0'/>";
		string aCode="<a href='{0}'>{1}</a>";
		/// <summary>
		/// {0} is the file path, {1} the Width property and {2} the height field, both in pixels
		/// and always equal. The param values are fixed.
		/// </summary>
		string mediaCode=@" <object id=MediaPlayer1 classid=clsid:22D6F312-B0F6-11D0-94AB-0080C74C7E95 style='width: {1}px; height: {2}px'>
                          <param name='filename' value='{0}'>
                          <param name='AutoStart' value='-1'>
                          <param name='Enabled' value='-1'>
                          <param name='ShowControls' value='-1'>
                          <param name='ShowGotoBar' value='0'>
                          <param name='ShowStatusBar' value='-1'>
                          <param name='EnableFullScreenControls' value='0'>
                          <param name='EnablePositionControls' value='0'>
                          <param name='Volume' value='0'>
                          <param name='DisplaySize' value='4'>
                          <param name='SendErrorEvents' value='0'>
                          <param name='enableContextMenu' value='0'>
                          <param name='EnableTracker' value='-1'>
                          <param name='AudioStream' value='-1'>
                          <param name='AutoSize' value='0'>
                          <param name='AnimationAtStart' value='-1'>
                          <param name='AllowScan' value='-1'>
                          <param name='AllowChangeDisplaySize' value='-1'>
                          <param name='AutoRewind' value='0'>
                          <param name='Balance' value='0'>
                          <param name='BaseURL' value=''>
                          <param name='BufferingTime' value='5'>
                          <param name='CaptioningID' value>
                          <param name='ClickToPlay' value='-1'>
                          <param name='CursorType' value='0'>
                          <param name='CurrentPosition' value='-1'>
                          <param name='CurrentMarker' value='0'>
                          <param name='DefaultFrame' value>
                          <param name='DisplayBackColor' value='0'>
                          <param name='DisplayForeColor' value='16777215'>
                          <param name='DisplayMode' value='0'>
                          <param name='InvokeURLs' value='-1'>
                          <param name='Language' value='-1'>
                          <param name='Mute' value='0'>
                          <param name='PlayCount' value='1'>
                          <param name='PreviewMode' value='0'>
                          <param name='Rate' value='1'>
                          <param name='SAMILang' value>
                          <param name='SAMIStyle' value>
                          <param name='SAMIFileName' value>
                          <param name='SelectionStart' value='-1'>
                          <param name='SelectionEnd' value='-1'>
                          <param name='SendOpenStateChangeEvents' value='-1'>
                          <param name='SendWarningEvents' value='-1'>
                          <param name='SendKeyboardEvents' value='0'>
                          <param name='SendMouseClickEvents' value='0'>
                          <param name='SendMouseMoveEvents' value='0'>
                          <param name='SendPlayStateChangeEvents' value='-1'>
                          <param name='ShowCaptioning' value='0'>
                          <param name='ShowAudioControls' value='-1'>
                          <param name='ShowDisplay' value='0'>
                          <param name='ShowPositionControls' value='-1'>
                          <param name='ShowTracker' value='-1'>
                          <param name='TransparentAtStart' value='0'>
                          <param name='VideoBorderWidth' value='0'>
                          <param name='VideoBorderColor' value='0'>
                          <param name='VideoBorder3D' value='0'>
                          <param name='WindowlessVideo' value='0'>                         
                        </object>  ";

		public FileRender(string file)
		{
			fileName=file;
		}

		public string FileName
		{
			get
			{
				// For example, a/b/song.mp3 gives song.mp3.
				return Path.GetFileName(fileName);
			}
		}

		public string FileRenderString()
		{
			// Lowercasing lets .JPG match. A file with no extension gives an empty string and
			// falls through to the link.
			string ext=Path.GetExtension(fileName).ToLower();
			// The Length check is needed because IndexOf of an empty string returns 0 and would
			// match every list. Images are tested before media, and anything else becomes a link;
			// for example, docs/a.pdf gives <a href='docs/a.pdf'>a.pdf</a>.
			if(ext.Length>0 && imageExt.IndexOf(ext)>-1)
			{ return String.Format(imageCode,fileName); }
			else if(ext.Length>0 && mediaExt.IndexOf(ext)>-1)
			{ return String.Format(mediaCode,fileName,Width,height);}
			else 
				return String.Format(aCode,fileName,FileName);
			
		}
	}
}
