using System;
using System.Collections.Generic;
using System.Text;
using System.IO.MemoryMappedFiles;
using Algorithm;
using System.Runtime.CompilerServices;
using FuntionLib;
using System.Windows;
namespace Algorithm
{
    /// <summary>
    /// 对信号进行FFT运算及其相关的算法
    /// 生成一个FFT信号
    /// </summary>
    public partial class FFTAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Rebuilds the output signals from the first source signal only; any further sources
        /// passed in are ignored. Average mode adds an averaged FFT output plus an average-count
        /// output, otherwise a plain FFT output is added.
        /// </summary>
        public override List<Signal> LinkSignal(params Signal[] sourcesignals)
        {
            // With no source, the current output list is returned as is, and DelAlgorithm is not
            // called.
            if (sourcesignals == null || sourcesignals.Length == 0)
            {
                return m_DesSignals;
            }
            DelAlgorithm();
            AddSourceSignal(sourcesignals[0]);
            if (m_FFTSel.m_bAverage)
            {
                AddAveFFTSignal(sourcesignals[0]);
                AddFFTAveCountSignal(sourcesignals[0]);
            }
            else
            {
                AddFFTSignal(sourcesignals[0]);
            }
            // A zoom FFT output is added only when the algorithm is offline and zoom is enabled.
            // The non-short-circuit & evaluates both plain bool fields, which gives the same
            // result as &&.
            if (!m_IsOnLineStatus & m_FFTSel.m_IsZoomFFT)
            {
                AddZoomFFTSignal(sourcesignals[0], m_FFTSel.m_bAverage);
            }
            // Runs only after every output for this configuration has been added.
            PrepareAlgModule(false, true);
            // Offline runs also open or create the algorithm file under m_AlgDir and mark the
            // signal status as 1. Online runs skip both steps.
            if (!m_IsOnLineStatus)
            {
                CreateOrOpenFile(m_AlgDir, true);
                SetAlgSignalStatus(1);
            }
            return m_DesSignals;
        }

