/*
 * Renders the text of a server file as a literal. At pre-render, when a file name is set and the
 * page is not in the designer, the file is read with the chosen charset and put into Text. The
 * charset falls back to the configured charset and then to gb2312. A missing folder or file is
 * created empty, so the control then renders nothing instead of failing.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.ComponentModel;
using PelraNex.Configuration;

namespace PelraNex.Controls
{
	[System.Drawing.ToolboxBitmap(typeof(IncludeControl), "Resource.Control.bmp")]
	[System.Web.UI.ToolboxData("<{0}:IncludeControl runat=server></{0}:IncludeControl>")]
    [System.ComponentModel.Designer(typeof(PelraNex.Controls.Design.DefaultDesginer))]
	public class IncludeControl : Literal
	{
		/// <summary>
		/// 文件名
		/// </summary>
		[Category("Appearance")]
		[PersistenceMode(PersistenceMode.Attribute)]
		[DefaultValue("")]
        [System.ComponentModel.Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string FileName
		{
			get
			{
				object oValue = ViewState["FileName"];
				if (oValue != null)
				{
					return (string)oValue;
				}
				else
				{
					return "";
				}
			}
			set
			{
				ViewState["FileName"] = value;
			}
		}

		[DefaultValue("gb2312")]
		[Category("Appearance")]
		[PersistenceMode(PersistenceMode.Attribute)]
		public string CodeName
		{
			get
			{
				object o = ViewState["CodeName"];
				if (o != null)
				{
					return (string)o;
				}
				// When unset, the configured charset is used; GetStringFromFile adds the gb2312
				// fallback if that is empty too.
				return GeneralConfig.Charset;
			}
			set
			{
				ViewState["CodeName"] = value;
			}
		}


		protected override void OnPreRender(EventArgs e)
		{
            if (!string.IsNullOrEmpty(FileName) && !this.DesignMode)
			{
				Text = GetStringFromFile(FileName,CodeName);
			}
            base.OnPreRender(e);
		}

		/// <summary>
		/// 通过文件名获得文本信息
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="codeName"></param>
		/// <returns></returns>
		public static string GetStringFromFile(string fileName,string codeName)
		{
            if (string.IsNullOrEmpty(codeName))
            {
                codeName = GeneralConfig.Charset;
            }
            if (string.IsNullOrEmpty(codeName))
            {
                codeName = "gb2312";
            }

            // An unknown charset name throws here, outside the try below, so the exception reaches
            // the caller instead of becoming text.
            System.Text.Encoding codeEncode = System.Text.Encoding.GetEncoding(codeName);

            // Needs a current HTTP request; fileName is a virtual or application-relative path
            // that is mapped to disk.
            string path = HttpContext.Current.Server.MapPath(fileName);
            string dir = path.Replace(System.IO.Path.GetFileName(path), "");
            if (!System.IO.Directory.Exists(dir))
            {
                System.IO.Directory.CreateDirectory(dir);
            }
            if (!System.IO.File.Exists(path))
            {
                System.IO.File.Create(path).Close();
            }
            System.IO.StreamReader reader = null;
            try
            {
                reader = new System.IO.StreamReader(path, codeEncode);
                return reader.ReadToEnd();
            }
            catch (Exception ex)
            {

                // A read error's message is returned as the file text and is therefore rendered on
                // the page.
                return ex.Message;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
		}

	}
}
