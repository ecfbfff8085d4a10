/*
 * Holds the user's choices for the one-third-octave analysis: which input signals and which centre
 * frequencies are checked, the analysis block size, the overlap and the time span. Init loads the
 * signals, and the views change the checked flags and public fields directly. CalResult turns the
 * span into sample positions and runs each checked signal's calculation. SaveLayOut and LoadLayOut
 * persist only the selections and the two numeric settings, matching signals by serial number and
 * frequencies by value.
 */
using ObdeVio;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// 倍频程分析时的参数设置
    /// </summary>
    public class OctaveParam
    {
        #region XML字段
        public const string XML_OCTAVEPARAM = "OctaveParam";

        private const string XML_SELECTEDSIGNALS = "SelectSignals";
        private const string XML_SELECTEDCENTERFREQS = "SelectCenterFreqs";
        private const string XML_ANALYSISBLOCKSIZE = "AnalysisBlockSize";
        private const string XML_OVERLAP = "OverLap";
        #endregion

        #region 字段

        /// <summary>
        /// Filled by Init from the given signals; each entry carries its own checked flag and
        /// results.
        /// </summary>
        public ObservableCollection<WpfSignal> m_Signals;
        /// <summary>
        /// These are the eighteen selectable centre frequencies, from 100 to 5000. Each OctaveParam
        /// gets one WpfCenterFreq per entry, in this order.
        /// </summary>
        public static readonly List<double> CenterFreqs = new List<double> { 100, 125, 160, 200, 250, 315, 400, 500, 630, 800, 1000, 1250, 1600, 2000, 2500, 3150, 4000, 5000 };
        public ObservableCollection<WpfCenterFreq> m_Freqs;

        public List<int> m_lstAnalysisBlockSize;
        public int m_AnalysisBlockSize;

        public List<int> m_lstOverlap;
        public int m_Overlap;

        public double m_StartTime;
        public double m_EndTime;

        /// <summary>
        /// These are the positions of 5000 and 100 within ConstOctaveDefine's displayed
        /// third-octave list; IndexOf gives -1 if a value is absent there.
        /// </summary>
        public static readonly int HighFreqIndex;
        public static readonly int LowFreqIndex;

        static OctaveParam()
        {
            List<double> lstFreqs = ConstOctaveDefine.m_dbThirdShowOctaveCenterFreq.ToList();
            HighFreqIndex = lstFreqs.IndexOf(CenterFreqs[CenterFreqs.Count - 1]);
            LowFreqIndex = lstFreqs.IndexOf(CenterFreqs[0]);
        }
        #endregion

        #region 构造函数
        public OctaveParam()
        {
            m_Signals = new ObservableCollection<WpfSignal>();
            m_Freqs = new ObservableCollection<WpfCenterFreq>();
            

            for (int i = 0; i < CenterFreqs.Count; i++)
            {
                WpfCenterFreq freq = new WpfCenterFreq(CenterFreqs[i]);
                m_Freqs.Add(freq);
            }

            // The defaults are the first list entries: block size 1024 and overlap 0.
            m_lstAnalysisBlockSize = new List<int> { 1024, 2048, 4096, 8192, 16384, 32768 };
            m_AnalysisBlockSize = m_lstAnalysisBlockSize[0];

            m_lstOverlap = new List<int> { 0, 25, 50, 66, 75, 95 };
            m_Overlap = m_lstOverlap[0];
        }
        #endregion

        #region 方法

        #region 外部方法

        /// <summary>
        /// Replaces the signal list but leaves frequency checks, block size and overlap as they
        /// were, so a new set of signals keeps those settings.
        /// </summary>
        public void Init(List<Signal> lstTimeSignal, double startTime, double endTime)
        {
            m_Signals.Clear();


            foreach (Signal signal in lstTimeSignal)
            {
                WpfSignal wpfSignal = new WpfSignal(signal);
                m_Signals.Add(wpfSignal);
            }

            m_StartTime = startTime;
            m_EndTime = endTime;
        }

        public List<Signal> GetSelectSignals()
        {
            var selectSignals = GetSelectWpfSignals();
            return selectSignals.Select(s => s.GetSignal()).ToList();
        }

        public List<WpfSignal> GetSelectWpfSignals()
        {
            return m_Signals.Where(s => s.IsChecked).ToList();
        }

        private List<double> GetSelectFreqs()
        {
            var selectFreqs = GetSelectWpfCenterFreqs();
            return selectFreqs.Select(s => s.CenterFreq).ToList();
        }

        private List<WpfCenterFreq> GetSelectWpfCenterFreqs()
        {
            return m_Freqs.Where(s => s.IsChecked).ToList();
        }

        /// <summary>
        /// Only the first signal's rate is read, and it is used for every selected signal. With no
        /// signals the rate falls back to 1000.
        /// </summary>
        private float GetSampleFreq()
        {
            float freq = 1000;
            if (m_Signals.Count > 0)
            {
                freq = m_Signals[0].GetSignal().GetSampleFreq();
            }

            return freq;
        }

        /// <summary>
        /// Results are cleared on all signals, unchecked ones included, so a signal left out of
        /// this run keeps no earlier results.
        /// </summary>
        public void CalResult()
        {
            foreach (WpfSignal s in m_Signals)
            {
                s.ClearResult();
            }

            List<WpfSignal> selectSignals = GetSelectWpfSignals();
            List<double> selectFreqs = GetSelectFreqs();
            float sampleFreq = GetSampleFreq();

            // Both values use truncating casts. With a rate of 1000, start 2.0 s and end 5.0 s,
            // the first value is 2000 and the second is the span in samples plus one: (5.0 − 2.0)
            // × 1000 + 1 = 3001. Both go unchanged to PrepareCal.
            long beginSamplePos = (long)(sampleFreq * m_StartTime);
            long endSamplePos = (long)((m_EndTime - m_StartTime) * sampleFreq) + 1;

            foreach (WpfSignal signal in selectSignals)
            {
                signal.PrepareCal(selectFreqs, m_AnalysisBlockSize, m_Overlap, beginSamplePos, endSamplePos);
                signal.CalResult();
            }
        }

        /// <summary>
        /// Every signal is disposed before both collections are cleared. Afterwards the frequency
        /// list is empty too, since only the constructor fills it.
        /// </summary>
        public void Dispose()
        {
            foreach (WpfSignal wSignal in m_Signals)
            {
                wSignal.Dispose();
            }

            m_Signals.Clear();
            m_Freqs.Clear();
        }

        #region ViewChat公共方法

        /// <summary>
        /// Only checked signals and frequencies are written, and their container elements are left
        /// out when none are checked. Block size and overlap are always written.
        /// </summary>
        public void SaveLayOut(System.Xml.XmlElement element)
        {
            var selectSignals = GetSelectWpfSignals();

            if (selectSignals.Count > 0)
            {
                XmlElement signalElement = element.OwnerDocument.CreateElement(XML_SELECTEDSIGNALS);

                foreach (WpfSignal signal in selectSignals)
                {
                    XmlElement ele = element.OwnerDocument.CreateElement("WpfSignal");
                    signal.SaveLayOut(ele);
                    signalElement.AppendChild(ele);
                }

                element.AppendChild(signalElement);
            }

            ObdeVio.ExtFun.AddChild(element, XML_ANALYSISBLOCKSIZE, m_AnalysisBlockSize);

            ObdeVio.ExtFun.AddChild(element, XML_OVERLAP, m_Overlap);


            var selectFreqs = GetSelectWpfCenterFreqs();
            if (selectFreqs.Count > 0)
            {
                XmlElement freqsElement = element.OwnerDocument.CreateElement(XML_SELECTEDCENTERFREQS);

                foreach (WpfCenterFreq signal in selectFreqs)
                {
                    XmlElement ele = element.OwnerDocument.CreateElement("WpfCenterFreq");
                    signal.SaveLayOut(ele);
                    freqsElement.AppendChild(ele);
                }

                element.AppendChild(freqsElement);
            }
        }


        /// <summary>
        /// A missing container leaves the current checks untouched, so a layout saved with nothing
        /// checked restores no selection. When the container is present, a signal is checked only
        /// if its serial number is listed, and a frequency only if its value is.
        /// </summary>
        public void LoadLayOut(System.Xml.XmlNode node)
        {
            XmlNode signalsNode = node.SelectSingleNode(XML_SELECTEDSIGNALS);
            if (signalsNode != null)
            {
                List<string> lstSignalSN = new List<string>();
                var xmlSignals = signalsNode.SelectNodes("WpfSignal");
                for (int i = 0; i < xmlSignals.Count; i++)
                {
                    // WpfSignal.LoadLayOut returns only a serial number; matching against the live
                    // signals happens in the loop below.
                    string sn = WpfSignal.LoadLayOut(xmlSignals[i]);
                    lstSignalSN.Add(sn);
                }

                foreach (WpfSignal signal in m_Signals)
                {
                    signal.IsChecked = lstSignalSN.Contains(signal.GetSignal().GetSerialNumber());
                }
            }

            ObdeVio.ExtFun.GetValue(node, XML_ANALYSISBLOCKSIZE, ref m_AnalysisBlockSize);

            ObdeVio.ExtFun.GetValue(node, XML_OVERLAP, ref m_Overlap);


            XmlNode freqsNode = node.SelectSingleNode(XML_SELECTEDCENTERFREQS);
            if (freqsNode != null)
            {
                List<double> lstFreqs = new List<double>();
                var xmlSignals = freqsNode.SelectNodes("WpfCenterFreq");
                for (int i = 0; i < xmlSignals.Count; i++)
                {
                    double sn = WpfCenterFreq.LoadLayOut(xmlSignals[i]);
                    lstFreqs.Add(sn);
                }

                foreach (WpfCenterFreq freq in m_Freqs)
                {
                    freq.IsChecked = lstFreqs.Contains(freq.CenterFreq);
                }
            }
        }
        #endregion
        #endregion
        #endregion
    }

}
