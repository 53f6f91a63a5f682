/*
 * Keeps one process-wide set of jobs built from JobConfiguration and runs them on timers. Start
 * stops everything and rebuilds the list. Each job then either runs on its own timer or, in
 * single-thread mode, one shared timer runs the single-threaded jobs one after another. Start,
 * Stop and the shared timer's pass all lock jobList, so a pass never runs while Start or Stop
 * changes the list or the timer.
 */
using System;
using System.Collections;
using System.Threading;
using PelraNex.Configuration;

namespace PelraNex
{
    [Serializable]
    public class Jobs
    {
        static Jobs(){
            _jobs=new Jobs();
        }
        private static readonly Jobs _jobs;
        private Timer singleTimer;
        private Hashtable jobList=new Hashtable();
        private DateTime _created;
        private DateTime _started;
        private DateTime _completed;
        private bool _isRunning;
        private Guid _id;
        /// <summary>
        /// Milliseconds between shared passes; 900000 ms is 15 minutes.
        /// </summary>
        private int Interval =900000;// 15 minutues
        public static Jobs Instance()
        {
            return _jobs;
        }

        private Jobs()
        {
            _created=DateTime.Now;
        }

        public Hashtable CurrentJobs
        {
            get
            {
                return jobList;
            }
        }
        public override string ToString()
        {
            // Minutes is derived from Interval; for example, 900000 gives 15.
            return string.Format("Created: {0}, LastStart: {1}, LastStop: {2}, IsRunning: {3}, Minutes: {4}", _created, _started, _completed, _isRunning, Interval/60000);
        }
        public Guid CurrentId
        {
            get{return _id;}
        }
        public void Start()
        {
            // The shared timer's pass runs under the same lock.
            lock (jobList)
            {
                // A new id on each Start is handed to the jobs that get their own timer.
                _id = Guid.NewGuid();
                // The lock is reentrant on the same thread, so this call does not block; it
                // disposes the old jobs and timer before the rebuild.
                Stop();
             
                JobConfiguration config=JobConfiguration.GetConfig();
                bool singleThread=config.SingleThread;
                if(config.SingleThread){
                    try
                    {
                        // Minutes become milliseconds, so 5 gives 300000; if reading the setting
                        // throws, the 15-minute default is used.
                        Interval=config.Minutes*60000;
                    }
                    catch {
                        Interval=900000;
                    }
                }
                Type type;
                Job job;
                foreach(JobNode node in config.Jobs)
                {
                    type=Type.GetType(node.Type);
                    // Nodes whose type cannot be resolved are skipped, and a second node with an
                    // existing name is ignored.
                    if(type!=null&&!jobList.Contains(node.Name)){
                        job=new Job(type,node);
                        jobList[node.Name]=job;
                        // A job gets its own timer unless single-thread mode is on and the job is
                        // single-threaded; such jobs wait for the shared timer.
                        if(!singleThread||!job.SingleThreaded)
                        {
                            job.InitializeTimer(_id);
                        }
                    }
                }
                if(singleThread)
                {
                    singleTimer=new Timer(new TimerCallback(call_back),null,Interval,Interval);
                }
            }
        }

        private void call_back(object state)
        {
            // Start and Stop change the list and the timer under the same lock. A pass that
            // begins after Stop finds no timer and does nothing.
            lock (jobList)
            {
                if (singleTimer == null) return;
                _isRunning=true;
                _started=DateTime.Now;
                // The timer is paused during the pass so a slow pass cannot overlap the next one,
                // then rearmed for a full interval once the pass ends.
                singleTimer.Change(Timeout.Infinite,Timeout.Infinite);
                foreach(Job job in jobList.Values)
                {
                    // Only enabled, single-threaded jobs that are not already running execute
                    // here, one at a time.
                    if(job.Enabled&&job.SingleThreaded&&!job.IsRunning)
                    {
                        job.ExecuteJob();
                    }
                }
                singleTimer.Change(Interval,Interval);
                _isRunning=false;
                _completed=DateTime.Now;
            }
        }

        public void Stop()
        {
            lock (jobList)
            {
                if (jobList != null)
                {
                    foreach (Job job in jobList.Values)
                    {
                        job.Dispose();
                    }
                    jobList.Clear();
                }
                // Disposing and nulling the shared timer makes any pass that starts afterwards
                // return at once.
                if (singleTimer != null)
                {
                    singleTimer.Dispose();
                    singleTimer = null;
                }
            }
        }
        /// <summary>
        /// Detects weather an job specified is enabled or disabled.
        /// </summary>
        /// <param name="jobName">The name of the job</param>
        /// <returns>True if the job was enabled, False if either the job was disabled or not in the list</returns>
        public bool IsJobEnabled(string jobName)
        {
            // Unknown names report false rather than throwing.
            if(!jobList.Contains(jobName))
            return false;
            return ((Job)jobList[jobName]).Enabled;
        }
    }
}
