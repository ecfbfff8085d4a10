using System;
using System.ServiceProcess;
using Common;
using ObdeVio;
using Project;

namespace MainController
{
    public partial class MainControl
    {
        /// <summary>
        /// 一次存盘停止的状态：停止的运行由框架窗口的线程结束保存（保存引起的停止）
        /// </summary>
        private sealed class SampleStopState
        {
            public MainControl Owner;
            public Run _run;

            public void StoreEndWithSaving()
            {
                Owner.EndStoreSample(_run.m_RunSerialNumber, true);
            }
        }

        /// <summary>
        /// 一次瞬态采样结束（界面线程）：先通知计算本次瞬态；仪器要求再启动时，带参数的继续采下一次瞬态，
        /// 不带参数的按触发停止（自动新建运行时接着采样）
        /// </summary>
        private sealed class SampleEndContext
        {
            public TrigSampleEndEventArgs TrigArgs;
            public MainControl Owner;

            public void ProcessSampleEnd()
            {
                if (Owner.TrigSampleEndHandler != null)
                {
                    Owner.TrigSampleEndHandler(Owner, TrigArgs);
                }
                if (!TrigArgs.bNeedStart)
                {
                    return;
                }
                if (TrigArgs.startparam.m_ActiveGroupChnManage == null)
                {
                    Owner.Stop(true, true);
                    return;
                }
                if (Owner.TrigSampleFinishedHandler != null)
                {
                    Owner.TrigSampleFinishedHandler(Owner, TrigArgs);
                }
                Owner.InstrumentStartSample(TrigArgs.startparam, TrigArgs.m_nInstantIndex + 1);
            }
        }
    }

    /// <summary>
    /// 控制器的文字由ObdeVio.MultiLanguage给出：取其语言即载入config/语言/language.xml
    /// </summary>
    internal static class LocalLanguage
    {
        internal static string GetLanguage(MainControl controller)
        {
            return MultiLanguage.LanguageType;
        }
    }

    /// <summary>
    /// 按名称停止、启动Windows服务（如Windows Time与Network Time Protocol的切换）
    /// </summary>
    internal static class SystemServices
    {
        internal static bool SystemServiceClose(string serviceName)
        {
            return ChangeService(serviceName, ServiceControllerStatus.Stopped);
        }

        internal static bool SystemServiceOpen(string serviceName)
        {
            return ChangeService(serviceName, ServiceControllerStatus.Running);
        }

        private static bool ChangeService(string serviceName, ServiceControllerStatus status)
        {
            try
            {
                using (ServiceController service = new ServiceController(serviceName))
                {
                    if (service.Status != status)
                    {
                        if (status == ServiceControllerStatus.Running)
                            service.Start();
                        else
                            service.Stop();
                        service.WaitForStatus(status, TimeSpan.FromSeconds(30));
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message, Utility.LogLevel.Warn);
                return false;
            }
        }
    }
}
