/*
 * Wraps one source signal for a checkable list and runs its third-octave statistic. Calls must
 * come in this order: PrepareCal with the center frequencies, block size, overlap and read range,
 * then CalResult, then GetStatSignals to read the output. CalResult reads the range in chunks, and
 * the overlap buffer cuts the data into blocks. Each block goes through DC removal, a Hanning
 * window and an FFT. The octave band levels in dB are appended to one StatSignal per center
 * frequency, with the block's time as X. Only the signal's serial number goes into a layout.
 */
using System;
using System.ComponentModel;
using System.Xml;
using Algorithm;

namespace ViewControl
{
    public class WpfSignal : INotifyPropertyChanged
    {
        public const string XML_WPFSIGNAL = "WpfSignal";
        private const string XML_SIGNALSERIAL = "SignalSerial";

        private Signal m_Signal;

        private string _SignalName;

        public string SignalName
        {
            get { return _SignalName; }
        }

        private bool _IsChecked;

        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                _IsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        public WpfSignal(Signal signal)
        {
            m_Signal = signal;
            _SignalName = signal.GetName();
            _IsChecked = false;
            // The algorithm objects are made once here and reused by every PrepareCal.
            InitAlgorithm();
        }

        public Signal GetSignal()
        {
            return m_Signal;
        }

        public void Dispose()
        {
            
        }

        public void SaveLayOut(XmlElement element)
        {
            // Only the serial number is stored. LoadLayOut returns it, and the caller is left to
            // look up the Signal.
            ObdeVio.ExtFun.AddChild(element, XML_SIGNALSERIAL, m_Signal.GetSerialNumber());
        }

