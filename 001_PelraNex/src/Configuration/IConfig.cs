namespace PelraNex.Configuration
{
    /// <summary>
    /// ConfigManager 读写的配置：改动后 Changed() 为 true，保存后被置为 false
    /// </summary>
    public interface IConfig
    {
        bool Changed();
        void Changed(bool changed);
        /// <summary>
        /// 配置文件名，如 general.config
        /// </summary>
        string GetConfigfile();
    }

    /// <summary>
    /// 按 JobNode 的设置定时执行的工作
    /// </summary>
    public interface IJob
    {
        void Execute(JobNode node);
    }
}
