/*
 * Holds one scheduled job's settings as plain fields behind properties that XmlSerializer maps to
 * same-named XML attributes, so a job entry in configuration deserializes into this object. Each
 * field has a default that is kept when its attribute is absent: enabled, single-threaded,
 * shutdown check off, 15 minutes, and an empty name and type.
 */
using System;
using System.Xml.Serialization;

namespace PelraNex.Configuration
{
	[Serializable()]
	
	public class JobNode
	{
		private bool _enabled=true;
		private string _name="";
		/// <summary>
		/// Interval in minutes, 15 unless the Minutes attribute is present; the property does no
		/// range check, so zero or negative values pass through unchanged.
		/// </summary>
		private int _minutes=15;
        private bool _singleThread = true;
        private bool _enableShutDown = false;
        private string _type = "";

        /// <summary>
        /// 是否以单线程运行。
        /// </summary>
        [XmlAttribute("SingleThreaded")]
        public bool SingleThreaded
        {
            get { return _singleThread; }
            set { _singleThread = value; }
        }

        
        [XmlAttribute("Minutes")]
        public int Minutes
        {
            get{return _minutes;}
            set{_minutes = value;}
        }

        /// <summary>
        /// 启用应用程序关闭检查。
        /// </summary>
        [XmlAttribute("EnableShutDown")]
        public bool EnableShutDown
        {
            get { return _enableShutDown; }
            set { _enableShutDown = value; }
        }

        /// <summary>
        /// 任务名称。
        /// </summary>
        [XmlAttribute("Name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// 该任务是否有效。
        /// </summary>
        [XmlAttribute("Enabled")]
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }


        /// <summary>
        /// 任务对应的类名。
        /// </summary>
        [XmlAttribute("Type")]
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

		
	}
}
