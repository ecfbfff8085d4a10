/*
 * Plays back stored run data instrument by instrument, sends stored data blocks to the client, and
 * recomputes a run after playback. The public entry points refuse to start while a playback flag
 * is set or while sampling runs outside scope mode. The flags m_IsRebackData and
 * m_IsRebackLostData, plus m_RebackRunSerial and the m_RebackInstrument* fields, are shared
 * between starting a playback and the RebackEnd handler that finishes it. When no further
 * instrument is played back, RebackEnd saves the run and starts a "ReCalData" thread that calls
 * EndCompute, which recomputes through ReComuputRunData and raises RebackDataEnd. ReComuputRunData
 * drives a fresh ReCompute object, forwards its events, and marshals progress to the recompute
 * window through its Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using Algorithm;
using Channel;
using Common;
using ObdeVio;


namespace Project
{
    /// <summary>
    /// 浼戞伅绫
    /// </summary>
    public partial class DHProject : ILookupSignal, IOnLineQuery, IProject, ICreatePrjGroup, ITrig, IFindSignal
    {
        #region 鍥炴斁

        /// <summary>
        /// 鍥炴斁
        /// </summary>
        public bool RebackData(string strRunSerialNumber)
        {
            // A second playback is refused while one is still marked as running.
            if (IsRebackData)
            {
                return false;
            }

            // Sampling only blocks playback when it is not scope sampling.
            if (m_MainController.IsSampling() && !m_MainController.IsScopeSample())
            {
                return false;
            }

            // A full playback starts its instrument scan at index 0, and ChangeToNextReback fills
            // m_RebackInstrumentType and m_RebackInterfaceType before Reback runs.
            m_RebackInstrumentIndex = 0;
            ChangeToNextReback(strRunSerialNumber, m_RebackInstrumentIndex);
            return Reback(strRunSerialNumber, false, null);
        }

        /// <summary>
        /// 鍥炴斁
        /// </summary>
        public bool RebackData(string strRunSerialNumber, List<SignalInfo> lstSignalInfo)
        {
            if (IsRebackData)
            {
                return false;
            }

            if (m_MainController.IsSampling() && !m_MainController.IsScopeSample())
            {
                return false;
            }

            // This overload skips instrument selection, so the instrument index, type and
            // interface fields keep their previous values.
            return Reback(strRunSerialNumber, true, lstSignalInfo);
        }

        /// <summary>
        /// 浠庢寚瀹氱殑涓諱富鏈虹储寮曞垪琛ㄨ繘琛屽洖鎾紝鎵剧棝鏈夋暟鎹彲浠ヨ鍥炴斁
        /// </summary>
        private bool ChangeToNextReback(string strRunSerialNumber, int nStartIndex)
        {
            // Without the run, no instrument field is touched and false is returned.
            Run run = GetRun(strRunSerialNumber);
            if (run == null)
            {
                return false;
            }
            bool isHave = false;
            List<int> lstType = null;
            List<int> lstInterface = null;
            m_MainController.GetDefInstrumentTypeAndInterfaceType(out lstType, out lstInterface);
            // With zero or one instrument type, the type fields are set but isHave stays false, so
            // RebackEnd treats a single instrument as having no next one and goes straight to
            // recomputing.
            if (lstType.Count <= 1)
            {
                if (lstType.Count == 1)
                {
                    m_RebackInstrumentType = lstType[0];
                    m_RebackInterfaceType = lstInterface[0];
                }
                else
                {
                    m_MainController.GetDefaultInstrumentInfo(out m_RebackInstrumentType, out m_RebackInterfaceType);
                }
            }
            else
            {
                // lstInterface is read in step with lstType. For example, with three types and
                // nStartIndex 1, instrument 1 is skipped if none of its channels need playback,
                // and instrument 2 is chosen if they do; if none match, the fields are left
                // unchanged and false is returned.
                for (int i = nStartIndex; i < lstType.Count; i++)
                {
                    List<Channel_Key> channelKeys = m_MainController.GetHardWareCtrl().GetHardWareManageMac(lstType[i], lstInterface[i]);
                    if (!run.GetChannelGroupManage().IsExistNeedRebackData(channelKeys))
                    {
                        continue;
                    }
                    // The stored index lets RebackEnd increment it and resume the scan after this
                    // instrument.
                    m_RebackInstrumentIndex = i;
                    m_RebackInstrumentType = lstType[i];
                    m_RebackInterfaceType = lstInterface[i];
                    isHave = true;
                    break;
                }
            }
            return isHave;
        }

        /// <summary>
        /// 鍥炴斁
        /// </summary>
        protected bool Reback(string strRunSerialNumber, bool isRebackSomeChannels, List<SignalInfo> lstRebackChannels)
        {
            if (IsRebackData)
            {
                return false;
            }
            // RebackDataEx stores the serial before playback starts, so RebackEnd and EndCompute
            // read this run's serial; it is stored again here once the call returns.
            m_IsRebackData = RebackDataEx(strRunSerialNumber, isRebackSomeChannels, lstRebackChannels);
            m_RebackRunSerial = strRunSerialNumber;
            return m_IsRebackData;
        }

        /// <summary>
        /// 鍙戦佺粨鏉熸暟鎹埌web绔
        /// </summary>
        public void SendDataToClientEnd()
        {
            // Clears the playback flag and reopens the time file that SendDataToClient closed
            // before sending.
            m_IsRebackData = false;
            Run run = GetRun(m_RebackRunSerial);
            if (run != null)
            {
                AnalysisTime analysisTime = run.GetTimeAnalysis();
                analysisTime.OpenOrCloseTimeFile(true);
            }
        }

        /// <summary>
        /// Sends the stored data blocks of the given channels to the client.
        /// </summary>
        public bool SendDataToClient(Run run, List<Channel_Key_Value> needReback)
        {
            if (IsRebackData)
            {
                return false;
            }

            if (m_MainController.IsSampling() && !m_MainController.IsScopeSample())
            {
                return false;
            }

            // Sampling is stopped and the serial stored so SendDataToClientEnd can find this run
            // again.
            m_MainController.StopSample(false);
            m_RebackRunSerial = run.m_RunSerialNumber;
            // Each time-group entry, as read below, carries the channel group ID, IP, file path,
            // byte offset in m_bStatus and block size in m_fltValue.
            List<Channel_Key_Value> lstTimeGroup = run.GetTimeAnalysis().GetAllTimeGroupFilePathAndOffset(0L);
            run.GetTimeAnalysis().OpenOrCloseTimeFile(false);
            for (int i = 0; i < needReback.Count; i++)
            {
                bool isFind = false;
                Channel_Key_Value timeGroup = null;
                // The first entry matching both channel group ID and IP is used; requests without
                // a match are passed on unchanged.
                for (int j = 0; j < lstTimeGroup.Count; j++)
                {
                    if (lstTimeGroup[j].m_nChannelGroupID == needReback[i].m_nChannelGroupID
                        && lstTimeGroup[j].m_strIP == needReback[i].m_strIP)
                    {
                        timeGroup = lstTimeGroup[j];
                        isFind = true;
                        break;
                    }
                }
                if (isFind)
                {
                    int nOffset = timeGroup.m_bStatus;
                    int nBlockSize = (int)timeGroup.m_fltValue;
                    int nBlockIndex = needReback[i].m_bStatus;
                    // On input, the request's m_bStatus holds the block index. For example, block
                    // size 4096, block index 3 and offset 100 give a file position of 4096*3+100 =
                    // 12388.
                    needReback[i].m_nValue3 = nBlockSize * nBlockIndex + nOffset;
                    needReback[i].m_fltValue = nBlockSize;
                    needReback[i].m_fltValue2 = nBlockIndex;
                    needReback[i].m_strPath = timeGroup.m_strPath;
                }
            }
            // True is returned once the request is passed on; whether the hardware started sending
            // is kept only in m_IsRebackData.
            m_IsRebackData = m_MainController.GetHardWareCtrl().SendDataToClient(1, needReback);
            return true;
        }

        /// <summary>
        /// Starts the playback of lost data.
        /// </summary>
        public bool RebackLostData()
        {
            if (IsRebackData)
            {
                return false;
            }

            if (m_MainController.IsSampling() && !m_MainController.IsScopeSample())
            {
                return false;
            }

            if (!m_MainController.IsExistLostData())
            {
                return false;
            }

            // The tip shown on success stays up until RebackLostEnd hides it.
            m_IsRebackLostData = m_MainController.GetHardWareCtrl().RebackLostData();
            if (m_IsRebackLostData)
            {
                m_MainController.ShowTip(MultiLanguage.GetText(1020), false);
            }
            return m_IsRebackLostData;
        }

        /// <summary>
        /// Tells whether the given signal has all of its data played back.
        /// </summary>
        public bool IsSignalRebackData(int nSignalType, string strSignalSerial)
        {
            // The signal is searched in the active run first, then in the multi-run analysis, then
            // in the inactive runs.
            Run activeRun = GetActiveRun();
            if (activeRun == null)
            {
                return false;
            }

            Signal signal = activeRun.FindSignal(nSignalType, strSignalSerial);
            if (signal != null)
            {
                // The answer covers the whole run's pending playback, not only the channels of
                // this signal.
                return !activeRun.GetChannelGroupManage().IsExistNeedRebackData();
            }

            signal = m_MultiRunAnalysisManage.MultiRunAnalysis.FindSignal(nSignalType, strSignalSerial);
            if (signal != null)
            {
                // Signals found in the multi-run analysis are counted as fully played back.
                return true;
            }

            for (int i = 0; i < m_Runs.Count; i++)
            {
                if (m_Runs[i].Active)
                {
                    continue;
                }
                signal = m_Runs[i].FindSignal(nSignalType, strSignalSerial);
                if (signal == null)
                {
                    continue;
                }
                return !m_Runs[i].GetChannelGroupManage().IsExistNeedRebackData();
            }
            return false;
        }

        /// <summary>
        /// Ends the playback of lost data.
        /// </summary>
        public void RebackLostEnd(object sender, EventArgs e)
        {
            m_IsRebackLostData = false;
            m_MainController.HideTip();
        }

        /// <summary>
        /// Ends the playback of one instrument and goes on with the next one or with the recomputation.
        /// </summary>
        public void RebackEnd(object sender, EventArgs e)
        {
            // The run is looked up before any next instrument playback starts.
            Run run = GetRun(m_RebackRunSerial);
            bool hasNext = false;
            // Only in multi-hardware mode does playback move on to the next instrument that has
            // pending data.
            if (m_MainController.IsMultiHardWareManage())
            {
                m_RebackInstrumentIndex++;
                hasNext = ChangeToNextReback(m_RebackRunSerial, m_RebackInstrumentIndex);
            }
            bool hasBack = false;
            if (hasNext)
            {
                m_IsRebackData = RebackDataEx(m_RebackRunSerial, false, null);
                hasBack = m_IsRebackData;
            }
            // If the next instrument's playback started, this handler is called again when it
            // ends; if it failed to start, the run is finalized as below.
            if (hasNext && hasBack)
            {
                return;
            }
            if (run != null)
            {
                run.GetTimeAnalysis().RebackDataEnd();
                run.UpdateRebackStatus();
                run.SaveRun(false);
            }
            // Recomputing runs on its own thread so this handler returns at once. m_IsRebackData
            // is not cleared here, so new playback and RecomputeActiveRunData stay refused until
            // EndCompute clears it, unless a failed next start has already cleared it.
            Thread ivke = new Thread(BackEndAndReCal);
            ivke.Name = "ReCalData";
            ivke.Start(this);
        }

        /// <summary>
        /// Thread entry point that receives the project as the thread argument and runs EndCompute
        /// on it.
        /// </summary>
        private static void BackEndAndReCal(object o)
        {
            DHProject project = (DHProject)o;
            project.EndCompute();
        }

        /// <summary>
        /// 鍩虹澶勭悊鍥炴斁鍜岄噸璁$畻缁撴潫杩囩▼
        /// </summary>
        protected void EndCompute()
        {
            Run run = GetRun(m_RebackRunSerial);
            if (run == null)
            {
                // Without the run, the flag is still cleared so playback can start again, but
                // RebackDataEnd is not raised.
                m_IsRebackData = false;
                return;
            }
            // Recomputes all instants of the played-back run from index 0, respecting its range.
            ReComuputRunData(0, run, true, false);
            m_IsRebackData = false;
            // The event is raised on the ReCalData thread after the flag has been cleared.
            if (RebackDataEnd != null)
            {
                RebackDataEnd.Invoke(this, new EventPrj(m_RebackRunSerial, false));
            }
        }
        #endregion

        #region 璁$畻

        /// <summary>
        /// 鑾峰彇鍒嗘瀽瀵硅薄
        /// </summary>
        /// <param name="strRunSerialNumber">搴忓垪鍙</param>
        /// <param name="strAnalysisSerial">鍒嗘瀽搴忓垪鍙</param>
        /// <returns>鍒嗘瀽瀵硅薄</returns>
        public Analysis GetAnalysis(string strRunSerialNumber, string strAnalysisSerial)
        {
            Run run = GetRun(strRunSerialNumber);
            if (run == null)
                return null;

            return run.GetAnalysisManage().GetAnalysisByCreate(strAnalysisSerial);
        }

        /// <summary>
        /// 閲嶆柊璁$畻娲诲姩杩愯鐨勬暟鎹
        /// </summary>
        public void RecomputeActiveRunData(int nInstantIndex,double starttime,double EndTime,bool bAllInstant)
        {
            // Recomputing is refused while a computation or a playback is running.
            if (IsComputing())
            {
                return;
            }
            if (IsRebackData)
            {
                return;
            }
            Run activeRun = GetActiveRun();
            if (activeRun == null)
            {
                return;
            }
            // PrepareCalc handlers receive the current sampling state with the recalculation mark
            // set.
            Sample_Info tmpSampInfo = new Sample_Info();
            tmpSampInfo.m_IsSampling = m_MainController.IsSampling();
            tmpSampInfo.m_IsScopeSample = m_MainController.IsScopeSample();
            tmpSampInfo.m_IsKeepSample = false;
            tmpSampInfo.m_IsReCalData = true;
            // Unlike ReComuputRunData, this path reuses the shared m_ReCompute and passes a time
            // range to Cal.
            m_ReCompute.m_nDefaultReadCount = m_MainController.GetProcessDataCount();
            m_ReCompute.m_computerun = activeRun;
            if (PrepareCalc!= null)
            {
                PrepareCalc.Invoke(this,new PrepareCalEventArgs(tmpSampInfo));
            }
            m_ReCompute.Cal(nInstantIndex, starttime, EndTime, bAllInstant);
        }
        public void StopCalData()
        {
            // Stops only the shared m_ReCompute, not the object that ReComuputRunData keeps in
            // m_ReComputing.
            m_ReCompute.Stop();
        }

        /// <summary>
        /// 鍏ㄩ儴閲嶈繍绠楁暟鎹Open
        /// </summary>
        public bool RecomputeRunAllData(string strRunSerialNumber, int nInstantIndex, bool bIgnoreRange)
        {
            Run run = GetRun(strRunSerialNumber);
            if (run == null)
                return false;

            // All instants are recomputed because bAllInstant keeps its default of true.
            return ReComuputRunData(nInstantIndex, run, bIgnoreRange: bIgnoreRange);
        }

        /// <summary>
        /// 閲嶈绠楁寚瀹歳un
        /// </summary>
        /// <param name="nInstantIndex">鎸囧畾閲嶈绠楃殑鍙紡鍖栧鸡鏈閫夐」</param>
        public bool ReComuputRunData(int nInstantIndex, Run run, bool bAllInstant = true, bool bIgnoreRange = false)
        {
            // Without the recompute window, nothing is computed and false is returned.
            if (m_RecomputeWindow == null)
            {
                return false;
            }
            ReCompute recomputing = new ReCompute();
            m_ReComputing = recomputing;
            recomputing.m_MainController = m_MainController;
            recomputing.m_computerun = run;
            recomputing.m_Sensor = m_AfterwardsSensor;
            recomputing.m_nDefaultReadCount = m_MainController.GetProcessDataCount();
            recomputing.m_bIgnoreRange = bIgnoreRange;
            recomputing.EventChangeSchedule += ShowScheduleEx;
            // Dispatcher.Invoke runs the UI update on the window's thread and blocks until it is
            // done, because this method can run on the ReCalData thread.
            m_RecomputeWindow.Dispatcher.Invoke(new Action(() =>
            {
                m_RecomputeWindow.CalcProblemTips = "";
                m_RecomputeWindow.ShowTips();
            }));
            recomputing.EventBeginCalc += BeginCalc;
            recomputing.EventFinishCalc += FinishCalc;
            try
            {
                // ProcessAllData runs on the calling thread. An exception is logged and shown, and
                // the cleanup below still runs.
                recomputing.ProcessAllData(nInstantIndex, bAllInstant);
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message+ex.StackTrace, Utility.LogLevel.Fatal);
                DHMsgBox.Show(ex.Message + DateTime.Now.ToString(), System.Windows.Forms.MessageBoxIcon.Error, "");
            }
            // The handlers are removed so the finished ReCompute object no longer calls back into
            // this project.
            recomputing.EventChangeSchedule -= ShowScheduleEx;
            recomputing.EventBeginCalc -= BeginCalc;
            recomputing.EventFinishCalc -= FinishCalc;
            m_RecomputeWindow.Dispatcher.Invoke(new Action(() =>
            {
                m_RecomputeWindow.Close();
            }));

            // True is returned even when the computation threw.
            return true;
        }

        /// <summary>
        /// 寮濮嬭绠
        /// </summary>
        /// <param name="lstRun">璁$畻鐨凴un搴忓垪</param>
        private void BeginCalc(List<string> lstRun)
        {
            // Passes the run list on to EventBeginCalc with the stop mark set to false.
            if (EventBeginCalc != null)
            {
                EventBeginCalc.Invoke(this, new CalEventArgs(lstRun,false));
            }
        }
        /// <summary>
        /// 缁撴潫璁$畻
        /// </summary>
        /// <param name="lstRun">璁$畻鐨凴un搴忓垪</param>
        /// <param name="isTerminal">鏄惁鏄寜浜嗗仠姝㈡寜閽</param>
        private void FinishCalc(List<string> lstRun, bool isTerminal)
        {
            if (EventFinishCalc != null)
            {
                // isTerminal is passed through so subscribers can tell a stopped computation from
                // a finished one.
                EventFinishCalc.Invoke(this, new CalEventArgs(lstRun, isTerminal));
            }
        }

        /// <summary>
        /// 璁$畻杩涘害褰撳墠璁$畻褰撳墠杩涘害椤甸潰
        /// </summary>
        private void CalScheduleChange(float schedule,float time)
        {
            if (EventChangeSchedule != null)
            {
                // Wraps the progress and time values in a CalSchedule for EventChangeSchedule
                // subscribers.
                EventChangeSchedule.Invoke(this, new CalSchedule(schedule, time));
            }
        }

        /// <summary>
        /// 鍒犻櫎閲嶈绠椾欢锛掞紝閫氳繃瑕嗙洊鐨勬柟寮忓像浼兼秷姝
        /// </summary>
        private void ShowScheduleEx(float fpt, float time)
        {
            float ft = fpt;
            float ti = time;
            if (m_RecomputeWindow == null)
            {
                return;
            }
            // The copied values are captured by the lambda, and Invoke blocks the computing thread
            // until the window shows them.
            m_RecomputeWindow.Dispatcher.Invoke(new Action(() => m_RecomputeWindow.ShowSchedule(ft, ti)));
        }

        /// <summary>
        /// 鍛婅濆規
        /// </summary>
        public static bool? ShowDialog(string messageTxt)
        {
            MessageBoxResult result =
            MessageBox.Show(messageTxt, AuthQuery.GetValue(AuthQuery.CfgOption.SoftName), MessageBoxButton.YesNoCancel,
            MessageBoxImage.Question);

            // Yes maps to true, No maps to null, and Cancel or any other result maps to false.
            bool? dialogResult = false;
            switch (result)
            {
                case MessageBoxResult.Yes:
                    dialogResult = true;
                    break;
                case MessageBoxResult.Cancel:
                    dialogResult = false;
                    break;
                case MessageBoxResult.No:
                    dialogResult = null;
                    break;
            }
            return dialogResult;
        }
        #endregion

        #region 涓氬姟璋冪敤绫婚棿鐨勪氦浜

        /// <summary>
        /// 鑾峰彇鎸囧畾搴忓垪鍙蜂俊鍙疯绠楀嚱鏁庯紙涓嶈繘琛岄噸璁$畻锛屼笉淇敼鏁版嵁搴擄晛
        /// </summary>
        /// <param name="strRunSerialNumber">搴忓垪鍙</param>
        public ILookupSignal GetRunLookupSignal(string strRunSerialNumber)
        {
            Run run = GetRun(strRunSerialNumber);
            if (run == null)
                return null;
            else
            {
                // The Run itself is returned as the lookup, and null is returned for an unknown
                // serial.
                return run;
            }
        }
        #endregion
    }
}
