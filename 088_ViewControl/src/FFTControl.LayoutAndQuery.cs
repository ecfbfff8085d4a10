/*
 * Implements the layout persistence and per-signal queries of an FFT chart control, keeping one
 * FFTChatParam entry in m_lstChatSignal for each signal in m_lstSignal. LoadLayOut reads each
 * child node through SetValue, then rebuilds the signal set and adds any missing chart entries
 * before commanding the chart; Save writes the same keys back. The query methods look up an entry
 * by serial number and forward to its signal, returning fixed defaults when no entry or signal is
 * found. Frequency-axis values derive from m_nAnalysisBlockSize and the signal's sample frequency.
 */
using Algorithm;
using Display;
using ExportData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Xml;

namespace ViewControl
{
    partial class FFTControl : BaseControl, ISignalInfoQuery
    {
        /// <summary>
        /// 为FFT图形增加缺少的图线
        /// </summary>
        private void AddAndDelFFTChatParam()
        {
            // Only adds entries: a signal counts as present when some entry's m_Signal compares
            // equal to it with ==, and existing entries are never removed here.
            foreach (var signal in m_lstSignal)
            {
                if (m_lstChatSignal.Count(param => {return (param.m_Signal == signal);}) != 0)
                    continue;
                AddChat(signal);
            }
        }

        /// <summary>
        /// Entries are keyed by serial number, so a non-null signal whose serial is already present
        /// adds nothing; a null signal is appended every time, with no such check.
        /// </summary>
        private void AddChat(Signal signal)
        {
            FFTChatParam param = null;
            if (signal != null)
            {
                param = FindChatParam(signal.GetSerialNumber());
                if (param != null)
                    return;
            }

            FFTChatParam pChat = new FFTChatParam();
            pChat.m_Signal = signal;

            if (signal != null)
            {
                InitFFTChatParam(pChat);
            }
            else
            {
                pChat.m_Signal = null;
            }

            m_lstChatSignal.Add(pChat);
            return;
        }

        protected void ResetSignalList(List<Signal> lstSignal)
        {
            // Clearing the entries before the loop lets AddChat's serial check start from an empty
            // list; otherwise old entries would make it skip every signal. A repeated serial in
            // lstSignal is still added to m_lstSignal and registered, but gets only one entry.
            m_lstChatSignal.Clear();
            UnRegisterAllSignal();
            foreach (Signal signal in lstSignal)
            {
                m_lstSignal.Add(signal);
                RegisterSignal(signal);
                AddChat(signal);
            }
        }

