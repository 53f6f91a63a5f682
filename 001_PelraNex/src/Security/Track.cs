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
		public Track(string id,string userName,bool registed,string action,string ip,string title,string urlReferrer,bool exist)
		{
			this.id = id;
			this.userName = userName;
			this.lastAction = action;
			this.ipAddress = ip;
			// The activity time is local server time, taken when the record is created.
			this.lastActivity = System.DateTime.Now;
			this.title = title;
			this.registed = registed;
			this.exist = exist;
            // This goes through the property, which has the same effect as setting the field
            // directly.
            this.UrlReferrer = urlReferrer;
		}

		#region
		/// <summary>
		/// The class has no parameterless constructor, so XmlSerializer cannot create instances of
		/// it.
		/// </summary>
		private string id;
		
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
                this.id = value;
            }
            get 
            { 
                return this.id;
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
