/*
 * Hosts the statistical table in WPF, showing whatever user control the shared TableHelper
 * supplies and swapping it when the helper raises TableTypeChanged. After a swap it asks the chart
 * for the selected lines and replays them, so the new table lists the same signals.
 * ChangeSelectLine turns signal infos into signals through m_SignalQuery and sends them to the
 * chart as a ReportData_UpData command. The getters pass inherited references to the plugin that
 * builds the helper. CloseChat removes the event subscription.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ViewControl
{
    public class StatTableControl : WpfControl
    {
        private TableHelper m_TableHelper;
        public StatTableControl()
        {

        }
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="tableHelper"></param>
        public void SetParam(TableHelper tableHelper)
        {
            m_TableHelper = tableHelper;
            m_TableHelper.TableTypeChanged += m_TableHelper_TableTypeChanged;

            // The content is set at once, so the first table appears without waiting for the
            // event.
            SetControlContent();
        }
        /// <summary>
        /// 显示方式改变
        /// </summary>
        void m_TableHelper_TableTypeChanged()
        {
            SetControlContent();

            // Skipped when there is no chat or signal finder, in which case the new table starts
            // without a replayed selection.
            if (m_Chat != null && m_SignalQuery != null)
            {
                //查询选中的信号
                Display.QueryCommand command = new Display.QueryCommand((int)Display.eQueryType.SelectLine);
                if (m_Chat.Query(command))
                {
                    List<Algorithm.SignalInfo> ItemInfos = command.m_wParam as List<Algorithm.SignalInfo>;
                    // bAdd is false here, and the same flag is passed unchanged into the
                    // ReportData_UpData command.
                    ChangeSelectLine(ItemInfos, false);

                    // Raised only when the chart answered the query.
                    FireSelectSignalChanged();
                }
            }
        }
        private void SetControlContent()
        {
            Content = m_TableHelper.GetUserControl();
        }
        public Common.IMainController GetIMainController()
        {
            return m_MainController;
        }
        public Algorithm.IProject GetProject()
        {
            return m_Project;
        }
        public Algorithm.IFindSignal GetIFindSignal()
        {
            return m_SignalQuery;
        }
        public Algorithm.IDataPreview GetDataPreview()
        {
            return m_DataPreView;

        }

        public override void ChangeSelectLine(Algorithm.SignalInfo signainfo)
        {
            DelOrAndLine(signainfo);
        }

        public override void ChangeSelectLine(List<Algorithm.SignalInfo> lstSignalInfo, bool bAdd)
        {
            // Nothing is sent for a null or empty list, or when there is no chat.
            if (lstSignalInfo == null || lstSignalInfo.Count == 0 || m_Chat == null)
            {
                return;
            }
            Dictionary<Algorithm.Signal, string> sig = new Dictionary<Algorithm.Signal, string>();
            for (int i = 0; i < lstSignalInfo.Count; i++)
            {
                Algorithm.SignalInfo signalInfo = lstSignalInfo[i];
                string runserial = signalInfo.RunSerialNumber;
                // Infos whose signal is not found are dropped. If all of them are dropped, an
                // empty dictionary is still sent.
                Algorithm.Signal signal = m_SignalQuery.FindSignal(runserial, signalInfo.SignalType, signalInfo.SerialNumber);
                if (signal != null)
                {
                    // A signal resolved more than once keeps the run serial of its last entry.
                    if (sig.ContainsKey(signal))
                    {
                        sig[signal] = runserial;
                    }
                    else
                    {
                        sig.Add(signal, runserial);
                    }

                }
            }
            ExtFun.SendCmd(m_Chat, (int)Common.eChat_Cmd.ReportData_UpData, sig, bAdd);
        }
        public void SetStyleParam(Display.StyleParamter obj)
        {
            if (m_TableHelper != null)
            {
                m_TableHelper.SetStyleParam(obj);
            }
        }
        public override void CloseChat()
        {
            base.CloseChat();
            if (m_TableHelper != null)
            {
                // Unsubscribing after the base close stops the shared helper from calling back
                // into this closed control.
                m_TableHelper.TableTypeChanged -= m_TableHelper_TableTypeChanged;
            }
        }
    }
}
