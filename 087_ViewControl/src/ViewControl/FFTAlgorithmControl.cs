/*
 * Hosts an FFT spectrum chart that keeps the chart's source signals in m_lstSignal and one
 * FFTAlgorithm per signal in m_FFTGroup, and m_FFTAlgParam is shared with the group by reference.
 * Selection changes, layout loading and arrow keys rebuild the signal list through
 * ReSetAllSignalInPanel or ResetSignalList, then AddChat creates any missing algorithm. Signal
 * data arrives through UpdateDataSource and goes to CalRealData. In live mode a background thread
 * woken by m_Event runs CalRealDataEx, and results are stored on a later data event; analysis mode
 * computes and stores them at once. Parameter setters store the value, push it to the group and
 * call ResetCal. ISignalInfoQuery answers come from the first destination signal of the algorithm
 * that matches a serial number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Display;
using Algorithm;
using ExportDataPlugin;
using System.Xml;
using System.Threading;
using ExportData;

namespace ViewControl
{
    /// <summary>
    /// Implements ISignalInfoQuery so the line agents created in ChangeSelectLine can ask this
    /// control about frequency-domain signals. Those agents receive the control as
    /// m_iSignalInfoQuery.
    /// </summary>
    internal class FFTAlgorithmControl : BaseControl, ISignalInfoQuery
    {
        #region ????????
        /// <summary>
        /// The XML element name for the analysis block size. Save, SetValue and SetParamValue all
        /// switch on this key, and Init registers it in m_NodesName.
        /// </summary>
        protected const string ANALYSISBLOCKSIZE = "AnalysisBlockSize"; //???????xml ????
        /// <summary>
        /// The XML element name for m_fltFFTCoief. It is written by Save and parsed back by
        /// SetValue.
        /// </summary>
        protected const string FFTCOIEF = "fltFFTCoief";                //?????????????xml ????
        /// <summary>
        /// The XML element name for m_bAverage. It is written by Save as a bool string and read
        /// back with bool.TryParse.
        /// </summary>
        protected const string AVERAGE = "Average";	
        #endregion
        #region ????
        /// <summary>
        /// Raised through FireAverageChanged after ResetCal, after ResetAverageCount, and whenever
        /// any algorithm's own EventAverageCountChanged fires.
        /// </summary>
        public event EventHandler<EventArgs> EventAverageCountChanged;  //?????????§³??
        /// <summary>
        /// Raised at the end of every ResetCal, so listeners can re-read GetDelta after the block
        /// size or another parameter changes.
        /// </summary>
        public event EventHandler<EventArgs> EventDeltaChanged;        //?????????? 
        #endregion
        #region ???????

        /// <summary>
        /// Holds the signals whose events this control is subscribed to. UnRegisterAllSignal
        /// empties it, and ReSetAllSignalInPanel or ResetSignalList refill it, each registering
        /// every signal once.
        /// </summary>
        protected List<Signal> m_lstSignal = new List<Signal>(); //?????????????

        /// <summary>
        /// Init and LoadLayOut hand this same object to m_FFTGroup, so the group reads the values
        /// that the setters below write into it.
        /// </summary>
        protected FFTAlgParam m_FFTAlgParam = new FFTAlgParam();    //?????????????§Õ??????????????
        /// <summary>
        /// The number of samples per FFT block. GetDelta, CalXData, GetMaxScreenSize and the buffer
        /// writes all divide by or copy this many values.
        /// </summary>
        protected int m_nAnalysisBlockSize = 1024;  //xml????¨°?
        protected bool m_bAverage;                  //xml ????
        /// <summary>
        /// Read by GetCoief and kept in the layout XML. GetMaxScreenSize and MenuItemClick_Save use
        /// their own literal 2.56 instead of this field.
        /// </summary>
        protected float m_fltFFTCoief = 2.56f;  //??????????????????(??????????????????С???????????

        #endregion
        #region ????????????

        /// <summary>
        /// Set when a computed spectrum has been written into a destination buffer. RefreshChat
        /// redraws only while it is true and then clears it.
        /// </summary>
        private bool m_bExistData;              //???????????
        private FFTGroup m_FFTGroup;          //?????????FFT???????
        /// <summary>
        /// Is null while no worker runs. CalRealTimeData sets it back to null when its loop ends,
        /// so CreateDealDataThread can start a new worker on the next sample.
        /// </summary>
        private Thread m_Thread;                 //????????
        /// <summary>
        /// Set only by CloseChat. It stops the worker loop the next time the worker checks it,
        /// which can take up to the 10-second wait timeout.
        /// </summary>
        private bool m_bCloseThread;            //?????????????????
        private int m_nInstantIndex;            //????????
        private double m_dbPoint;               //???
        /// <summary>
        /// Signals the worker thread that new data is queued. CalRealData sets it, and the worker
        /// resets it before each pass over the algorithms.
        /// </summary>
        private System.Threading.ManualResetEvent m_Event = new System.Threading.ManualResetEvent(false);
        #endregion

        #region ?????????????????
        public FFTAlgorithmControl()
            : base()
        {
            // Init must run before any setter, because every setter uses m_FFTGroup, which Init
            // creates.
            Init();
        }

        /// <summary>
        /// ??????
        /// </summary>
        private void Init()
        {
            // Enables export to Word for this control and uses double-buffered user painting to
            // reduce flicker.
            m_CanExportToWord = true;

            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

            // Registers the four element names written by Save. The first one, "FFTAlgParam", has
            // no constant and must match the literal in Save and SetValue.
            m_NodesName.Add("FFTAlgParam");
            m_NodesName.Add(ANALYSISBLOCKSIZE);
            m_NodesName.Add(FFTCOIEF);
            m_NodesName.Add(AVERAGE);

            m_FFTGroup = new FFTGroup();
            // The group shares the control's query object and parameter object, so both work on
            // the same settings.
            m_FFTGroup.m_Query = m_Query;
            m_FFTGroup.m_FFTAlgParam = m_FFTAlgParam;
            m_Event.Reset();
        }
        #endregion

        #region ??????

        /// <summary>
        /// ?????
        /// </summary>
        public override void CloseChat()
        {
            // The close flag is set before unsubscribing, so a data event that arrives now does
            // not restart work on a stopping worker. The event handle is closed last, after the
            // group and base have shut down.
            m_bCloseThread = true;
            UnRegisterAllSignal();

            if (m_FFTGroup != null)
            {
                m_FFTGroup.CloseGroup();
            }

            base.CloseChat();
            m_Event.Close();
        }

        /// <summary>
        /// ??ü??????????????????
        /// </summary>
        /// <returns></returns>
        public float GetExpValue()
        {
            return m_FFTAlgParam.m_expValue;
        }

        /// <summary>
        /// ???????????????????
        /// </summary>
        /// <param name="value"></param>
        public void SetExpValue(float value)
        {
            // Each setter follows the same three steps: store the value in the shared
            // m_FFTAlgParam, push it to the group, then call ResetCal so the existing algorithms
            // restart with it.
            m_FFTAlgParam.m_expValue = value;
            m_FFTGroup.SetExpValue(value);
            ResetCal();
        }

        /// <summary>
        /// ?????????????????
        /// </summary>
        private void FireAverageChanged()
        {
            // Copy-free null check. The event fires only when at least one subscriber is attached.
            if (EventAverageCountChanged != null)
            {
                EventAverageCountChanged(this, new EventArgs());
            }
        }
        #endregion

        #region ??????дxml????

        /// <summary>
        /// ????????????
        /// </summary>
        /// <returns></returns>
        public float GetCoief()
        {
            return m_fltFFTCoief;
        }

        /// <summary>
        /// ????????????ú?
        /// </summary>
        /// <param name="isCalAverage">???????§Ô?????ú?</param>
        public void SetCalAverage(bool isCalAverage)
        {
            // m_bAverage is kept separately from m_FFTAlgParam because it is saved under its own
            // XML key (AVERAGE). LoadLayOut re-applies it to the group.
            m_bAverage = isCalAverage;
            m_FFTGroup.SetCalAverage(isCalAverage);
            ResetCal();
        }

        /// <summary>
        /// ????????????ú?
        /// </summary>
        /// <returns>???????§Ô?????ú?</returns>
        public bool GetCalAverage()
        {
            return m_bAverage;
        }

        /// <summary>
        /// ??????????????????
        /// </summary>
        /// <param name="value"></param>
        public void SetGezhi(float value)
        {
            // Gezhi is stored in m_FFTAlgParam.m_fltGeZhi and is reported to agents through
            // GetParamValue under the name "GeZhi".
            m_FFTAlgParam.m_fltGeZhi = value;
            m_FFTGroup.SetGeZhi(value);
            ResetCal();
        }

        /// <summary>
        /// ???????????????
        /// </summary>
        /// <returns></returns>
        public float GetGezhi()
        {
            return m_FFTAlgParam.m_fltGeZhi;
        }

        /// <summary>
        /// ????Ã?????????????????????
        /// </summary>
        /// <param name="value"></param>
        public void SetTopValueType(int value)
        {
            // Writes the same field as SetSpectrumType. The two methods differ only in name.
            m_FFTAlgParam.m_nSpectrumType = value;
            m_FFTGroup.SetSpectrumType(value);
            ResetCal();
        }

        /// <summary>
        /// ???????????????????????
        /// </summary>
        /// <returns></returns>
        public int GetTopValueType()
        {
            return m_FFTAlgParam.m_nSpectrumType;
        }

        /// <summary>
        /// ???с???¨°
        /// </summary>
        /// <param name="analysisBlockSize"></param>
        public bool SetAnalysisBlockSize(int analysisBlockSize)
        {
            // Stores the size for the query methods and the buffer writes, then forwards it to the
            // group. The result is ResetCal's result, which is true on every path.
            m_nAnalysisBlockSize = analysisBlockSize;
            m_FFTGroup.SetAnalysisBlockSize(analysisBlockSize);
            return ResetCal();
        }

        /// <summary>
        /// ????????????????§ä???????????????????
        /// </summary>
        /// <returns></returns>
        public double GetDelta()
        {
            // A line index of -1 is passed with FINDLINEINFO. The reply's m_wParam is the selected
            // line's SignalInfo.
            m_QueyCmd.m_nLineIndex = -1;
            if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, (int)COMMANDLIST.FINDLINEINFO, null, null))
            {
                SignalInfo info = (SignalInfo)m_QueyCmd.m_wParam;
                DHAlgorithm va = FindChatAlgorithm(info.SerialNumber);
                if (va != null && va.SourceSignals.Count > 0)
                {
                    // The frequency step is the source sample rate divided by the block size. For
                    // example, 2560 Hz over 1024 samples gives 2.5 Hz per bin. The method returns
                    // 1 when no line, no matching algorithm or no source signal is found.
                    return va.SourceSignals[0].GetSampleFreq() / m_nAnalysisBlockSize;
                }
            }
            return 1;
        }

        /// <summary>
        /// ????????????????
        /// </summary>
        /// <returns></returns>
        public int GetAnalysisBlockSize()
        {
            return m_nAnalysisBlockSize;
        }

        /// <summary>
        /// ????§¹????????ú?????
        /// </summary>
        /// <param name="averagetype"></param>
        public void SetAverageType(AVERAGE_TYPE averagetype)
        {
            m_FFTAlgParam.m_nAverageType = averagetype;
            m_FFTGroup.SetAverageType(averagetype);
            ResetCal();
        }

        public AVERAGE_TYPE GetAverageType()
        {
            return m_FFTAlgParam.m_nAverageType;
        }

        public void SetOverlap(int overlap)
        {
            m_FFTAlgParam.m_nOverlap = overlap;
            m_FFTGroup.SetOverlap(overlap);
            ResetCal();
        }

        public int GetOverLap()
        {
            return m_FFTAlgParam.m_nOverlap;
        }

        public int GetSpectrumType()
        {
            return m_FFTAlgParam.m_nSpectrumType;
        }
        public void SetSpectrumType(int spectrumType)		
        {
            m_FFTAlgParam.m_nSpectrumType = spectrumType;
            m_FFTGroup.SetSpectrumType(spectrumType);
            ResetCal();
        }

        public void SetWindowType(WIN_TYPE winType)
        {
            m_FFTAlgParam.m_WindowParam.m_nWinType = winType;
            m_FFTGroup.SetWindowType(winType);
            ResetCal();
        }

        /// <summary>
        /// ??ò?????
        /// </summary>
        /// <returns></returns>
        public WIN_TYPE GetWindowType()
        {
            return m_FFTAlgParam.m_WindowParam.m_nWinType;
        }
        
        /// <summary>
        /// ????????????
        /// </summary>
        public void ResetAverageCount()
        {
            // First tells the chart to reset its averaging, then clears every algorithm's average.
            // The cast assumes each group member is an FFTAlgorithm.
            ExtFun.SendCmd(m_Chat, (int)COMMANDLIST.EX_RESET_AVG, null, null);

            foreach (DHAlgorithm value in m_FFTGroup.Algorithms)
            {
                FFTAlgorithm fftcp = value as FFTAlgorithm;
                fftcp.ResetAverage();
            }

            FireAverageChanged();
        }

        /// <summary>
        /// ????????????????FFT????????????????????
        /// </summary>
        private bool ResetCal()
        {
            // bOk never changes, so ResetCal returns true on every path.
            bool bOk = true;

            foreach (DHAlgorithm value in m_FFTGroup.Algorithms)
            {
                if (value is FFTAlgorithm)
                {
                    (value as FFTAlgorithm).ResetCal();
                }
            }


            // If the GET_COORDY_INFO query fails, these defaults stay unused, because bFreqOn
            // remains false and nothing is re-applied.
            bool bFreqOn = false;
            double dbFreqBegin = 0.0;
            double dbFreqChange = 10;

            bool bValueOn = false;
            double dbValueBegin = 0.0;
            double dbValueChange = 10;

            // The axis ranges are read before RESET_ALL_INFO is requested, so the values the user
            // had can be sent back after the reset.
            QueryCommand cq = new QueryCommand((int)COMMANDLIST.GET_COORDY_INFO);
            if (GetChat().Query(cq))
            {
                bFreqOn = true;
                dbFreqBegin = (double)cq.m_wParam;
                dbFreqChange = (double)cq.m_lParam;
            }

            cq = new QueryCommand((int)COMMANDLIST.GET_COORDX_INFO);
            if (GetChat().Query(cq))
            {
                bValueOn = true;
                dbValueBegin = (double)cq.m_wParam;
                dbValueChange = (double)cq.m_lParam;
            }

            // The reset is requested through DelayDealCmd. The saved Y range is then sent as
            // SET_COORDY_INFO right after.
            m_Chat.DelayDealCmd((int)COMMANDLIST.RESET_ALL_INFO);

            if (bFreqOn)
            {
                //ר??????????????????????,??????????????????????
                ExtFun.SendCmd(GetChat(), (int)COMMANDLIST.SET_COORDY_INFO, dbFreqBegin, dbFreqChange);
            }

            if (bValueOn)
            {
                // The saved X range is re-applied only when the chart's scale type is SCALE_DB,
                // and then through SET_COORDX_INFO_DB. For any other scale type it is left to the
                // reset.
                QueryCommand q = new QueryCommand((int)COMMANDLIST.GET_SCALE_TYPE);
                if (GetChat().Query(q))
                {
                    SCALE_TYPE sType = (SCALE_TYPE)q.m_wParam;
                    if (sType == SCALE_TYPE.SCALE_DB)
                    {
                        //????????
                        ExtFun.SendCmd(GetChat(), (int)COMMANDLIST.SET_COORDX_INFO_DB, dbValueBegin, dbValueChange);
                    }
                }
            }
            
            FireAverageChanged();
            //?????? ??????????????????????????????????????????????????
            if (EventDeltaChanged != null)
            {
                EventDeltaChanged(this, new EventArgs());
            }

            return bOk;
        }

        /// <summary>
        /// A sample rate change alters the frequency step, so every algorithm is reset through
        /// ResetCal, which also raises EventDeltaChanged.
        /// </summary>
        protected void SourceSignal_EventSampleFreqChanged(object sender, SignalEventArgs e)
        {
            ResetCal();
        }

        /// <summary>????????????? </summary>
        public void RegisterSignal(Signal ySignal)
        {
            // Subscribes this control to twelve events of the signal. A null signal is ignored.
            // Registering the same signal twice would double every handler call, which is why
            // every rebuild unregisters all signals first.
            if (ySignal != null)
            {
                ySignal.EventDataChanged += new System.EventHandler<Algorithm.DataChangedEventArgs>(UpdateDataSource);
                ySignal.EventSampleFreqChanged += new System.EventHandler<Algorithm.SignalEventArgs>(SourceSignal_EventSampleFreqChanged);
                ySignal.EventDelSignal += new System.EventHandler<Algorithm.SignalEventArgs>(SourceSignal_EventDelSignal);
                // A closed signal is handled the same way as a deleted one.
                ySignal.EventSignalClosed += new System.EventHandler<Algorithm.SignalEventArgs>(SourceSignal_EventDelSignal); //???????
                ySignal.EventStatusChanged += new System.EventHandler<Algorithm.SignalEventArgs>(ySignal_EventStatusChanged);
                // Changes to the coordinate, base, unit, analysis block size and sample parameters
                // all lead only to a delayed RESET_ALL_INFO.
                ySignal.CoordinateChanged += new System.EventHandler<Algorithm.SignalEventArgs>(BaseParamChanged);
                ySignal.EventBaseChanged += new System.EventHandler<Algorithm.SignalEventArgs>(BaseParamChanged);
                ySignal.EventUnitChanged += new System.EventHandler<Algorithm.SignalInfoChangeEventArgs>(BaseParamChanged);
                ySignal.EventAnalysisBlockSizeChanged += new System.EventHandler<Algorithm.SignalEventArgs>(BaseParamChanged);
                ySignal.EventSampleParamChanged += new System.EventHandler<Algorithm.SignalEventArgs>(BaseParamChanged);
                ySignal.EventSignalNameChanged += new System.EventHandler<Algorithm.SignalInfoChangeEventArgs>(ySignal_EventSignalNameChanged);
                ySignal.EventSignalSerialChanged += new System.EventHandler<Algorithm.SignalInfoChangeEventArgs>(_y_EventSignalSerialChanged);
            }
        }

        private void ySignal_EventSignalNameChanged(object sender, Algorithm.SignalInfoChangeEventArgs e)
        {
            // A name change needs only the chart information reset. Algorithms and buffers are
            // left alone.
            m_Chat.DelayDealCmd((int)COMMANDLIST.RESET_ALL_INFO);
        }

        /// <summary>????????????</summary>
        public void UnRegisterSignal(Signal ySignal)
        {
            if (ySignal != null)
            {
                // Removal works with new delegate instances because delegates compare equal when
                // they have the same target and method. Each line must match the subscription in
                // RegisterSignal.
                ySignal.EventDataChanged -= new System.EventHandler<Algorithm.DataChangedEventArgs>(UpdateDataSource);
                ySignal.EventSampleFreqChanged -= new System.EventHandler<Algorithm.SignalEventArgs>(SourceSignal_EventSampleFreqChanged);
                ySignal.EventDelSignal -= new System.EventHandler<Algorithm.SignalEventArgs>(SourceSignal_EventDelSignal);
                ySignal.EventSignalClosed -= new System.EventHandler<Algorithm.SignalEventArgs>(SourceSignal_EventDelSignal);
                ySignal.EventStatusChanged -= new System.EventHandler<Algorithm.SignalEventArgs>(ySignal_EventStatusChanged);
                ySignal.CoordinateChanged -= new System.EventHandler<Algorithm.SignalEventArgs>(BaseParamChanged);
                ySignal.EventBaseChanged -= new System.EventHandler<Algorithm.SignalEventArgs>(BaseParamChanged);
                ySignal.EventUnitChanged -= new System.EventHandler<Algorithm.SignalInfoChangeEventArgs>(BaseParamChanged);
                ySignal.EventAnalysisBlockSizeChanged -= new System.EventHandler<Algorithm.SignalEventArgs>(BaseParamChanged);
                ySignal.EventSampleParamChanged -= new System.EventHandler<Algorithm.SignalEventArgs>(BaseParamChanged);
                ySignal.EventSignalNameChanged -= new System.EventHandler<Algorithm.SignalInfoChangeEventArgs>(ySignal_EventSignalNameChanged);
                ySignal.EventSignalSerialChanged -= new System.EventHandler<Algorithm.SignalInfoChangeEventArgs>(_y_EventSignalSerialChanged);
            }
        }

        /// <summary>
        /// ???????????????????????
        /// </summary>
        /// <returns></returns>
        public bool IsDataEnough()
        {
            // With no algorithms there is nothing to wait for, so the data counts as enough.
            if (m_FFTGroup.Algorithms.Count == 0)
            {
                return true;
            }

            bool bEnough = true;
            
            for (int i = 0; i < m_FFTGroup.Algorithms.Count; i++)
            {
                DHAlgorithm chatParam = m_FFTGroup.Algorithms[i];
                // A destination that exists but holds no data yet marks the data as not enough.
                // The first such algorithm ends the scan.
                if (chatParam.DesSignals.Count > 0 && chatParam.DesSignals[0].GetTotalDataCount() == 0)
                {
                    bEnough = false;
                    break;
                }
            }

            if (bEnough)
            {
                return bEnough;
            }

            // When some destination is still empty, the sample mode decides the result: while
            // sampling more data may come, so false; when not sampling, true. If the query fails,
            // the result stays false.
            QueryCommand q = new QueryCommand((int)Display.COMMANDLIST.GET_SAMPLE_MODE);
            if (m_Chat.Query(q))
            {
                bool bSampling = (bool)q.m_wParam;
                if (bSampling)
                {
                    bEnough = false;
                }
                else
                {
                    bEnough = true;
                }
            }

            return bEnough;
        }

        void _y_EventSignalSerialChanged(object sender, SignalInfoChangeEventArgs e)
        {
            // The new serial number and the title from the event are sent as RESET_CHAT_LINE, so
            // the chart line is renamed. A full info reset is then requested.
            string strTitle = e.strData;

            Command cmd = new Command((int)COMMANDLIST.RESET_CHAT_LINE, 0, e.datachangesignal.GetSerialNumber(), strTitle);
            m_Chat.ReceiveOperateID(cmd);

            m_Chat.DelayDealCmd((int)COMMANDLIST.RESET_ALL_INFO);
        }

        #endregion
        #region ????????????????
        /// <summary>
        /// ???????????????????????????
        /// </summary>
        /// <returns></returns>
        protected void BaseParamChanged(object sender, SignalEventArgs e)
        {
            // Used for several signal events with different argument types. Each of them only
            // requests a delayed RESET_ALL_INFO from the chart.
            m_Chat.DelayDealCmd((int)COMMANDLIST.RESET_ALL_INFO);
        }

        public int GetAverageCount()
        {
            if (m_FFTGroup.Algorithms.Count != 0)
            {
                // The count comes from the first algorithm only. It is 0 when the group is empty.
                return (m_FFTGroup.Algorithms[0] as FFTAlgorithm).m_CplxAverage.GetAverageCount();
            }
            return 0;
        }

        #endregion

        #region ??????????????
        /// <summary>
        /// ?????????????????????????
        /// </summary>
        public DataBuffer GetDataBuffer(int SignalType, string strSignalSerial)
        {
            // SignalType is not used. The lookup matches only the serial number of each
            // algorithm's first source signal, and the buffer is that algorithm's first
            // destination signal.
            DHAlgorithm chatParam = FindChatAlgorithm(strSignalSerial);
            if (chatParam != null)
            {
                return chatParam.DesSignals[0].GetDataBuffer();
            }
            return null;
        }

        public int GetBlockDataIndex(string strSignalSerial, int nInstantIndex, double dbPos)
        {
            return 0;
        }

        public FFTAlgorithm FindChatAlgorithm(string singalSerial)
        {
            // The search is linear over the group and returns the first algorithm whose first
            // source has this serial. It returns null when none matches or the match is not an
            // FFTAlgorithm.
            foreach (DHAlgorithm value in m_FFTGroup.Algorithms)
            {
                if (value.SourceSignals.Count > 0 && value.SourceSignals[0].GetSerialNumber() == singalSerial)
                {
                    return value as FFTAlgorithm;
                }
            }
            return null;
        }
        #endregion
        #region ??????????????

        /// <summary>
        /// ???????????
        /// </summary>
        /// <param name="info"></param>
        public override void SetTimeArea(PreviewInfo info)
        {
            // Forwards the preview's instant index and yellow line position as the anchor point.
            SetAnchorPoint(info.InstantIndex, info.YellowLinePos);
        }

        /// <summary>
        /// ????????????
        /// </summary>
        public override void SetAnchorPoint(int nInstantIndex, double dbPoint)
        {
            // The index and point are kept in fields and pushed to every algorithm. The chart is
            // redrawn only when at least one CalData call reports a result.
            bool bCal = false;
            m_nInstantIndex = nInstantIndex;
            m_dbPoint = dbPoint;
            foreach (FFTAlgorithm fftcp in m_FFTGroup.Algorithms)
            {
                //??????????FFT????????????????????
                fftcp.SetInstantIndex(nInstantIndex);
                fftcp.SetdbPoint(m_dbPoint);
                if (fftcp.CalData())
                {
                    bCal = true;
                }
            }
            
            if (bCal)
            {
                ExtFun.SendCmd(m_Chat, (int)COMMANDLIST.EX_REDRAW, 0, null);
            }
        }

        /// <summary>
        /// ?¡¤??????????
        /// </summary>
        /// <param name="signainfo"></param>
        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            // Without a signal finder no Signal can be resolved, so the selection is ignored.
            if (m_SignalQuery == null)
            {
                return;
            }

            Signal tmpsignal = m_SignalQuery.FindSignal(signainfo.RunSerialNumber, signainfo.SignalType, signainfo.SerialNumber);
            if (tmpsignal == null)
            {
                return;
            }

            int findFlag = (int)COMMANDLIST.ADDLINE;
            //???ê²???????????????
            bool bExist = Array.Exists<string>(m_SelSignalSerial, delegate(string F) { return F == signainfo.SerialNumber; });
            if (bExist)
            {
                findFlag = (int)COMMANDLIST.FINDLINEINGROUP;
            }

            object wparam = null;
            if (findFlag == (int)COMMANDLIST.ADDLINE)
            {
                // The agent builds the AddLineInfo for the new line, and it queries this control
                // through m_iSignalInfoQuery. AddChat runs first, so the algorithm exists when
                // those queries arrive.
                FFTAlgorithmAgent cha = new FFTAlgorithmAgent();
                cha.m_bBufferRead = true;
                cha.m_strYRunSerialNumber = signainfo.RunSerialNumber;
                cha.m_strYRunName = signainfo.RunName;
                cha.m_SourceSignal = tmpsignal;
                cha.m_iSignalInfoQuery = this;
                AddChat(tmpsignal);

                AddLineInfo info;
                if (!cha.GetLineCondition(out info))
                {
                    return;
                }
                wparam = info;
            }
            else
            {
                wparam = signainfo;
            }
            ExtFun.SendCmd(m_Chat, findFlag, wparam, null);

            // After the chart has changed its lines, the signal list is rebuilt from the chart,
            // algorithms without a shown source are dropped, and missing ones are created.
            ReSetAllSignalInPanel();

            //????????????????????
            AddAndDelFFTChatParam();

            if (findFlag == (int)COMMANDLIST.ADDLINE)
            {
                // An online signal added while not sampling gets one spectrum computed at once, so
                // the new line shows data without waiting for a data event.
                if (!m_MainController.IsSampling() && signainfo.RunSerialNumber == "OnLineRunSerialNumber")
                {
                    CalRealData(tmpsignal);
                }

                SetProjectCursor(Display.CURSOR_TYPE.MULTI_CURSOR);
            }
        }

        /// <summary>
        /// ?¡¤?????????????
        /// </summary>
        /// <param name="lstsignainfo">????????????</param>
        /// <param name="bAdd">??????????????TRUE¡­FALSE?????</param>
        public override void ChangeSelectLine(List<SignalInfo> lstsignainfo, bool bAdd)
        {
            if (m_SignalQuery == null)
            {
                //ο?FFT????????????????????????????????????????????????
                return;
            }

            // lstSignal and lstRunSerial are filled in step, so entry i of each refers to the same
            // selection.
            List<AddLineInfo> lstResult = new List<AddLineInfo>();

            List<Signal> lstSignal = new List<Signal>();
            List<string> lstRunSerial = new List<string>();
            if (bAdd)
            {
                foreach (SignalInfo signainfo in lstsignainfo)
                {
                    if (signainfo != null)
                    {
                        Signal tmpsignal = m_SignalQuery.FindSignal(signainfo.RunSerialNumber, signainfo.SignalType, signainfo.SerialNumber);
                        if (tmpsignal != null)
                        {
                            lstSignal.Add(tmpsignal);
                            lstRunSerial.Add(signainfo.RunSerialNumber);

                            FFTAlgorithmAgent cha = new FFTAlgorithmAgent();
                            cha.m_bBufferRead = true;
                            cha.m_strYRunSerialNumber = signainfo.RunSerialNumber;
                            cha.m_strYRunName = signainfo.RunName;
                            cha.m_SourceSignal = tmpsignal;
                            cha.m_iSignalInfoQuery = this;
                            AddChat(tmpsignal);

                            AddLineInfo info;
                            if (cha.GetLineCondition(out info))
                            {
                                lstResult.Add(info);
                            }
                        }
                    }
                }
            }

            // When bAdd is false, an empty list is sent together with false, so the chart's
            // handling of ADDLINEEX depends only on the flag.
            ExtFun.SendCmd(m_Chat, (int)COMMANDLIST.ADDLINEEX, lstResult, bAdd);
            ReSetAllSignalInPanel();

            //????????????????????
            AddAndDelFFTChatParam();

            if (bAdd)
            {
                // The cursor switches to multi-cursor only when at least one signal was resolved.
                // Only online signals are computed immediately, and only while not sampling.
                if (lstSignal != null && lstRunSerial != null && lstSignal.Count == lstRunSerial.Count && lstSignal.Count > 0)
                {
                    for (int i = 0; i < lstSignal.Count; i++)
                    {
                        Signal signal = lstSignal[i];
                        string runSerial = lstRunSerial[i];

                        if (!m_MainController.IsSampling() && runSerial == "OnLineRunSerialNumber")
                        {
                            CalRealData(signal);
                        }
                    }

                    SetProjectCursor(Display.CURSOR_TYPE.MULTI_CURSOR);
                }
            }
        }

        /// <summary>
        /// ?????????????????????????????
        /// </summary>
        /// <param name="keyData"></param>
        protected override void OnUpDownKeyClick(Keys keyData)
        {
            List<Signal> list = null;
            // Arrow keys act only when the control holds focus and is not in the designer. Down
            // passes true and Up passes false to FireSelectLineChange.
            if (ContainsFocus && !m_IsDesigner && ControlFocus)
            {
                //?????????
                if (keyData == Keys.Down)
                {
                    list = FireSelectLineChange(true);
                }
                if (keyData == Keys.Up)
                {
                    list = FireSelectLineChange(false);
                }

                if (list != null && list.Count > 0)
                {
                    // The algorithms are rebuilt for the newly chosen signals before the chart is
                    // asked to recompute and redraw.
                    ResetSignalList(list);

                    //??????FFT
                    ExtFun.SendCmd(m_Chat, (int)COMMANDLIST.RECAL_AND_REDRAW, list, null);
                }
            }
        }

        /// <summary>
        /// ??????????????????????????????????
        /// </summary>
        /// <returns></returns>
        public override string[] GetSelectSignal()
        {
            int i = 0;
            // The array is sized to the full list. Null signals are skipped, so their slots at the
            // end stay null.
            m_SelSignalSerial = new string[m_lstSignal.Count];
            foreach (Signal signal in m_lstSignal)
            {
                if (signal != null)
                {
                    m_SelSignalSerial[i++] = signal.GetSerialNumber();
                }
            }

            return m_SelSignalSerial;
        }
        #endregion
        #region ????????????????

        void ySignal_EventStatusChanged(object sender, SignalEventArgs e)
        {
            // A signal that is still on is ignored. A signal that turns off is removed exactly as
            // if it had been deleted.
            if (e.datachangesignal.IsSignalStatusON())
            {
                return;
            }
            SourceSignal_EventDelSignal(sender, e);
        }
        protected void SourceSignal_EventDelSignal(object sender, SignalEventArgs e)
        {
            // Removes the signal from m_lstSignal. The break right after Remove ends the
            // enumeration, so the changed list is not enumerated further.
            foreach (Signal signal in m_lstSignal)
            {
                if (signal.GetSerialNumber() == e.datachangesignal.GetSerialNumber())
                {
                    m_lstSignal.Remove(e.datachangesignal);
                    break;
                }
            }

            // The algorithm is looked up by serial and dropped from the group. Then the handlers
            // are unsubscribed, the chart line is removed and a full chart reset is requested.
            DHAlgorithm va = FindChatAlgorithm(e.datachangesignal.GetSerialNumber());
            m_FFTGroup.Algorithms.Remove(va);
            UnRegisterSignal(e.datachangesignal);

            SignalInfo info = new SignalInfo(null);
            info.SerialNumber = e.datachangesignal.GetSerialNumber();
            ExtFun.SendCmd(m_Chat, (int)COMMANDLIST.REMOVELINE, info, null);

            ExtFun.SendCmd(m_Chat, (int)COMMANDLIST.EX_RESET_ALL, null, null);
        }

        private void ReSetAllSignalInPanel()
        {
            // The chart's line list is the source of truth: all subscriptions are dropped, then
            // each line whose Signal can be found is added back and subscribed once.
            UnRegisterAllSignal();
            if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, (int)COMMANDLIST.GET_ALL_LINES, null, null))
            {
                List<SignalInfo> lstTmpSignInfo = m_QueyCmd.m_wParam as List<SignalInfo>;
                foreach (SignalInfo info in lstTmpSignInfo)
                {
                    Signal sc = m_SignalQuery.FindSignal(info.RunSerialNumber, info.SignalType, info.SerialNumber);
                    if (sc != null)
                    {
                        m_lstSignal.Add(sc);
                        RegisterSignal(sc);
                    }
                }

                List<FFTAlgorithm> lstFFTAlgorithm = new List<FFTAlgorithm>();
                foreach (FFTAlgorithm fftcp in m_FFTGroup.Algorithms)
                {
                    // An algorithm is removed when it has no source or when its first source is
                    // not the same instance as any signal in m_lstSignal. The removals happen
                    // after the loop so the group is not changed while it is enumerated.
                    if (fftcp.SourceSignals.Count == 0 || m_lstSignal.Count(F => F == fftcp.SourceSignals[0]) == 0)
                    {
                        lstFFTAlgorithm.Add(fftcp);
                    }
                }

                for (int i = 0; i < lstFFTAlgorithm.Count; i++)
                {
                    // The average-count handler is detached before removal, so removed algorithms
                    // stop raising EventAverageCountChanged here.
                    lstFFTAlgorithm[i].EventAverageCountChanged -= new EventHandler<EventArgs>(_FFTAlgorithm_EventAverageCountChanged);
                    m_FFTGroup.Algorithms.Remove(lstFFTAlgorithm[i]);
                }
                lstFFTAlgorithm.Clear();
                lstFFTAlgorithm = null;
                lstTmpSignInfo = null;
                ExtFun.SendCmd(m_Chat, (int)COMMANDLIST.EX_RESET_AVG, this.ClientRectangle, null);
            }
            else
            {
                // If the chart cannot report its lines, every algorithm is dropped, while
                // m_lstSignal stays as UnRegisterAllSignal left it, which is empty.
                m_FFTGroup.Algorithms.Clear();
            }
        }

        private void UnRegisterAllSignal()
        {
            // Unsubscribes every signal before clearing the list, so no handler stays attached to
            // a signal that the control no longer tracks.
            if (m_lstSignal != null)
            {
                foreach (Signal sc in m_lstSignal)
                {
                    UnRegisterSignal(sc);
                }
                m_lstSignal.Clear();
            }
        }

        /// <summary>
        /// ??????????????FFT??????????????????
        /// </summary>
        private void AddAndDelFFTChatParam()
        {
            foreach (Signal sc in m_lstSignal)
            {
                // Counts group algorithms whose first source has this signal's serial. A count of
                // zero means the signal needs an algorithm.
                if (m_FFTGroup.Algorithms.Count(F => F.SourceSignals.Count > 0 && F.SourceSignals[0].GetSerialNumber() == sc.GetSerialNumber()) == 0)
                {
                    AddChat(sc);
                }
            }
        }

        /// <summary>
        /// ????FFT????????????????????????????
        /// </summary>
        private void AddChat(Signal signal)
        {
            // Does nothing when an algorithm already exists for this serial, so repeated calls for
            // the same signal do not create duplicates.
            DHAlgorithm chatParam = FindChatAlgorithm(signal.GetSerialNumber());
            if (chatParam != null)
            {
                return;
            }

            // The algorithm is created through the group and linked to this one signal. Its
            // calculation is reset, and its average-count changes are forwarded through
            // FireAverageChanged.
            FFTAlgorithm chatAlgorithm = m_FFTGroup.CreateFFTAlogrithm();
            chatAlgorithm.LinkSignal(new Signal[] { signal });
            chatAlgorithm.ResetCal();
            chatAlgorithm.EventAverageCountChanged += new EventHandler<EventArgs>(_FFTAlgorithm_EventAverageCountChanged);
        }

        void _FFTAlgorithm_EventAverageCountChanged(object sender, EventArgs e)
        {
            FireAverageChanged();
        }

        protected void ResetSignalList(List<Signal> lstSignal)
        {
            // The group is cleared before the old signals are unsubscribed, so AddChat finds no
            // existing algorithm and creates a fresh one for each new signal.
            m_FFTGroup.Algorithms.Clear();
            UnRegisterAllSignal();

            foreach (Signal tmpsignal in lstSignal)
            {
                m_lstSignal.Add(tmpsignal);
                RegisterSignal(tmpsignal);
                AddChat(tmpsignal);
            }
        }
        #endregion
        #region xml???????????????????????????????§Õ??????????????
        /// <summary>
        /// Writes each registered key into its XML node. Parameters go through SaveAlgParam, and
        /// scalars are written as ToString text. Any other key goes to the base class with
        /// bWordSave forced to false.
        /// </summary>
        protected override void Save(XmlElement node, string key, ReplaceOnlineSignalInfo replaceInfo, bool bWordSave = false)
        {
            switch (key)
            {
                case "FFTAlgParam":
                    m_FFTAlgParam.SaveAlgParam(node);
                    break;
                case ANALYSISBLOCKSIZE:
                    node.InnerText = m_nAnalysisBlockSize.ToString();
                    break;
                case FFTCOIEF:
                    node.InnerText = m_fltFFTCoief.ToString();
                    break;
                case AVERAGE:
                    node.InnerText = m_bAverage.ToString();
                    break;
                default:
                    base.Save(node, key, replaceInfo, false);
                    break;
            }
        }

        public override bool LoadLayOut(XmlNode node, int containerHeight, int containerWidth)
        {
            // Base attributes are read first. Then each child node is routed through SetValue, so
            // the fields are filled before they are applied.
            base.LoadAttri(node, containerHeight, containerWidth);
            //???????FFT?????????????????????????????§Õ????
            foreach (XmlNode childNode in node.ChildNodes)
            {
                this.SetValue(childNode, childNode.Name, childNode.InnerText, m_SignalQuery, this);
            }

            if (m_FFTGroup != null)
            {
                // The group is pointed at m_FFTAlgParam again and given the loaded average flag.
                // SetAnalysisBlockSize then forwards the size and runs ResetCal.
                m_FFTGroup.m_FFTAlgParam = m_FFTAlgParam;
                m_FFTGroup.SetCalAverage(m_bAverage);
            }
            SetAnalysisBlockSize(m_nAnalysisBlockSize);

            // The signal list and algorithms are rebuilt from the chart only after the parameters
            // are in place, so new algorithms start with the loaded settings.
            ReSetAllSignalInPanel();
            AddAndDelFFTChatParam();
            ExtFun.SendCmd(m_Chat, (int)COMMANDLIST.RESET_ALL_INFO, null, null);
            ExtFun.SendCmd(m_Chat, (int)COMMANDLIST.MOVE, GetChartRect(), null);
            return true;
        }

        protected override void SetValue(XmlNode node, string key, string value, IFindSignal findsignal, ISignalInfoQuery query)
        {
            switch (key)
            {
                case "FFTAlgParam":
                    m_FFTAlgParam.ReadAlgParam(node);
                    break;
                case ANALYSISBLOCKSIZE:
                    // TryParse writes its out value even when parsing fails, so unreadable text
                    // sets the block size to 0, the coefficient to 0, or the average flag to
                    // false.
                    int.TryParse(value, out m_nAnalysisBlockSize);
                    break;
                case FFTCOIEF:
                    float.TryParse(value, out m_fltFFTCoief);
                    break;
                case AVERAGE:
                    bool.TryParse(value, out m_bAverage);
                    break;
                default:
                    base.SetValue(node, key, value, findsignal, query);
                    break;
            }
        }
        #endregion

        #region ?????????????????
        public bool IsContinueSampleMode(int SignalType, string strSignalSerial)
        {
            DHAlgorithm chatParam = FindChatAlgorithm(strSignalSerial);
            // Returns true when there is no algorithm or destination; otherwise it returns the
            // destination's own mode.
            return chatParam == null || chatParam.DesSignals.Count <= 0 || chatParam.DesSignals[0].IsContinueSampleMode();
        }

        public int GetSampleClockMode(int SignalType, string strSignalSerial)
        {
            return 0;
        }

        /// <summary>
        /// When no algorithm or destination matches the serial, 1000 is returned as the sample
        /// rate.
        /// </summary>
        public float GetSampleFreq(int SignalType, string strSignalSerial)
        {
            DHAlgorithm chatParam = FindChatAlgorithm(strSignalSerial);
            if (chatParam != null && chatParam.DesSignals.Count > 0)
            {
                return chatParam.DesSignals[0].GetSampleFreq();
            }
            return 1000.0f;
        }

        public bool IsPostiveDelay(int SignalType, string strSignalSerial)
        {
            DHAlgorithm chatParam = FindChatAlgorithm(strSignalSerial);
            return chatParam != null && chatParam.DesSignals.Count > 0 && chatParam.DesSignals[0].IsPostiveDelay();
        }

        public string GetXUnit()
        {
            return "Hz";
        }

        public string GetUnit(int SignalType, string strSignalSerial)
        {
            DHAlgorithm chatParam = FindChatAlgorithm(strSignalSerial);
            if (chatParam != null && chatParam.DesSignals.Count > 0)
            {
                return chatParam.DesSignals[0].GetUnit();
            }
            return string.Empty;
        }

        public string GetName(int SignalType, string strSignalSerial)
        {
            DHAlgorithm chatParam = FindChatAlgorithm(strSignalSerial);
            if (chatParam != null && chatParam.DesSignals.Count > 0)
            {
                return chatParam.DesSignals[0].GetName();
            }
            return string.Empty;
        }

        public string GetSignalDetail(int SignalType, string strSignalSerial)
        {
            DHAlgorithm chatParam = FindChatAlgorithm(strSignalSerial);
            if (chatParam != null && chatParam.DesSignals.Count > 0)
            {
                return chatParam.DesSignals[0].GetSignalDetail();
            }
            return string.Empty;
        }

        public int GetColor(int SignalType, string strSignalSerial)
        {
            DHAlgorithm chatParam = FindChatAlgorithm(strSignalSerial);
            if (chatParam != null && chatParam.DesSignals.Count > 0)
            {
                return chatParam.DesSignals[0].GetColor();
            }
            // Red is the fallback colour when no destination signal matches.
            return Color.Red.ToArgb();
        }

        public void SetColor(string strSignalSerial, int color)
        {
            DHAlgorithm chatParam = FindChatAlgorithm(strSignalSerial);
            if (chatParam != null && chatParam.DesSignals.Count > 0)
            {
                chatParam.DesSignals[0].SetColor(color);
            }
        }

        public double GetMaxCoordValue(int SignalType, string strSignalSerial)
        {
            DHAlgorithm chatParam = FindChatAlgorithm(strSignalSerial);
            if (chatParam != null && chatParam.DesSignals.Count > 0)
            {
                // When no destination matches, 5000 is returned. Otherwise the destination's
                // maximum goes through GetDefaultFFTMaxCoordValue.
                return GetDefaultFFTMaxCoordValue(chatParam.DesSignals[0].GetMaxCoordValue());
            }
            return 5000;
        }

        public double GetDefaultFFTMaxCoordValue(double fltMaxValue)
        {
            // Every listed spectrum type, and any other value, leaves the input unchanged, so the
            // method returns fltMaxValue as given.
            switch ((SPECTRUM_TYPE)m_FFTAlgParam.m_nSpectrumType)
            {
                case SPECTRUM_TYPE.SPECTRUM_AUTOSPECTRUM_PEAK: 
                    {
                        break;
                    }
                case SPECTRUM_TYPE.SPECTRUM_AUTOSPECTRUM_RMS: 
                    {
                        break;
                    }
                case SPECTRUM_TYPE.SPECTRUM_AUTOSPECTRUM_PSEUDOVALUE: 
                    {
                        break;
                    }

                case SPECTRUM_TYPE.SPECTRUM_PEAK: 
                    {
                        break;
                    }
                case SPECTRUM_TYPE.SPECTRUM_RMS: 
                    {
                        break;
                    }
                case SPECTRUM_TYPE.SPECTRUM_PSEUDOVALUE: 
                    {
                        break;
                    }

                case SPECTRUM_TYPE.SPECTRUM_POWERSPECTRUM: 
                    {
                        break;
                    }
                case SPECTRUM_TYPE.SPECTRUM_AUTOSPECTRUM: 
                    {
                        break;
                    }
                case SPECTRUM_TYPE.SPECTRUM_CHANGELEVEL: 
                    {
                        break;
                    }
            }

            return fltMaxValue;
        }

        public double GetMinCoordValue(int SignalType, string strSignalSerial)
        {
            return 0.0f;
        }

        public int GetAnalysisBlockSize(int SignalType, string strSignalSerial)
        {
            return m_nAnalysisBlockSize;
        }

        public int GetMeasureType(int signalType, string signalSerial)
        {
            return 0;
        }

        public long CalXData(int SignalType, string strSignalSerial, long iStart, long nCount, ref float[] lstXData)
        {
            DHAlgorithm chatParam = FindChatAlgorithm(strSignalSerial);
            if (chatParam != null && chatParam.DesSignals.Count > 0)
            {
                int nDataSize = m_nAnalysisBlockSize;//???????????
                // The bin width is the destination's sample rate over the block size. With 1024
                // samples at 2560 Hz, bin i lies at 2.5 times i Hz.
                float fltDeltF = chatParam.DesSignals[0].GetSampleFreq() / nDataSize;

                // The start wraps into one block, and the count is cut at the block end. For
                // example, with a block of 1024, start 1000 and count 100, the count becomes 24,
                // covering bins 1000 to 1023.
                iStart = iStart % nDataSize;
                if ((iStart + nCount) > nDataSize)
                {
                    nCount = nDataSize - iStart;
                }

                // A caller's array that is long enough is reused, and only its first nCount
                // entries are overwritten.
                if (lstXData == null || lstXData.Length < nCount)
                {
                    lstXData = new float[nCount];
                }

                for (int i = 0; i < nCount; i++)
                {
                    lstXData[i] = (iStart + i) * fltDeltF;
                }

                return nCount;
            }
            // With no matching algorithm, the caller gets an empty array and a count of 0.
            lstXData = new float[0];
            return 0;
        }

        public int GetMaxScreenSize(int SignalType, string strSignalSerial)
        {
            // For example, 1024 / 2.56 is 400, and adding 1 gives 401. The cast truncates any
            // fraction.
            return (int)(m_nAnalysisBlockSize / 2.56f + 1f);
        }

        public int GetOverlap(int SignalType, string strSignalSerial)
        {
            return m_FFTAlgParam.m_nOverlap;
        }

        public int GetDelayCount(int SignalType, string strSignalSerial)
        {
            return 0;
        }

        public bool GetParamValue(int SignalType, string strSignalSerial, string strParamName, out object Value)
        {
            Value = null;
            bool bThePrm = false;

            // Only these four names are answered, with true. Any other name returns false with a
            // null value, and "Type" always reports 0.
            switch (strParamName)
            {
                case "Type":
                    {
                        bThePrm = true;
                        Value = 0; //FFT?????
                        break;
                    }
                case "SpectrumType":
                    {
                        bThePrm = true;
                        Value = m_FFTAlgParam.m_nSpectrumType;
                        break;
                    }
                case "WinType":
                    {
                        bThePrm = true;
                        Value = (int)m_FFTAlgParam.m_WindowParam.m_nWinType;
                        break;
                    }
                case "GeZhi":
                    {
                        bThePrm = true;
                        Value = m_FFTAlgParam.m_fltGeZhi;
                        break;
                    }
            }
            return bThePrm;
        }
        #endregion

        #region ???????????????

        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            // The event is reset before the worker starts, so the worker does not wake for data
            // from an earlier run. Each algorithm is prepared before the chart starts sampling.
            m_Event.Reset();
            CreateDealDataThread();
            PrepareAlgorithm(sampleinfo);
            return m_Chat.PrepareSample(sampleinfo);
        }

        /// <summary>
        /// ???§³????
        /// </summary>
        private void PrepareAlgorithm(Sample_Info sampleinfo)
        {
            for (int i = 0; i < m_FFTGroup.Algorithms.Count; i++)
            {
                DHAlgorithm algorithm = m_FFTGroup.Algorithms[i];
                algorithm.PrepareSample(sampleinfo);
            }
            // Clearing the flag stops RefreshChat from redrawing until new results are stored.
            m_bExistData = false;
        }

        #region ???????????????
        private void CreateDealDataThread()
        {
            // Only one worker exists at a time, and none is started in analysis mode, where
            // CalRealData computes on the calling thread. As a background thread, it does not keep
            // the process alive.
            if (m_Thread == null && !m_IsAnalysis)
            {
                m_Thread = new Thread(CalFFTThread);
                m_Thread.Name = "FFTControl";
                m_Thread.IsBackground = true;
                m_Thread.Start(this);
            }
        }

        private static void CalFFTThread(object obj)
        {
            // The thread entry is static and gets the control through the start argument.
            FFTAlgorithmControl algorithmControl = (FFTAlgorithmControl)obj;
            algorithmControl.CalRealTimeData();
        }

        private void CalRealTimeData()
        {
            while (!m_bCloseThread)
            {
                // Waits up to 10 seconds for new data. A timeout ends the loop only when the chart
                // is gone or no longer sampling, so an idle worker exits once sampling stops.
                if (m_Event.WaitOne(10000))
                {
                    // Reset before the pass, so a Set that arrives during the pass is kept; an
                    // exception sets it again so the loop retries.
                    m_Event.Reset();
                    try
                    {
                        // The calculation runs for every algorithm on each wake. The results are
                        // stored later, by CalRealData on the next data event.
                        foreach (FFTAlgorithm fftvc in m_FFTGroup.Algorithms)
                        {
                            fftvc.CalRealDataEx();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception is logged together with its stack trace.
                        ObdeVio.Utility.WriteLog(ex.Message + "\r\n" + ex.StackTrace);
                        m_Event.Set();
                    }
                }
                else
                {
                    if (m_Chat == null || !m_Chat.m_bSampling)
                    {
                        break;
                    }
                }
            }
            
            // Clearing the field lets CreateDealDataThread start a new worker later.
            m_Thread = null;
        }
        #endregion

        public override bool EndSample()
        {
            bool bCal = false;
            foreach (FFTAlgorithm fftvc in m_FFTGroup.Algorithms)
            {
                // Each algorithm's last buffered block is read back. If a full block comes back,
                // the destination is reset to hold only that block at index 0, so the final
                // spectrum stays shown after sampling.
                Signal sc = fftvc.DesSignals[0];
                //???????????????? ???????? ??????????????????
                //????????? ???????????????????? ?????????????????
                int maxBlockIndex = sc.GetBufferMaxBlockIndex();
                float[] xData = null;
                float[] data = null;
                int nRead = sc.ReadBlockDataFromBuffer(maxBlockIndex, 0, m_nAnalysisBlockSize, ref data, ref xData);

                if (nRead == m_nAnalysisBlockSize)
                {
                    sc.Reset();
                    sc.SaveBlockDataToBuffer(0, m_nAnalysisBlockSize, data, xData);
                    bCal = true;
                }
            }

            if (bCal)
            {
                ExtFun.SendCmd(m_Chat, (int)COMMANDLIST.EX_REDRAW, 0, null);
            }

            return base.EndSample();
        }

        public override void RefreshChat()
        {
            // Redraws only when new results were stored since the last refresh, then clears the
            // flag so the next refresh waits for more data.
            if (m_Chat != null && m_bExistData)
            {
                m_Chat.m_bRefresChat = true;
                m_Chat.RefreshChat();
                m_bExistData = false;
            }
        }

        #region ???????????§Õ???
        #region ?????????
        protected override void InitPopMenu()
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            // The menu is created and assigned before base.InitPopMenu, which fills the menu from
            // m_ViewPopMenu.
            menu.Opening += Menu_Opening;
            m_ViewPopMenu = menu;

            base.InitPopMenu();

            SetMenuForCursorType((int)MENUOPTION.CURSOR_TYPE, "10300,10301,10302,10303,10305,10307");
            SetMenuForStatInfo((int)MENUOPTION.STAT_INFO, "10400,10413,10499");

            // Export entries depend on where the control runs. In Word only one entry with
            // ToBmpInWord is added. In analysis mode three entries plus image copy are added.
            // Otherwise no export entries are added.
            if (GetIsSupportExport())
            {
                if (m_IsRunInWord)
                {
                    SetMenuForExport((int)MENUOPTION.EXPORT_SETTING, "10505", this.ToBmpInWord);
                }
                else if (m_IsAnalysis)
                {
                    SetMenuForExport((int)MENUOPTION.EXPORT_SETTING, "10505,10502,10500", MenuItemClick_Save);
                    AddMenuOfCopyImage();
                }
            }
        }

        private void MenuItemClick_Save(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            ExportParam param = new ExportParam();
            ExportUserSelTmpParam cp = new ExportUserSelTmpParam();
            param.OutputType = (int)item.Tag;

            // Item tags carry the output type. The RGB output type skips every query below and
            // goes straight to export.
            if (param.OutputType != (int)COMMANDLIST.MENU_TO_RGB)
            {
                ExtFun.QueryCmd(m_Chat, m_QueyCmd, (int)COMMANDLIST.QUERY_V_R, null, null);
                Position pos = (Position)m_QueyCmd.m_wParam;
                if (pos != null)
                {
                    PreviewInfo info = m_DataPreView.GetTimeArea();
                    cp.m_nInstantIndex = info.InstantIndex;
                    cp.m_dbBeginTime = info.StartTime;
                    cp.m_dbEndTime = info.EndTime;

                    cp.m_dbYellowLine = m_DataPreView.GetYellowLinePos();
                }

                // 3 digits are used unless the chart answers QUERY_PREC. Only an answered value is
                // written into param.DigitalCount.
                int nPrec = 3;//?????????зֵ?
                if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, (int)COMMANDLIST.QUERY_PREC, null, null))
                {
                    nPrec = (int)m_QueyCmd.m_wParam;
                    param.DigitalCount = nPrec;
                }

                if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, (int)COMMANDLIST.QUERY_LINES, null, null))
                {
                    List<Signal> lstSc = m_QueyCmd.m_wParam as List<Signal>;
                    if (lstSc != null && lstSc.Count > 0)
                    {
                        for (int i = 0; i < lstSc.Count; i++)
                        {
                            Signal tmpsignal = lstSc[i];
                            if (tmpsignal != null)
                            {
                                tmpsignal.SetXUnit("Hz");//??????????????????????????ζ?????????????
                                // Each line's screen size is set to the block size over 2.56 plus
                                // one, for example 401 for 1024.
                                tmpsignal.SetMaxScreenSize((int)(m_nAnalysisBlockSize / 2.56 + 1));

                                int beginIndex = tmpsignal.GetBlockDataIndex(cp.m_nInstantIndex, cp.m_dbYellowLine);
                                // When the preview position maps to a nonzero block, the data in
                                // block 0 is copied to that block index, so the export finds it
                                // where it expects.
                                if (beginIndex != 0)
                                {
                                    int nAnalysisBlockSize = tmpsignal.GetAnalysisBlockSize();
                                    float[] xData = null;
                                    float[] data = null;
                                    int nRead = tmpsignal.ReadBlockDataFromBuffer(0, 0, nAnalysisBlockSize, ref data, ref xData);

                                    if (nRead != 0)
                                    {
                                        tmpsignal.SaveBlockDataToBuffer(beginIndex, nRead, data, xData, true);
                                    }
                                }
                            }
                        }
                    }

                    cp.m_SaveSignal = lstSc;

                    if (lstSc != null && lstSc.Count > 0)
                    {
                        ExtFun.QueryCmd(m_Chat, m_QueyCmd, (int)COMMANDLIST.GET_CURSOR_TYPE, null, null);
                        if ((CURSOR_TYPE)m_QueyCmd.m_wParam == CURSOR_TYPE.MULTI_CURSOR)
                        {
                            ExtFun.QueryCmd(m_Chat, m_QueyCmd, (int)COMMANDLIST.GET_CURSOR, null, null);
                            CURSOR cursor = (CURSOR)m_QueyCmd.m_wParam;
                            int cur1 = (int)cursor.GetCursorPos(0);
                            int cur2 = (int)cursor.GetCursorPos(1);

                            // The two cursor positions are ordered, so min is never above max
                            // whichever cursor is on the left.
                            int min = cur1 > cur2 ? cur2 : cur1;
                            int max = cur1 > cur2 ? cur1 : cur2;

                            param.m_IsConsiderBlockDataTime = true;
                            float fltSampleFreq = lstSc[0].GetSampleFreq();
                            int blockSize = lstSc[0].GetAnalysisBlockSize();
                            // Cursor bin indices are turned into values by multiplying by the
                            // first signal's sample rate over its block size. For example, at 2560
                            // Hz, a block of 1024 and a cursor at 40, the result is 2.5 × 40 =
                            // 100.
                            param.m_BlockDataStartTime = fltSampleFreq / blockSize * min;
                            param.m_BlockDataEndTime = fltSampleFreq / blockSize * max;
                        }
                        else
                        {
                            param.m_IsConsiderBlockDataTime = false;
                        }
                    }
                }
            }
            Export exp = new Export();
            exp.OutPut(param, cp, this);
        }
        #endregion
        #endregion

        /// <summary>
        /// ??????????
        /// </summary>
        public override bool SetParamValue(string paramID, object value)
        {
            // Returns true for the six known IDs and false for any other, which is ignored. The
            // casts expect value to already have the matching type.
            bool bOk = false;
            switch (paramID)
            {
                case ANALYSISBLOCKSIZE:
                    {
                        bOk = true;
                        SetAnalysisBlockSize((int)value);
                        break;
                    }
                case "AvgType":
                    {
                        bOk = true;
                        // NONEAVERAGE only turns averaging off and keeps the old type. Any other
                        // value turns averaging on and then sets the type, so ResetCal runs twice.
                        if ((AVERAGE_TYPE)value == AVERAGE_TYPE.NONEAVERAGE)
                        {
                            SetCalAverage(false);
                        }
                        else
                        {
                            SetCalAverage(true);
                            SetAverageType((AVERAGE_TYPE)value);
                        }
                        break;
                    }
                case "Overlop":
                    {
                        bOk = true;
                        SetOverlap((int)value);
                        break;
                    }
                case "WinType":
                    {
                        bOk = true;
                        SetWindowType((WIN_TYPE)value);
                        break;
                    }
                case "ExpValue":
                    {
                        bOk = true;
                        SetExpValue((float)value);
                        break;
                    }
                case "RegetData":
                    {
                        bOk = true;
                        //??????????????????????
                        ExtFun.SendCmd(m_Chat, (int)COMMANDLIST.EX_RESET_AVG, null, null);
                        break;
                    }
            }
            
            return bOk;
        }
        #region ?????????????????????
        public void UpdateDataSource(object sender, DataChangedEventArgs args)
        {//?????????????
            // Updates are skipped while the chart is frozen or not processing updates.
            if (m_Chat.m_bFreeze || !m_Chat.m_bProcessUpdate)
            {
                return;
            }
            CalRealData(args.datachangesignal);
        }

        public void CalRealData(Signal sourcesignal)
        {//?????????????????????????
            // Data from a signal that has no algorithm is ignored.
            FFTAlgorithm fftcp = FindChatAlgorithm(sourcesignal.GetSerialNumber());

            if (fftcp == null)
            {
                return;
            }

            if (!m_IsAnalysis)
            {
                // A set m_bCal means the worker has not finished the previous block, so this event
                // is skipped rather than queued.
                CreateDealDataThread();
                if (fftcp.m_bCal)
                {//??????????????????????????????
                    return;
                }
                // A finished result of exactly one block is stored at its own block index and then
                // cleared, so it is written once. The redraw is then left to RefreshChat.
                if (fftcp.lstResultData != null && fftcp.lstResultData.Length == m_nAnalysisBlockSize)
                {
                    //????????????????????????????????????????
                    Signal signal = fftcp.DesSignals[0];
                    signal.SaveBlockDataToBuffer(fftcp.nCalResultBlockIndex, m_nAnalysisBlockSize, fftcp.lstResultData, fftcp.lstXData);
                    fftcp.lstResultData = null;
                    fftcp.lstXData = null;
                    m_bExistData = true;
                }
            }
            // Hands the new data to the algorithm. In live mode the worker woken below does the
            // FFT; in analysis mode the FFT runs on this thread and its result replaces the
            // destination contents at block 0.
            fftcp.CalRealData(m_IsAnalysis);

            if (m_IsAnalysis)
            {//??????????
                fftcp.CalRealDataEx();
                if (fftcp.lstResultData != null)
                {
                    fftcp.DesSignals[0].Reset();
                    fftcp.DesSignals[0].SaveBlockDataToBuffer(0, m_nAnalysisBlockSize, fftcp.lstResultData, fftcp.lstXData);
                    fftcp.lstResultData = null;
                    fftcp.lstXData = null;
                    m_bExistData = true;
                }
            }
            else
            {
                m_Event.Set();
            }
        }

        public void CalFFTData(int instantIndex, double startTime, double endTime)
        {
            // Runs the stored data offline, without saving it. Every algorithm is prepared, run
            // across the time span, and then the chart's averaging is reset once.
            Sample_Info sampleinfo = new Sample_Info();
            sampleinfo.m_IsSaveData = false;
            sampleinfo.m_IsHighSpeedSample = false; //???????????????
            PrepareAlgorithm(sampleinfo);
            for (int i = 0; i < m_FFTGroup.Algorithms.Count; i++)
            {
                FFTAlgorithm chatParam = m_FFTGroup.Algorithms[i] as FFTAlgorithm;
                CalFFTData(chatParam, instantIndex, startTime, endTime);
            }
            ExtFun.SendCmd(GetChat(), (int)COMMANDLIST.EX_RESET_AVG, null, null);
        }

        private void CalFFTData(FFTAlgorithm chartParam, int instantIndex, double startTime, double endTime)
        {
            Signal signal = chartParam.SourceSignals[0];

            // Times become sample positions through the source sample rate. For example, 1000 Hz
            // from 0.5 s to 1.0 s gives positions 500 to 1000, a count of 501.
            long beginPos = (long)(signal.GetSampleFreq() * startTime);
            long endPos = (long)(signal.GetSampleFreq() * endTime);
            long nCount = endPos - beginPos + 1;
            List<DATAPOS> lstDataPos;
            signal.GetExistDatSection(instantIndex, beginPos, nCount, out lstDataPos);
            // Only sections that actually hold data are read, and with none there is nothing to
            // compute.
            if (lstDataPos.Count == 0)
            {
                return;
            }
            for (int i = 0; i < lstDataPos.Count; i++)
            {
                DATAPOS dataPos = lstDataPos[i];
                long nLeft = dataPos.nPerDataCount;
                // Each section is read in chunks of 10240 samples, rounded up. For example, 25000
                // samples give 3 chunks of 10240, 10240 and 4520.
                long nLoop = nLeft / 10240;
                if (nLeft % 10240 != 0)
                {
                    nLoop++;
                }

                long nCurPos = dataPos.nTotalDataPos;
                for (int j = 0; j < nLoop; j++)
                {
                    long nPerReadCount = 0;
                    if (nLoop > 1)
                    {
                        if (j == (nLoop - 1))
                        {
                            // The last chunk takes whatever remains after the full chunks before
                            // it, which is a full 10240 when the section is an exact multiple.
                            nPerReadCount = nLeft - 10240 * j;
                        }
                        else
                        {
                            nPerReadCount = 10240;
                        }
                    }
                    else
                    {
                        nPerReadCount = nLeft;
                    }

                    if (nPerReadCount != 0)
                    {
                        float[] val = null;
                        float[] xVal = null;
                        long nReadCount = signal.ReadSerialDataFromFile(instantIndex, nCurPos, nPerReadCount, ref val, ref xVal);
                        DATAPOS tmpdataPos;
                        tmpdataPos.nTotalDataPos = nCurPos;
                        tmpdataPos.nPerDataCount = nReadCount;
                        // The position advances by the requested count, not by the count actually
                        // read, so the next chunk starts where this one should have ended.
                        nCurPos += nPerReadCount;
                        if (nReadCount != 0)
                        {
                            CalInfo info = new CalInfo();
                            info.Data = val;
                            info.DataPoses = new List<DATAPOS>() { tmpdataPos };
                            info.InstantIndex = instantIndex;
                            chartParam.m_CalInfo = info;
                            // Each chunk is computed at once on this thread. The destination is
                            // reset and refilled at block 0 each time, so the last chunk's result
                            // is what stays.
                            chartParam.m_bCal = true;
                            chartParam.CalRealDataEx();
                            if (chartParam.lstResultData != null)
                            {
                                chartParam.DesSignals[0].Reset();
                                chartParam.DesSignals[0].SaveBlockDataToBuffer(0, m_nAnalysisBlockSize, chartParam.lstResultData, chartParam.lstXData);
                                chartParam.lstResultData = null;
                                chartParam.lstXData = null;
                                m_bExistData = true;
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
