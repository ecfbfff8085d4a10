/*
 * Incrementally feeds an FFT algorithm and stores what it produces. It pulls newly arrived
 * statistic data from a source signal, cuts it into whole analysis blocks and hands them to the
 * plain FFT updater and, offline, to the zoom FFT updater. It then writes zoom spectra into up to
 * five output signals, notifies downstream signals and records the averaging count for this
 * algorithm and its associated one. The data files are deleted, closed and given headers through
 * m_DataOperator and m_ZoomFFTDataOperator. degStartTime is the shared read cursor: each
 * successful read advances it, so the next call resumes where this one ended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Algorithm
{
    public partial class FFTAlgorithm : DHAlgorithm
    {
        #region 增量更新源数据
        /// <summary>
        /// Only whole block spans between degStartTime and the newest statistic time are consumed;
        /// a partial span stays for a later call. The span is read from the stat buffer, optionally
        /// turned into cycle/degree data, and described by one DATAPOS. Returns true if either the
        /// FFT or the zoom FFT update succeeds.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl
            (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool UpdataStatSignalFFTDataSource(Signal sourceSiganl, int  nAnalysisFFTBlockSize, int nInstantIndex = 0)
        {
            Signal inputSignal = sourceSiganl;
            int nReadDataPos = 0;
            List<STATDATA> vecTimeStat;
            //CA:曲轴角度DEG:凸轮轴气缸判缸信息
            double CATopDeadCenter , DEGAngle;
            int GetNum;
            float[] fDegerreCenter = null, fValue = null;
            List<float[]> vecExtractValue = null;
            List<float> degVec;
            List<double> caflagVec;
            bool blockDataValid;
            List<DATAPOS> vectDataPos;
            bool fftresult;
            bool zoomfftresult;
            if (sourceSiganl.GetSignalType()
                == SignalType.DHS_ALGORITHM_TIME_FFT_AMPLITUDE_ANGLE)
            {
                // For the angle amplitude type the statistics come from the output signal's first
                // source signal, not from the output signal itself.
                inputSignal = sourceSiganl.GetSourceSignals()[0];
            }

            nReadDataPos = 0;
            if (!inputSignal.GetLastStatData(1, out vecTimeStat))
            {
                return false;
            }
            // Only the single latest stat record is read; if its time has not passed the cursor,
            // there is nothing new and the cursor stays where it is.
            if (vecTimeStat[0].time <= degStartTime)
            {
                return false;
            }

            // Block span on the stat time axis. Example: a block of 1024 with ExtractDataInterval
            // 4 gives a span of 256; latest time 1000 and degStartTime 200 give GetNum = (int)(800
            // / 256) = 3.
            CATopDeadCenter = nAnalysisFFTBlockSize / ExtractDataInterval;
            DEGAngle = 0 ;
            GetNum = (int)((vecTimeStat[0].time - degStartTime) / CATopDeadCenter);
            // Less than one full span is available, so nothing is read and the remainder waits for
            // more data.
            if (GetNum == 0)
            {
                return false;
            }

            // End of the consumed range, aligned to whole spans: in the example, 200 + 256 * 3 =
            // 968, so the data from 968 to 1000 is left for the next call.
            DEGAngle = degStartTime + CATopDeadCenter * GetNum ;
            // Fills fDegerreCenter with the centre positions and fValue with the values of the
            // stat data between the cursor and DEGAngle.
            inputSignal.ReadStatDataFromBuffer(0, (float)degStartTime, (float)DEGAngle, out fDegerreCenter, out fValue, out vecExtractValue);
            degVec = new List<float>();
            caflagVec = new List<double>();
            blockDataValid = true;
            if (sourceSiganl.GetSignalType()
                == SignalType.DHS_ALGORITHM_TIME_FFT_AMPLITUDE_DEG)
            {
                // The degree variant widens the values to double and asks for GetNum * block
                // samples. It fills caflagVec and degVec, and its return value decides whether the
                // block is usable.
                blockDataValid = CalTorqueDegData.ProcessDegCycData(fValue.Select(v => (double)v).ToList(), fDegerreCenter.ToList(), ExtractDataInterval,
                    degStartTime, GetNum * nAnalysisFFTBlockSize, ref caflagVec, ref degVec);
                // Diagnostic console output of the first and last cycle flags only; it has no
                // effect on the result.
                if (caflagVec.Count > 0)
                    Console.WriteLine(string.Format("FirstTime:{0},LastTime:{1}", caflagVec.First(), caflagVec.Last()));
            }
            else if (sourceSiganl.GetSignalType()
                == SignalType.DHS_ALGORITHM_TIME_FFT_AMPLITUDE_ANGLE)
            {
                // The angle variant uses the same inputs but goes through ProcessCycData.
                blockDataValid = CalTorqueDegData.ProcessCycData(fValue.Select(v => (double)v).ToList(), fDegerreCenter.ToList(), ExtractDataInterval,
                    degStartTime, GetNum * nAnalysisFFTBlockSize, ref caflagVec, ref degVec);
            }
            else
                degVec = fDegerreCenter.ToList();

            // On a rejected or empty block the cursor is not advanced, so the same range is read
            // again on the next call.
            if (!blockDataValid || degVec.Count == 0)
                return false;

            vectDataPos = new List<DATAPOS>();
            // Start position in samples is the cursor times ExtractDataInterval (200 * 4 = 800 in
            // the example); the count is GetNum * block (3 * 1024 = 3072).
            vectDataPos.Add(new DATAPOS() 
            {
                nTotalDataPos = (long)(degStartTime * ExtractDataInterval),
                nPerDataCount = nAnalysisFFTBlockSize * GetNum
            });
            // The cursor moves before the FFT updates run, so a range is not re-read even if both
            // updates later fail.
            degStartTime = DEGAngle; 

            fftresult = false;
            zoomfftresult = false;
            fftresult = UpdateFFTDataSource(sourceSiganl, nAnalysisFFTBlockSize, vectDataPos, degVec.ToArray(), nReadDataPos, nInstantIndex);

            // Zoom FFT runs only offline with zoom enabled, and it runs whether or not the plain
            // FFT update succeeded.
            if (!m_IsOnLineStatus & m_FFTSel.m_IsZoomFFT)
            {
                zoomfftresult = UpdateZoomFFTDataSource(sourceSiganl, vectDataPos, degVec.ToArray(), nInstantIndex);
            }
            if (fftresult)
                return true;
            return zoomfftresult;
        }
        #endregion

        #region 将浮点型数据转换为复数型
        [System.Runtime.CompilerServices.MethodImpl
            (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private fcomplex[] ConvertFloatToComplex(float[] fltdatas)
        {
            fcomplex[] cdatas;
            int n= new int();
            cdatas = new fcomplex[fltdatas.Length / 2];
            for (n = 0; n < fltdatas.Length / 2; n++)
            {
                cdatas[n].re = fltdatas[2 * n];
                cdatas[n].im = fltdatas[2 * n + 1];
            }
            return cdatas;
        }


        #endregion

        #region 将变fft变换增率后获得的FFT频谱数据存储进算法输出信号
        /// <summary>
        /// Writes zoom FFT results to output zoom signals 0, 1, 2, 3 and 5: amplitude, phase,
        /// imaginary part, real part and the flattened complex spectrum. bAverage selects the
        /// averaged accumulator m_ZoomFFTCplxAverage instead of the latest spectrum m_aSpecZoomFFT
        /// for outputs 0 to 3. The block index is resolved once, through the first non-null output
        /// signal, and every later output reuses it, so all outputs land in the same block. The
        /// resolved index is returned; if no output signal exists, nBlockIndex comes back
        /// unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl
            (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int SaveZoomFFTBufferData(bool bAverage, int nInstantIndex,
          int nBlockIndex, int nAnalysisFFTBlockSize, float[] xTempDatas)
        {
            int nFFTBlockIndex, nLen;
            float[] fsData;
            float[] fsDataVec;
            ZoomFFTSignal tFFTSignal;
            bool bFFTSignal = false;
            nFFTBlockIndex = nBlockIndex;
            nLen = m_aSpecZoomFFT.Length;
            if (bAverage)
            {
                // One scratch array serves outputs 0 to 3; each Get call overwrites it just before
                // its save.
                fsDataVec = new float[m_aSpecZoomFFT.Length];
                tFFTSignal = GetZoomFFTSignal(0);
                if (tFFTSignal != null)
                {
                    if (!bFFTSignal)
                    {
                        bFFTSignal = true;
                        nFFTBlockIndex = 
                            tFFTSignal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
                    }
                    m_ZoomFFTCplxAverage.GetAmp(fsDataVec);
                    // Only the amplitude output is converted by CalSpectrum, using the configured
                    // spectrum type, the signal's sample rate and the window type; phase,
                    // imaginary and real values are stored as produced.
                    Spectrum.CalSpectrum(m_FFTAlgParam.m_nSpectrumType, fsDataVec,
                                        nAnalysisFFTBlockSize, 0, tFFTSignal.GetSampleFreq(),
                                        (int)m_FFTAlgParam.m_WindowParam.m_nWinType);
                    tFFTSignal.SaveBlockDataToBuffer(
                                    nFFTBlockIndex,
                                    nAnalysisFFTBlockSize,
                                    fsDataVec,
                                    xTempDatas, false, false);
                }

                tFFTSignal = GetZoomFFTSignal(1);
                if (tFFTSignal != null)
                {
                    if (!bFFTSignal)
                    {
                        bFFTSignal = true;
                        nFFTBlockIndex = 
                            tFFTSignal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
                    }
                    m_ZoomFFTCplxAverage.GetPhase(fsDataVec);
                    tFFTSignal.SaveBlockDataToBuffer(
                                    nFFTBlockIndex,
                                    nAnalysisFFTBlockSize,
                                    fsDataVec,
                                    xTempDatas, false, false);
                }

                tFFTSignal = GetZoomFFTSignal(2);
                if (tFFTSignal != null)
                {
                    if (!bFFTSignal)
                    {
                        bFFTSignal = true;
                        nFFTBlockIndex = 
                            tFFTSignal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
                    }
                    m_ZoomFFTCplxAverage.GetImg(fsDataVec);
                    tFFTSignal.SaveBlockDataToBuffer(
                                    nFFTBlockIndex,
                                    nAnalysisFFTBlockSize,
                                    fsDataVec,
                                    xTempDatas, false, false);
                }

                tFFTSignal = GetZoomFFTSignal(3);
                if (tFFTSignal != null)
                {
                    if (!bFFTSignal)
                    {
                        bFFTSignal = true;
                        nFFTBlockIndex = 
                            tFFTSignal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
                    }
                    m_ZoomFFTCplxAverage.GetReal(fsDataVec);
                    tFFTSignal.SaveBlockDataToBuffer(
                                    nFFTBlockIndex,
                                    nAnalysisFFTBlockSize,
                                    fsDataVec,
                                    xTempDatas, false, false);
                }

                tFFTSignal = GetZoomFFTSignal(5);
                if (tFFTSignal != null)
                {
                    if (!bFFTSignal)
                    {
                        bFFTSignal = true;
                        nFFTBlockIndex = 
                            tFFTSignal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
                    }
                    // Output 5 takes m_aSpecZoomFFT flattened to floats in this branch as well,
                    // not the averaged data.
                    tFFTSignal.SaveBlockDataToBuffer(
                                nFFTBlockIndex,
                                nAnalysisFFTBlockSize,
                                ConvertComplexToFloat(m_aSpecZoomFFT),
                                xTempDatas, false, false);
                }
            }
            else
            {  
                // Same scratch-array reuse as the averaged branch; here each Get call derives its
                // values from the latest spectrum over nLen entries.
                fsData = new float[m_aSpecZoomFFT.Length];
                tFFTSignal = GetZoomFFTSignal(0);
                if (tFFTSignal != null)
                {
                    if (!bFFTSignal)
                    {
                        bFFTSignal = true;
                        nFFTBlockIndex = 
                            tFFTSignal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
                    }
                    GetComplexAmp(nLen, m_aSpecZoomFFT, fsData);
                    Spectrum.CalSpectrum(m_FFTAlgParam.m_nSpectrumType, fsData,
                                        nAnalysisFFTBlockSize, 0, tFFTSignal.GetSampleFreq(),
                                        (int)m_FFTAlgParam.m_WindowParam.m_nWinType);
                    tFFTSignal.SaveBlockDataToBuffer(
                                    nFFTBlockIndex,
                                    nAnalysisFFTBlockSize,
                                    fsData,
                                    xTempDatas, false, false);
                }

                tFFTSignal = GetZoomFFTSignal(1);
                if (tFFTSignal != null)
                {
                    if (!bFFTSignal)
                    {
                        bFFTSignal = true;
                        nFFTBlockIndex = 
                            tFFTSignal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
                    }
                    GetComplexPhase(nLen, m_aSpecZoomFFT, fsData);
                    tFFTSignal.SaveBlockDataToBuffer(
                                nFFTBlockIndex, 
                                nAnalysisFFTBlockSize,
                                fsData,
                                xTempDatas, false, false);
                }

                tFFTSignal = GetZoomFFTSignal(2);
                if (tFFTSignal != null)
                {
                    if (!bFFTSignal)
                    {
                        bFFTSignal = true;
                        nFFTBlockIndex = 
                            tFFTSignal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
                    }
                    GetComplexImg(nLen, m_aSpecZoomFFT, fsData);
                    tFFTSignal.SaveBlockDataToBuffer(
                                nFFTBlockIndex,
                                nAnalysisFFTBlockSize, 
                                fsData,
                                xTempDatas, false, false);
                }

                tFFTSignal = GetZoomFFTSignal(3);
                if (tFFTSignal != null)
                {
                    if (!bFFTSignal)
                    {
                        bFFTSignal = true;
                        nFFTBlockIndex = 
                            tFFTSignal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
                    }
                    GetComplexReal(nLen, m_aSpecZoomFFT, fsData);
                    tFFTSignal.SaveBlockDataToBuffer(
                                nFFTBlockIndex,
                                nAnalysisFFTBlockSize,
                                fsData,
                                xTempDatas, false, false);
                }

                tFFTSignal = GetZoomFFTSignal(5);
                if (tFFTSignal != null)
                {
                    if (!bFFTSignal)
                    {
                        bFFTSignal = true;
                        nFFTBlockIndex = 
                            tFFTSignal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
                    }
                    // Flattened latest complex spectrum, the same as output 5 in the averaged
                    // branch.
                    tFFTSignal.SaveBlockDataToBuffer(
                                nFFTBlockIndex,
                                nAnalysisFFTBlockSize,
                                ConvertComplexToFloat(m_aSpecZoomFFT),
                                xTempDatas, false, false);
                }
            }
            // Lets the caller use the block index the data was actually written to.
            return nFFTBlockIndex;
        }
        #endregion

        #region  触发通知输出原始输出信号的接收者(即计算该算法输出结果后，通知该算法输出结果依赖的算法重新计算（增量更新）)

        [System.Runtime.CompilerServices.MethodImpl
            (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FireDataChangedEvent()
        {
            for (int nIndex = 0; nIndex < m_DesSignals.Count(); nIndex++)
            {
                m_DesSignals[nIndex].FireDataChangedEvent(false);
            }
            return;
        }
        #endregion

        #region 对在线状态下的FFT统计信号输出模数信号，并输出到缓冲区
        [System.Runtime.CompilerServices.MethodImpl
         (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SaveFFTAveCountSignalData(int aveCount)
        {
            SaveFFTAveCountSignalData(this, aveCount);
            if (m_AssicateAlgorithm != null)
            {
                SaveFFTAveCountSignalData(m_AssicateAlgorithm as FFTAlgorithm, aveCount);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl
          (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        //Buffer如果将该算法的结果信号作为中间结果输出，则该信号的缓存中
        //存储的是该算法内部持有的个性数据。
        private void SaveFFTAveCountSignalData(FFTAlgorithm alg, int aveCount)
        {
            Signal s = alg.GetFftAveCountSignal();
            FFTAveCountSignal countsignal = s as FFTAveCountSignal;//必须做类型转换，因为Buffer的统计函数的类型是FFTAveCountSignal.

            // A count signal that is missing or of another type is skipped silently.
            if (countsignal != null)
            {
                countsignal.SaveStatDataToBuffer(0, 0, aveCount, 0, null, false);
                countsignal.SetAveCount(aveCount);
            }
        }
        #endregion

        #region 删除算法的所有文件

        [System.Runtime.CompilerServices.MethodImpl
        (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void DelAllFile()
        {
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }
            if (m_ZoomFFTDataOperator != null)
            {
                m_ZoomFFTDataOperator.DelFile();
            }
            DelAssicateAlgorithmFile();
        }
        #endregion

        #region  关闭算法的数据文件

        [System.Runtime.CompilerServices.MethodImpl
           (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void CloseFile()
        {
            CloseAssicateAlgorithmFile();
            //数据操作文件关闭
            if (m_DataOperator != null)
            {
                m_DataOperator.CloseFile();
            }
            if (m_ZoomFFTDataOperator != null)
            {
                m_ZoomFFTDataOperator.CloseFile();
            }
        }
        #endregion

        #region 保存数据文件头
        [System.Runtime.CompilerServices.MethodImpl
       (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            Signal s;
            byte[] fhi_bytes;
            byte[] alg_bytes;
            FileHeadInfo fhi;

            // Without a destination signal there is no header to describe, and nothing is written.
            if (DesSignals == null)
                return;

            if (DesSignals.Count() == 0)
                return;

            s = DesSignals[0];

            //存储文件头
            fhi = new FileHeadInfo();
            // The header size stored is the marshalled size of the destination signal's header
            // type, so the header object and that type must match in layout.
            fhi.SetSignalHeaderSize(1,
                Marshal.SizeOf(s.GetHeaderType()), bCorectSaveFlag);

            fhi_bytes = ObjectBytesMutualConvert.ObjectToBytes(fhi);
            m_DataOperator.WriteHeadData(0, fhi_bytes, 0, fhi_bytes.Length);

            //将算法头信息转化为字节进行存储
            alg_bytes = ObjectBytesMutualConvert.ObjectToBytes(s.GetHeader());
            m_DataOperator.WriteHeadData(fhi_bytes.Length, alg_bytes, 0, alg_bytes.Length);

            // The zoom file gets the same two header blocks at the same offsets; this needs
            // m_ZoomFFTDataOperator to be set whenever m_IsZoomFFT is true.
            if (m_FFTSel.m_IsZoomFFT)
            {
                //变分辨率谱数据结果
                m_ZoomFFTDataOperator.WriteHeadData(0, fhi_bytes, 0, fhi_bytes.Length);
                m_ZoomFFTDataOperator.WriteHeadData(fhi_bytes.Length, alg_bytes, 0, alg_bytes.Length);
            }
        }
	    #endregion
    }
}