        /// <summary>
        /// 默认的设置坐标值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void signal_CoordinateChanged(Object sender, SignalEventArgs e)
        {
            // Without a data-change signal there is nothing to base the default range on.
            if (e.datachangesignal == null)
            {
                return;
            }
            // Only outputs tagged FFTSIGNALTYPE get a default range here. Averaged, zoom and
            // average-count outputs are skipped by this loop.
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                if (m_DesSignals[i].GetSignalType() != SIGNALTYPE.FFTSIGNALTYPE)
                {
                    continue;
                }
                FFTSignal s = m_DesSignals[i] as FFTSignal;
                // Covers an output whose type tag says FFT but whose instance is not an FFTSignal.
                if (s == null)
                {
                    continue;
                }
                // Each output passes its own display type and spectrum type, so amplitude, phase
                // and other outputs each get a range suited to their own kind.
                SetDefaultCoordMaxMin(e.datachangesignal, m_DesSignals[i], s.GetFFTAttri().m_nType, s.GetFFTAttri().m_FFTAlgParam.m_nSpectrumType, true);
            }
        }

        /// <summary>
        /// 根据FFT类型得到信号名称
        /// </summary>
        /// <param name="signaltype"></param>
        /// <param name="strSourceName"></param>
        /// <param name="nType"></param>
        /// <returns></returns>
        private string GetSignalName(int signaltype, string strSourceName, int nType)
        {
            string strTemp = "";
            // Types 0 to 5 each append a fixed suffix. For example, source "Ch1" with nType 3
            // gives "Ch1PhaseFFT". Any other value returns the source name unchanged.
            switch (nType)
            {
                case 0:
                    strTemp = "AmpFFT";
                    break;
                case 1:
                    strTemp = "RealFFT";
                    break;
                case 2:
                    strTemp = "ImgFFT";
                    break;
                case 3:
                    strTemp = "PhaseFFT";
                    break;
                case 4:
                    strTemp = "UnPhaseFFT";
                    break;
                case 5:
                    strTemp = "ComplexFFT";
                    break;
                default:
                    strTemp = "";
                    break;

            }
            return strSourceName + strTemp;
        }

        /// <summary>
        /// 获取FFT信号的类型
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        public string GetSignalFFTType(Signal signal)
        {
            // Stays 0 when a cast fails, so an unexpected instance is reported with the type 0
            // text.
            int nType = 0;
            if (signal.GetSignalType() == SIGNALTYPE.ZOOMFFTTYPE)
            {
                ZoomFFTSignal zoomSignal = signal as ZoomFFTSignal;
                if (zoomSignal != null)
                {
                    nType = zoomSignal.GetFFTAttri().m_nType;
                }
                return GetSignalFFTType(nType);
            }
            // The average-count output carries no FFT type, so its tooltip type text is empty.
            if (signal.GetSignalType() == SIGNALTYPE.FFTAVECOUNTSIGNALTYPE)
            {
                return "";
            }
            if (signal.GetSignalType() == SIGNALTYPE.FFTSIGNALTYPE)
            {
                FFTSignal fftSignal = signal as FFTSignal;
                if (fftSignal != null)
                {
                    nType = fftSignal.GetFFTAttri().m_nType;
                }
            }
            else
            {
                // Every remaining signal type is tried as an AverageFFTSignal. If that cast fails,
                // type 0 is used.
                AverageFFTSignal aveSignal = signal as AverageFFTSignal;
                if (aveSignal != null)
                {
                    nType = aveSignal.GetFFTAttri().m_nType;
                }
            }
            return GetSignalFFTType(nType);
        }

        /// <summary>
        /// 根据FFT类型得到显示在ToolTip上的FFT类型
        /// </summary>
        /// <param name="nType"></param>
        /// <returns></returns>
        private string GetSignalFFTType(int nType)
        {
            int nResID = 0;
            // Types 0 to 4 map to consecutive text resources starting at 5259, so type 2 gives
            // 5261. Type 5 (complex, per GetSignalName) and anything higher share resource 30005.
            if (nType >= 5)
            {
                nResID = 30005;
            }
            else
            {
                nResID = 5259 + nType;
            }
            return ObdeVio.MultiLanguage.GetText(nResID);
        }

        /// <summary>
        /// FFT计算进行
        /// </summary>
        /// <param name="fltSampleFreq"></param>
        /// <param name="_aData"></param>
        /// <param name="aSpec">输入一个已经分配好空间的复数缓存，用于存放计算的复数结果</param>
        /// <returns></returns>
        private bool CalFFT(float fltSampleFreq, float[] _aData, fcomplex[] aSpec)
        {
            // Returns false at the first failing step. aSpec must hold at least as many entries as
            // there are input samples.
            if (_aData == null)
            {
                return false;
            }
            if (aSpec == null)
            {
                return false;
            }
            if (aSpec.Length < _aData.Length)
            {
                return false;
            }
            // DC removal runs only when m_fltGeZhi is nonzero. It comes before windowing, and
            // windowing comes before the transform.
            if (m_FFTAlgParam.m_fltGeZhi != 0f)
            {
                if (!CommonFunc.MoveDC(_aData, _aData.Length))
                {
                    return false;
                }
            }
            if (!m_AddWindow.window(_aData, _aData.Length))
            {
                return false;
            }
            if (!this.m_FFT.fft(_aData.Length, _aData))
            {
                return false;
            }
            // The separation count is derived from the sample rate, block size and m_fltGeZhi. It
            // is handed to m_FFT before GetSpec, so the spectrum copied into aSpec is read with
            // that setting.
            int lWinTime = FFT.GetSeparateCount(fltSampleFreq, GetAnalysisBlockSize(), m_FFTAlgParam.m_fltGeZhi);
            m_FFT.SetGeZhiCount(lWinTime, m_FFTAlgParam.m_fltGeZhi != 0f);
            m_FFT.GetSpec(aSpec);
            return true;
        }

        /// <summary>
        /// Keeps this method as a separate, non-inlined call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool IsStore()
        {

            // Returns true at the first output that stores data, and false when there are no
            // outputs.
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i].IsStoreData())
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// 保存数据，包括DataFlow的数据以及数据库中的信息
        /// </summary>
        /// <param name="nBlockIndex"></param>
        /// <param name="buffer"></param>
        /// <param name="count"></param>
        public void SaveData(int nBlockIndex, fcomplex[] buffer, int count)
        {
            // Saves through whatever algorithm GetSaveDataAlgorithm(false) returns, which need not
            // be this instance. If the result is null or not an FFTAlgorithm, nothing is saved.
            FFTAlgorithm pAlgorithm = this.GetSaveDataAlgorithm(false) as FFTAlgorithm;
            if (pAlgorithm != null)
            {
                pAlgorithm.m_DataOperator.SaveBlockData(nBlockIndex, buffer, count, 0);
            }
        }

        /// <summary>
        /// 保存ZoomFFT数据
        /// </summary>
        /// <param name="nBlockIndex"></param>
        /// <param name="buffer"></param>
        /// <param name="count"></param>
        public void SaveZoomFFTData(int nBlockIndex, fcomplex[] buffer, int count)
        {
            // Unlike SaveData, zoom data always goes through this instance's own zoom operator.
            this.m_ZoomFFTDataOperator.SaveBlockData(nBlockIndex, buffer, count, 0);
        }

        /// <summary>
        /// Adds or removes the complex output (type 5) to match the flag, then resets the signal
        /// files.
        /// </summary>
        public void SetCalComplex(bool bCalComplex)
        {
            m_FFTSel.m_bComplex = bCalComplex;
            if (m_FFTSel.m_bComplex)
            {
                // With no source signal nothing can be built, so only the file reset runs.
                if (m_SourceSignals.Count == 0)
                {
                    AllParamSignalFileReset();
                    return;
                }
                if (m_FFTSel.m_bAverage)
                {
                    AddAveFFTSignal(m_SourceSignals[0]);
                }
                else
                {
                    AddFFTSignal(m_SourceSignals[0]);
                }
                // Uses the same offline-and-zoom condition as LinkSignal, so the zoom output is
                // added only where LinkSignal would create one.
                if (!m_IsOnLineStatus & m_FFTSel.m_IsZoomFFT)
                {
                    AddZoomFFTSignal(m_SourceSignals[0], m_FFTSel.m_bAverage);
                }
            }
            else
            {
                // Only the type 5 output of the current mode is removed. All other outputs stay.
                if (m_FFTSel.m_bAverage)
                {
                    Signal pAveFFTSignal = GetAveFFTSignal(5);
                    if (pAveFFTSignal != null)
                    {
                        DelDesSignal(pAveFFTSignal);
                    }
                }
                else
                {
                    Signal pFFTSignal = GetFFTSignal(5);
                    if (pFFTSignal != null)
                    {
                        DelDesSignal(pFFTSignal);
                    }
                }
                if (!m_IsOnLineStatus & m_FFTSel.m_IsZoomFFT)
                {
                    Signal pZoomFFTSignal = GetZoomFFTSignal(5);
                    if (pZoomFFTSignal != null)
                    {
                        DelDesSignal(pZoomFFTSignal);
                    }
                }
            }
            // The reset runs on both the add path and the remove path.
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 将复数转换为float类型
        /// </summary>
        /// <param name="complexData"></param>
        /// <returns></returns>
        private float[] ConvertComplexToFloat(fcomplex[] complexData)
        {
            // The result interleaves real and imaginary parts, so it is twice the block size long.
            // For example, a 1024-point block gives 2048 floats, with [2i] holding re and [2i+1]
            // holding im.
            int nLength = GetAnalysisBlockSize();
            // The buffer is reused and only reallocated when the block size changes. Every caller
            // gets the same array, and the next call overwrites it.
            if (fltComplex == null || fltComplex.Length != nLength * 2)
            {
                fltComplex = new float[nLength * 2];
            }
            // Null or wrongly sized input returns the buffer untouched. It then holds the previous
            // contents, or zeros if it was just allocated.
            if ((complexData == null) || complexData.Length != nLength)
            {
                return fltComplex;
            }
            for (int i = 0; i < nLength; i++)
            {
                fltComplex[i * 2] = complexData[i].re;
                fltComplex[i * 2 + 1] = complexData[i].im;
            }
            return fltComplex;
        }
    }
}
