/*
 * Runs work on a thread-pool thread without waiting, carries the caller's HttpContext into it, and
 * logs any exception instead of letting it escape.
 */
using System;
using System.Threading.Tasks;

namespace Lanravia
{
    /// <summary>
    /// 后台任务
    /// </summary>
    public static class TaskHelper
    {
        /// <summary>
        /// 在后台执行（不等待结果），执行时仍可读到发起时的请求上下文
        /// </summary>
        public static void Run(Action action)
        {
            // Captured before Task.Run because the pool thread has no HttpContext.Current of its
            // own.
            var context = System.Web.HttpContext.Current;
            Task.Run(() =>
            {
                System.Web.HttpContext.Current = context;
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    LogHelper.DeBug(ex.ToString());
                }
                finally
                {
                    // Cleared afterwards so the pooled thread does not keep this request's context
                    // for later unrelated work.
                    System.Web.HttpContext.Current = null;
                }
            });
        }
    }
}
