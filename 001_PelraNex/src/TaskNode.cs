/*
 * Describes scheduled tasks read from tasks.config. TaskConfiguration holds the global Enabled
 * flag, Interval and the TaskNode list, and is cached with a dependency on the file. Each TaskNode
 * carries one task's schedule and the type name used to create its ITask. GetConfig and Save need
 * a live HttpContext to map the file path.
 */
namespace PelraNex
{
    using System;
    using System.Web;
    using PelraNex;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [XmlRoot("Tasks")]
    [Serializable]
    public class TaskConfiguration
    {
        private bool enabled;
        private List<TaskNode> items = new List<TaskNode>();
        /// <summary>
        /// Default used when the Interval attribute is absent from the file.
        /// </summary>
        private int interval = 15;

        #region 定义节点

        [XmlArray("Items")]
        public List<TaskNode> Items
        {
            get
            {
                return this.items;
            }
            set
            {
                this.items = value;
            }
        }

        [XmlAttribute("Enabled")]
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                this.enabled = value;
            }
        }

        [XmlAttribute("Interval")]
        public int Interval
        {
            get
            {
                return this.interval;
            }
            set
            {
                this.interval = value;
            }
        }
        #endregion

        public static TaskConfiguration GetConfig()
        {
            string filename = HttpContext.Current.Server.MapPath(PelraNex.Configuration.AppSettings.ConfigPath  + "tasks.config");
            string cacheKey = "____TaskConfiguration";
            TaskConfiguration config = MCache.Get(cacheKey) as TaskConfiguration;
            if (config == null)
            {
                XmlSerializer xs = new XmlSerializer(typeof(TaskConfiguration));
	
                System.Web.Caching.CacheDependency cd = new System.Web.Caching.CacheDependency(filename);

                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.Load(filename);
                System.Xml.XmlNode node = xmlDoc.SelectSingleNode("Tasks");

                System.Xml.XmlNodeReader reader = new System.Xml.XmlNodeReader(node);
                config = xs.Deserialize(reader) as TaskConfiguration;

                // The dependency drops the cached object when tasks.config changes; until then
                // every caller shares the same instance.
                MCache.Max(cacheKey, config, cd);
            }
            return config;
        }

        /// <summary>
        /// 读配置节点属性
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public TaskNode this[string name]
        {
            get
            {
                foreach (TaskNode node in this.Items)
                {
                    // Matching ignores case and trims only the argument, so " Mail " finds a node
                    // named "mail"; the first match wins and an unknown name gives null.
                    if (node.Name.ToLower() == name.ToLower().Trim())
                    {
                        return node;
                    }
                }
                return null;
            }
        }

        public TaskNode this[int index]
        {
            get
            {
                // An index outside the list throws ArgumentOutOfRangeException.
                return this.Items[index];
            }
        }

        public void Save()
        {
            string file = PelraNex.Configuration.AppSettings.ConfigPath;
            string fileName = HttpContext.Current.Server.MapPath(file + "tasks.config");
            this.Save(fileName);
        }

        public void Save(string fileName)
        {
            XmlSerializer xs = new XmlSerializer(typeof(TaskConfiguration));
            // XmlWriter.Create overwrites any existing file, and the write also evicts the copy
            // cached by GetConfig.
            System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(fileName);
            xs.Serialize(writer, this);
            writer.Close();
        }
    }

    [Serializable]
    public class TaskNode
    {
        private string comments = "";
        private int interval = 15;
        private string type;
        private TaskThreadType thread;
        private string name;
        private bool enabled;
        private bool timing;
        private int hour;
        private int minute;

        private ITask task;
        #region 定义节点
        [XmlAttribute("Interval")]
        public int Interval
        {
            get { return this.interval; }
            set { this.interval = value; }
        }

        [XmlAttribute("Hour")]
        public int Hour
        {
            // Negative values read as 0; the setter stores them unchanged.
            get { return this.hour >= 0 ? this.hour : 0; }
            set { this.hour = value; }
        }

        [XmlAttribute("Minute")]
        public int Minute
        {
            get { return this.minute >= 0 ? this.minute : 0; }
            set { this.minute = value; }
        }

        [XmlAttribute("Timing")]
        public bool Timing
        {
            get { return this.timing; }
            set { this.timing = value; }
        }

        [XmlAttribute("Name")]
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        [XmlAttribute("TaskType")]
        public string TaskType
        {
            get { return this.type; }
            set { this.type = value; }
        }

        [XmlAttribute("ThreadType")]
        public TaskThreadType ThreadType
        {
            get { return this.thread; }
            set { this.thread = value; }
        }

        [XmlAttribute("Enabled")]
        public bool Enabled
        {
            get { return this.enabled; }
            set { this.enabled = value; }
        }

        [XmlAttribute("Comments")]
        public string Comments
        {
            get { return this.comments; }
            set { this.comments = value; }
        }
        #endregion

        public ITask TaskInstance()
        {
            // The task is created once and kept; a disabled node without an instance returns null.
            if (this.Enabled && this.task == null)
            {
                // TaskType must be a name Type.GetType can resolve; an unknown name leaves task
                // null without changing Enabled.
                Type type = System.Type.GetType(this.TaskType);
                if (type != null)
                {
                    this.task = Activator.CreateInstance(type) as ITask;
                    // This is an assignment: if the created object is not an ITask, Enabled
                    // becomes false and later calls return null without retrying; otherwise the
                    // task reads its settings from the Comments text.
                    if (this.Enabled = this.task != null)
                    {
                        this.task.Deserialize(this.comments);
                    }
                }
            }
            return this.task;
        }
    }
}
