/*
 * Hosts the shear-wave measurement view and connects the ShearWaveSingleModel, one
 * ShearWaveSingleGroup and its ShearWaveSingleAlgorithm to the panel and charts. Init passes
 * context to the model, creates the algorithm for the model's source signals and gives the panel
 * its output signals. During live sampling, signal data events go through UpdateDataSource to the
 * algorithm; a full triggered block is analysed, stored in the two output signals, and then
 * sampling is stopped. In analysis mode, InitControl recomputes the same result from file at the
 * saved trigger position. RegisterSignal and UnRegisterSignal pair up around each acquisition.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using Algorithm;
using PreviewControl;
using Display;
using Common;
using ObdeVio;

namespace ViewControl
{
    public class ShearWaveSingleControl : WpfControl
    {
        public MainPanel MainPanel;
        public ShearWaveSingleModel m_ShearWaveSingleModel;
        private ShearWaveSingleGroup m_ShearWaveSpeedGroup;
        private ShearWaveSingleView m_ShearWaveSingleView;
        /// <summary>
        /// Set once a result block has been stored; in analysis mode further data updates are then
        /// ignored, and PrepareAlgorithm clears it.
        /// </summary>
        private bool m_bExistData; // 是否存在数据
        public ShearWaveSingleControl()
        {
            m_ShearWaveSingleModel = new ShearWaveSingleModel();
            Content = MainPanel = new MainPanel();
        }

        public override void InitControl(bool bLoadLayOut)
        {
            base.InitControl(bLoadLayOut);

            if (m_IsAnalysis)
            {
                // The saved settings and trigger position are loaded before recomputing, and false
                // keeps the saved cursor positions instead of the detected ones.
                m_ShearWaveSingleModel.LoadXml();
                MainPanel.SetDepth();
                m_ShearWaveSingleView.ResetParam();
                CalAnalysisData(false);
            }
        }

        public void Init(ShearWaveSingleView view)
        {
            // Context is copied onto the model before its Init call.
            m_ShearWaveSingleModel.m_MainController = m_MainController;
            m_ShearWaveSingleModel.m_Project = m_Project;
            m_ShearWaveSingleModel.m_IsAnalysis = m_IsAnalysis;
            m_ShearWaveSingleModel.m_OnlineSignalQuery = m_OnlineSignalQuery;

            m_ShearWaveSingleModel.Init();
            m_NodesName.Add(typeof(ShearWaveSingleModel).Name);

            m_ShearWaveSpeedGroup = new ShearWaveSingleGroup();
            m_ShearWaveSpeedGroup.m_Query = m_Query;

            m_ShearWaveSingleView = view;
            m_ShearWaveSingleView.m_ShearWaveSingleModel = m_ShearWaveSingleModel;
            m_ShearWaveSingleView.m_ShearWaveSpeedGroup = m_ShearWaveSpeedGroup;

            var chat = base.GetChat();
            if (chat is ShearWaveSingleChat)
            {
                (chat as ShearWaveSingleChat).m_ShearWaveSingleModel = m_ShearWaveSingleModel;
            }

            // With no signal found, or none on channel 0, there is no key for the algorithm, so
            // none is created and no panel parameters are set.
            if (m_ShearWaveSingleModel.m_lstSourceSignal.Count == 0 || m_ShearWaveSingleModel.m_lstSourceSignal[0] == null)
            {
                return;
            }
            // Creates the algorithm only when none is already linked to the first source's serial
            // number.
            CreateAlogrithm(m_ShearWaveSingleModel.m_lstSourceSignal);
            if (m_ShearWaveSingleModel.m_TrigSignal != null)
            {
                m_ShearWaveSpeedGroup.SetTrigSignal(m_ShearWaveSingleModel.m_TrigSignal);
            }

            var alg = FindChatAlgorithm(m_ShearWaveSingleModel.m_lstSourceSignal[0].GetSerialNumber());
            if (alg == null)
            {
                return;
            }
            // The panel receives the algorithm's two output signals, which SaveDataToBuffer fills
            // later.
            MainPanel.SetParam(m_ShearWaveSingleModel, m_MainController, m_MainController.GetIProject(), alg.DesSignals);
        }

        private void CreateAlogrithm(List<Signal> signal)
        {
            // Algorithms are keyed by the serial number of the first source signal, so this one
            // already exists when an earlier call has linked it.
            DHAlgorithm alg = FindChatAlgorithm(signal[0].GetSerialNumber());
            if (alg != null)
            {
                return;
            }
            ShearWaveSingleAlgorithm add = m_ShearWaveSpeedGroup.CreateShearWaveSpeedAlogrithm();
            // LinkSignal does nothing unless the list holds exactly four signals.
            add.LinkSignal(signal.ToArray());
        }

        public override void CloseChat()
        {
            // Settings are saved before the group, panel and model are closed and disposed.
            m_ShearWaveSingleModel.SaveXml();
            if (m_ShearWaveSpeedGroup != null)
            {
                m_ShearWaveSpeedGroup.CloseGroup();
            }

            MainPanel.Dispose();
            m_ShearWaveSingleModel.Dispose();
            base.CloseChat();
        }

        private void CalAnalysisData(bool bResetCursor)
        {
            // Pushes the model's trigger, sample and delay settings into the group before reading,
            // so the block size matches the saved data; the model's trigger position is set before
            // the four blocks are read from file.
            if (m_ShearWaveSpeedGroup.Algorithms.Count > 0)
            {
                var alg = m_ShearWaveSpeedGroup.Algorithms[0] as ShearWaveSingleAlgorithm;
                m_ShearWaveSpeedGroup.SetTrigValue(m_ShearWaveSingleModel.m_nTrigValue);
                m_ShearWaveSpeedGroup.SetSampleTime(m_ShearWaveSingleModel.m_fltSampleTime);
                m_ShearWaveSpeedGroup.SetDelayTime(m_ShearWaveSingleModel.m_fltDelayTime);
                alg.m_TrigPos = m_ShearWaveSingleModel.m_TrigPos;
                alg.CalAnalysisData();
                SaveDataToBuffer(alg, bResetCursor);
            }
        }

        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            // Returns false without doing anything when the sample neither recalculates nor saves
            // data.
            if (!sampleinfo.m_IsReCalData && !sampleinfo.m_IsSaveData)
            {
                return false;
            }

            if (!m_IsAnalysis)
            {
                // Parameter panels are disabled only during live sampling; EndSample enables them
                // again.
                m_ShearWaveSingleView.SetStackPannelsIsEnabled(false);
            }

            PrepareAlgorithm(sampleinfo);
            MainPanel.PrepareSample();
            return m_Chat.PrepareSample(sampleinfo);
        }

        public override bool EndSample()
        {
            m_ShearWaveSingleModel.m_lstSourceSignal.ForEach(F => { UnRegisterSignal(F); });

            // Dispatcher.Invoke runs the re-enable on the WPF UI thread and waits until it is
            // done.
            Application.Current.Dispatcher.Invoke(new System.Action(() => {  m_ShearWaveSingleView.SetStackPannelsIsEnabled(true); }));
            return base.EndSample();
        }

        private void PrepareAlgorithm(Sample_Info sampleinfo)
        {
            // Handlers are added for each acquisition and removed in EndSample, so each start must
            // be matched by an end to avoid duplicate handlers.
            m_ShearWaveSingleModel.m_lstSourceSignal.ForEach(F => { RegisterSignal(F); });

            for (int i = 0; i < m_ShearWaveSpeedGroup.Algorithms.Count; i++)
            {
                DHAlgorithm alg = m_ShearWaveSpeedGroup.Algorithms[i];
                alg.PrepareSample(sampleinfo);
            }
            // Clearing this lets the coming acquisition store a new result.
            m_bExistData = false;
            m_ShearWaveSingleModel.ResetSampleFreq();
        }

        private void ySignal_EventStatusChanged(object sender, SignalEventArgs e)
        {
            // A signal that switches off is handled like a deleted one; switching on needs no
            // action.
            if (e.datachangesignal.IsSignalStatusON())
            {
                return;
            }
            SourceSignal_EventDelSignal(sender, e);
        }

        protected void SourceSignal_EventDelSignal(object sender, SignalEventArgs e)
        {
            // With the algorithm list empty, FindChatAlgorithm returns null and later data updates
            // are dropped.
            m_ShearWaveSpeedGroup.Algorithms.Clear();

            UnRegisterSignal(e.datachangesignal);
        }

        protected void BaseParamChanged(object sender, SignalEventArgs e)
        {
            // Coordinate, base, unit, block size and sample setting changes all lead to one
            // delayed chart reset instead of an immediate redraw.
            m_Chat.DelayDealCmd(OPERATE_ID.OPERATE_CHAT_RESET);
        }

        public void RegisterSignal(Signal ySignal)
        {
            if (ySignal != null)
            {
                // UnRegisterSignal removes these same nine handlers; a new delegate for the same
                // method and target removes the earlier one, so the two lists must stay identical.
                ySignal.EventDataChanged += new EventHandler<DataChangedEventArgs>(UpdateDataSource);
                ySignal.EventDelSignal += new EventHandler<SignalEventArgs>(SourceSignal_EventDelSignal);
                ySignal.EventSignalClosed += new EventHandler<SignalEventArgs>(SourceSignal_EventDelSignal);
                ySignal.EventStatusChanged += new EventHandler<SignalEventArgs>(ySignal_EventStatusChanged);
                ySignal.CoordinateChanged += new EventHandler<SignalEventArgs>(BaseParamChanged);
                ySignal.EventBaseChanged += new EventHandler<SignalEventArgs>(BaseParamChanged);
                ySignal.EventUnitChanged += new EventHandler<SignalInfoChangeEventArgs>(BaseParamChanged);
                ySignal.EventAnalysisBlockSizeChanged += new EventHandler<SignalEventArgs>(BaseParamChanged);
                ySignal.EventSampleParamChanged += new EventHandler<SignalEventArgs>(BaseParamChanged);
            }
        }

        public void UnRegisterSignal(Signal ySignal)
        {
            if (ySignal != null)
            {
                ySignal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(UpdateDataSource);
                ySignal.EventDelSignal -= new EventHandler<SignalEventArgs>(SourceSignal_EventDelSignal);
                ySignal.EventSignalClosed -= new EventHandler<SignalEventArgs>(SourceSignal_EventDelSignal);
                ySignal.EventStatusChanged -= new EventHandler<SignalEventArgs>(ySignal_EventStatusChanged);
                ySignal.CoordinateChanged -= new EventHandler<SignalEventArgs>(BaseParamChanged);
                ySignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(BaseParamChanged);
                ySignal.EventUnitChanged -= new EventHandler<SignalInfoChangeEventArgs>(BaseParamChanged);
                ySignal.EventAnalysisBlockSizeChanged -= new EventHandler<SignalEventArgs>(BaseParamChanged);
                ySignal.EventSampleParamChanged -= new EventHandler<SignalEventArgs>(BaseParamChanged);
            }
        }

        public void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Frozen or non-updating charts ignore data updates entirely.
            if (m_Chat.m_bFreeze || !m_Chat.m_bProcessUpdate) //冻结状态
            {
                return;
            }
            if (m_IsAnalysis && m_bExistData)
            {
                return;
            }
            Signal ySignal = args.datachangesignal;
            // Updates from signals that do not key an algorithm are ignored; for a keyed one,
            // CalData also filters out sources other than the first.
            ShearWaveSingleAlgorithm alg_Temp = FindChatAlgorithm(ySignal.GetSerialNumber());
            if (alg_Temp == null)
            {
                return;
            }
            alg_Temp.CalData(ySignal);

            if (!alg_Temp.m_bCal)
            {
                return;
            }

            // The trigger position is copied to the model so the same block can be reloaded later
            // in analysis mode.
            m_ShearWaveSingleModel.m_TrigPos = alg_Temp.m_TrigPos;
            SaveDataToBuffer(alg_Temp, true);
            // In live mode, sampling stops after the first stored result, so one acquisition
            // yields one measurement.
            if (m_bExistData && alg_Temp.m_bCal)
            {
                if (!m_IsAnalysis)
                {
                    m_MainController.StopSample(false);
                }
            }
        }

        public ShearWaveSingleAlgorithm FindChatAlgorithm(string singalSerial)
        {
            foreach (DHAlgorithm alg in m_ShearWaveSpeedGroup.Algorithms)
            {
                // Returns the first algorithm whose first source matches; null when none match or
                // when the match is not a ShearWaveSingleAlgorithm.
                if (alg.SourceSignals.Count > 0 && alg.SourceSignals[0].GetSerialNumber() == singalSerial)
                {
                    return alg as ShearWaveSingleAlgorithm;
                }
            }
            return null;
        }

        private void SaveDataToBuffer(ShearWaveSingleAlgorithm alg, bool resetCursor)
        {
            // Acts only on a full-length block; otherwise the chart, cursors and m_bExistData stay
            // unchanged.
            if (alg.lstResultTrigData != null && alg.lstResultTrigData.Count > 0 && alg.lstResultTrigData[0].Length == alg.GetAnalysisBlockSize())
            {
                int nStartPos, ds1, ds2;
                // Hit detection runs on the raw blocks 1 to 3 here, before ShowData replaces those
                // entries with display arrays.
                bool hitValid = ShearWaveSpeed.getSingleHitTime(alg.lstResultTrigData[1], alg.lstResultTrigData[2], alg.lstResultTrigData[3], m_ShearWaveSingleModel.GetAnalysisBlockSize(),
                    m_ShearWaveSingleModel.m_fltSampleFreq, m_ShearWaveSingleModel.m_nTrigValue, m_ShearWaveSingleModel.m_nDepth,
                    m_ShearWaveSingleModel.m_fltDistance, m_ShearWaveSingleModel.m_fltCalValue, out nStartPos, out ds1, out ds2);
                var lstResultTrigData = alg.lstResultTrigData;

                // The list is the algorithm's own list, so ShowData's replacements are also what
                // gets saved below.
                ShowData(lstResultTrigData);

                Signal file1 = alg.DesSignals[0];
                Signal file2 = alg.DesSignals[1];

                float[] fltXData;
                GetXData(file1.GetSampleFreq(), m_ShearWaveSingleModel.GetAnalysisBlockSize(), out fltXData);
                // Output 0 receives the first display trace and output 1 the second, both on the
                // same time axis.
                file1.SaveBlockDataToBuffer(0, alg.GetAnalysisBlockSize(), lstResultTrigData[1], fltXData, false);
                file2.SaveBlockDataToBuffer(0, alg.GetAnalysisBlockSize(), lstResultTrigData[2], fltXData, false);
                file1.FireDataChangedEvent();
                file2.FireDataChangedEvent();

                // Detected cursors are used only when the hit is valid and a reset was requested;
                // both charts then start at the same position with their own gaps. Otherwise the
                // cursors stored in the model are shown again.
                if (hitValid && resetCursor)
                {
                    m_ShearWaveSingleModel.m_nStartPos1 = m_ShearWaveSingleModel.m_nStartPos2 = nStartPos;
                    m_ShearWaveSingleModel.m_nDs1 = ds1;
                    m_ShearWaveSingleModel.m_nDs2 = ds2;
                    MainPanel.UpdateChartCursor(nStartPos, nStartPos, ds1, ds2);
                }
                else
                {
                    MainPanel.UpdateChartCursor(m_ShearWaveSingleModel.m_nStartPos1,m_ShearWaveSingleModel.m_nStartPos2, m_ShearWaveSingleModel.m_nDs1, m_ShearWaveSingleModel.m_nDs2);
                }

                lstResultTrigData = null;
                // Clearing the algorithm's list means the same block cannot be stored twice; a new
                // trigger or file read is needed.
                alg.lstResultTrigData = null;
                m_bExistData = true;
            }
        }

        /// <summary>
        /// Builds a time axis in seconds: at 1000 Hz the values are 0, 0.001, 0.002 and so on.
        /// </summary>
        protected void GetXData(float fltSampleFreq, int nAnalysisBlockSize, out float[] fltXData)
        {
            fltXData = new float[nAnalysisBlockSize];
            for (int i = 0; i < nAnalysisBlockSize; i++)
            {
                fltXData[i] = i / fltSampleFreq;
            }
        }

        private void ShowData(List<float[]> lstResultTrigData)
        {
            int count = m_ShearWaveSingleModel.GetAnalysisBlockSize();
            float[] show1 = new float[count];
            float[] show2 = new float[count];
            float[] flag = new float[count];

            // Computes two display traces and a flag trace from source blocks 1 to 3, each the
            // length of the model's analysis block.
            ShearWaveSpeed.showData(lstResultTrigData[1], lstResultTrigData[2],lstResultTrigData[3], show1, show2,flag, count);

            // The entries are replaced in place, so the caller's list now holds the display data;
            // entry 0 is left as is.
            lstResultTrigData[1] = show1;
            lstResultTrigData[2] = show2;
            lstResultTrigData[3] = flag;
            show1 = null;
            show2 = null;
            flag = null;
        }

        protected override void DealClose()
        {
            // While a non-scope sample is running, closing is refused with a message; otherwise
            // the base close runs.
            if (m_MainController.IsSampling() && !m_MainController.IsScopeSample())
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(ConstMultiLangDef.CANTCLOSE_SAMPLING));
            }
            else
            {
                base.DealClose();
            }
        }

    }
}
