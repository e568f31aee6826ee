using System.Collections.Generic;

namespace Lanravia
{
    /// <summary>
    /// 定时任务：由任务计时器按间隔执行
    /// </summary>
    public interface IMySubmitJob
    {
        /// <summary>
        /// 执行，json 为该任务在配置中的参数；返回（是否成功，说明）
        /// </summary>
        KeyValuePair<bool, string> Execute(string json = null);
    }
}
