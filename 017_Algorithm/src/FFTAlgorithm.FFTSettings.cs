/*
 * Pushes FFT analysis settings from the algorithm into each destination signal it holds. Each
 * public setter first stores the new value in the algorithm's own parameter block, then walks
 * m_DesSignals. For each signal it picks a branch by the GetSignalType code, downcasts with as,
 * and copies the value into that signal's FFT header, and for some settings into its attribute's
 * m_FFTAlgParam as well. Which signal kinds receive a setting differs by setter: zoom settings
 * reach only zoom-FFT signals, FFT size and GeZhi reach plain and average FFT signals, and window,
 * average type and count reach all three kinds. Every setter calls AllParamSignalFileReset once,
 * after its loop has finished.
 */
using AnalysisInterface;

namespace Algorithm
{
    //FFT Algorithm
    //FFT算法

    public partial class FFTAlgorithm : DHAlgorithm
    {
		//Set Fast Fourier window length parameter
		//设置快速傅里叶窗长参数

		//Fast Fourier Transform Size
		//快速傅里叶窗长参数nFFTSize
        public void SetFFTSize(int nFFTSize)
        {
            // The block size is kept in m_FFTSel, while every other setter here writes into
            // m_FFTAlgParam.
            m_FFTSel.m_nAnalysisBlockSize = nFFTSize;

            // Zoom-FFT signals get no branch here, so their size is left as it was. Matching
            // signals receive the size through their own SetFFTSize call rather than by a direct
            // header write.
            foreach (Signal pSignal in m_DesSignals)
            {
                if (pSignal.GetSignalType() == (int)DataType.DH_DATA_FFT)
                {
                    // The type code picks the branch and the as-cast guards it. If an object
                    // reports DH_DATA_FFT but is not an FFTSignal, the cast yields null and that
                    // signal is skipped without error.
                    FFTSignal pFFTSignal = pSignal as FFTSignal;

                    if (pFFTSignal != null)
                    {
                        pFFTSignal.SetFFTSize(nFFTSize);
                    }
                }
                else if (pSignal.GetSignalType() == (int)DataType.DH_DATA_AVERAGEFFT)
                {
                    AverageFFTSignal pAverageFFTSignal = pSignal as AverageFFTSignal;                    

                    if (pAverageFFTSignal != null)
                    {
                        pAverageFFTSignal.SetFFTSize(nFFTSize);
                    }
                }
            }

            // This is called once after the loop rather than per signal, so it comes after every
            // matched signal has taken the new size.
            AllParamSignalFileReset();
        }

        //Fourier averaging mode parameter settings
		//傅里叶平均方式参数设置
        public void SetAverageType(AVERAGE_TYPE averagetype)
        {
            m_FFTAlgParam.m_nAverageType = averagetype;

            foreach (Signal pSignal in m_DesSignals)
            {
                if (pSignal.GetSignalType() == (int)DataType.DH_DATA_FFT)
                {
                    FFTSignal pFFTSignal = pSignal as FFTSignal;

                    if (pFFTSignal != null)
                    {
                        // For the average type only the header copy is written; the attribute's
                        // m_FFTAlgParam is left unchanged, unlike in SetWindowType.
                        pFFTSignal.GetFFTHeader().m_nAverageType = averagetype;
                    }
                }
                else if (pSignal.GetSignalType() == (int)DataType.DH_DATA_AVERAGEFFT)
                {
                    AverageFFTSignal pAverageFFTSignal = pSignal as AverageFFTSignal;

                    if (pAverageFFTSignal != null)
                    {
                        pAverageFFTSignal.GetFFTHeader().m_nAverageType = averagetype;
                    }
                }
                else if (pSignal.GetSignalType() == (int)DataType.DH_DATA_ZOOMFFT)
                {
                    ZoomFFTSignal zoomfft = pSignal as ZoomFFTSignal;

                    if (zoomfft != null)
                    {
                        zoomfft.GetFFTHeader().m_nAverageType = averagetype;
                    }
                }
            }

            // The reset comes after all headers are updated, in the same order as in the other
            // setters.
            AllParamSignalFileReset();
        }
        
        //Fourier averaging parameter settings
		//傅里叶平均次数设置参数

