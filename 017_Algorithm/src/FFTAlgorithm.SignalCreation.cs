/*
 * Builds and initialises the output signals of the FFT algorithm: plain, averaged and zoom FFT
 * spectra, plus an average-count signal. Each Create method constructs the signal and stores its
 * component type. When a source is given, it derives the name, unit and default axis range from
 * that source. It then always calls InitAttriAndHeader, SetSignalHead and AddDesSignal, in that
 * order. InitAttriAndHeader gives the signal a clone of m_FFTAlgParam, copies that parameter set
 * into the FFT header and sets the analysis block size. SetSignalHead re-copies the same
 * parameters into the FFT header of every signal in DesSignals. GetSignalUnit and
 * SetDefaultCoordMaxMin are shared by creation and by ChangeGetCoordStatus.
 */
using System.Linq;
using AnalysisInterface;
using FuntionLib;

using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace Algorithm
{
    public partial class FFTAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Creates an FFT output signal for the component type nType. With a null source, the
        /// signal gets no name, unit or axis range here, but it is still initialised and passed to
        /// AddDesSignal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected FFTSignal CreateFFTSignal(Signal sourcesignal, int nType)
        {
            FFTSignal signal = null;
            string name = "";
            string unit = "";

            signal = new FFTSignal();
            // The type is stored first because GetSignalName reads it back from the attributes,
            // and InitAttriAndHeader later uses attri.m_nType to recompute the unit.
            signal.GetAttri().m_nType = nType;

            if (null != sourcesignal)
            {
                name = GetSignalName(signal.GetSignalType(), sourcesignal.GetName(), signal.GetAttri().m_nType);
                signal.ChangeSignalName(name);
                signal.InitSignal(sourcesignal);
                // The unit uses the algorithm's current spectrum type. For example, a source unit
                // "g" with amplitude type and spectrum type 1 gives "grms".
                unit = GetSignalUnit(nType, this.m_FFTAlgParam.m_nSpectrumType, sourcesignal.GetUnit());
                signal.SetUnit(unit);
                // bUpdate is false, so the default range is applied whatever the signal's
                // auto-scale setting is.
                SetDefaultCoordMaxMin(sourcesignal, signal, nType, signal.GetAttri().m_FFTAlgParam.m_nSpectrumType, false);
            }

            // When SourceSignals is not empty, this call sets the unit again, computed from
            // SourceSignals[0] rather than from sourcesignal.
            InitAttriAndHeader(signal);

            // When this runs, the new signal has not yet been passed to AddDesSignal, so its own
            // header values come from InitAttriAndHeader above.
            SetSignalHead();

            AddDesSignal(signal);

            return signal;
        }

        /// <summary>
        /// Same sequence as CreateFFTSignal, but the component type lives in GetFFTAttri.
        /// InitAttriAndHeader recognises this signal by the AVERAGE signal type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected AverageFFTSignal CreateAveFFTSignal(Signal sourcesignal, int nType)
        {
            AverageFFTSignal signal = null;
            string name = "";
            string unit = "";

            signal = new AverageFFTSignal();
            signal.GetFFTAttri().m_nType = nType;
            if (null != sourcesignal)
            {
                name = GetSignalName(signal.GetSignalType(), sourcesignal.GetName(), nType);
                signal.ChangeSignalName(name);
                signal.InitSignal(sourcesignal);
                unit = GetSignalUnit(nType, m_FFTAlgParam.m_nSpectrumType, sourcesignal.GetUnit());
                signal.SetUnit(unit);
                SetDefaultCoordMaxMin(sourcesignal, signal, nType, signal.GetFFTAttri().m_FFTAlgParam.m_nSpectrumType, false);
            }

            InitAttriAndHeader(signal);

            SetSignalHead();

            AddDesSignal(signal);

            return signal;
        }

        /// <summary>
        /// The source parameter is not read. The name is the multi-language text with id 30006, and
        /// no unit or axis range is set before the common initialise, head and register steps.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected FFTAveCountSignal CreateFFTAveCountSignal(Signal sourcesignal)
        {
            FFTAveCountSignal signal = null;
            signal = new FFTAveCountSignal();
            string name = "";
            name = ObdeVio.MultiLanguage.GetText(30006);
            signal.ChangeSignalName(name);
            InitAttriAndHeader(signal);
            SetSignalHead();
            AddDesSignal(signal);

            return signal;
        }

        /// <summary>
        /// Creates a zoom FFT output. isaverage is stored on the signal even when the source is
        /// null. Block size later comes from GetZoomFFTAnalysisBlockSize instead of
        /// GetAnalysisBlockSize.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected ZoomFFTSignal CreateZoomFFTSignal(Signal sourcesignal, int nType, bool isaverage)
        {
            ZoomFFTSignal newsignal = null;
            string name = "";
            newsignal = new ZoomFFTSignal();

            newsignal.GetFFTAttri().m_nType = nType;
            newsignal.IsZoomFFTAve = isaverage;

            if (null != sourcesignal)
            {
                // Zoom signals use their own suffix table instead of GetSignalName.
                name = GetZoomFFTSignalName(newsignal.GetSignalType(), sourcesignal.GetName(), nType);
                newsignal.ChangeSignalName(name);
                newsignal.InitSignal(sourcesignal);
                string unit = GetSignalUnit(nType, m_FFTAlgParam.m_nSpectrumType, sourcesignal.GetUnit());
                newsignal.SetUnit(unit);
                SetDefaultCoordMaxMin(sourcesignal, newsignal, nType, newsignal.GetFFTAttri().m_FFTAlgParam.m_nSpectrumType, false);

                // The zoom-average flag is written to both the attribute parameters and the FFT
                // header, and only when a source exists.
                if (isaverage)
                {
                    newsignal.GetFFTAttri().m_FFTAlgParam.m_bZoomFFTAve = 1;
                    newsignal.GetFFTHeader().m_bZoomFFTAve = 1;
                }
            }

            InitAttriAndHeader(newsignal);

            SetSignalHead();

            base.AddDesSignal(newsignal);

            return newsignal;
        }

        /// <summary>
        /// Appends a component suffix to the source name. For example, "Ch1" with AMPTYPE gives
        /// "Ch1AmpZoomFFT". A type outside the six cases adds nothing, so the result is just the
        /// source name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetZoomFFTSignalName(int signaltype, string strSourceName, int nType)
        {
            string signalname = "";

            int Type = nType;
            switch (Type)
            {
                case RegPreDfine.AMPTYPE:
                    signalname = "AmpZoomFFT";
                    break;
                case RegPreDfine.PHASETYPE:
                    signalname = "PhaseZoomFFT";
                    break;
                case RegPreDfine.IMGTYPE:
                    signalname = "ImgZoomFFT";
                    break;
                case RegPreDfine.REALTYPE:
                    signalname = "RealZoomFFT";
                    break;
                case RegPreDfine.UNPHASETYPE:
                    signalname = "UnPhaseZoomFFT";
                    break;
                case RegPreDfine.COMPLETETYPE:
                    signalname = "ComplexZoomFFT";
                    break;
                default:
                    break;
            }
            return (strSourceName + signalname);
        }

        /// <summary>
        /// Only signals in DesSignals are handled, and any other signal is left untouched. The new
        /// auto-scale flag is stored before the range is recomputed, because SetDefaultCoordMaxMin
        /// in update mode reads it back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ChangeGetCoordStatus(Signal signal, bool bAutoGetScale)
        {
            if (!DesSignals.Contains(signal))
            {
                return;
            }
            signal.GetAttri().m_IsAutoGetScale = bAutoGetScale;
            // With no source signals, only the flag changes. Otherwise the range is recomputed
            // from the first source, and only while auto-scale is on.
            if (0 != SourceSignals.Count)
            {
                // Signals of type AVERAGE keep their type and spectrum settings in GetFFTAttri.
                // Every other signal is read through the FFTSignal attributes.
                if (signal.GetSignalType() == RegPreDfine.AVERAGE)
                {
                    AverageFFTSignal sig = signal as AverageFFTSignal;
                    SetDefaultCoordMaxMin(this.SourceSignals[0], sig, sig.GetFFTAttri().m_nType,
                        sig.GetFFTAttri().m_FFTAlgParam.m_nSpectrumType, true);
                }
                else
                {
                    FFTSignal sig = signal as FFTSignal;
                    SetDefaultCoordMaxMin(this.SourceSignals[0], sig, sig.GetAttri().m_nType,
                        sig.GetAttri().m_FFTAlgParam.m_nSpectrumType, true);
                }
            }
        }

        /// <summary>
        /// 获取信号的单位
        /// </summary>
        /// <param name="nType"></param>
        /// <param name="nSpectrumType"></param>
        /// <param name="strSourceUnit"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetSignalUnit(int nType, int nSpectrumType, string strSourceUnit)
        {
            // Amplitude and complex outputs derive the unit from the spectrum type. Types 2–5 are
            // squared forms, 4 and 5 per Hz, and 6 and 7 per square-root Hz. For example, "V" with
            // type 4 gives "(V)^2/Hz". Any other spectrum type, including 8, keeps the source
            // unit. Real and imaginary parts keep the source unit, and phase types use degrees. An
            // nType outside these cases returns an empty string.
            string unit = "";
            switch (nType)
            {
                case RegPreDfine.AMPTYPE:
                case RegPreDfine.COMPLETETYPE:
                    {
                        switch (nSpectrumType)
                        {
                            case 1:
                                unit = strSourceUnit + "rms";
                                break;
                            case 2:
                                unit = "(" + strSourceUnit + ")" + "^2";
                                break;
                            case 3:
                                unit = strSourceUnit + "rms^2";
                                break;
                            case 4:
                                unit = "(" + strSourceUnit + ")" + "^2/Hz";
                                break;
                            case 5:
                                unit = strSourceUnit + "rms^2/Hz";
                                break;
                            case 6:
                                unit = strSourceUnit + "/sqrt(Hz)";
                                break;
                            case 7:
                                unit = strSourceUnit + "rms/sqrt(Hz)";
                                break;
                            default:
                                unit = strSourceUnit;
                                break;
                        }
                    }
                    break;
                case RegPreDfine.REALTYPE:
                case RegPreDfine.IMGTYPE:
                    unit = strSourceUnit;
                    break;
                case RegPreDfine.PHASETYPE:
                case RegPreDfine.UNPHASETYPE:
                    unit = "°";
                    break;
            }
            return unit;
        }

        /// <summary>
        /// 设置输出信号原始坐标值最大值，最小值
        /// </summary>
        /// <param name="dessignal"></param>
        /// <param name="nType"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetDefaultCoordMaxMin(Signal sourcesignal, Signal Dessignal, int nType, int nSpectrumType, bool bUpdate)
        {
            // Without a source, the destination range is left unchanged. In update mode, a signal
            // whose auto-scale is off also keeps its current range.
            if (null == sourcesignal) 
            {
                return;
            }
            if (bUpdate && !Dessignal.IsAutoGetScale())
            {
                return;
            }
            double min = 0;
            double max = 0;
            // Phase spans -180 to 180 and unwrapped phase spans 0 to 360. Real and imaginary parts
            // copy the source's min and max.
            switch (nType)
            {
                case RegPreDfine.PHASETYPE:
                    {
                        min = -180;
                        max = 180;
                    }
                    break;
                case RegPreDfine.REALTYPE:
                case RegPreDfine.IMGTYPE:
                    {
                        min = sourcesignal.GetMinCoordValue();
                        max = sourcesignal.GetMaxCoordValue();
                    }
                    break;
                case RegPreDfine.UNPHASETYPE:
                    {
                        max = 360;
                        min = 0;
                    }
                    break;
                case RegPreDfine.AMPTYPE:
                case RegPreDfine.COMPLETETYPE:
                    {
                        // Amplitude minimum is always 0. Squared spectrum types 2–5 square the
                        // source maximum (10 becomes 100), type 8 doubles it (10 becomes 20), and
                        // all others use it unchanged.
                        min = 0;
                        switch (nSpectrumType)
                        {
                            case 2:
                            case 3:
                            case 4:
                            case 5:
                                max = sourcesignal.GetMaxCoordValue() * sourcesignal.GetMaxCoordValue();
                                break;
                            case 8:
                                max = sourcesignal.GetMaxCoordValue() * 2;
                                break;
                            default:
                                max = sourcesignal.GetMaxCoordValue();
                                break;
                        }
                    }
                    break;
            }
            // An nType matching no case still reaches this call, with max and min both 0.
            Dessignal.ChangeMaxMinValue(max, min);
        }

        /// <summary>
        /// 设置目的信号的头信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSignalHead()
        {
            // Walks every output signal. Headers that are not FFTHeader are skipped, so non-FFT
            // outputs such as the count signal are left as they are.
            FFTHeader desheader = null;
            for (int ii = 0; ii < DesSignals.Count; ii++)
            {
                desheader = (DesSignals[ii].GetHeader() as FFTHeader);
                if (null == desheader)
                {
                    continue;
                }
                desheader.m_bZoomFFTAve = this.m_FFTAlgParam.m_bZoomFFTAve;
                desheader.m_nOverlap = this.m_FFTAlgParam.m_nOverlap;

                desheader.m_fltGeZhi = m_FFTAlgParam.m_fltGeZhi;
                desheader.m_nSpectrumType = m_FFTAlgParam.m_nSpectrumType;

                desheader.m_nAverageType = m_FFTAlgParam.m_nAverageType;
                desheader.m_nAverageCount = m_FFTAlgParam.m_nAverageCount;
                desheader.m_ZoomFFTStartFreq = m_FFTAlgParam.m_ZoomFFTStartFreq;
                desheader.m_ZoomFFTEndFreq = m_FFTAlgParam.m_ZoomFFTEndFreq;
                desheader.m_ZoomFFTZoomInNum = m_FFTAlgParam.m_ZoomFFTZoomInNum;

                // The window settings are copied through CopyData on the header's existing window
                // object rather than by replacing the reference.
                desheader.m_WindowParam.CopyData(m_FFTAlgParam.m_WindowParam);
            }
        }

        /// <summary>
        /// 设置属性及头信息
        /// </summary>
        /// <param name="signal"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitAttriAndHeader(Signal signal)
        {
            // The base initialisation runs first. Then the FFT attributes and header are fetched
            // through the accessor that matches the signal type. A type that is not AVERAGE,
            // FFTSIGNAL or ZOOMFFT, or a failed cast, leaves both null, so that signal only
            // receives a block size here.
            FFTAttri attri = null;
            FFTHeader desheader = null;

            base.InitAttriAndHeader(signal);

            if (signal.GetSignalType() == RegPreDfine.AVERAGE)
            {// 均方根谱和RMS平均
                AverageFFTSignal sig = signal as AverageFFTSignal;
                if (null != sig)
                {
                    attri = sig.GetFFTAttri();
                    desheader = sig.GetFFTHeader();
                }
            }
            else if (signal.GetSignalType() == RegPreDfine.FFTSIGNAL)
            {
                FFTSignal sig = signal as FFTSignal;
                if (null != sig)
                {
                    attri = sig.GetAttri();
                    desheader = sig.GetFFTHeader();
                }
            }
            else if (signal.GetSignalType() == RegPreDfine.ZOOMFFT)
            {
                ZoomFFTSignal sig = signal as ZoomFFTSignal;
                if (null != sig)
                {
                    attri = sig.GetFFTAttri();
                    desheader = sig.GetFFTHeader();
                }
            }
            else
            {
                attri = null;
                desheader = null;
            }

            if (null != attri)
            {
                // Each signal gets a clone of the parameters instead of a reference to the
                // algorithm's shared m_FFTAlgParam object.
                attri.m_FFTAlgParam = this.m_FFTAlgParam.Clone();
            }
            // Zoom signals get the zoom block size. Every other type, including non-FFT signals,
            // gets the standard analysis block size.
            if ((signal.GetSignalType() == RegPreDfine.ZOOMFFT))
            {
                signal.SetAnalysisBlockSize(GetZoomFFTAnalysisBlockSize());
            }
            else
            {
                signal.SetAnalysisBlockSize(GetAnalysisBlockSize());
            }

            // These are the same fields SetSignalHead copies, so a new signal's header matches the
            // algorithm's parameters before it is registered.
            if (null != desheader)
            {
                desheader.m_bZoomFFTAve = m_FFTAlgParam.m_bZoomFFTAve;

                desheader.m_nOverlap = m_FFTAlgParam.m_nOverlap;
                desheader.m_fltGeZhi = m_FFTAlgParam.m_fltGeZhi;

                desheader.m_nSpectrumType = m_FFTAlgParam.m_nSpectrumType;
                desheader.m_nAverageType = m_FFTAlgParam.m_nAverageType;
                desheader.m_nAverageCount = m_FFTAlgParam.m_nAverageCount;
                desheader.m_ZoomFFTStartFreq = m_FFTAlgParam.m_ZoomFFTStartFreq;
                desheader.m_ZoomFFTEndFreq = m_FFTAlgParam.m_ZoomFFTEndFreq;
                desheader.m_ZoomFFTZoomInNum = m_FFTAlgParam.m_ZoomFFTZoomInNum;

                desheader.m_WindowParam.CopyData(m_FFTAlgParam.m_WindowParam);
            }

            // The unit is recomputed from the stored component type, the current spectrum type and
            // the first source's unit. This replaces any unit set earlier, and with no sources the
            // previous unit is kept.
            if (null != attri)
            {
                if (SourceSignals.Count != 0)
                {
                    string unit = GetSignalUnit(attri.m_nType, m_FFTAlgParam.m_nSpectrumType, SourceSignals[0].GetUnit());
                    signal.SetUnit(unit);
                }
            }
        }
    }
}
