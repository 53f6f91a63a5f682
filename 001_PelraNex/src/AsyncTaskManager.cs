/*
 * Keeps one process-wide table of background tasks, keyed by task ID, and prunes it on a timer.
 * RegistTask wraps, names and starts each task, then adds it to the table. Every five seconds
 * call_back disposes the tasks that report stopped and removes their entries. Both take a lock on
 * the same table.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace PelraNex
{
    public class AsyncTaskManager
    {
        public Hashtable CurrentTasks
        {
            get { return taskList; }
        }

        private readonly static AsyncTaskManager tasks;
        private Hashtable taskList = new Hashtable();
        private Timer _timer;

        static AsyncTaskManager()
        {
            tasks = new AsyncTaskManager();
        }

        public static AsyncTaskManager Instance()
        {
            return tasks;
        }

        private AsyncTaskManager()
        {
            // The first sweep runs 5000 ms after the instance is built, then every 5000 ms.
            // Holding the timer in a field keeps it reachable, so it isn't collected.
            _timer = new Timer(new TimerCallback(call_back), null, 5000, 5000);
        }

        public void RegistTask(IAsyncTask task, string name)
        {
            AsyncTask t = new AsyncTask(task);
            t.Name = name;
            t.Start();
            // The timer's sweep and AsyncTaskInfo use the table from other threads.
            lock (taskList)
                taskList.Add(t.ID, t);
        }

        private void call_back(object state)
        {
            try
            {
                List<string> deleteKeys = new List<string>();

                lock (taskList)
                foreach (string key in taskList.Keys)
                {
                    AsyncTask t = taskList[key] as AsyncTask;
                    if (t.IsStopped)
                    {
                        t.Dispose();
                        deleteKeys.Add(key);
                    }
                }

                // Removal needs a second pass because a Hashtable can't change while its keys are
                // enumerated. Any exception ends that tick silently and leaves the entries for the
                // next one.
                lock (taskList)
                foreach (string key in deleteKeys)
                {
                    taskList.Remove(key);
                }
            }
            catch { }
        }
    }
}
