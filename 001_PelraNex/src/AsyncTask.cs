/*
 * Runs one IAsyncTask's Target method on its own dedicated thread and exposes the task's progress,
 * the thread's state, a start time and a per-instance GUID id. The constructor only creates the
 * thread. Start records the time and launches the thread, and Dispose aborts it.
 */
namespace PelraNex
{
    using System;
    using System.Threading;

    public class AsyncTask : IDisposable
    {
        private IAsyncTask _task;
        private Thread _thread;
        private string id = Guid.NewGuid().ToString();
        private string name;
        private DateTime started;

        public AsyncTask(IAsyncTask task)
        {
            this._task = task;
            // A null task throws here, and Target must take no arguments to fit ThreadStart.
            this._thread = new Thread(new ThreadStart(this._task.Target));
        }

        public void Dispose()
        {
            try
            {
                this._thread.Abort();
            }
            catch
            {
            }
        }

        public void Start()
        {
            this.started = DateTime.Now;
            // A second call throws ThreadStateException, because a thread can be started only
            // once.
            this._thread.Start();
        }

        public string TaskProgress()
        {
            return this._task.Progress();
        }

        public bool IsStopped
        {
            get
            {
                // This is false before Start, because the state is then Unstarted.
                return (this._thread.ThreadState == ThreadState.Stopped);
            }
        }

        public string ID
        {
            get
            {
                return this.id;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public DateTime StartedTime
        {
            get
            {
                return this.started;
            }
        }
    }
}
