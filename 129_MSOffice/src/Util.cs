using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace MSOffice
{
    internal class Util
    {
        [DllImport("user32.dll")]
        private static extern int GetWindowThreadProcessId(IntPtr hWnd, out int processId);

        /// <summary>
        /// 结束主窗口为hwnd的Excel进程，使退出后的Excel不残留在后台
        /// </summary>
        internal static void KillExcel(IntPtr hwnd)
        {
            int processId;
            GetWindowThreadProcessId(hwnd, out processId);
            try
            {
                Process.GetProcessById(processId).Kill();
            }
            catch (ArgumentException)
            {
                // 进程已经退出
            }
        }
    }
}