        public static string LoadLayOut(XmlNode node)
        {
            string serial = "";
            ObdeVio.ExtFun.GetValue(node, XML_SIGNALSERIAL, ref serial);

            return serial;
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region 算法

        private const Algorithm.WIN_TYPE m_WIN_TYPE = Algorithm.WIN_TYPE.WIN_TYPE_HANNING;

        private System.Collections.Generic.List<StatSignal> m_lstStatSignal;

        private int m_AnalysisBlockSize;

        private int m_Overlap;

        private long m_StartPos;

        private long m_DataCount;

        /// <summary>
        /// Scratch spectrum buffer. PrepareCal grows it to at least the block size and never
        /// shrinks it.
        /// </summary>
        private Algorithm.fcomplex[] m_Specs;
        private Algorithm.WindowParam m_WindowParam;
        private Algorithm.Octave m_Octave;
        private Algorithm.AddWindow m_AddWindow;
        private Algorithm.FFT m_FFT;

        private void InitAlgorithm()
        {
            m_Octave = new Algorithm.Octave();
            m_AddWindow = new Algorithm.AddWindow();
            m_FFT = new Algorithm.FFT();
            m_lstStatSignal = new System.Collections.Generic.List<StatSignal>();
            m_Specs = new Algorithm.fcomplex[0];
            m_WindowParam = new Algorithm.WindowParam() { m_nWinType = m_WIN_TYPE };
            m_averagefftwrap = new Algorithm.OverlapBlockData();
        }

        /// <summary>
        /// Returns a copy of the list: adding or removing items in it leaves the internal list
        /// unchanged, but the StatSignal objects are shared.
        /// </summary>
        public System.Collections.Generic.List<StatSignal> GetStatSignals()
        {
            return new System.Collections.Generic.List<StatSignal>(m_lstStatSignal);
        }

        public void PrepareCal(System.Collections.Generic.List<double> lstCenterFreq, int analysisBlockSize, int overlap,
            long startPos, long dataCount)
        {
            // StatSignals from an earlier run are dropped and replaced.
            m_lstStatSignal.Clear();
            foreach (var item in lstCenterFreq)
            {
                // The frequency passes through float. DealData later finds its band by exact
                // IndexOf in OctaveParam.CenterFreqs, so the rounded value must equal the list
                // entry.
                var cf = (float)item;
                var ss = StatSignal.CreateStatSignal<StatSignal>(m_Signal, cf);
                m_lstStatSignal.Add(ss);
            }

            m_AnalysisBlockSize = analysisBlockSize;
            m_Overlap = overlap;
            m_StartPos = startPos;
            m_DataCount = dataCount;
            if (m_Specs.Length < analysisBlockSize)
            {
                m_Specs = new Algorithm.fcomplex[analysisBlockSize];
            }

            m_AddWindow.SetAttribute(m_WindowParam, analysisBlockSize, m_Signal.GetSampleFreq());
            // Third-octave bands with no weighting, between OctaveParam's low and high frequency
            // indexes.
            m_Octave.SetOctaveParam(Algorithm.OCTAVE_TYPE.TYPE_THIRD_OCTAVE, Algorithm.WEIGHT_TYPE.WEIGHT_TYPE_NONE, OctaveParam.HighFreqIndex, OctaveParam.LowFreqIndex);
            m_Octave.SetWinType(Algorithm.WIN_TYPE.WIN_TYPE_HANNING);
            m_averagefftwrap.SetWrapInfo(analysisBlockSize, overlap, 0);
            // The reset stops blocks from a previous run from carrying over.
            m_averagefftwrap.ReSet();
        }

        public void ClearResult()
        {
            m_lstStatSignal.Clear();
        }

        public void CalResult()
        {
            // For example, 2500 samples are read as two chunks of 1024 and a final chunk of 452.
            // DealData advances startPos after each chunk.
            int nData = 1024;
            var times = (int)(m_DataCount / nData);
            var startPos = m_StartPos;
            for (var i = 0; i < times; i++)
            {
                DealData(ref startPos, nData);
            }

            var residualDataCount = (int)(m_DataCount % nData);
            if (residualDataCount > 0)
            {
                DealData(ref startPos, residualDataCount);
            }
        }

        private Algorithm.OverlapBlockData m_averagefftwrap;

        private void DealData(ref long readPos, int readDataCount)
        {
            int channelId = 0;
            var dbData = new System.Double[readDataCount];
            System.Double[] dbDataY = null;
            var fltData = new float[readDataCount];
            var lstXData = new float[1];
            System.Collections.Generic.List<Algorithm.DATAPOS> lstDataPos;
            m_Signal.ReadSerialDataFromFileEx(channelId, readPos, readDataCount, out lstDataPos, ref dbData, ref dbDataY, false);
            // The position advances by the requested count even when nothing comes back, so later
            // chunks stay aligned with the file.
            readPos += readDataCount;
            if (lstDataPos == null || lstDataPos.Count == 0)
            {
                return;
            }

            CopyData(dbData, fltData);
            // Offset of each segment inside fltData, so the segments are fed to the buffer one
            // after another.
            var size = 0;
            for (var j = 0; j < lstDataPos.Count; j++)
            {
                var retBlockCount = m_averagefftwrap.FillData(lstDataPos[j].nTotalDataPos, fltData, lstDataPos[j].nPerDataCount, size);
                size += (int)lstDataPos[j].nPerDataCount;
                if (retBlockCount == 0)
                {
                    continue;
                }

                // Blocks are numbered from the buffer's start index so GetXData can place each one
                // in time.
                var blockIndex = m_averagefftwrap.GetStartBlockIndex();
                var blockData = m_averagefftwrap.GetProcessBlockData();
                for (var i = 0; i < retBlockCount; i++)
                {
                    var tData = blockData[i];
                    if (CalFFT(tData, m_Specs))
                    {
                        m_FFT.GetAmple(tData);
                        var octaveSpec = new float[m_Octave.GetFreqCount()];
                        var sampleFreq = m_Signal.GetSampleFreq();
                        // Width of one FFT bin. For example, 51200 / 8192 = 6.25.
                        var frg = sampleFreq / m_AnalysisBlockSize;
                        m_Octave.GetOctaveDataFromFFT(tData, m_Signal.GetAnalysisFreq(), frg, octaveSpec, false);
                        GetXData(blockIndex, 1, ref lstXData);
                        foreach (var item in m_lstStatSignal)
                        {
                            int findIndex = OctaveParam.CenterFreqs.IndexOf(item.GetCenterFreq());
                            // The band amplitude is divided by √2 and then expressed in dB
                            // relative to 20e-6, the 20 µPa sound pressure reference. For example,
                            // 2.828 becomes 2, and 20·log10(100000) gives 100 dB.
                            var value = octaveSpec[findIndex] / System.Math.Sqrt(2);
                            value = 20 * System.Math.Log10(value / 20e-6);
                            item.SaveStatDataToBuffer(channelId, 0, (float)value, lstXData[0], null, false);
                        }
                    }

                    // Advances even when CalFFT fails, so later blocks keep their own times.
                    blockIndex++;
                }
            }
        }

        /// <summary>
        /// Gives the end time of a block: one block length plus blockIndex hops, where a hop is
        /// blockSize × (100 − overlap) / 100 samples in integer arithmetic. For example, block
        /// 1024, overlap 50, sample rate 1024 and index 2 give 1 + 2 × 0.5 = 2 s.
        /// </summary>
        private int GetXData(long blockIndex, int nReadCount, ref float[] lstXData)
        {
            double density = 1.0f / m_Signal.GetSampleFreq();

            if (lstXData == null || lstXData.Length < nReadCount)
            {
                lstXData = new float[nReadCount];
            }

            var Offsetsize = m_AnalysisBlockSize * (100 - m_Overlap) / 100;
            for (var item = 0; item < nReadCount; ++item)
            {
                lstXData[item] = (float)(m_AnalysisBlockSize * density + (blockIndex + item) * Offsetsize * density);
            }

            return nReadCount;
        }

        private void CopyData(double[] dbData, float[] fltData)
        {
            for (var i = 0; i < dbData.Length; ++i)
            {
                fltData[i] = (float)dbData[i];
            }
        }

        /// <summary>
        /// Transforms the block in place in this order: DC removal, window, FFT, then a copy of the
        /// spectrum into aSpec. If any step fails it returns false and the block is skipped. aSpec
        /// must be at least as long as the block, which PrepareCal ensures for blocks no longer
        /// than analysisBlockSize.
        /// </summary>
        private bool CalFFT(float[] _aData, Algorithm.fcomplex[] aSpec)
        {
            if (_aData == null || aSpec == null || aSpec.Length < _aData.Length)
            {
                return false;
            }

            if (!CommonFunc.MoveDC(_aData, _aData.Length))
            {
                return false;
            }

            if (!m_AddWindow.window(_aData, _aData.Length))
            {
                return false;
            }

            if (!m_FFT.fft(_aData.Length, _aData))
            {
                return false;
            }

            m_FFT.GetSpec(aSpec);
            return true;
        }

        #endregion
    }
}
