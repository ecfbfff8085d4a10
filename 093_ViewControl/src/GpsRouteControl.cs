/*
 * Hosts the GPS route map panel in the plot framework and links it to the project, the chat, the
 * signal tree and the exporter. InitParam runs once after construction. It passes the panel to the
 * chat and the controller and project to the parameter view, subscribes to active-run changes and
 * loads the map. When the active run changes, the chat is refreshed and then sent the first GPS
 * signal found. Signals come from the active run in analysis mode and from the online query
 * otherwise. CloseChat unsubscribes and disposes the panel.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Algorithm;
using System.Windows.Controls;
using ObdeVio;
using ExportDataPlugin;
using ExportData;
using System.Windows.Forms;

namespace ViewControl
{
    class GpsRouteControl : WpfControl
    {
        /// <summary>
        /// Created in the constructor and set as Content; it is never reassigned, and CloseChat
        /// disposes it.
        /// </summary>
        MainPanel m_MainPanel;
        public GpsRouteControl()
        {
            m_MainPanel = new MainPanel();
            this.Content = m_MainPanel;
        }

        public void InitParam(GpsRouteView view)
        {
            Display.Chat chat = GetChat(); //获取chat对象
            if (chat != null)
            {
                (chat as GpsRouteChat).SetParam(m_MainPanel);
            }

            view.SetParam(m_MainController, m_Project, m_IsAnalysis);
            m_Project.ActiveRunChanged += new EventHandler<EventActiveRunArgs>(m_Project_ActiveRunChanged);

            m_MainPanel.SetParam(m_MainController);
            m_MainPanel.AutoLoadMap();

        }

        private void m_Project_ActiveRunChanged(object sender, EventArgs e)
        {
            // The chat gets REFRESH first, and only then does UpdateSignal send it the new run's
            // first GPS signal.
            ExtFun.SendCmd(m_Chat, ChatCommand.REFRESH, null, null);//活动run时，刷新树

            UpdateSignal();

        }
        /// <summary>
        /// Only the first GPS signal is sent, together with its serial number; if the lookup finds
        /// none, nothing is sent.
        /// </summary>
        public void UpdateSignal()
        {
            List<Signal> lstAllSignal;
            FindAllSignal(out lstAllSignal);
            if (lstAllSignal.Count > 0)
            {
                ExtFun.SendCmd(m_Chat, (int)XMsgCmd.CMD_SELECT_DEL_ONE, lstAllSignal[0], lstAllSignal[0].GetSerialNumber());
            }
        }
        /// <summary>
        /// Always returns a list, which is empty when there is no lookup source; the query asks for
        /// GPS-type signals only.
        /// </summary>
        private void FindAllSignal(out List<Signal> lstAllSignal)
        {
            lstAllSignal = new List<Signal>();

            List<int> query = new List<int>();
            query.Add(SIGNAL_TYPE.SIGNAL_TYPE_GPS);
            ILookupSignal lookupSignal = null;
            if (m_IsAnalysis)
            {
                lookupSignal = m_Project.GetActiveIRun();
            }
            else
            {
                lookupSignal = m_OnlineSignalQuery;
            }
            if (lookupSignal != null)
            {
                lookupSignal.FindSignal(query, ref lstAllSignal, true, false);
            }
        }
        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            DelOrAndLine(signainfo);
            FireSelectSignalChanged();
        }

        /// <summary>
        /// Returns false when the signal cannot be found, or when it has GPS attributes whose type
        /// is neither longitude nor latitude. Returns true in every other case, including when no
        /// lookup source exists or the signal has no GPS attributes.
        /// </summary>
        public override bool IsDisplayOnTreeControl(SignalInfo info)
        {
            //类型不对，不显示
            ILookupSignal lookupSignal = null;
            if (m_IsAnalysis)
            {
                lookupSignal = m_Project.GetActiveIRun();
            }
            else
            {
                lookupSignal = m_OnlineSignalQuery;
            }
            if (lookupSignal != null)
            {
                Signal signal = lookupSignal.FindSignal(info.SignalType, info.SerialNumber);
                if (signal == null)
                    return false;
                GPSChnAttri attri = signal.GetAttri() as GPSChnAttri;
                if (attri != null)
                {
                    if (attri.m_nGPSType != (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_LONG && attri.m_nGPSType != (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_LAT)
                        return false;
                }
            }

            return true;
        }

        public override void CloseChat()
        {
            m_Project.ActiveRunChanged -= new EventHandler<EventActiveRunArgs>(m_Project_ActiveRunChanged);//这样在m_Project对象销毁之后，就不需要再做其他额外的处理了
            base.CloseChat();

            if (m_MainPanel != null)
            {
                m_MainPanel.Dispose();
            }
        }
        /// <summary>
        /// Type picks the file format. The time range and instant index come from the data preview,
        /// the decimal count comes from the chat with 3 as the fallback, and the signals come from
        /// the chat's signal list.
        /// </summary>
        public void Export(int Type)
        {
            ExportParam param = new ExportParam();
            ExportUserSelTmpParam Tmpparam = new ExportUserSelTmpParam();

            param.OutputType = Type;//文件格式0：DXN；1：CSV
            param.IsForPopMenu = true;//true;使用导出菜单导出曲线， false:使用数据预览导出
            //获取时间瞬时值
            PreviewInfo preview_info = m_DataPreView.GetTimeArea();
            Tmpparam.m_nInstantIndex = preview_info.InstantIndex;
            Tmpparam.m_dbBeginTime = preview_info.StartTime;
            Tmpparam.m_dbEndTime = preview_info.EndTime;
            int decimal_num = 3; //默认导出三位小数
            if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, Display.QUERY_ID.OPERATE_QUERY_Y_DIGITS, null, null))
            {
                // DigitalCount is set only when the query succeeds; otherwise the fallback of 3
                // stays in decimal_num and is not passed on.
                decimal_num = (int)m_QueyCmd.m_wParam;
                param.DigitalCount = decimal_num;
            }
            if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, (int)Command_ID.ID_VIEW_QUERY_SIGNALINFOLIST, null, null))
            {
                List<SignalInfo> lstSignalInfo = m_QueyCmd.m_wParam as List<SignalInfo>;
                foreach (SignalInfo info in lstSignalInfo)
                {
                    // Signals that can no longer be found by run, type and serial number are
                    // skipped.
                    Signal s = m_SignalQuery.FindSignal(info.RunSerialNumber, info.SignalType, info.SerialNumber);
                    if (s != null)
                    {
                        Tmpparam.m_SaveSignal.Add(s);
                    }
                }
                lstSignalInfo = null;
            }

            // Stays true when zero or one signal is selected, so those cases export to a single
            // file.
            bool SameSampleRate = true;
            //只支持导出等采样数据
            if (Tmpparam.m_SaveSignal.Count > 0)
            {
                float sampleFreq = Tmpparam.m_SaveSignal[0].GetSampleFreq();
                for (int i = 1; i < Tmpparam.m_SaveSignal.Count; i++)
                {
                    // Rates within 0.1 of the first signal's rate count as equal: 100.0 and 100.05
                    // share one file, while 100 and 200 do not.
                    if (Math.Abs(Tmpparam.m_SaveSignal[i].GetSampleFreq() - sampleFreq) > 0.1)
                    {
                        SameSampleRate = false;
                        break;
                    }
                }
            }
            //采样率不同时，不支持合并导出
            if (SameSampleRate)
            {
                param.IsSaveInOneFile = true;
            }
            else
            {
                param.IsSaveInOneFile = false;
            }
            param.IsRelativeTime = true;//true;使用相对时间 false;使用绝对时间

            Export export = new Export();

            export.OutPut(param, Tmpparam, this, null);
        }

        /// <summary>
        /// 数据预览时间段
        /// </summary>
        /// <returns></returns>
        public PreviewInfo GetPreviewInfo()
        {
            PreviewInfo info = null;
            // Returns null when no data preview exists.
            if (m_DataPreView != null)
            {
                info = m_DataPreView.GetTimeArea();
            }
            return info;
        }
    }
}
