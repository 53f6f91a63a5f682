namespace PelraNex
{
    /// <summary>
    /// 后台任务：AsyncTaskManager.RegistTask 在新线程上运行 Target，Progress 报告进度
    /// </summary>
    public interface IAsyncTask
    {
        void Target();
        string Progress();
    }
}