        /// <summary>
        /// Keys handled here are written as text through ToString; any other key is left to the
        /// base class.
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
                    base.Save(node, key, replaceInfo, bWordSave);
                    break;
            }
        }

        public override bool LoadLayOut(XmlNode node, int containerHeight, int containerWidth)
        {
            // The base layout is read first; the loop then applies every child node through the
            // virtual SetValue, so keys not handled here still reach the base.
            base.LoadLayOut(node, containerHeight, containerWidth);

            foreach (XmlNode childNode in node.ChildNodes)
            {
                SetValue(childNode, childNode.Name, childNode.InnerText, m_SignalQuery, this);
            }
            
            // Applied only after all nodes are read, so the parsed block size and signals are used
            // before the missing entries are added and the chart is told about them. The method
            // returns true whatever the base call returned.
            SetAnalysisBlockSize(m_nAnalysisBlockSize);
            ReSetAllSignalInPanel();

            AddAndDelFFTChatParam();

            m_Chat.SendCmd((int)DispCmd.SET_FFT_ALGPARAM, null);
            ExtFun.SendCmd(m_Chat, (int)DispCmd.SET_RECTCHART, GetChartRect(), null);

            return true;
        }

        protected override void SetValue(XmlNode node, string key, string value, IFindSignal findsignal, ISignalInfoQuery query)
        {
            switch (key)
            {
                case "FFTAlgParam": m_FFTAlgParam.ReadAlgParam(node);
                break;
                // TryParse writes 0 or false on a malformed value, so a bad entry replaces the
                // previous field value instead of keeping it.
                case ANALYSISBLOCKSIZE: int.TryParse(value, out m_nAnalysisBlockSize); break;
                case FFTCOIEF: float.TryParse(value, out m_fltFFTCoief); break;
                case AVERAGE: bool.TryParse(value, out m_bAverage); break;
                default: 
                    base.SetValue(node, key, value, findsignal, query);
                break;
            }
        }


        #region ISignalInfoQuery 成员

        /// <summary>
        /// An unknown serial or an entry without a signal is treated as continuous sampling.
        /// </summary>
        public bool IsContinueSampleMode(int SignalType, string strSignalSerial)
        {
            FFTChatParam param = FindChatParam(strSignalSerial);
            if (param == null)
                return true;

            if (param.m_Signal == null)
                return true;

            return param.m_Signal.IsContinueSampleMode();
        }

        public int GetSampleClockMode(int SignalType, string strSignalSerial)
        {
            return 0;
        }

        /// <summary>
        /// Falls back to 1000 when the serial has no entry or the entry has no signal.
        /// </summary>
        public float GetSampleFreq(int SignalType, string strSignalSerial)
        {
            FFTChatParam param = FindChatParam(strSignalSerial);
            if (param == null)
                return 1000;

            if (param.m_Signal == null)
                return 1000;

            return param.m_Signal.GetSampleFreq();
        }

        public bool IsPostiveDelay(int SignalType, string strSignalSerial)
        {
            FFTChatParam param = FindChatParam(strSignalSerial);
            if (param == null)
                return false;

            if (param.m_Signal == null)
                return false;

            return param.m_Signal.IsPostiveDelay();
        }

        public string GetXUnit()
        {
            return "Hz";
        }

        /// <summary>
        /// Spectrum types not listed, including plain EU, keep the source unit. For example, source
        /// "g" with EUrmsEUrmsHZ gives "grms^2/Hz".
        /// </summary>
        private string GetSignalUnit(int nSpectrumType, string strSourceUnit)
        {
            string str;
            switch ((SPECTRUM_TYPE)nSpectrumType)
            {
                default: str = strSourceUnit; break;
                case SPECTRUM_TYPE.SPECTRUM_TYPE_EUrms:
                    str = strSourceUnit + "rms";
                    break;
                case SPECTRUM_TYPE.SPECTRUM_TYPE_EUEU:
                    str = strSourceUnit + "^2";
                    break;
                case SPECTRUM_TYPE.SPECTRUM_TYPE_EUrmsEUrms:
                    str = strSourceUnit + "rms^2";
                    break;
                case SPECTRUM_TYPE.SPECTRUM_TYPE_EUEUHZ:
                    str = strSourceUnit + "^2/Hz";
                    break;
                case SPECTRUM_TYPE.SPECTRUM_TYPE_EUrmsEUrmsHZ:
                    str = strSourceUnit + "rms^2/Hz";
                    break;
                case SPECTRUM_TYPE.SPECTRUM_TYPE_EURootHZ:
                    str = strSourceUnit + "/sqrt(Hz)";
                    break;
                case SPECTRUM_TYPE.SPECTRUM_TYPE_EUrmsRootHZ:
                    str = strSourceUnit + "rms/sqrt(Hz)";
                    break;
            }
            return str;
        }

        public string GetUnit(int SignalType, string strSignalSerial)
        {
            FFTChatParam param = FindChatParam(strSignalSerial);
            if (param == null)
            {
                return string.Empty;
            }

            if (param.m_Signal == null)
                return string.Empty;

            string unit = GetSignalUnit(this.m_FFTAlgParam.m_nSpectrumType, param.m_Signal.GetUnit());

            // Turns the text "^2" into a superscript two, so the example above is shown as
            // "grms²/Hz".
            return unit.Contains("^2") ? unit.Replace("^2", "²") : unit;
        }

        public string GetName(int SignalType, string strSignalSerial)
        {
            FFTChatParam param = FindChatParam(strSignalSerial);
            if (param == null)
                return string.Empty;

            if (param.m_Signal == null)
                return string.Empty;

            return param.m_Signal.GetName();
        }

        public string GetSignalDetail(int SignalType, string strSignalSerial)
        {
            FFTChatParam param = FindChatParam(strSignalSerial);
            if (param == null)
                return string.Empty;

            if (param.m_Signal == null)
                return string.Empty;

            return param.m_Signal.GetSignalDetail();
        }

        /// <summary>
        /// -65536 is the colour returned when the serial or its signal is missing.
        /// </summary>
        public int GetColor(int SignalType, string strSignalSerial)
        {
            FFTChatParam param = FindChatParam(strSignalSerial);
            if (param == null)
                return -65536;

            if (param.m_Signal == null)
                return -65536;

            return param.m_Signal.GetColor();
        }

        public void SetColor(string strSignalSerial, int color)
        {
            FFTChatParam param = FindChatParam(strSignalSerial);
            if (param == null)
                return;

            if (param.m_Signal == null)
                return;

            param.m_Signal.SetColor(color);
        }

        /// <summary>
        /// 5000 is the fallback maximum; otherwise the signal's own maximum passes through
        /// GetDefaultFFTMaxCoordValue.
        /// </summary>
        public double GetMaxCoordValue(int SignalType, string strSignalSerial)
        {
            FFTChatParam param = FindChatParam(strSignalSerial);
            if (param == null)
                return 5000.000000;

            if (param.m_Signal == null)
                return 5000.000000;

            return GetDefaultFFTMaxCoordValue(param.m_Signal.GetMaxCoordValue());
        }

        /// <summary>
        /// Every listed case only breaks, so the input is returned unchanged for every spectrum
        /// type.
        /// </summary>
        public double GetDefaultFFTMaxCoordValue(double fltMaxValue)
        {
            switch((SPECTRUM_TYPE)this.m_FFTAlgParam.m_nSpectrumType)
            {
                case SPECTRUM_TYPE.SPECTRUM_TYPE_EU:
                case SPECTRUM_TYPE.SPECTRUM_TYPE_EUrms:
                case SPECTRUM_TYPE.SPECTRUM_TYPE_EUEU:
                case SPECTRUM_TYPE.SPECTRUM_TYPE_EUrmsEUrms:
                case SPECTRUM_TYPE.SPECTRUM_TYPE_EUEUHZ:
                case SPECTRUM_TYPE.SPECTRUM_TYPE_EUrmsEUrmsHZ:
                case SPECTRUM_TYPE.SPECTRUM_TYPE_EURootHZ:
                case SPECTRUM_TYPE.SPECTRUM_TYPE_EUrmsRootHZ:
				case SPECTRUM_TYPE.SPECTRUM_TYPE_EU2:
				break;
            }
            return fltMaxValue;
        } 

        public double GetMinCoordValue(int SignalType, string strSignalSerial)
        {
            return 0;
        }

        public int GetAnalysisBlockSize(int SignalType, string strSignalSerial)
        {
            return m_nAnalysisBlockSize;
        }

        public int GetMeasureType(int signalType, string signalSerial)
        {
            return 0;
        }

        /// <summary>
        /// Fills lstXData with bin frequencies for one analysis block and returns how many were
        /// written. Unknown serial or missing signal yields an empty array and 0.
        /// </summary>
        public long CalXData(int SignalType, string strSignalSerial, long iStart, long nCount, ref float[] lstXData)
        {
            int nLen;
            float fltCoef;
            int iData;

            FFTChatParam param = FindChatParam(strSignalSerial);
            if (param == null || param.m_Signal == null)
            {
                lstXData = new float[0];
                return 0;
            }


            nLen = m_nAnalysisBlockSize;

            // Bin spacing is sample frequency over block size. For example, 1000 Hz with 1024
            // points gives about 0.9766 Hz per bin.
            fltCoef = (float)param.m_Signal.GetSampleFreq() / nLen;

            // iStart wraps into one block and the count is clipped at its end. For example, with
            // 1024 points, iStart 1030 becomes 6; iStart 1020 with nCount 10 clips nCount to 4.
            iStart = iStart % nLen;
            if (iStart + nCount > nLen)
            {
                nCount = nLen - iStart;
            }

            // A caller's array is reused when it is long enough, and only its first nCount slots
            // are overwritten.
            if (lstXData == null || lstXData.Length < nCount)
                lstXData = new float[nCount];

            for (iData = 0; iData < nCount; iData++)
            {
                // With iStart 6 and the 0.9766 Hz spacing above, slots hold about 5.86, 6.84, and
                // so on.
                lstXData[iData] = (iStart + iData) * fltCoef;

            }

            return nCount;
        }

        public int GetMaxScreenSize(int SignalType, string strSignalSerial)
        {
            // Truncates blockSize/2.56 + 1. For example, 1024 gives 401 and 2048 gives 801.
            return (int)(m_nAnalysisBlockSize / 2.56f + 1);
        }

        /// <summary>
        /// The overlap comes from the shared FFT parameters, so it is the same for every signal.
        /// </summary>
        public int GetOverlap(int SignalType, string strSignalSerial)
        {
            return m_FFTAlgParam.m_nOverlap;
        }

        public int GetDelayCount(int SignalType, string strSignalSerial)
        {
            return 0;
        }

        #endregion
    }
}
