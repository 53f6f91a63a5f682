/*
 * Runs configured background tasks through one process-wide instance created in the static
 * constructor. Start reads TaskConfiguration and wraps each node with a non-null TaskInstance in a
 * Task keyed by name, keeping the first of any repeated name. It hands multi-threaded tasks the
 * new run id through InitializeTimer and starts one shared timer, whose call_back runs the
 * single-threaded tasks. Stop disposes every task and the shared timer. Because Start calls Stop
 * first, a restart drops the previous task set.
 */
using System;

namespace PelraNex
{
    public class TaskManager
    {
        //单例
        private static readonly TaskManager tasks;
        private System.Threading.Timer singleTimer;

        private DateTime _created;
        private DateTime _started;
        private DateTime _completed;
        private bool isstart;
        private bool initialize;
        private System.Guid _id;

        static TaskManager()
        {
            tasks = new TaskManager();
        }

        public static TaskManager Instance()
        {
            return tasks;
        }

        private System.Collections.Hashtable taskList = new System.Collections.Hashtable();
        /// <summary>
        /// 900000 ms is 15 minutes. Start replaces it with the configured interval in minutes times
        /// 60000.
        /// </summary>
        private int Interval = 900000;

        //私有构造函数
        private TaskManager()
        {
            _created = System.DateTime.Now;
        }

        public System.Collections.Hashtable CurrentTasks
        {
            get { return taskList; }
        }



        public System.Guid CurrentId
        {
            get { return _id; }
        }

        public void Start()
        {
            // Set before anything else and never cleared by Stop, so Started means Start has been
            // called at least once.
            initialize = true;
            _id = System.Guid.NewGuid();
            Stop();

            _started = System.DateTime.Now;
            _completed = System.DateTime.MinValue;

            isstart = true;
            TaskConfiguration config = TaskConfiguration.GetConfig();
            Interval = config.Interval * 60000;
            Task task;
            foreach (TaskNode t in config.Items)
            {
                if (t.TaskInstance() != null)
                {
                    if (this.taskList.Contains(t.Name) == false)
                    {
                        task = new Task(t);
                        taskList[t.Name] = task;
                        if (t.ThreadType == TaskThreadType.Multi)
                        {
                            task.InitializeTimer(_id);
                        }
                    }
                }
            }
            singleTimer = new System.Threading.Timer(new System.Threading.TimerCallback(call_back), null, Interval, Interval);
        }

        public override string ToString()
        {
            // The label switches between start time and stop time, but both show _started, which
            // Stop also overwrites.
            string result = string.Format("{0}: {1}    ", isstart ? "启动时间" : "停止时间", _started);
            foreach (Task item in taskList.Values)
            {
                if (item != null && item.Enabled && item.IsRunning)
                {
                    result = result + item.Name + item.LastStarted + "开始执行   ";
                }
            }
            return result;
        }

        private void call_back(object state)
        {
            // Pauses the shared timer during the pass so no new tick fires while this one walks
            // the list. It is re-armed at the end of the pass.
            singleTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);

            foreach (Task item in taskList.Values)
            {
                //未运行才执行
                if (item.Enabled && item.ThreadType == TaskThreadType.Single && !item.IsRunning)
                {
                    //非定时
                    if (item.Timing == false)
                    {
                        TimeSpan ts = DateTime.Now - item.LastEnd;
                        // Adds half an interval of slack. With a 15-minute interval, 900000/120000
                        // gives 7.5, so a task with Minutes 60 runs once 52.5 minutes have passed
                        // since LastEnd. The tick nearest the due time therefore fires instead of
                        // the one after it.
                        if (ts.TotalMinutes + this.Interval / 120000.0 > item.Minutes)
                        {
                            item.ExecuteTask();
                        }
                    }
                    else
                    {
                        DateTime lastTime = item.LastEnd;
                        // Timed tasks run at most once a day, judged by comparing the date of the
                        // last end with today's.
                        if (lastTime.Date != DateTime.Now.Date)
                        {
                            // min is the signed distance in minutes from the configured
                            // Hour:Minute. With a 15-minute interval, a task set for 2:00 runs on
                            // a tick between 1:46 and 2:14, e.g. at 2:10 min is 10, which is under
                            // 15.
                            int min=(DateTime.Now.Hour - item.Hour) * 60 + DateTime.Now.Minute - item.Minute;
                            if (Math.Abs(min) < this.Interval / 60000)
                            {
                                item.ExecuteTask();
                            }
                        }
                    }
                }

            }
            singleTimer.Change(Interval, Interval);
            _completed = System.DateTime.Now;

        }


        public void Stop()
        {
            // Also records the stop moment in _started, which ToString reports when stopped.
            _started = System.DateTime.Now;

            isstart = false;
            if (taskList != null)
            {
                foreach (Task item in taskList.Values)
                {
                    item.Dispose();
                }
                taskList.Clear();
            }
            if (singleTimer != null)
            {
                singleTimer.Dispose();
                singleTimer = null;
            }
        }

        public DateTime CreateTime
        {
            get { return _created; }
        }


        public bool Started
        {
            get { return initialize; }
        }


        public bool IsTaskEnabled(string name)
        {
            // A name that is not in the current task list counts as disabled.
            if (!this.taskList.Contains(name))
            {
                return false;
            }
            else
            {
                return ((Task)taskList[name]).Enabled;
            }
        }
    }
}
