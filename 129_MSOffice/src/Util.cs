using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace MSOffice
{
    public class Util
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

        /// <summary>
        /// Office程序name(可执行文件名，如Excel、winWord、msAccess)是否已安装：查注册表的App Paths；
        /// 未安装且showMsg时提示
        /// </summary>
        public static bool OfficeInstalled(string name, bool showMsg)
        {
            string key = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\" + name + ".exe";
            bool installed = false;
            using (Microsoft.Win32.RegistryKey appPath = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key))
            {
                installed = appPath != null;
            }
            if (!installed && showMsg)
            {
                FenbeVel.WpfUtil.WinMsgBox(string.Format("{0} is not installed.", name), FenbeVel.DHMsgBoxIcon.Warning);
            }
            return installed;
        }
    }
}
