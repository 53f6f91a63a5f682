/*
 * Checks the scheduler's per-tick rules. It adds three counting tasks to the shared task
 * configuration, starts TaskManager and invokes its private timer callback twice by reflection.
 * The tasks' static counters show which ones ran. The finally block stops the manager and clears
 * the added items, so the other tests in the collection start clean.
 */
using System;
using System.Reflection;
using PelraNex;
using Xunit;

namespace Backend.Tests.Core
{
    [Collection("Site module")]
    public class TaskManagerTests
    {
        public class CountingTask : ITask
        {
            /// <summary>
            /// The counters are static so the counts survive whatever instances the manager creates
            /// from the type name.
            /// </summary>
            public static int Interval, Timed, Elsewhen;
            string name;
            /// <summary>
            /// Node sets Comments to the task name, so the counter that Execute increments matches
            /// the node.
            /// </summary>
            public void Deserialize(string comments) { name = comments; }
            public void Execute()
            {
                if (name == "interval") Interval++;
                if (name == "timed") Timed++;
                if (name == "elsewhen") Elsewhen++;
            }
        }

        static TaskNode Node(string name, bool timing, int hour, int minute)
        {
            TaskNode node = new TaskNode();
            node.Name = name;
            node.Comments = name;
            node.TaskType = typeof(CountingTask).AssemblyQualifiedName;
            node.Enabled = true;
            // Every node gets a 5-minute interval. Only the interval task depends on it: two ticks
            // a few milliseconds apart must run it once.
            node.Interval = 5;
            node.Timing = timing;
            node.Hour = hour;
            node.Minute = minute;
            return node;
        }

        // site/tasks.config ticks every minute; each tick runs an interval task whose minutes have
        // passed and a timed task in the minute of its hour and minute.
        [Fact]
        public void IntervalTaskRunsOncePerIntervalAndTimedTaskAtItsTime()
        {
            WebHost.Begin("http://127.0.0.1/default.aspx", "http://127.0.0.1/default.aspx");
            DateTime now = DateTime.Now;
            TaskConfiguration config = TaskConfiguration.GetConfig();
            config.Items.Add(Node("interval", false, 0, 0));
            config.Items.Add(Node("timed", true, now.Hour, now.Minute));
            // Adding twelve hours wraps past midnight through % 24 (hour 15 gives 3), so this hour
            // never matches the current one.
            config.Items.Add(Node("elsewhen", true, (now.Hour + 12) % 24, now.Minute));
            try
            {
                TaskManager.Instance().Start();
                MethodInfo tick = typeof(TaskManager).GetMethod("call_back", BindingFlags.NonPublic | BindingFlags.Instance);
                tick.Invoke(TaskManager.Instance(), new object[] { null });
                tick.Invoke(TaskManager.Instance(), new object[] { null });
            }
            finally
            {
                TaskManager.Instance().Stop();
                config.Items.Clear();
            }
            Assert.Equal(1, CountingTask.Interval);
            // If the clock moved into the next minute between the two readings, the timed count is
            // left unchecked, since its minute may already have passed.
            Assert.Equal(now.Minute == DateTime.Now.Minute ? 1 : CountingTask.Timed, CountingTask.Timed);
            Assert.Equal(0, CountingTask.Elsewhen);
        }
    }
}
