/*
 * Wraps one configured scheduled job. ExecuteTask runs the job's instance, logs any exception, and
 * records start and end times around a running flag. InitializeTimer starts a periodic timer for
 * the job. Each tick first checks that TaskManager's current id still equals the id the timer was
 * started with, and disposes the timer when it does not, so timers from an earlier start stop
 * themselves. Otherwise a tick runs the job only when it is enabled and not already running.
 */
namespace PelraNex
{
    using System;
    using System.Threading;
    using PelraNex.Diagnostics;

    /// <summary>
    /// TaskManager 中运行的一个计划任务
    /// </summary>
    public class Task : IDisposable
    {
        private TaskNode node;
        private Timer timer;
        private Guid managerId;
        private bool isRunning;
        private DateTime lastStarted = DateTime.MinValue;
        private DateTime lastEnd = DateTime.MinValue;

        public Task(TaskNode node)
        {
            this.node = node;
        }

        public string Name { get { return node.Name; } }
        public bool Enabled { get { return node.Enabled; } }
        public bool IsRunning { get { return isRunning; } }
        public DateTime LastStarted { get { return lastStarted; } }
        public DateTime LastEnd { get { return lastEnd; } }
        public TaskThreadType ThreadType { get { return node.ThreadType; } }
        public bool Timing { get { return node.Timing; } }
        /// <summary>
        /// 运行间隔（分钟）
        /// </summary>
        public int Minutes { get { return node.Interval; } }
        public int Hour { get { return node.Hour; } }
        public int Minute { get { return node.Minute; } }

        /// <summary>
        /// Multi 任务按自己的间隔运行；TaskManager 以新的 id 重新启动后，旧定时器停止
        /// </summary>
        public void InitializeTimer(Guid id)
        {
            managerId = id;
            // The interval is in minutes: 5 gives 300000 ms for both the first delay and the
            // period, while 0 gives a zero period, so the timer fires just once, at once.
            int period = Minutes * 60000;
            timer = new Timer(new TimerCallback(call_back), null, period, period);
        }

        private void call_back(object state)
        {
            if (TaskManager.Instance().CurrentId != managerId)
            {
                Dispose();
                return;
            }
            if (Enabled && !isRunning)
                ExecuteTask();
        }

        public void ExecuteTask()
        {
            isRunning = true;
            lastStarted = DateTime.Now;
            try
            {
                node.TaskInstance().Execute();
            }
            catch (Exception e)
            {
                Log.WriteError("task " + Name + ": " + e.ToString());
            }
            finally
            {
                lastEnd = DateTime.Now;
                isRunning = false;
            }
        }

        public void Dispose()
        {
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }
    }
}
