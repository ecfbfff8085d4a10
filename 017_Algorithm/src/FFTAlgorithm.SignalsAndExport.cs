/*
 * Maintains the FFT algorithm's destination signals and exports spectrum peaks. Zoom FFT and
 * average-count outputs are created only when selected and not already present, found by scanning
 * the destination list for a signal type plus an attribute type number. The analysis block size is
 * worked out from the FFT selection settings. Peak amplitudes inside frequency bands read from
 * param.ini are written to Value.ini, at most once per configured delay.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Algorithm
{
    public partial class FFTAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Creates a zoom FFT output for each component flag set in m_FFTSel, checked in the order
        /// type 1, 2, 0, 5, 3. A type is skipped if a zoom signal of that type already exists. Each
        /// new signal gets the color from dictColor when that type has an entry, and the algorithm
        /// parameters are then saved.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddZoomFFTSignal(Signal soucesignal, bool isaverage)
        {
            // Only the most recently created signal is held here, so each block sets its color
            // right after creating it.
            ZoomFFTSignal zoomFFTSignal = null;

            // The existence check keeps repeated calls from adding a second zoom signal of the
            // same type.
            if (GetZoomFFTSignal(1) == null && m_FFTSel.m_bReal)
            {
                zoomFFTSignal = CreateZoomFFTSignal(soucesignal, 1, isaverage);
                if (dictColor.ContainsKey(1))
                {
                    zoomFFTSignal.SetColor(dictColor[1]);
                }
            }

            if (GetZoomFFTSignal(2) == null && m_FFTSel.m_bImg)
            {
                zoomFFTSignal = CreateZoomFFTSignal(soucesignal, 2, isaverage);
                if (dictColor.ContainsKey(2))
                {
                    zoomFFTSignal.SetColor(dictColor[2]);
                }
            }

            if (GetZoomFFTSignal(0) == null && m_FFTSel.m_bAmp)
            {
                zoomFFTSignal = CreateZoomFFTSignal(soucesignal, 0, isaverage);
                if (dictColor.ContainsKey(0))
                {
                    zoomFFTSignal.SetColor(dictColor[0]);
                }
            }

            if (GetZoomFFTSignal(5) == null && m_FFTSel.m_bComplex)
            {
                zoomFFTSignal = CreateZoomFFTSignal(soucesignal, 5, isaverage);
                if (dictColor.ContainsKey(5))
                {
                    zoomFFTSignal.SetColor(dictColor[5]);
                }
            }

            if (GetZoomFFTSignal(3) == null && m_FFTSel.m_bPhase)
            {
                zoomFFTSignal = CreateZoomFFTSignal(soucesignal, 3, isaverage);
                if (dictColor.ContainsKey(3))
                {
                    zoomFFTSignal.SetColor(dictColor[3]);
                }
            }

            // Parameters are saved even when no new signal was created.
            SaveAlgParam(m_AlgDir, true);
        }


        /// <summary>
        /// Returns the first destination signal of type SIG_TYPE_FFT_AVE_COUNT, or null when the
        /// list has none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Signal GetFftAveCountSignal()
        {
            Signal result = null;
            foreach (Signal desSignal in base.DesSignals)
            {
                if (desSignal.GetSignalType() != SIGNAL_TYPE.SIG_TYPE_FFT_AVE_COUNT)
                {
                    continue;
                }
                result = desSignal;
                break;
            }

            return result;
        }


        /// <summary>
        /// The count signal is added only when FFTHelper.IsExistAveFFTCountSignal is set and none
        /// exists yet, so repeated calls create at most one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddFFTAveCountSignal(Signal soucesignal)
        {
            if (FFTHelper.IsExistAveFFTCountSignal)
            {
                Signal fftAveCountSignal = GetFftAveCountSignal();
                if (fftAveCountSignal == null)
                {
                    CreateFFTAveCountSignal(soucesignal);
                }
            }
        }


        /// <summary>
        /// Returns the first FFT-type destination signal whose attribute m_nType equals nType, or
        /// null if none matches. The average and zoom lookups below use the same scan for their own
        /// signal types.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private FFTSignal GetFFTSignal(int nType)
        {
            foreach (Signal desSignal in m_DesSignals)
            {
                if (desSignal.GetSignalType() != SIGNAL_TYPE.SIG_TYPE_FFT)
                {
                    continue;
                }

                FFTSignal fFTSignal = desSignal as FFTSignal;
                if (fFTSignal.m_fftAttri.m_nType == nType)
                {
                    return fFTSignal;
                }
            }

            return null;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private AverageFFTSignal GetAveFFTSignal(int nType)
        {
            foreach (Signal desSignal in m_DesSignals)
            {
                if (desSignal.GetSignalType() != SIGNAL_TYPE.SIG_TYPE_AVE_FFT)
                {
                    continue;
                }

                AverageFFTSignal averageFFTSignal = desSignal as AverageFFTSignal;
                if (averageFFTSignal.GetFFTAttri().m_nType == nType)
                {
                    return averageFFTSignal;
                }
            }

            return null;
        }


        /// <summary>
        /// AddZoomFFTSignal relies on this lookup to avoid creating duplicates.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ZoomFFTSignal GetZoomFFTSignal(int nType)
        {
            foreach (Signal desSignal in m_DesSignals)
            {
                if (desSignal.GetSignalType() != SIGNAL_TYPE.SIG_TYPE_ZOOM_FFT)
                {
                    continue;
                }

                ZoomFFTSignal zoomFFTSignal = desSignal as ZoomFFTSignal;
                if (zoomFFTSignal.GetFFTAttri().m_nType == nType)
                {
                    return zoomFFTSignal;
                }
            }

            return null;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsExistDesSignal()
        {
            return true;
        }


        /// <summary>
        /// Returns true as soon as the helper reports a data file for any destination signal, and
        /// false for an empty list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsExistDataFile()
        {
            for (int i = 0; i < base.DesSignals.Count; i++)
            {
                if (DHHelperFunction.HelperFuncs.IsExistDataFile(base.DesSignals[i]))
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Only ever raises nBlockSize, never lowers it; for example 512 becomes 1024 when the
        /// analysis block size is 1024.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void GetMinContinueDataCount(ref int nBlockSize)
        {
            if (nBlockSize < GetAnalysisBlockSize())
            {
                nBlockSize = GetAnalysisBlockSize();
            }
        }


        /// <summary>
        /// Without large FFT, the configured block size is returned. With large FFT and a nonzero
        /// m_nValueType, m_fltValue itself is the point count, truncated to int. Otherwise
        /// m_fltValue is multiplied by the first destination signal's sample frequency: 2.0 × 10000
        /// Hz gives 20000 points. The result is capped at 8388608 (2^23), and 1024 is used when
        /// there are no destination signals.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetAnalysisBlockSize()
        {
            if (!m_FFTSel.m_bLargeFFT)
            {
                return m_FFTSel.m_nAnalysisBlockSize;
            }

            if (m_FFTSel.m_nValueType != 0)
            {
                return (int)m_FFTSel.m_fltValue;
            }

            if (base.DesSignals.Count == 0)
            {
                return 1024;
            }

            long num = (long)(m_FFTSel.m_fltValue * base.DesSignals[0].GetSampleFreq());
            if (num >= 8388608L)
            {
                num = 8388608L;
            }

            return (int)num;
        }


        /// <summary>
        /// The zoom block is the base block size times the zoom factor; for example 1024 × 4 gives
        /// 4096.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetZoomFFTAnalysisBlockSize()
        {
            return m_FFTSel.m_nAnalysisBlockSize * m_FFTAlgParam.m_ZoomFFTZoomInNum;
        }

        /// <summary>
        /// Reads param.ini on every call and returns without writing unless more than ExportDelay
        /// seconds have passed since m_StartTime. That timestamp is then reset, so the next export
        /// waits a full delay again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExportFFTAmpValue(Signal signal, float[] lstYData, float[] lstXData)
        {
            string filPath = Path.Combine(ObdeVio.Utility.CfgDir, "param.ini");
            ObdeVio.CommonIniFile iniFile = new ObdeVio.CommonIniFile(filPath);
            int exportDelay = iniFile.ReadInt("Param", "ExportDelay", 0);
            TimeSpan total = DateTime.Now - m_StartTime;
            if (!(total.TotalSeconds > exportDelay))
            {
                return;
            }
            m_StartTime = DateTime.Now;

            // Each of the PeakHzCount bands is a start/end pair of keys suffixed with the band
            // index, and a missing key defaults to "0". Convert.ToSingle throws FormatException on
            // non-numeric text.
            int peakCount = iniFile.ReadInt("Param", "PeakCount", 0);
            int peakHzCount = iniFile.ReadInt("Param", "PeakHzCount", 0);
            List<float> listStartHz = new List<float>();
            List<float> listEndHz = new List<float>();
            for (int i = 0; i < peakHzCount; i++)
            {
                string keyStart = "PeakHzStartFreq" + i.ToString();
                string keyEnd = "PeakHzEndFreq" + i.ToString();
                float startHz = Convert.ToSingle(iniFile.ReadString("Param", keyStart, "0"));
                float endHz = Convert.ToSingle(iniFile.ReadString("Param", keyEnd, "0"));
                listStartHz.Add(startHz);
                listEndHz.Add(endHz);
            }
            if (listStartHz.Count != listEndHz.Count)
            {
                return;
            }

            // The directory is created if it is missing, and results go to Value.ini inside it.
            string exportDirectory = iniFile.ReadString("Param", "ExportDirectory", "D:\\");
            if (!Directory.Exists(exportDirectory))
            {
                Directory.CreateDirectory(exportDirectory);
            }
            exportDirectory = Path.Combine(exportDirectory, "Value.ini");

            // Each band's start index is the bin just below its start frequency, where
            // lstXData[n-1] <= start < lstXData[n]. Its end index is the first bin at or above the
            // end frequency. With X = 0, 10, 20, 30 and a band of 12–25, start is 1 (10 Hz) and
            // end is 3 (30 Hz). A band with no crossing adds no index.
            List<int> startIndexLst = new List<int>();
            List<int> endIndexLst = new List<int>();
            for (int k = 0; k < listStartHz.Count; k++)
            {
                for (int n = 1; n < lstXData.Length - 1; n++)
                {
                    if (lstXData[n - 1] <= listStartHz[k] && lstXData[n] > listStartHz[k])
                    {
                        startIndexLst.Add(n - 1);
                    }
                }
                for (int n = 0; n < lstXData.Length - 1; n++)
                {
                    if (lstXData[n] < listEndHz[k] && lstXData[n + 1] >= listEndHz[k])
                    {
                        endIndexLst.Add(n + 1);
                    }
                }
            }

            int sectionCount = startIndexLst.Count;
            ObdeVio.CommonIniFile innerFile = new ObdeVio.CommonIniFile(exportDirectory);
            // If the start and end lists differ in length, nothing is written, because their
            // entries could not be paired.
            if (startIndexLst.Count != endIndexLst.Count)
            {
                return;
            }

            // Each matched range becomes an ini section named "<serial>-<m>", holding PeakHz{q}
            // and PeakValue{q} for each of the peakCount slots.
            for (int m = 0; m < sectionCount; m++)
            {
                float[] peakXData = new float[peakCount];
                float[] peakData = new float[peakCount];
                GetPeakList(startIndexLst[m], endIndexLst[m], lstYData, lstXData, peakCount, ref peakXData, ref peakData);
                string section = signal.GetSerialNumber().ToString() + "-" + m.ToString();
                for (int q = 0; q < peakCount; q++)
                {
                    string key = "PeakHz" + q.ToString();
                    string value = "PeakValue" + q.ToString();
                    innerFile.WriteString(section, key, peakXData[q].ToString());
                    innerFile.WriteString(section, value, peakData[q].ToString());
                }
            }
        }

        /// <summary>
        /// Copies the inclusive amplitude slice from startFreqIndex to endFreqIndex and asks
        /// GetPeakListPos for peak positions relative to that slice. Each position is mapped back
        /// by adding startFreqIndex. A position of int.MaxValue marks an unfilled slot, which
        /// yields 0 for both frequency and value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetPeakList(int startFreqIndex, int endFreqIndex, float[] lstYdata, float[] lstXdata, int peakCount, ref float[] APeakXData, ref float[] APeakData)
        {
            // The range is inclusive, so start 1 and end 3 give 3 bins.
            int freqCount = endFreqIndex - startFreqIndex + 1;
            float[] subYdata = new float[freqCount];
            int[] peakIndexs = new int[peakCount];
            Array.Copy(lstYdata, startFreqIndex, subYdata, 0, freqCount);
            GetPeakListPos(freqCount, subYdata, ref peakIndexs);
            for (int j = 0; j < peakIndexs.Length; j++)
            {
                if (peakIndexs[j] == int.MaxValue)
                {
                    APeakXData[j] = 0f;
                    APeakData[j] = 0f;
                    continue;
                }
                int index = peakIndexs[j] + startFreqIndex;
                APeakXData[j] = lstXdata[index];
                // Converts the amplitude to dB relative to 1e-6 as 20·log10(y/1e-6). For example,
                // y = 0.001 gives 20·3 = 60 dB, and a zero amplitude gives negative infinity.
                APeakData[j] = (float)(20.0 * Math.Log10(lstYdata[index] / Math.Pow(10.0, -6.0)));
            }
        }
    }
}
