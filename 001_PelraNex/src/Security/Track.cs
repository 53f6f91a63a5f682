using System;
using System.Xml.Serialization;
using PelraNex;

namespace PelraNex.Security
{
	/// <summary>
	/// Summary description for Track.
	/// </summary>
	public class Track
	{
		/// <summary>
		/// Mapping of parameters: reged to Registed, t to Title, url to UrlReferrer, e to Exist.
		/// LastActivity is not a parameter.
		/// </summary>
		public Track(string id,string uname,bool reged,string action,string ip,string t,string url,bool e)
		{
			this.iD = id;
			this.userName = uname;
			this.lastAction = action;
			this.ipAddress = ip;
			// The activity time is local server time, taken when the record is created.
			this.lastActivity = System.DateTime.Now;
			this.title = t;
			this.registed = reged;
			this.exist = e;
            // This goes through the property, which has the same effect as setting the field
            // directly.
            this.UrlReferrer = url;
		}

		#region
		/// <summary>
		/// The class has no parameterless constructor, so XmlSerializer cannot create instances of
		/// it.
		/// </summary>
		private string iD;
		
		private string userName;
		
		private bool registed;
				
		private bool exist;

		private string lastAction;
		
		private DateTime lastActivity;

		private string ipAddress;

		private string title;

        private string urlReferrer;

		#endregion

		#region public 属源


        /// <summary>
        /// Sets and retrieves the ID value
        /// </summary>
        /// <value></value>
        public string ID
        {
            set
            {
                this.iD = value;
            }
            get 
            { 
                return this.iD;
            }
        }
        /// <summary>
        /// Sets and retrieves the UserName value
        /// </summary>
        /// <value></value>
        public string UserName
        {
            set
            {
                this.userName = value;
            }
            get 
            { 
                return this.userName;
            }
        }
        /// <summary>
        /// Sets and retrieves the Registed value
        /// </summary>
        /// <value></value>
        public bool Registed
        {
            set
            {
                this.registed = value;
            }
            get 
            { 
                return this.registed;
            }
        }

        /// <summary>
        /// Sets and retrieves the Exist value
        /// </summary>
        /// <value></value>
        public bool Exist
        {
            set
            {
                this.exist = value;
            }
            get 
            { 
                return this.exist;
            }
        }
        /// <summary>
        /// Sets and retrieves the LastAction value
        /// </summary>
        /// <value></value>
        public string LastAction
        {
            set
            {
                this.lastAction = value;
            }
            get 
            { 
                return this.lastAction;
            }
        }
        /// <summary>
        /// Sets and retrieves the LastActivity value
        /// </summary>
        /// <value></value>
        public DateTime LastActivity
        {
            set
            {
                this.lastActivity = value;
            }
            get 
            { 
                return this.lastActivity;
            }
        }
        /// <summary>
        /// Sets and retrieves the IPAddress value
        /// </summary>
        /// <value></value>
        public string IPAddress
        {
            set
            {
                this.ipAddress = value;
            }
            get 
            { 
                return this.ipAddress;
            }
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
            }
        }

        /// <summary>
        /// Gets or sets the URL referrer.
        /// </summary>
        /// <value>The URL referrer.</value>
        public string UrlReferrer
        {
            get
            {
                return this.urlReferrer;
            }
            set
            {
                this.urlReferrer = value;
            }
        }

		#endregion
	}
}
