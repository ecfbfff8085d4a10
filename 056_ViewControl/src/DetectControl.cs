/*
 * Hosts a WPF MainPanel as its content and ties one DetectManage instance, created in the
 * constructor, to the chat, the detect view, the panel and its data view, so they all share the
 * same signal lists and AirParam. Init gathers signals of three channel types, either from the
 * project's active run in analysis mode or from the online query, then initializes the chat, the
 * view and the panel and subscribes to panel, chat and project events. DisposeControl and
 * CloseChat remove those subscriptions. In analysis mode, changes to the preview time area
 * recompute detection values over a sample range; in online mode, each chat refresh recomputes
 * time statistics for the visible range.
 */
using ViewControl.Views;
using Algorithm;using System;
using System.Drawing;
using ObdeVio;
using System.Collections.Generic;
using System.Windows.Forms;
using Display;
namespace ViewControl
{
    public class DetectControl:WpfControl
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Assigned once in the constructor and never replaced, so every component given it in Init
        /// keeps a valid reference for the life of the control.
        /// </summary>
        private DetectManage m_DetectManage;

        protected override void Dispose(bool disposing)
        {
            DisposeControl();
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region 组件设计器生成的代码


      
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion
        /// <summary>
        /// Set as Content in the constructor; the other methods reach the curve and table through
        /// its m_DataView, so it must exist before Init runs.
        /// </summary>
        public MainPanel m_mainPanel;
        public DetectControl()
        {
            m_DetectManage = new DetectManage();
            this.Content = m_mainPanel = new MainPanel();
        }
        /// <summary>
        /// The steps run in a fixed order: signals are loaded into DetectManage first, because the
        /// chat, the view and the panel all read them while they initialize.
        /// </summary>
        public void Init(DetectView view)
        {
            List<Signal> lstAllSignal;
            FindAllSignal(out lstAllSignal);

            //建 DetectSignal
            m_DetectManage.SetAllSignal(lstAllSignal);
            m_DetectManage.SetIsAnalysis(m_IsAnalysis);

            //左边显示数据和结果的曲线绘制控件 
            Chat curveChat = GetChat();
            // Returning here also skips view and panel initialization and every event subscription
            // below, so the control then shows nothing and reacts to nothing.
            if (curveChat == null)
            {
                return;
            }
            // Only a DetectChat is handed the manager; any other Chat type goes on without it.
            if (curveChat is DetectChat)
            {
                (curveChat as DetectChat).Init(m_DetectManage);
            }

            view.Init(m_DetectManage);
            m_mainPanel.EventFuncIDChanged += mainPanel_EventFuncIDChanged;
            m_mainPanel.EventSignalTypeChanged += mainPanel_EventSignalTypeChanged;
           
            //右边显示 空调声品质检测, 及页面题目 , 再次初始化
            m_mainPanel.Init(m_DetectManage,m_MainController.IsSampling());

            //chat 消息处理
            Chat curveDataChat = m_mainPanel.m_DataView.m_Curve.GetChat();
            // Removed again in DisposeControl; both lines must stay paired so the data view's chat
            // holds no handler after disposal.
            curveDataChat.ChatMaxMinChanged += SetPreViewMaxMin;
            // With no project, active-run changes are never seen and UpdateSignal is never called
            // from here.
            if (m_Project != null)
            {
                m_Project.ActiveRunChanged += m_Project_ActiveRunChanged;
            }
        }
        void m_Project_ActiveRunChanged(object sender, EventActiveRunArgs e)
        {
            UpdateSignal();
        }
        /// <summary>
        /// Does nothing unless DetectManage reports that the source signals differ from the ones it
        /// holds. When they differ, it reloads them, resets the valid signals, reselects through
        /// the function-ID handler, redraws the curves and, if preview records exist, shows a
        /// localized message and clears them.
        /// </summary>
        public void UpdateSignal()
        {
            List<Signal> lstAllSignal;
            FindAllSignal(out lstAllSignal);
            
            if (m_DetectManage.IsOriginSignalChanged(lstAllSignal))
            {
                m_DetectManage.SetAllSignal(lstAllSignal);
                m_DetectManage.InitAllValidSignal(false);
                mainPanel_EventFuncIDChanged(true);
                m_mainPanel.m_DataView.ChangeCurveLines();


                if (m_DetectManage.LstPreviewRecord.Count > 0)
                {
                    MessageBox.Show(ObdeVio.MultiLanguage.GetText(32799), ObdeVio.MultiLanguage.GetText(32794),
                                      MessageBoxButtons.OK);
                    m_DetectManage.ClearPreviewRecord();
                }
            }
        }

        /// <summary>
        /// Always leaves a non-null list; it stays empty when no signal source is available.
        /// </summary>
        private void FindAllSignal(out List<Signal> lstAllSignal)
        {
            lstAllSignal = new List<Signal>();
            List<int> lstTypeID = new List<int>();
            lstTypeID.Add((int)ChannelTypeDefinition.CHN_SOUND_PRESSURE);               //1
            lstTypeID.Add((int)ChannelTypeDefinition.CHN_BUILDING_VIBRATION);           //3
            lstTypeID.Add((int)ChannelTypeDefinition.CHN_STRAIN);                       //6


            ILookupSignal signalPlugin = null;
            if (m_IsAnalysis)
            {
                signalPlugin = m_Project.GetActiveIRun();
            }
            else
            {
                signalPlugin = m_OnlineSignalQuery;
            }
            // With a null source, nothing is searched and the caller receives the empty list
            // created above.
            signalPlugin?.FindSignal(lstTypeID, ref lstAllSignal, true, false);
        }

        /// <summary>
        /// 设置视图的属性状态
        /// </summary>
        public override void InitControl(bool bLoadLayOut)
        {
            // The base initialization runs first, and the panel styles are reset afterwards.
            base.InitControl(bLoadLayOut);
            m_mainPanel.ReSetStyleParam();
        }
       
        /// <summary>
        /// Called from Dispose before the designer components are released. It unhooks the panel
        /// handlers, disposes every DetectSignal the manager holds, detaches the chat handler and
        /// then disposes the panel.
        /// </summary>
        private void DisposeControl()
        {
            m_mainPanel.EventFuncIDChanged -= mainPanel_EventFuncIDChanged;
            m_mainPanel.EventSignalTypeChanged -= mainPanel_EventSignalTypeChanged;
            foreach (DetectSignal signal in m_DetectManage.LstAllSignal)
            {
                signal.Dispose();
            }

            Chat curveDataChat = m_mainPanel.m_DataView.m_Curve.GetChat();
            curveDataChat.ChatMaxMinChanged -= SetPreViewMaxMin;

            m_mainPanel.Dispose();
        }

        #region override 基类的虚方法

        /// <summary>
        /// 改变了指定信号的选中状态（在曲线中显示）
        /// </summary>
        public override void ChangeSelectLine(SignalInfo signalInfo)
        {
            // Without a signal query, neither the line selection nor the curves change.
            if (m_SignalQuery == null)
            {
                return;
            }

            //修改或者增加选择信号
            this.DelOrAndLine(signalInfo);
            m_mainPanel.m_DataView.ChangeCurveLines();
        }

        /// <summary>
        /// 同时改变通道的选中或取消选中状态（不在曲线中显示）
        /// </summary>
        public override void ChangeSelectLine(List<SignalInfo> lstSignalInfo, bool bAdd)
        {
            // An empty or null list, or no chat, leaves the selection untouched.
            if (lstSignalInfo == null || lstSignalInfo.Count == 0 || m_Chat == null)
            {
                return;
            }

            this.MultiSelectLine(lstSignalInfo, bAdd);
            m_mainPanel.m_DataView.ChangeCurveLines();
        }

        public override bool PrepareSample(Algorithm.Sample_Info sampleinfo)
        {
            // The base result is returned unchanged, whatever happens in the steps after it.
            bool bRes = base.PrepareSample(sampleinfo);
            m_DetectManage.PrepareSample();
            // In online mode, the curves are rebuilt before the chat receives the sample
            // information, and the saved time-axis range is then applied again.
            if (!m_IsAnalysis)
            {
                m_mainPanel.m_DataView.ChangeCurveLines();
            }
            if (m_mainPanel != null)
            {
                //将采集参数传给主视图
                m_mainPanel.m_DataView.m_Curve.GetChat().PrepareSample(sampleinfo);

                if (!m_IsAnalysis)
                {
                    m_mainPanel.m_DataView.LoadCurveXMaxMin();
                }
            }

            return bRes;
        }

        public override bool EndSample()
        {
            // The base result is returned after the data view's chat has also been told the
            // sampling ended.
            bool bRes = base.EndSample();
            if (m_mainPanel != null)
            {
                m_mainPanel.m_DataView.m_Curve.GetChat().EndSample();
            }

            return bRes;
        }

        public void RespondChangeDetectDataType()
        {
            // Passing true resets the valid signals before the curves are redrawn and the
            // detection data is recalculated.
            m_DetectManage.InitAllValidSignal(true);
            m_mainPanel.m_DataView.ChangeCurveLines();
            RespondReCreateSignal();
        }

        public void RespondChangeTimeStatItems()
        {
            m_mainPanel.RespondChangeTimeStatItems();
        }
        public void AddPreviewRecord()
        {
            m_mainPanel.AddPreviewRecord();
        }
        public void ShowPreviewResult()
        {
            PreviewResult waveSelList = new PreviewResult();
            waveSelList.Init(m_DetectManage);
            waveSelList.ShowDialog();
        }
        public void ExportPicture()
        {
            m_mainPanel.ExportPicture();
        }
        /// <summary>
        /// Runs when the panel changes the function ID. When bReSelectSignal is true, it maps each
        /// underlying signal to a run key: the active run's serial number in analysis mode, or the
        /// literal "OnLineRunSerialNumber" online. It sends that map to the chat for pre-caching
        /// and fires a selection change. The parameter reset and the recalculation always run.
        /// </summary>
        private void mainPanel_EventFuncIDChanged(bool bReSelectSignal)
        {
            if (bReSelectSignal)
            {
                Dictionary<Signal,string> mapSingalRunIndex=new Dictionary<Signal, string>();
                string runIndex;
                if (m_IsAnalysis)
                {
                    runIndex = m_Project.GetActiveRunInfo().RunSerialNumber;
                }
                else
                {
                    runIndex = "OnLineRunSerialNumber";
                }

                foreach (DetectSignal signal in m_DetectManage.LstAllSignal)
                {
                    SignalInfo signalInfo = signal.OSignalInfo;
                    // Several DetectSignals can share one underlying signal, and Dictionary.Add
                    // would throw on a duplicate key, so an existing entry is overwritten instead.
                    if (mapSingalRunIndex.ContainsKey(signal.OSignal))
                    {
                        mapSingalRunIndex[signal.OSignal] = runIndex;
                    }
                    else
                    {
                        mapSingalRunIndex.Add(signal.OSignal,runIndex);
                    }
                }
                /*重置SelectedSignal，需要根据algorithm的修改，记录下逻辑通道的序列号*/

                ExtFun.SendCmd(m_Chat, (int)EventCmd.CMD_PreCacheSignal, mapSingalRunIndex, true);
                FireSelectSignalChanged();
            }
            FireResetParamter();
            RespondReCreateSignal();
        }
        private void mainPanel_EventSignalTypeChanged(object sender, EventArgs e)
        {
            FireResetParamter();
            RespondReCreateSignal();
        }
        /// <summary>
        /// 响应时域统计中预览区域的改变
        /// </summary>
        /// <param name="info"></param>
        public override void SetTimeArea(PreviewInfo info)
        {
            // The base runs first. The detection values are computed only in analysis mode and
            // only for a non-null area.
            base.SetTimeArea(info);
            //计算检测值	
            if (info != null && m_IsAnalysis)
            {
                // The times are converted to sample indices and truncated toward zero. Example:
                // StartTime 0.5, EndTime 2.0, SampleFreq 1000 gives iStart 500 and iCount 1500.
                int iStart = (int)(info.StartTime * info.SampleFreq);
                int iCount = (int)((info.EndTime - info.StartTime) * info.SampleFreq);

                m_DetectManage.CalcAllSignalDataInAnalysis(info.InstantIndex, iStart, iCount);
                m_DetectManage.CalcAllSignalTimeStat(info.InstantIndex, iStart, iCount);
                m_mainPanel.m_DataView.m_Curve.SetTimeArea(info);
                //保存预览控件上时域统计结果范围,该范围用来计算相应的物理量
                m_DetectManage.AirParam.m_dbTimeScreenMinX = info.StartTime;
                m_DetectManage.AirParam.m_dbTimeScreenMaxX = info.EndTime;
            }
        }
        public override void RefreshChat()
        {
            // Invoke runs the refresh synchronously on the control's UI thread, so callers on
            // other threads block until it completes.
            Invoke(new Action(InvokeRefreshChat));

        }

        void InvokeRefreshChat()
        {
            DetectRefreshChat();
        }
        /// <summary>
        /// The base refresh always runs. After that, analysis mode stops, because its statistics
        /// come from SetTimeArea instead.
        /// </summary>
        private void DetectRefreshChat()
        {
            base.RefreshChat();
            if (m_IsAnalysis)
            {
                return;
            }
            if (m_mainPanel == null || m_mainPanel.m_DataView == null)
            {
                return;
            }

            if (m_DetectManage.AirParam.SignalType == (int)AIRCONDITION_SIGNAL_TYPE.AIRCONDITION_SIGNAL_TIME)
            {
                QueryCommand visibleIndex = new QueryCommand((int)(EventCmd.QUERY_ChatVisibleIndex));
                // If the chat cannot report its visible range, the statistics are left as they
                // were.
                if (!m_mainPanel.m_DataView.m_Curve.GetChat().Query(visibleIndex))
                {
                    return;
                }
                Position position = (Position)visibleIndex.m_wParam;
                m_DetectManage.CalcAllSignalTimeStat(position.BlockIndex, position.ScreenStartPos, position.ScreenDataCount);
            }
            else
            {
                // Time statistics are computed with a zero block, start and count whenever the
                // signal type is not time.
                m_DetectManage.CalcAllSignalTimeStat(0, 0, 0);
            }
        }

        public void ReSetStyleParam()
        {
            m_mainPanel.ReSetStyleParam();
        }
        public void SetSytleParam(Display.StyleParamter param)
        {
            m_mainPanel.SetStyleParam(param);
        }


        #endregion

        /// <summary>
        /// 重新创建信号
        /// </summary>
        private void RespondReCreateSignal()
        {
            // Repeats the computation in SetTimeArea, but reads the area from the preview control,
            // so the recalculation happens without a new area event. It does nothing in online
            // mode or when no area is available.
            if (!m_IsAnalysis || m_DataPreView == null)
            {
                return;
            }
            PreviewInfo info = m_DataPreView.GetTimeArea();
            if (info == null)
            {
                return;
            }
            int iStart = (int)(info.StartTime * info.SampleFreq);
            int iCount = (int)((info.EndTime - info.StartTime) * info.SampleFreq);

            m_DetectManage.CalcAllSignalDataInAnalysis(info.InstantIndex, iStart, iCount);
            m_DetectManage.CalcAllSignalTimeStat(info.InstantIndex, iStart, iCount);
            m_mainPanel.m_DataView.m_Curve.SetTimeArea(info);
            m_DetectManage.AirParam.m_dbTimeScreenMinX = info.StartTime;
            m_DetectManage.AirParam.m_dbTimeScreenMaxX = info.EndTime;
        }

        public override void CloseChat()
        {
            if (m_Project != null)
            {
                // The project handler is removed before the base closes the chat, mirroring the
                // subscription made in Init.
                m_Project.ActiveRunChanged -= m_Project_ActiveRunChanged;
            }
            base.CloseChat();
        }
    }
}
