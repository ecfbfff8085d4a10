#define RELEASE

using System;
using System.Data;
using System.Windows;
using System.IO;
using System.Threading;
using System.Windows.Threading;
using System.Diagnostics;

namespace DORVAREN
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd,int cmdShow);
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        static bool illegalCopy;
        private const string ISAUTO = "-Auto";

        string m_strLastString;
        long   m_nSameCount;
        DateTime m_Write;

        public App()
        {
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            this.Startup += new StartupEventHandler(App_Startup);
            this.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);   
            this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/LORDELIX.Theming;component/Source/DHAssets.xaml", UriKind.Relative) });
            this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/DH.CustomControls;component/Themes/Office2010/Silver.xaml", UriKind.Relative) });
            m_strLastString = "";
            m_nSameCount = 1;
            m_Write = DateTime.Now;
        }

        [STAThread]
        public static void Main(string[] args)
        {
            try
            {
                bool bSingleInstance = true;
                foreach (string arg in args)
                {
                    if (arg == ISAUTO)
                    {
                        bSingleInstance = false;
                        break;
                    }
                }
                string path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "HardWareCfg.ini");
                ObdeVio.CommonIniFile file = new ObdeVio.CommonIniFile(path);
                int nMultiClient = file.ReadInt("SystemParameter", "MultiClient", 0);
                int nMainServer = file.ReadInt("SystemParameter", "MainServer", 1);
                int nMultiProcess = file.ReadInt("SystemParameter", "MultiProcess", 0);
                if (((nMultiClient == 1) && (nMainServer != 1)) && (nMultiProcess == 0))
                {
                    bSingleInstance = false;
                }
                int id;
                Process[] processesByName;
                if (bSingleInstance)//激活已运行的实例
                {
                    id = Process.GetCurrentProcess().Id;
                    processesByName = Process.GetProcesses();//得到正在运行的进程
                    foreach (System.Diagnostics.Process proccess in processesByName)
                    {
                        if (proccess.Id != id)
                        {
                            try
                            {
                                FileVersionInfo mainModule = proccess.MainModule.FileVersionInfo;
                                if (mainModule.ProductName == "DORVAREN")//如果此进程的产品名称为DHDAS
                                {
                                    if (mainModule.CompanyName == "JALNETEC")//如果此进程的公司名称为DHTEST
                                    {
                                        ShowWindowAsync(proccess.MainWindowHandle, 1);//则显示该进程，并将其激活
                                        SetForegroundWindow(proccess.MainWindowHandle);
                                        return;
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }

#if DEBUG
                CheckEnvironmentVar();
#elif RELEASE
                CheckLegalCopy();
#endif

                string path2 = System.IO.Path.Combine(ObdeVio.Utility.CfgDir, @ObdeVio.MultiLanguage.LanguageType);
                string str3 = System.IO.Path.Combine(path2, "QueryInfo.xml");
                if (!System.IO.File.Exists(str3))
                {
                    FenbeVel.WpfUtil.WinMsgBox(1169, FenbeVel.DHMsgBoxIcon.Warning);
                    App.illegalCopy = true;
                }
                else
                {
                    string str6 = System.IO.Path.Combine(ObdeVio.Utility.CfgDir, "menu", "soft.xml");
                    if (!System.IO.File.Exists(str6))
                    {
                        FenbeVel.WpfUtil.WinMsgBox(1169, FenbeVel.DHMsgBoxIcon.Warning);
                        App.illegalCopy = true;
                    }
                    else
                    {
                        if (App.illegalCopy)
                        {
                            return;
                        }
                        if (!ObdeVio.Utility.IsCOMRegistered("BE2DDC3D-230E-4A6A-9502-30D3AF268705"))
                        {
                            if (FenbeVel.WpfUtil.WinMsgBox(744, FenbeVel.DHMsgBoxIcon.Question))
                            {
                                if (!RegisterHardWare())
                                {
                                    FenbeVel.WpfUtil.WinMsgBox(745, FenbeVel.DHMsgBoxIcon.Warning);
                                    return;
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                        App app = new App();
                        app.InitializeComponent();
                        app.Run();

                    }
                }
            }
            catch
            {
            }            
        }

        private void App_Startup(object sender, StartupEventArgs e)
        {
            MilaRix.NaviWindow win = new MilaRix.NaviWindow();
            if (win.m_IsOnlyOnePackage == false)
            {
                win.ShowDialog();
            }
            else
            {
                win.ShowSoftPackage(0);
                win.Close();
            }
        }

        [Conditional("DEBUG")]
        private static void CheckEnvironmentVar()
        {
            string str = Environment.GetEnvironmentVariable("JALNETEC", EnvironmentVariableTarget.User);
            if (string.Compare(AppDomain.CurrentDomain.BaseDirectory, str, true) != 0)
            {
                Environment.SetEnvironmentVariable("JALNETEC", AppDomain.CurrentDomain.BaseDirectory, EnvironmentVariableTarget.User);
            }
        }

        [Conditional("RELEASE")]
        private static void CheckLegalCopy()
        {
            string str = ObdeVio.Utility.GetEnvironmentPath();
            if (string.Compare(AppDomain.CurrentDomain.BaseDirectory, str, true) != 0)
            {
                FenbeVel.WpfUtil.WinMsgBox(1001, FenbeVel.DHMsgBoxIcon.Warning);
                illegalCopy = true;
                return;
            }
            str = System.IO.Path.Combine(ObdeVio.Utility.CfgDir, "Dhuat.dhl");
            if (!File.Exists(str))
            {
                FenbeVel.WpfUtil.WinMsgBox(1156, FenbeVel.DHMsgBoxIcon.Warning);
                illegalCopy = true;
                return;
            }

            string filename;
            filename = System.IO.Path.Combine(ObdeVio.Utility.BaseDir, "msrd100.dll");
            ObdeVio.Utility.RemoveFileReadOnlyProp(filename);
            if (ObdeVio.AuthQuery.GetValue(ObdeVio.AuthQuery.CfgOption.CheckLegal) != "1")
            {
                return;
            }
            DateTime time;
            int num2;
            time = DateTime.Now;
            num2 = 0;
            if (File.Exists(filename))
            {
                FileStream stm;
                stm = File.Open(filename, FileMode.OpenOrCreate);
                try
                {
                    BinaryReader m;
                    m = new BinaryReader(stm);
                    try
                    {
                        time = DateTime.FromBinary(m.ReadInt64());
                        num2 = m.ReadInt32();
                    }
                    catch 
                    {
                    }
                    finally
                    {
                        if (m != null)
                        {
                            m.Dispose();
                        }
                    }
                }
                finally
                {
                    if (stm != null)
                    {
                        stm.Dispose();
                    }
                }
            }
            
            if (DateTime.Now > time)
            {
                time = DateTime.Now;
            }
            if (time <= ObdeVio.ExtFun.ToDateTime(ObdeVio.AuthQuery.GetValue(ObdeVio.AuthQuery.CfgOption.AppEdate)))
            {
                num2 = 0;
                TimeSpan span;
                span = ObdeVio.ExtFun.ToDateTime(ObdeVio.AuthQuery.GetValue(ObdeVio.AuthQuery.CfgOption.AppEdate)) - ObdeVio.ExtFun.ToDateTime(time.ToLongDateString());
                int days = span.Days;
                if (days <= 10)
                {
                    //提示工厂本计算机将于n天之内过期；
                    MessageBox.Show(string.Format(ObdeVio.MultiLanguage.GetText(1025), days.ToString()));
                }
            }
            else
            {
                if (num2 >= 3)
                {
                    FenbeVel.WpfUtil.WinMsgBox(1000, FenbeVel.DHMsgBoxIcon.Warning);
                    illegalCopy = true;
                }
                else
                {
                    MessageBox.Show(string.Format(ObdeVio.MultiLanguage.GetText(1026), num2.ToString()));
                    num2++;
                }
            }

            FileStream stream = File.Open(filename, FileMode.OpenOrCreate);
            try
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(time.ToBinary());
                    writer.Write(num2);
                }
            }
            finally
            {
                if (stream != null)
                {
                    ((IDisposable)stream).Dispose();
                }
            }
        }

        private static bool RegisterHardWare()
        {
            ObdeVio.Utility.RunDosCmd(string.Format("regsvr32 \"{0}\" /s", System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DHHardWare.dll")));
            Thread.Sleep(1000);
            if (ObdeVio.Utility.IsCOMRegistered("BE2DDC3D-230E-4A6A-9502-30D3AF268705"))
            {
                return true;
            }
            return false;
        }
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            ObdeVio.Utility.WriteLog(string.Format("Current Domain Unhandled Exception\t{0}", e.ExceptionObject),
                ObdeVio.Utility.LogLevel.Error);
        }
        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            e.Handled = true;
            string strMsg = string.Format("App Dispatcher Unhandled Exception\t{0}\r\n{1}", e.Exception.Message, e.Exception.StackTrace);
            if (strMsg == m_strLastString)
            {
                m_nSameCount++;
                TimeSpan ts;
                ts = DateTime.Now - m_Write;
                if (ts.TotalSeconds >= 1)
                {
                    ObdeVio.Utility.WriteLog(string.Format("SameException {0}", m_nSameCount),
                        ObdeVio.Utility.LogLevel.Error);
                }
                return;
            }
            if (m_nSameCount > 1)
            {
                ObdeVio.Utility.WriteLog(string.Format("SameException {0}", m_nSameCount),
                    ObdeVio.Utility.LogLevel.Error);
            }
            m_nSameCount = 1;
            ObdeVio.Utility.WriteLog(strMsg,
                ObdeVio.Utility.LogLevel.Error);
            m_strLastString = strMsg;
            m_Write = DateTime.Now;
        }

    }
}
