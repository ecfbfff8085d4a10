using System;

namespace Project
{
    public partial class DHProject
    {
        // 重算窗口的三步操作（TresetRcmWindows / TcloseRcmWindows 调用）；窗口属于它自己的线程，经其 Dispatcher 执行

        /// <summary>
        /// 设置窗口的计算问题提示
        /// </summary>
        private static void SetRcmWindowTips(DHShowSchedule window, string strTips)
        {
            window.Dispatcher.Invoke(new Action(() => window.CalcProblemTips = strTips));
        }

        /// <summary>
        /// 显示提示并打开窗口
        /// </summary>
        private static void ShowRcmWindowTips(DHShowSchedule window)
        {
            window.Dispatcher.Invoke(new Action(() => window.ShowTips()));
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        private static void CloseRcmWindow(DHShowSchedule window)
        {
            window.Dispatcher.Invoke(new Action(() => window.Close()));
        }
    }
}
