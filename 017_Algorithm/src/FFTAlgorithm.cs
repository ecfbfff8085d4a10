/*
 * Holds the FFT settings (m_FFTAlgParam and m_FFTSel) and keeps the set of output signals in step
 * with them, always building outputs from the first source signal. Each public setter writes its
 * new value. It then adds, deletes or rebuilds output signals, or rewrites fields on existing
 * outputs, and ends by calling AllParamSignalFileReset. Before a full rebuild, outputs that carry
 * an FFTAttri have their colors saved into dictColor by attribute type. In SetCalAverage and
 * SetZoomFFT the m_FFTSel flag is written only after the rebuild, so the new value reaches
 * AddZoomFFTSignal only through its parameter.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;

namespace Algorithm
{
    public partial class FFTAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Colors of removed outputs keyed by FFTAttri.m_nType; when several outputs share a type,
        /// the last one in DesSignals overwrites the earlier entries.
        /// </summary>
        private Dictionary<int, int> dictColor;
        /// <summary>
        /// Signal types this algorithm accepts; the constructor copies them into
        /// m_ExistSignalTypes, so later edits to this shared static array do not reach algorithms
        /// already constructed.
        /// </summary>
        public static int[] SupportSignalType = new int[] { 16, 176 };

        public FFTAlgParam m_FFTAlgParam = new FFTAlgParam();
        /// <summary>
        /// Output-selection flags (average, amplitude, real, imaginary, phase, zoom) plus the value
        /// type and value that the setters below change.
        /// </summary>
        public FFT_SEL m_FFTSel = new FFT_SEL();

        private ComplexAverage m_CplxAverage;//平均算子
        private FFT m_FFT;
        private AddWindow m_AddWindow;//加窗算子
        private OverlapBlockData m_averagefftwrap;//获取平均文件协调器
        private OverlapBlockData m_zoomfftwrap;
        private fcomplex[] m_aSpec;//谱数据（[i] 第i个谱   .re, .im  2096个谱数据）

        private DateTime m_StartTime;

        private fcomplex[] m_aSpecZoomFFT;//谱数据（[i] 第i个谱   .re, .im  2096个谱数据）
        private string m_ZoomFFTFileName;
        protected SourceDataOperator m_ZoomFFTDataOperator;
        private ComplexAverage m_ZoomFFTCplxAverage;//平均算子

        private double degStartTime;

        private float[] fltComplex;

        /// <summary>
        /// Spectrum buffers start as empty arrays rather than null, and each instance gets a fresh
        /// GUID file name for both the normal and the zoom result, with the ".fft" suffix.
        /// </summary>
        public FFTAlgorithm()
        {
            m_AlgorithmType = ALGORITHM_TYPE.FFT_ALGORITHM;
            m_ExistSignalTypes.AddRange(SupportSignalType);
            dictColor = new Dictionary<int, int>();
            m_CplxAverage = new ComplexAverage();
            m_ZoomFFTCplxAverage = new ComplexAverage();
            m_FFT = new FFT();
            m_AddWindow = new AddWindow();
            m_averagefftwrap = new OverlapBlockData();
            m_zoomfftwrap = new OverlapBlockData();
            m_ZoomFFTDataOperator = new SourceDataOperator();
            m_aSpec = new fcomplex[0];
            m_aSpecZoomFFT = new fcomplex[0];
            m_FileName = Guid.NewGuid().ToString();
            m_ZoomFFTFileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".fft";
        }

        #region 对外属性接口函数

        /// <summary>
        /// 修改采样值
        /// </summary>
        /// <param name="_expValue"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetExpValue(float _expValue)
        {
            // Only the stored value changes; existing output headers are left as they are and the
            // change takes effect through AllParamSignalFileReset.
            m_FFTAlgParam.m_expValue = _expValue;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 重置计算平均参数
        /// </summary>
        /// <param name="bCalAverage"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCalAverage(bool bCalAverage)
        {
            int i;
            FFTAttri pFFTAttri;
            // The outputs are rebuilt only when the flag really changes and a source exists.
            // Otherwise the method just stores the flag and resets, so an empty source list never
            // reaches the m_SourceSignals[0] calls.
            if (bCalAverage != m_FFTSel.m_bAverage && m_SourceSignals.Count > 0)
            {
                // Colors are captured before DeleteAllDesSignal removes the outputs. Outputs whose
                // attribute is not an FFTAttri are skipped.
                for (i = 0; i < DesSignals.Count; ++i)
                {
                    pFFTAttri = DesSignals[i].GetAttri() as FFTAttri;
                    if (pFFTAttri != null)
                    {
                        dictColor[pFFTAttri.m_nType] = DesSignals[i].GetColor();
                    }
                }
                DeleteAllDesSignal();
                // Example: m_bAverage is false and true is passed. Every output is deleted, then
                // an averaged spectrum signal and an average-count signal are added, plus a zoom
                // signal if zoom is on, and only then does m_bAverage become true.
                if (bCalAverage)
                {
                    // Requires at least one source signal; the rebuild is skipped above when the
                    // list is empty.
                    AddAveFFTSignal(m_SourceSignals[0]);
                    AddFFTAveCountSignal(m_SourceSignals[0]);
                }
                else
                {
                    AddFFTSignal(m_SourceSignals[0]);
                }
                if (m_FFTSel.m_IsZoomFFT)
                {
                    // Unlike the amplitude, real, imaginary and phase setters, this adds the zoom
                    // output whenever zoom is selected, without checking m_IsOnLineStatus.
                    AddZoomFFTSignal(m_SourceSignals[0], bCalAverage);
                }
            }
            m_FFTSel.m_bAverage = bCalAverage;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 重置计算幅值参数
        /// </summary>
        /// <param name="bCalAmp"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCalAmp(bool bCalAmp)
        {
            Signal pDesSignal;
            Signal pSignal;
            // The flag is stored before the add call, so the add routine sees the new selection.
            // The same add calls are made for amplitude, real, imaginary and phase alike, and
            // differ only in which flag was just set.
            m_FFTSel.m_bAmp = bCalAmp;
            if (m_FFTSel.m_bAmp)
            {
                if (m_SourceSignals.Count > 0)
                {
                    if (m_FFTSel.m_bAverage)
                    {
                        AddAveFFTSignal(m_SourceSignals[0]);
                    }
                    else
                    {
                        AddFFTSignal(m_SourceSignals[0]);
                    }
                    if (!m_IsOnLineStatus && m_FFTSel.m_IsZoomFFT)
                    {
                        AddZoomFFTSignal(m_SourceSignals[0], m_FFTSel.m_bAverage);
                    }
                }
            }
            else
            {
                // Index 0 picks the amplitude output; the real, imaginary and phase setters use 1,
                // 2 and 3. The averaged or plain variant is chosen from the current m_bAverage.
                pDesSignal = m_FFTSel.m_bAverage ? GetAveFFTSignal(0) : GetFFTSignal(0);
                if (pDesSignal != null)
                {
                    DelDesSignal(pDesSignal);
                }
                // Zoom outputs are only touched while offline with zoom selected, matching the
                // condition used when they are added.
                if (!m_IsOnLineStatus && m_FFTSel.m_IsZoomFFT)
                {
                    pSignal = GetZoomFFTSignal(0);
                    if (pSignal != null)
                    {
                        DelDesSignal(pSignal);
                    }
                }
            }
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 重置计算实部参数
        /// </summary>
        /// <param name="bCalReal"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCalReal(bool bCalReal)
        {
            Signal pDesSignal;
            Signal pSignal;
            // Same pattern as SetCalAmp, with output index 1.
            m_FFTSel.m_bReal = bCalReal;
            if (m_FFTSel.m_bReal)
            {
                if (m_SourceSignals.Count > 0)
                {
                    if (m_FFTSel.m_bAverage)
                    {
                        AddAveFFTSignal(m_SourceSignals[0]);
                    }
                    else
                    {
                        AddFFTSignal(m_SourceSignals[0]);
                    }
                    if (!m_IsOnLineStatus && m_FFTSel.m_IsZoomFFT)
                    {
                        AddZoomFFTSignal(m_SourceSignals[0], m_FFTSel.m_bAverage);
                    }
                }
            }
            else
            {
                pDesSignal = m_FFTSel.m_bAverage ? GetAveFFTSignal(1) : GetFFTSignal(1);
                if (pDesSignal != null)
                {
                    DelDesSignal(pDesSignal);
                }
                if (!m_IsOnLineStatus && m_FFTSel.m_IsZoomFFT)
                {
                    pSignal = GetZoomFFTSignal(1);
                    if (pSignal != null)
                    {
                        DelDesSignal(pSignal);
                    }
                }
            }
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置计算虚部参数
        /// </summary>
        /// <param name="bCalImg"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCalImg(bool bCalImg)
        {
            Signal signal;
            Signal pSignal;
            // Same pattern as SetCalAmp, with output index 2.
            m_FFTSel.m_bImg = bCalImg;
            if (m_FFTSel.m_bImg)
            {
                if (m_SourceSignals.Count > 0)
                {
                    if (m_FFTSel.m_bAverage)
                    {
                        AddAveFFTSignal(m_SourceSignals[0]);
                    }
                    else
                    {
                        AddFFTSignal(m_SourceSignals[0]);
                    }
                    if (!m_IsOnLineStatus && m_FFTSel.m_IsZoomFFT)
                    {
                        AddZoomFFTSignal(m_SourceSignals[0], m_FFTSel.m_bAverage);
                    }
                }
            }
            else
            {
                signal = m_FFTSel.m_bAverage ? GetAveFFTSignal(2) : GetFFTSignal(2);
                if (signal != null)
                {
                    DelDesSignal(signal);
                }
                if (!m_IsOnLineStatus && m_FFTSel.m_IsZoomFFT)
                {
                    pSignal = GetZoomFFTSignal(2);
                    if (pSignal != null)
                    {
                        DelDesSignal(pSignal);
                    }
                }
            }
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置计算相位参数
        /// </summary>
        /// <param name="bCalPhase"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCalPhase(bool bCalPhase)
        {
            Signal pDesSignal;
            Signal pSignal;
            // Same pattern as SetCalAmp, with output index 3.
            m_FFTSel.m_bPhase = bCalPhase;
            if (m_FFTSel.m_bPhase)
            {
                if (m_SourceSignals.Count > 0)
                {
                    if (m_FFTSel.m_bAverage)
                    {
                        AddAveFFTSignal(m_SourceSignals[0]);
                    }
                    else
                    {
                        AddFFTSignal(m_SourceSignals[0]);
                    }
                    if (!m_IsOnLineStatus && m_FFTSel.m_IsZoomFFT)
                    {
                        AddZoomFFTSignal(m_SourceSignals[0], m_FFTSel.m_bAverage);
                    }
                }
            }
            else
            {
                pDesSignal = m_FFTSel.m_bAverage ? GetAveFFTSignal(3) : GetFFTSignal(3);
                if (pDesSignal != null)
                {
                    DelDesSignal(pDesSignal);
                }
                if (!m_IsOnLineStatus && m_FFTSel.m_IsZoomFFT)
                {
                    pSignal = GetZoomFFTSignal(3);
                    if (pSignal != null)
                    {
                        DelDesSignal(pSignal);
                    }
                }
            }
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 重置是否细化FFT
        /// </summary>
        /// <param name="bIsZoomFFT"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetZoomFFT(bool bIsZoomFFT)
        {
            int i;
            FFTAttri pFFTAttri;

            // In both early returns, whether online or with no source signal, m_IsZoomFFT stays
            // unchanged and AllParamSignalFileReset is not called.
            if (m_IsOnLineStatus)
            {
                return;
            }

            if (m_SourceSignals.Count == 0)
            {
                return;
            }

            // The rebuild keeps the current averaging mode: averaged plus count outputs, or a
            // plain FFT output. The zoom output is added only when switching zoom on, so switching
            // it off simply omits it.
            if (bIsZoomFFT != m_FFTSel.m_IsZoomFFT)
            {
                for (i = 0; i < DesSignals.Count; ++i)
                {
                    pFFTAttri = DesSignals[i].GetAttri() as FFTAttri;
                    if (pFFTAttri != null)
                    {
                        dictColor[pFFTAttri.m_nType] = DesSignals[i].GetColor();
                    }
                }

                DeleteAllDesSignal();

                if (m_FFTSel.m_bAverage)
                {
                    AddAveFFTSignal(m_SourceSignals[0]);
                    AddFFTAveCountSignal(m_SourceSignals[0]);
                }
                else
                {
                    AddFFTSignal(m_SourceSignals[0]);
                }

                if (bIsZoomFFT)
                {
                    AddZoomFFTSignal(m_SourceSignals[0], m_FFTSel.m_bAverage);
                }
            }

            // Written after the rebuild, so during the add calls m_FFTSel still holds the previous
            // zoom setting.
            m_FFTSel.m_IsZoomFFT = bIsZoomFFT;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 重置每次Update输出时，重叠显示的额数量
        /// </summary>
        /// <param name="nOverlap"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetOverlap(int nOverlap)
        {
            // The new overlap is written in three places: the algorithm's own parameters, and the
            // attribute parameters and header of each FFT, averaged FFT and zoom FFT output.
            m_FFTAlgParam.m_nOverlap = nOverlap;

            foreach (var pDesSignal in m_DesSignals)
            {
                int SignalType = pDesSignal.GetSignalType();

                // Outputs of other types, such as the average-count signal, are left untouched, as
                // is any output whose type code matches but whose object is not the expected
                // class.
                switch (SignalType)
                {
                    case (int)SignalTypeEx.SIGNALTYPE_RESULT_FFT:
                        FFTSignal pFFTSignal = pDesSignal as FFTSignal;
                        if (pFFTSignal != null)
                        {
                            pFFTSignal.GetFFTAttri().m_FFTAlgParam.m_nOverlap = nOverlap;
                            pFFTSignal.GetFFTHeader().m_nOverlap = nOverlap;

                        }
                        break;

                    case (int)SignalTypeEx.SIGNALTYPE_RESULT_AVEFFT:
                        AverageFFTSignal pAveFFTSignal = pDesSignal as AverageFFTSignal;
                        if (pAveFFTSignal != null)
                        {
                            pAveFFTSignal.GetFFTAttri().m_FFTAlgParam.m_nOverlap = nOverlap;
                            pAveFFTSignal.GetFFTHeader().m_nOverlap = nOverlap;
                        }
                        break;

                    case (int)SignalTypeEx.SIGNALTYPE_RESULT_ZOOMFFT:
                        ZoomFFTSignal pZoomFFTSignal = pDesSignal as ZoomFFTSignal;
                        if (pZoomFFTSignal != null)
                        {
                            pZoomFFTSignal.GetFFTAttri().m_FFTAlgParam.m_nOverlap = nOverlap;
                            pZoomFFTSignal.GetFFTHeader().m_nOverlap = nOverlap;
                        }
                        break;

                    default:
                        break;
                }
            }
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 重置x轴所表示单位类型
        /// </summary>
        /// <param name="nValueType"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetValueType(int nValueType)
        {
            // Only m_FFTSel is updated here; unlike overlap and spectrum type, no output header is
            // rewritten.
            m_FFTSel.m_nValueType = nValueType;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 采样频率点数、细化后覆盖时间，细化后的采样频率点数\n            时间间隔，时间区间的变更
        /// </summary>
        /// <param name="fltValue"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetValue(double fltValue)
        {
            // One value field serves several meanings, which depend on the current value type. It
            // is stored without any range check before the reset.
            m_FFTSel.m_fltValue = fltValue;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置成幅值谱还是功率谱
        /// </summary>
        /// <param name="nSpectrumType"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSpectrumType(int nSpectrumType)
        {
            // Kept in step on the algorithm and on each FFT-type output's header and attribute
            // parameters, so the existing outputs report the new spectrum type without being
            // rebuilt.
            m_FFTAlgParam.m_nSpectrumType = nSpectrumType;
            foreach (Signal desSignal in m_DesSignals)
            {
                int nSignalType = desSignal.GetSignalType();
                // Each case uses its own block, so the cast variables are scoped separately.
                // Unmatched signal types fall through to default and are not changed.
                switch (nSignalType)
                {
                    case (int)SignalTypeEx.SIGNALTYPE_RESULT_FFT:
                    {

                        FFTSignal pFFTSignal = desSignal as FFTSignal;
                        if (pFFTSignal != null)
                        {
                            pFFTSignal.GetFFTHeader().m_nSpectrumType = nSpectrumType;
                            pFFTSignal.GetFFTAttri().m_FFTAlgParam.m_nSpectrumType = nSpectrumType;
                        }
                        break;
                    }
                    case (int)SignalTypeEx.SIGNALTYPE_RESULT_AVEFFT:
                    {
                        AverageFFTSignal pAveFFTSignal = desSignal as AverageFFTSignal;
                        if (pAveFFTSignal != null)
                        {
                            pAveFFTSignal.GetFFTHeader().m_nSpectrumType = nSpectrumType;
                            pAveFFTSignal.GetFFTAttri().m_FFTAlgParam.m_nSpectrumType = nSpectrumType;
                        }
                        break;
                    }

                    case (int)SignalTypeEx.SIGNALTYPE_RESULT_ZOOMFFT:
                    {
                        ZoomFFTSignal pZoomFFTSignal = desSignal as ZoomFFTSignal;
                        if (pZoomFFTSignal != null)
                        {
                            pZoomFFTSignal.GetFFTHeader().m_nSpectrumType = nSpectrumType;
                            pZoomFFTSignal.GetFFTAttri().m_FFTAlgParam.m_nSpectrumType = nSpectrumType;
                        }
                        break;
                    }
                    default:
                        break;
                }
            }

            // Called last, after every output has the new spectrum type.
            AllParamSignalFileReset();
        }


        #endregion
    }
}
