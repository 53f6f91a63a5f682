/*
 * Renders a list of file inputs with a button that adds more on the client, and on postback saves
 * every posted file whose extension is not in a blocked list into a folder of the site. OnLoad
 * adds the upload button and sets the form to multipart so files are sent. Clicking the button
 * runs Upload, which fills the saved-name list read through FilesName, and then calls OnSaved as a
 * hook for subclasses. Each file is written by the overridable SaveFile, and its name is replaced
 * by a time-based one unless Rechristen is false.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Web;
using System.Text;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Drawing;
using PelraNex.Controls.Design;
using PelraNex.Configuration;

namespace PelraNex.Controls
{
    [ToolboxData("<{0}:ExtendFileUpload runat=server></{0}:ExtendFileUpload>")]
    [ToolboxBitmap(typeof(ExtendFileUpload), "Resource.Control.bmp")]
    [Designer(typeof(DefaultDesginer))]
    public class ExtendFileUpload : WebControl
    {
        

        /// <summary>
        /// Added as a child in OnLoad so its Click is raised on postback, and it is rendered inside
        /// the paragraph by base.RenderContents.
        /// </summary>
        Button upload = new Button();

        private List<string> fileArray;

        /// <summary>
        /// 服务器会执行的文件类型，不保存
        /// </summary>
        private static readonly string[] scriptExtensions = { ".aspx", ".ascx", ".ashx", ".asmx", ".asax", ".axd", ".master", ".config", ".cs", ".vb", ".svc", ".asp", ".cshtml", ".vbhtml" };

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.Controls.Add(upload);
            upload.Text = "上传";
            upload.Click += new EventHandler(this.upload_Click);
            // Recreated on every load, so FilesName only holds the files saved during the current
            // request.
            fileArray = new List<string>();
           
            Page.Form.Enctype = "multipart/form-data";
        }

        /// <summary>
        /// 文件相对与目录
        /// </summary>
        public virtual string FilePath
        {
            get {
                object obj = ViewState["FilePath"];
                if(obj != null) return (string)obj;
                // Without a stored value the folder comes from GeneralConfig.FileUrl.
                return GeneralConfig.FileUrl;
            }
            set { ViewState["FilePath"] = value; }
        }

        /// <summary>
        /// 为文件重新命名.
        /// </summary>
        public bool Rechristen
        {
            get { 
                object obj = ViewState["Rechristen"];
                if (obj == null) return true;
                return (bool)obj; 
            }
            set { ViewState["Rechristen"] = value; }
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        public string[] FilesName
        {
            get { return fileArray.ToArray(); }
        }

        protected virtual void Upload()
        {
            HttpFileCollection files = Page.Request.Files;
            try
            {
                for (int i = 0; i < files.Count; i++)
                {
                    HttpPostedFile pf = files[i];

                    string fileName = System.IO.Path.GetFileName(pf.FileName);
                    // Skips inputs left blank, which post an empty name, and names whose extension
                    // is in the blocked list. With Rechristen on, file index 2 named photo.JPG is
                    // saved as the current FileTime, then "_2", then ".JPG", so the extension
                    // keeps its case.
                    if (!String.IsNullOrEmpty(fileName) && !Utils.InArray(System.IO.Path.GetExtension(fileName), scriptExtensions, true))
                    {
                        // 加上序号，同一时刻保存的几个文件不会同名
                        if (Rechristen) fileName = DateTime.Now.ToFileTime().ToString() + "_" + i.ToString() + System.IO.Path.GetExtension(pf.FileName);
                        fileArray.Add(SaveFile(pf, fileName)); 
                    }
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        protected virtual string SaveFile(System.Web.HttpPostedFile pf, string fileName)
        {
            // The disk path is FilePath, a slash and the name, mapped through MContext; the
            // returned name is what goes into FilesName.
            pf.SaveAs(MContext.Current.MapPath(FilePath + "/" + fileName));
            return fileName;
            
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            StringBuilder sb = new StringBuilder();
            // The list id is built from ClientID so that the button's __addfile call finds this
            // control's list.
            sb.Append("<ul id='" + this.ClientID + "_files' style='list-style-type: decimal;'>");
            // Every input is named File, and Upload reads all of Request.Files, so it also picks
            // up files posted by other inputs on the page.
            sb.Append("<li><input type='file' name='File'></li>");
            sb.Append("</ul>");
            sb.Append("<p style='text-align:center'><button type='button' id='add' onclick='__addfile(\"" + this.ClientID + "_files\")'>增加</button>&nbsp;");
            writer.Write(sb.ToString());
            base.RenderContents(writer);
            writer.Write("</p>");
        }

        private void upload_Click(object sender, EventArgs e)
        {
            this.Upload();
            OnSaved();
        }

        protected virtual void OnSaved() { }


        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Registered once per control type, so several instances on a page share one __addfile
            // function.
            if (!Page.ClientScript.IsClientScriptBlockRegistered(GetType().FullName))
            {
                string addFileScript = "<script type='text/javascript'>function __addfile(id){var li = document.createElement('li');li.innerHTML= \"<input type='file' name='File'>\"; document.getElementById(id).appendChild(li); }</script>";
                Page.ClientScript.RegisterClientScriptBlock(this.GetType(), this.GetType().FullName, addFileScript);
            }
        }
    }
}
