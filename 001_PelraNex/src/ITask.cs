namespace PelraNex
{
    /// <summary>
    /// 计划任务：tasks.config 中 TaskNode 的 TaskType 指向实现本接口的类（"类名,程序集"）
    /// </summary>
    public interface ITask
    {
        /// <summary>
        /// 用 TaskNode 的 Comments 初始化任务
        /// </summary>
        void Deserialize(string comments);

        void Execute();
    }

    /// <summary>
    /// Single：由 TaskManager 的公共定时器检查；Multi：任务有自己的定时器
    /// </summary>
    public enum TaskThreadType
    {
        Single,
        Multi
    }
}
