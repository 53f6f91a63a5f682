/*
 * Holds the site-wide settings that XML serialization reads from and writes to general.config; any
 * element the file lacks keeps the initial value given here. Every property setter raises one
 * shared changed flag. Changed() reads that flag and Changed(bool) sets or clears it, so a caller
 * can tell whether anything was assigned since the flag was last cleared.
 */
using System;
using System.Xml.Serialization;

namespace PelraNex.Configuration
{
    /// <summary>
    /// general.config 的内容（XML 序列化），GeneralConfig 按属性名读写其中的值。
    /// web.config 的 Providers 节以键 GeneralConfigProvider 指向本类型。
    /// </summary>
    [Serializable]
    [XmlRoot("GeneralConfig")]
    public class GeneralConfigProvider : IConfig
    {
        /// <summary>
        /// Private, so it is not serialized; because XmlSerializer fills the object through the
        /// public setters, a freshly loaded instance already reports true until Changed(false) is
        /// called.
        /// </summary>
        private bool changed;

        /// <summary>
        /// A value below 1 passed to MCache.ResetFactor is raised to 1.
        /// </summary>
        private int _cacheFactor = 1;
        public int CacheFactor
        {
            get { return _cacheFactor; }
            // Setters mark the object changed even when the new value equals the old one, so
            // assigning the same value still makes Changed() return true.
            set { _cacheFactor = value; changed = true; }
        }

        private string _rewritePath = "";
        public string RewritePath
        {
            get { return _rewritePath; }
            set { _rewritePath = value; changed = true; }
        }

        private string _defaultRewritePath = "";
        public string DefaultRewritePath
        {
            get { return _defaultRewritePath; }
            set { _defaultRewritePath = value; changed = true; }
        }

        private string _theme = "";
        public string Theme
        {
            get { return _theme; }
            set { _theme = value; changed = true; }
        }

        private string _language = "";
        public string Language
        {
            get { return _language; }
            set { _language = value; changed = true; }
        }

        private string _siteTitle = "";
        public string SiteTitle
        {
            get { return _siteTitle; }
            set { _siteTitle = value; changed = true; }
        }

        private int _userIsOnlineTimeWindow = 15;
        public int UserIsOnlineTimeWindow
        {
            get { return _userIsOnlineTimeWindow; }
            set { _userIsOnlineTimeWindow = value; changed = true; }
        }

        private string _defaultRegisteUserGroup = "";
        public string DefaultRegisteUserGroup
        {
            get { return _defaultRegisteUserGroup; }
            set { _defaultRegisteUserGroup = value; changed = true; }
        }

        private string _fileProtect = "";
        public string FileProtect
        {
            get { return _fileProtect; }
            set { _fileProtect = value; changed = true; }
        }

        private string _folderProtect = "";
        public string FolderProtect
        {
            get { return _folderProtect; }
            set { _folderProtect = value; changed = true; }
        }

        private string _folderImage = "";
        public string FolderImage
        {
            get { return _folderImage; }
            set { _folderImage = value; changed = true; }
        }

        private string _fileUrl = "";
        public string FileUrl
        {
            get { return _fileUrl; }
            set { _fileUrl = value; changed = true; }
        }

        private string _charset = "";
        public string Charset
        {
            get { return _charset; }
            set { _charset = value; changed = true; }
        }

        public bool Changed()
        {
            return changed;
        }

        /// <summary>
        /// Passing false clears the flag so later setter calls can be detected; passing true marks
        /// the object changed without touching any value.
        /// </summary>
        public void Changed(bool changed)
        {
            this.changed = changed;
        }

        /// <summary>
        /// Only a bare file name is returned, with no directory.
        /// </summary>
        public string GetConfigfile()
        {
            return "general.config";
        }
    }
}