		//Fourier average count
		//傅里叶平均次数nAverageCount
        public void SetAverageCount(int nAverageCount)
        {
            m_FFTAlgParam.m_nAverageCount = nAverageCount;

            foreach (Signal pSignal in m_DesSignals)
            {
                // The same three signal kinds as in SetAverageType get the count. Nothing here
                // rejects zero or negative values; they are stored as given.
                if (pSignal.GetSignalType() == (int)DataType.DH_DATA_FFT)
                {
                    FFTSignal pFFTSignal = pSignal as FFTSignal;
                    
                    if (pFFTSignal != null)
                    {
                        pFFTSignal.GetFFTHeader().m_nAverageCount = nAverageCount;
                    }
                }
                else if (pSignal.GetSignalType() == (int)DataType.DH_DATA_AVERAGEFFT)
                {
                    AverageFFTSignal pAverageFFTSignal = pSignal as AverageFFTSignal;

                    if (pAverageFFTSignal != null)
                    {
                        pAverageFFTSignal.GetFFTHeader().m_nAverageCount = nAverageCount;
                    }
                }
                else if(pSignal.GetSignalType() == (int)DataType.DH_DATA_ZOOMFFT)
                {
                    ZoomFFTSignal zoomfft = pSignal as ZoomFFTSignal;

                    if (zoomfft != null)
                    {
                        // Only the zoom-FFT header is written, as with the other kinds in this
                        // method.
                        zoomfft.GetFFTHeader().m_nAverageCount = nAverageCount;
                    }
                }
            }

            AllParamSignalFileReset();
        }

        
        public void SetZoomFFTStartFreq(float zoomFFTStartFreq)
        {
            // No check ties the start to the end frequency, because the two are set by separate
            // calls. A start of 500 with an end of 200 is stored as is.
            m_FFTAlgParam.m_ZoomFFTStartFreq = zoomFFTStartFreq;

            foreach (Signal pSignal in m_DesSignals)
            {
                // Only zoom-FFT signals take zoom settings; plain and average FFT signals pass
                // through the loop untouched.
                if (pSignal.GetSignalType() == (int)DataType.DH_DATA_ZOOMFFT)
                {
                    ZoomFFTSignal pZoomFFTSignal = pSignal as ZoomFFTSignal;

                    if (pZoomFFTSignal != null)
                    {
                        pZoomFFTSignal.GetFFTHeader().m_ZoomFFTStartFreq = zoomFFTStartFreq;
                        // The start frequency lives both in the header and in the attribute's
                        // parameter block, and both are written so they carry the same value.
                        pZoomFFTSignal.GetFFTAttri().m_FFTAlgParam.m_ZoomFFTStartFreq = zoomFFTStartFreq;
                    }
                }
            }

            AllParamSignalFileReset();
        }

        
        public void SetZoomFFTEndFreq(float zoomFFTEndFreq)
        {
            // The end frequency is stored without comparing it with m_ZoomFFTStartFreq.
            m_FFTAlgParam.m_ZoomFFTEndFreq = zoomFFTEndFreq;

            foreach (Signal pSignal in m_DesSignals)
            {
                if (pSignal.GetSignalType() == (int)DataType.DH_DATA_ZOOMFFT)
                {
                    ZoomFFTSignal pZoomFFTSignal = pSignal as ZoomFFTSignal;

                    if (pZoomFFTSignal != null)
                    {
                        pZoomFFTSignal.GetFFTHeader().m_ZoomFFTEndFreq = zoomFFTEndFreq;
                        // The header and attribute copies are updated together, as in
                        // SetZoomFFTStartFreq.
                        pZoomFFTSignal.GetFFTAttri().m_FFTAlgParam.m_ZoomFFTEndFreq = zoomFFTEndFreq;
                    }
                }
            }

            AllParamSignalFileReset();
        }

        
        public void SetZoomFFTZoomInNum(int zoomFFTZoomInNum)
        {
            // The zoom count is stored as given; zero or negative input is not filtered here.
            m_FFTAlgParam.m_ZoomFFTZoomInNum = zoomFFTZoomInNum;

            foreach (Signal pSignal in m_DesSignals)
            {
                if (pSignal.GetSignalType() == (int)DataType.DH_DATA_ZOOMFFT)
                {
                    ZoomFFTSignal pZoomFFTSignal = pSignal as ZoomFFTSignal;

                    if (pZoomFFTSignal != null)
                    {
                        pZoomFFTSignal.GetFFTHeader().m_ZoomFFTZoomInNum = zoomFFTZoomInNum;
                        pZoomFFTSignal.GetFFTAttri().m_FFTAlgParam.m_ZoomFFTZoomInNum = zoomFFTZoomInNum;
                    }
                }
            }

            AllParamSignalFileReset();
        }

        
		//窗函数类型 Fourier Transformation window Function
		//Set FFT window function parameters
		//设置FFT窗函数参数
        public void SetWindowType(WIN_TYPE winType)
        {
            // The window type is nested inside m_WindowParam, so only m_nWinType changes and any
            // other window settings stay as they were.
            m_FFTAlgParam.m_WindowParam.m_nWinType = winType;

            foreach (Signal pSignal in m_DesSignals)
            {
                if (pSignal.GetSignalType() == (int)DataType.DH_DATA_FFT)
                {
                    FFTSignal pFFTSignal = pSignal as FFTSignal;

                    if (pFFTSignal != null)
                    {
                        // For every FFT kind both the header and the attribute's nested window
                        // parameter are written, so the two copies match after the call.
                        pFFTSignal.GetFFTHeader().m_WindowParam.m_nWinType = winType;
                        pFFTSignal.GetFFTAttri().m_FFTAlgParam.m_WindowParam.m_nWinType = winType;
                    }
                }
                else if (pSignal.GetSignalType() == (int)DataType.DH_DATA_AVERAGEFFT)
                {
                    AverageFFTSignal pAverageFFTSignal = pSignal as AverageFFTSignal;

                    if (pAverageFFTSignal != null)
                    {
                        pAverageFFTSignal.GetFFTHeader().m_WindowParam.m_nWinType = winType;
                        pAverageFFTSignal.GetFFTAttri().m_FFTAlgParam.m_WindowParam.m_nWinType = winType;
                    }
                }
                else if (pSignal.GetSignalType() == (int)DataType.DH_DATA_ZOOMFFT)
                {
                    ZoomFFTSignal pZoomFFTSignal = pSignal as ZoomFFTSignal;

                    if (pZoomFFTSignal != null)
                    {
                        pZoomFFTSignal.GetFFTHeader().m_WindowParam.m_nWinType = winType;
                        pZoomFFTSignal.GetFFTAttri().m_FFTAlgParam.m_WindowParam.m_nWinType = winType;
                    }
                }
                
            }

            // It runs once the window type has reached all three signal kinds.
            AllParamSignalFileReset();
        }

        
        //Set the FFT analysis interval (band) parameter
		//设置FFT分析间隔(谱带)参数
        public void SetGeZhi(float fltGeZhi)
        {
            // GeZhi is stored as given, with no range check.
            m_FFTAlgParam.m_fltGeZhi = fltGeZhi;

            foreach (Signal pSignal in m_DesSignals)
            {
                // GeZhi reaches plain and average FFT signals but not zoom-FFT ones, and only
                // their headers are written.
                if (pSignal.GetSignalType() == (int)DataType.DH_DATA_FFT)
                {
                    FFTSignal pFFTSignal = pSignal as FFTSignal;

                    if (pFFTSignal != null)
                    {
                        pFFTSignal.GetFFTHeader().m_fltGeZhi = fltGeZhi;
                    }
                }
                else if (pSignal.GetSignalType() == (int)DataType.DH_DATA_AVERAGEFFT)
                {
                    AverageFFTSignal pAverageFFTSignal = pSignal as AverageFFTSignal;

                    if (pAverageFFTSignal != null)
                    {
                        pAverageFFTSignal.GetFFTHeader().m_fltGeZhi = fltGeZhi;
                    }
                }
            }

            AllParamSignalFileReset();
        }

        //Set the FFT analysis interval W averaging parameter
		//设置FFT分析间隔W平均参数
        public void SetFFTWeight(int nFFTWeight)
        {
            m_FFTAlgParam.m_nFFTWeight = nFFTWeight;

            foreach (Signal pSignal in m_DesSignals)
            {
                // One combined condition covers both type codes, but only the FFTSignal cast
                // follows. For an average-FFT signal the update happens only if that object is an
                // FFTSignal; otherwise as yields null and the signal is skipped.
                if (pSignal.GetSignalType() == (int)DataType.DH_DATA_FFT || pSignal.GetSignalType() == (int)DataType.DH_DATA_AVERAGEFFT)
                {
                    FFTSignal pFFTSignal = pSignal as FFTSignal;

                    if (pFFTSignal != null)
                    {
                        // The weight is written only into the attribute's m_FFTAlgParam; the
                        // header is not touched, unlike in most setters here.
                        pFFTSignal.GetFFTAttri().m_FFTAlgParam.m_nFFTWeight = nFFTWeight;
                    }
                }
            }

            // The reset follows the loop here too, so it runs after every matched signal has taken
            // the weight.
            AllParamSignalFileReset();
        }
    }
}
