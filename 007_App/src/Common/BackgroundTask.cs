using System;
using System.ComponentModel;
using System.Windows.Forms;
using SelsaTiaGui;

namespace Common
{
    /// <summary>
    /// 抽象类, 处理后台线程
    /// </summary>
    public abstract class BackgroundTask
    {
        /// <summary>
        /// 处理后台线程
        /// </summary>
        /// <param name="bw">状态</param>
        /// <param name="e"></param>
        public abstract void RunTask(BackgroundWorker bw, DoWorkEventArgs e);

    }

    /// <summary>
    ///  收到事件数据, 事件参数类
    /// </summary>
    public abstract class TaskResult : System.EventArgs
    {
        /// <summary>
        /// Base type for the values the tasks store in DoWorkEventArgs.Result; the UI casts it back
        /// to the concrete result type.
        /// </summary>
        protected TaskResult()
        {

        }
    }
}
