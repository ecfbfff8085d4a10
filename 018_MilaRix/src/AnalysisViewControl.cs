/*
 * Places the data preview inside a multi-chart control and ties it to the main controller and
 * project: playback with speed steps, GPS output while playing, and hand or automatic
 * recalculation of the selected time range. SetParam must run first, because it registers every
 * handler and loads the preview. m_AnalysisParam must be assigned before playback or calculation
 * calls, since they use it without a null check. A calculation records its range in the Cur*
 * fields, and the progress and finish events update the button text. On an uninterrupted finish
 * the range is copied to Pre*, and JudgeCalStatus later compares new areas against Pre* to set
 * IsComplete. Handlers that may arrive off the control's thread are forwarded with
 * Dispatcher.Invoke, which blocks until the work is done.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Algorithm;
using System.Threading;
using System.Windows.Threading;

namespace MilaRix
{
    public class AnalysisViewControl : MultiChartControl
    {
        public AnalysisParam m_AnalysisParam = null;
        /// <summary>
        /// Raised at the end of JudgeCalStatus, after IsComplete and the button text are updated,
        /// so listeners read the new state.
        /// </summary>
        public event Action AreaChangeEvent;
        public AnalysisViewControl()
        {
        }
        public PreviewControl.DataPreview GetDataPreview()
        {
            return m_ChatsManage.GetDataPreView();
        }
        public  PreviewControl._PreviewControl GetPreviewControl()
        {
            return m_ChatsManage.GetPreViewControl();
        }
        /// <summary>
        /// The base call runs first so m_MainController is set before RegisterEvent reads it.
        /// Unregistering before registering keeps a single subscription per handler when SetParam
        /// is called again.
        /// </summary>
        public override void SetParam(Common.IMainController maincontroller, Algorithm.IProcessChatEvent process,bool bAnalysis)
        {
            base.SetParam(maincontroller, process,bAnalysis);
            UnRegisterEvent();
            RegisterEvent();
            LoadTopView();    
        }
        /// <summary>
        /// Saves the layout of the active run through m_MainController, so SetParam must have been
        /// called before Dispose.
        /// </summary>
        public override void Dispose()
        {
            m_ChatLayOut.SaveProjectLayOut(m_MainController.GetIProject().GetActiveIRun());
            UnRegisterEvent();
            base.Dispose();
        }
        /// <summary>
        /// Preview events are attached even without a main controller, and project events only when
        /// a project exists. EventNewRun and EventOpenRun share one handler.
        /// </summary>
        public void RegisterEvent()
        {
            PreviewControl.DataPreview datapreview = GetDataPreview();
            datapreview.PlayingBack += datapreview_PlayingBack;
            datapreview.PlayBackFinished += datapreview_PlayBackFinished;
            PreviewControl._PreviewControl  _previewcontrol = GetPreviewControl();
            _previewcontrol.EventAreaChange += AreaChange;
            if (m_MainController == null)
            {
                return;
            }
            m_MainController.SignalChanged += RefreshSignalTree;
            m_MainController.GetChartStyle().EventChangedStyle += AnalysisViewControl_EventChangedStyle;
            m_MainController.EventStoreSampleStop += MainControl_EventStoreSampleStop;

            IProject prj = m_MainController.GetIProject();            
            if (prj != null)
            {
                prj.ActiveRunChanged += project_ActiveRunChanged;    
                prj.EventChangeSchedule += project_EventChangeSchedule;
                prj.EventProjectOpen += project_EventProjectOpen;
                prj.EventProjectClosing += project_EventProjectClose;
                prj.EventRunRemoved += project_EventRunRemoved;
                prj.EventNewRun += project_EventNewRun;
                prj.EventOpenRun += project_EventNewRun;
                prj.EventRunNoDataRangeStatusChange += project_EventRunNoDataRangeStatusChange;
                prj.EventBeginCalc += project_EventBeginCalc;
                prj.EventFinishCalc += project_EventFinishCalc;
                prj.RebackDataEnd += Project_RebackDataEnd;
            }
        }
        /// <summary>
        /// Removing a handler that was never added leaves a C# event unchanged, so this can run
        /// before any RegisterEvent.
        /// </summary>
        public void UnRegisterEvent()
        {
            PreviewControl.DataPreview datapreview = GetDataPreview();
            datapreview.PlayingBack -= datapreview_PlayingBack;
            datapreview.PlayBackFinished -= datapreview_PlayBackFinished;
            PreviewControl._PreviewControl _previewcontrol = GetPreviewControl();
            _previewcontrol.EventAreaChange -= AreaChange;
            if (m_MainController == null)
            {
                return;
            }
            m_MainController.SignalChanged -= RefreshSignalTree;
            m_MainController.GetChartStyle().EventChangedStyle -= AnalysisViewControl_EventChangedStyle;
            m_MainController.EventStoreSampleStop -= MainControl_EventStoreSampleStop;
            IProject prj = m_MainController.GetIProject();
            if (prj != null)
            {
                prj.ActiveRunChanged -= project_ActiveRunChanged;
                prj.EventChangeSchedule -= project_EventChangeSchedule;
                prj.EventProjectOpen -= project_EventProjectOpen;
                prj.EventProjectClosing -= project_EventProjectClose;
                prj.EventRunRemoved -= project_EventRunRemoved;
                prj.EventNewRun -= project_EventNewRun;
                prj.EventOpenRun -= project_EventNewRun;
                prj.EventRunNoDataRangeStatusChange -= project_EventRunNoDataRangeStatusChange;
                prj.EventBeginCalc -= project_EventBeginCalc;
                prj.EventFinishCalc -= project_EventFinishCalc;
                prj.RebackDataEnd -= Project_RebackDataEnd;
            }

        }
        private void AnalysisViewControl_EventChangedStyle()
        {
            m_ChatsManage.EventChangedStyle();
        }
        /// <summary>
        /// Does nothing if playback is already running. The current speed is applied before
        /// starting, and the returned flag becomes the controller's playback state, so a failed
        /// start leaves it false.
        /// </summary>
        public void StartPlayBack()
        {
            if (m_MainController.IsPlayback())
            { return; }
            GetPreviewControl().SetSpeed(m_AnalysisParam.Speed);
            bool bFlag = GetPreviewControl().StartPlayBack();
            m_MainController.SetPlayback(bFlag);
        }
        /// <summary>
        /// Does not clear the controller's playback flag itself; in this class only
        /// datapreview_PlayBackFinished sets it to false.
        /// </summary>
        public void StopPlayBack()
        {
            GetPreviewControl().StopPlayBack();            
        }
        /// <summary>
        /// Halves only while above the minimum. From 1.0 it steps 0.5, 0.25, 0.125, 0.0625, then
        /// 0.0625 fails the check and the speed stays there.
        /// </summary>
        public void PlayBackLow()
        {
            if (m_AnalysisParam.Speed > AnalysisParam.MINSPEED)
            {
                m_AnalysisParam.Speed /= 2.0f;
                GetPreviewControl().SetSpeed(m_AnalysisParam.Speed);
            }
        }        
        /// <summary>
        /// Doubles only while below the maximum. From 1.0 it steps 2, 4, 8, 16, then 16 fails the
        /// check and the speed stays there.
        /// </summary>
        public void PlayBackHigh()
        {
            if (m_AnalysisParam.Speed < AnalysisParam.MAXSPEED)
            {
                m_AnalysisParam.Speed *= 2.0f;
                GetPreviewControl().SetSpeed(m_AnalysisParam.Speed);
            }
        }
        /// <summary>
        /// For each chunk played back, and only when the hardware has GPS output enabled, this
        /// finds the active run's analysis under the fixed id. It goes on only if that analysis is
        /// an AnalysisTime, then reads that chunk's GPS samples from the first group with GroupType
        /// 3.
        /// </summary>
        private void datapreview_PlayingBack(int instantIndex,long startPos, int dataCount)
        {
            if (!m_MainController.GetHardWareCtrl().IsGPSOutput())
            {return; }
            Algorithm.IProject prj = m_MainController.GetIProject();
            if (prj == null || !prj.IsOpen())
            {
                return;
            }             
            RunInfo runinfo = prj.GetActiveRunInfo();
            string strRunSerial = runinfo.RunSerialNumber;
            Algorithm.Analysis analysis = prj.GetAnalysis(strRunSerial, "437EBEBE-DD9B-4F54-96AC-752878ED376B");
            if (!(analysis is Algorithm.AnalysisTime))
            { return; }
            Algorithm.GPSGroup gpsGroup = null;
            Algorithm.Group group;
            // The first matching group wins. If none matches, nothing is output.
            for (int nIndex = 0; nIndex < analysis.Groups.Count; nIndex++ )
            {
                group = analysis.Groups[nIndex];
                if (group.GroupType == 3)
                {
                    gpsGroup = group as Algorithm.GPSGroup;
                    break;
                }
            }
            if (gpsGroup == null)
            {
                return;
            }
            List<Algorithm.SampleData> Arraydata = new List<Algorithm.SampleData>();
            gpsGroup.ReadGPSDataFromFile(instantIndex, startPos, dataCount, Arraydata);
            if (Arraydata == null || Arraydata.Count == 0)
            {
                return;
            }
            // Only the last sample of the chunk is sent to the hardware, so each chunk produces at
            // most one GPS output.
            Algorithm.SampleData sampledata = Arraydata[Arraydata.Count - 1];
            m_MainController.GetHardWareCtrl().OutputGPSData(sampledata.m_SampleData, 0, sampledata.m_nTotalBytesCount);
        }
        private void datapreview_PlayBackFinished(object sender,EventArgs e)
        {
            m_MainController.SetPlayback(false);
        }
        /// <summary>
        /// Acts as a toggle and is ignored once the range is complete. While computing, it marks
        /// the run as interrupted and stops. Otherwise, and only when not playing back, it records
        /// the preview's instance and user range in Cur* and starts a recompute of that range.
        /// </summary>
        public void ClickHandCalc()
        {
            if(m_AnalysisParam.IsComplete)//已经完成计算
                return;
            if(m_MainController.GetIProject().IsComputing())
            {
                // IsTerminal is set before StopCalData, so the finish handler treats this end as
                // an interruption: Pre* is kept and IsComplete becomes false.
                m_AnalysisParam.IsTerminal = true;           
                m_MainController.GetIProject().StopCalData();
            }
            else
            {
                if(!m_MainController.IsPlayback())
                {
                    m_AnalysisParam.IsTerminal = false;
                    PreviewControl.DataPreview datapreview=GetDataPreview();
                    m_AnalysisParam.CurrentCalInstantIndex = datapreview.GetIntantIndex();
                    m_AnalysisParam.CurStartTime = datapreview.UserStartTime;
                    m_AnalysisParam.CurEndTime = datapreview.UserEndTime;
                    m_MainController.GetIProject().RecomputeActiveRunData(datapreview.GetIntantIndex(),datapreview.UserStartTime,datapreview.UserEndTime , true);
                }
            }
        }
        /// <summary>
        /// Turning auto mode on immediately calculates the current area; turning it off changes
        /// nothing else.
        /// </summary>
        public void ClickAutoCalc()
        {
            m_AnalysisParam.IsAutoCalc = !m_AnalysisParam.IsAutoCalc;
            AutoCalc();
        }
        //绑定AreaChange 事件，进行计算
        private void AutoCalc()
        {
            if(m_AnalysisParam.IsAutoCalc==false)
            {
                return ;
            }
            // Clears any earlier interruption, because project_EventChangeSchedule ignores
            // progress while IsTerminal is true.
            m_AnalysisParam.IsTerminal = false;
            PreviewInfo previewinfo = GetDataPreview().GetTimeArea();
            AreaChange(previewinfo);
        }
        /// <summary>
        /// Nothing happens while a calculation is running. In auto mode a new area is recomputed
        /// unless playback is active. In hand mode the area is only checked against the last
        /// completed range.
        /// </summary>
        private void AreaChange(PreviewInfo info)
        {
            if (m_MainController.GetIProject().IsComputing() == false)
            {
                if (m_AnalysisParam.IsAutoCalc)
                {
                    if (m_MainController.IsPlayback() == false)
                    {
                        m_AnalysisParam.CurrentCalInstantIndex = info.InstantIndex;
                        m_AnalysisParam.CurStartTime = info.StartTime;
                        m_AnalysisParam.CurEndTime = info.EndTime;
                        m_MainController.GetIProject().RecomputeActiveRunData(info.InstantIndex, info.StartTime, info.EndTime, true);
                    }
                }
                else
                {
                    // JudgeCalStatus raises AreaChangeEvent and updates the preview, so it runs on
                    // the control's thread.
                    if(!this.CheckAccess())
                    {
                        this.Dispatcher.Invoke(() => { JudgeCalStatus(info.InstantIndex, info.StartTime, info.EndTime); });
                        return;
                    }
                    JudgeCalStatus(info.InstantIndex,info.StartTime,info.EndTime);
                }   
            }
        }
        /// <summary>
        /// Example with Pre instance 0 and range 10–50: instance 0 with 20–40 lies inside, so it
        /// becomes complete with text 1004. Instance 0 with 5–40 does not, so it gets text 304.
        /// Once complete, it stays complete while the area stays inside that range, and is cleared
        /// by a different instance or an area outside the range.
        /// </summary>
        private void JudgeCalStatus(int nInstantIndex,double startTime,double endTime)
        {
            if (m_AnalysisParam.IsComplete==false)
            {
                // The instance index is compared as well, so a range inside the old bounds on
                // another instance does not count as complete.
                if (nInstantIndex == m_AnalysisParam.PreCalInstantIndex && startTime>= m_AnalysisParam.PreStartTime && endTime<=m_AnalysisParam.PreEndTime)
                {
                    m_AnalysisParam.IsComplete = true;
                    m_AnalysisParam.HandCalButtonText =  ObdeVio.MultiLanguage.GetText(1004);
                }
                else
                {
                    m_AnalysisParam.HandCalButtonText = ObdeVio.MultiLanguage.GetText(304);
                } 
            }
            else
            {
                if (nInstantIndex != m_AnalysisParam.PreCalInstantIndex)
                {
                    m_AnalysisParam.IsComplete = false;
                    m_AnalysisParam.HandCalButtonText = ObdeVio.MultiLanguage.GetText(304);
                }
                else
                {
                    if (startTime>=m_AnalysisParam.PreStartTime&&endTime<=m_AnalysisParam.PreEndTime)
                    {
                        
                    }
                    else
                    {
                        m_AnalysisParam.IsComplete =false ;                        
                        m_AnalysisParam.HandCalButtonText = ObdeVio.MultiLanguage.GetText(304);
                    }
                }
            }
            if (AreaChangeEvent != null)
            {
                AreaChangeEvent();
            }            
            GetPreviewControl().UpdataArea();
        }
        /// <summary>
        /// Ignored when no run is listed or the controller is not in analysis status. Only the
        /// first run serial is prepared.
        /// </summary>
        private void project_EventBeginCalc(object sender, CalEventArgs e)
        {
            if(e.RunsSerial.Count==0 || m_MainController.IsAnalysisStatus()==false)
            {
                return ;
            }
            m_AnalysisParam.IsComplete = false;
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(() => { PrePareSampleOrCal(e.RunsSerial[0]); });
                return;
            }            
            PrePareSampleOrCal(e.RunsSerial[0]);
        }
        /// <summary>
        /// EndReCal finishes before the next lines, because Invoke blocks. IsComplete is then set
        /// from IsTerminal, which overrides whatever the progress handler set.
        /// </summary>
        private void project_EventFinishCalc(object sender, CalEventArgs e)
        {
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(() => { EndReCal(e.RunsSerial); });
            }
            else
            {
                EndReCal(e.RunsSerial);
            }
            if (m_AnalysisParam.IsTerminal)
            {
                m_AnalysisParam.IsComplete = false;
            }
            else
            {
                m_AnalysisParam.IsComplete = true;
            }
        }
        /// <summary>
        /// Only in analysis status: it stops the calculation and promotes Cur* to Pre* unless
        /// interrupted. After a full run the yellow line moves to the signal end. After an
        /// interruption the preview moves to the yellow line's current position.
        /// </summary>
        private void EndReCal(List<string> lstRun)
        {
            if(m_MainController.IsAnalysisStatus())
            {
                this.StopSampleOrCal();                
                if(!m_AnalysisParam.IsTerminal)
                {
                    m_AnalysisParam.PreCalInstantIndex = m_AnalysisParam.CurrentCalInstantIndex ;
                    m_AnalysisParam.PreStartTime = m_AnalysisParam.CurStartTime ;
                    m_AnalysisParam.PreEndTime = m_AnalysisParam.CurEndTime ;
                }
                // Pauses the calling thread for 50 ms before the area refresh. When reached
                // through Dispatcher.Invoke, that is the control's thread.
                System.Threading.Thread.Sleep(50);
                GetPreviewControl().UpdataArea();
                int nInstantIndex;
                double startTime;
                double endTime;
                PreviewInfo previewInfo =  GetDataPreview().GetTimeArea();
                nInstantIndex = previewInfo.InstantIndex;
                startTime = previewInfo.StartTime;
                endTime = previewInfo.EndTime;
                if (!m_AnalysisParam.IsTerminal)
                {
                    double jaunBuTime = GetDataPreview().GetSignalEndTime();
                    GetDataPreview().SetYellowLinePos(jaunBuTime);
                }
                else
                {
                    double jaunBuTime = GetDataPreview().GetYellowLinePos();
                    GetPreviewControl().SetPos(nInstantIndex,jaunBuTime);
                }
                // Unlike the range test in JudgeCalStatus, this needs an exact match. An area of
                // 0, 10–50 against Pre 0, 10–50 gives text 1004, while 0, 20–40 gives 304.
                if (nInstantIndex == m_AnalysisParam.PreCalInstantIndex && startTime == m_AnalysisParam.PreStartTime && endTime==m_AnalysisParam.PreEndTime && !m_AnalysisParam.IsTerminal)
                {
                    m_AnalysisParam.HandCalButtonText = ObdeVio.MultiLanguage.GetText(1004);
                }
                else
                {
                    m_AnalysisParam.HandCalButtonText =ObdeVio.MultiLanguage.GetText(304);
                }
            }
            // The forced collection runs whether or not the controller was in analysis status.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
        }
        private void MainControl_EventStoreSampleStop(object sender, EventPrj e)
        {
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(() => { EndStoreSample(e.m_strRunSerial, true); });
            }
            else
            {
                EndStoreSample(e.m_strRunSerial, true);
            }
        }
        /// <summary>
        /// Shared by the sample-store stop and data-reback end handlers. It rebuilds the signal
        /// tree, then reloads the preview's default signal.
        /// </summary>
        private void EndStoreSample(string strRunSerial,bool bStoreStop)
        {
            RefreshSignalTree(null, null);
            m_ChatsManage.DataPreViewLoadDefaultSignal();
        }
        /// <summary>
        /// Saves the layout for the run carried in the event args, then reloads the project layout
        /// on the control's thread. The signal tree refresh runs on the raising thread.
        /// </summary>
        private void project_ActiveRunChanged(object sender, EventActiveRunArgs e)
        {
            IRun iprje = e.m_IRun;
            if (iprje != null)
            {
                m_ChatLayOut.SaveProjectLayOut(iprje);
            }
            RefreshSignalTree(null, null);
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(() => { m_ChatLayOut.LoadProjectLayOut(); });
            }
            else
            {
                m_ChatLayOut.LoadProjectLayOut();
            }
        }
        /// <summary>
        /// Progress above 1 is clamped to 1, and reports are ignored after an interruption. At 1
        /// the range is marked complete. Below 1 the button shows Schedule×100 rounded to one
        /// digit, then "% ", then the elapsed time rounded with "s".
        /// </summary>
        private void project_EventChangeSchedule(object sender, CalSchedule e)
        {
            if (e.Schedule > 1)
            {
                e.Schedule = 1;
            }
            if (m_AnalysisParam.IsTerminal )
            {return ;}
            if (e.Schedule == 1)
            {
                m_AnalysisParam.IsComplete = true;
                m_AnalysisParam.HandCalButtonText = ObdeVio.MultiLanguage.GetText(1004);
            }
            else
            {
                m_AnalysisParam.HandCalButtonText = ObdeVio.ExtFun.Round(e.Schedule*100, 1).ToString() + "% " + ObdeVio.ExtFun.Round(e.Time, 0).ToString() + "s";
            }
        }
        private void project_EventProjectOpen(object sender, EventArgs e)
        {
            RefreshSignalTree(null, null);
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(() => { m_ChatLayOut.LoadProjectLayOut(); });
            }
            else
            {
                m_ChatLayOut.LoadProjectLayOut();
            }
        }
        /// <summary>
        /// Saves the active run's layout while the project is still reachable, before it closes.
        /// </summary>
        private void project_EventProjectClose(object sender, EventArgs e)
        {
            IRun iprje = m_MainController.GetIProject().GetActiveIRun();
            if (iprje != null)
            {
                m_ChatLayOut.SaveProjectLayOut(iprje);
            }
        }
        /// <summary>
        /// The default preview signal is reloaded only when the preview is not linked to a signal,
        /// so a chosen link is kept.
        /// </summary>
        private void project_EventRunRemoved(object sender, EventPrj e)
        {
            RefreshSignalTree(null, null);
            if (!GetPreviewControl().IsLinkSignal())
            {
                m_ChatsManage.DataPreViewLoadDefaultSignal();    
            }
        }
        /// <summary>
        /// Same handling as run removal: rebuild the tree and keep any linked preview signal.
        /// </summary>
        private void project_EventNewRun(object sender, EventPrj e)
        {
            RefreshSignalTree(null,null);
            if (!GetPreviewControl().IsLinkSignal())
            {
                m_ChatsManage.DataPreViewLoadDefaultSignal();    
            }            
        }
        private void project_EventRunNoDataRangeStatusChange(object sender, EventPrj e)
        {
            m_ChatsManage.DataPreViewLoadDefaultSignal();
        }
        private void Project_RebackDataEnd(object sender, EventPrj e)
        {
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(() => { EndStoreSample(e.m_strRunSerial, false); });
            }
            else
            {
                EndStoreSample(e.m_strRunSerial, false);
            }
        }

        /// <summary>
        /// A null node is ignored. Otherwise the layout is stored, force-loaded by name, and the
        /// preview data is refreshed in full.
        /// </summary>
        public void SetLayOut(string strLayout,System.Xml.XmlElement node)
        {
            if (node == null)
            {
                return;
            }
            m_ChatLayOut.SetLayOut(strLayout, node);
            m_ChatLayOut.ForceLoadLayOut(strLayout);
            GetPreviewControl().RefreshData(true);
        }
        
        /// <summary>
        /// Defaults to the ALE state. The preview fills its host before the chart manager loads it.
        /// </summary>
        private void LoadTopView(PreviewControl.PreViewState _PreViewState = PreviewControl.PreViewState.ALE)
        {
            PreviewControl.DataPreview datapreview = GetDataPreview();
            datapreview.Dock = DockStyle.Fill;
            AddPreviewControl(datapreview);
            m_ChatsManage.LoadTopView(_PreViewState);            
        }
    }
}
