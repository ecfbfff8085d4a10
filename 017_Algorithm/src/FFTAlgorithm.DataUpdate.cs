/*
 * Turns newly read source samples into FFT spectra, and into zoom-FFT spectra when zoom is
 * selected offline, averaging them when averaging is selected, and writes each result into its
 * output signals and, if storing is on, to the saved data. UpdateDataSource is the entry point: it
 * reads one batch of samples with position records and moves the read position past that batch. It
 * then gives the batch to UpdateFFTDataSource and UpdateZoomFFTDataSource. Both feed the records
 * into a block wrapper that cuts the stream into analysis blocks, then transform, optionally
 * average and save each block. The spectrum arrays m_aSpec and m_aSpecZoomFFT and the complex
 * averagers carry state from one block to the next, and the averagers are reset after each full
 * average.
 */
using TalveDor;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Algorithm
{
    /// <summary>
    /// 新的FFT算法同时带有Zoom的功能
    /// </summary>
    public partial class FFTAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Writes one block's spectrum into each output signal that exists, trying slots 0, 1, 2, 3
        /// and 5 in turn. The first signal found computes the X-axis data and the save index, and
        /// every later slot reuses both. aTmpData is used as scratch, so the caller's block samples
        /// are overwritten. The return value is the save index, or nBlockIndex unchanged when no
        /// output signal exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int SaveFFTBufferData(bool bAverage, int nInstantIndex, int nBlockIndex, int nAnalysisFFTBlockSize, float[] aTmpData)
        {
            // Stays equal to the block index unless an output signal maps it to its own index.
            int indexInSaveFile = nBlockIndex;
            AverageFFTSignal aveSignal = null;
            float[] fftFileData = null;
            // Makes CalXData and the index lookup run only once per call, on the first signal
            // present. In the averaged branch every signal then shares fftFileData and
            // indexInSaveFile.
            bool bIsCalculateFiledData = false;
            FFTSignal signalShared = null;
            bool bDoSharedFFt = false;
            float[] shardFileData = null;
            if (bAverage)
            {
                // Slot 0 takes the averaged amplitude, which is written over the block samples in
                // aTmpData.
                aveSignal = GetAveFFTSignal(0);
                if (aveSignal != null)
                {
                    if (!bIsCalculateFiledData)
                    {
                        aveSignal.CalXData(0, nAnalysisFFTBlockSize, ref fftFileData);
                        indexInSaveFile = aveSignal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
                        bIsCalculateFiledData = true;
                    }
                    m_CplxAverage.GetAmp(aTmpData);
                    int spectrumType = m_FFTAlgParam.m_nSpectrumType;
                    float[] outputAddr = aTmpData;
                    int nFFTLen = nAnalysisFFTBlockSize;
                    int nDimion = 0;
                    int winNumberInBlock = aveSignal.GetCalledCount();
                    int nWinType = (int)m_FFTAlgParam.m_WindowParam.m_nWinType;
                    // Only the amplitude output goes through CalSpectrum. The real, imaginary
                    // and phase outputs are saved as returned.
                    Spectrum.CalSpectrum(spectrumType, outputAddr, nFFTLen, nDimion, aveSignal.GetSampleFreq(), nWinType);
                    // The buffer holds the amplitude after CalSpectrum has converted it in place
                    // according to the spectrum type, sample frequency and window type.
                    aveSignal.SaveBlockDataToBuffer(indexInSaveFile, nAnalysisFFTBlockSize, aTmpData, fftFileData, false, false);
                }
                // Slot 1 takes the averaged real parts. They reuse aTmpData, so the amplitude must
                // already be saved.
                aveSignal = GetAveFFTSignal(1);
                if (aveSignal != null)
                {
                    if (!bIsCalculateFiledData)
                    {
                        aveSignal.CalXData(0, nAnalysisFFTBlockSize, ref fftFileData);
                        indexInSaveFile = aveSignal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
                        bIsCalculateFiledData = true;
                    }
                    m_CplxAverage.GetReal(aTmpData);
                    aveSignal.SaveBlockDataToBuffer(indexInSaveFile, nAnalysisFFTBlockSize, aTmpData, fftFileData, false, false);
                }
                // Slot 2 takes the averaged imaginary parts, again through aTmpData.
                aveSignal = GetAveFFTSignal(2);
                if (aveSignal != null)
                {
                    if (!bIsCalculateFiledData)
                    {
                        aveSignal.CalXData(0, nAnalysisFFTBlockSize, ref fftFileData);
                        indexInSaveFile = aveSignal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
                        bIsCalculateFiledData = true;
                    }
                    m_CplxAverage.GetImg(aTmpData);
                    aveSignal.SaveBlockDataToBuffer(indexInSaveFile, nAnalysisFFTBlockSize, aTmpData, fftFileData, false, false);
                }
                // Slot 3 takes the averaged phase, again through aTmpData.
                aveSignal = GetAveFFTSignal(3);
                if (aveSignal != null)
                {
                    if (!bIsCalculateFiledData)
                    {
                        aveSignal.CalXData(0, nAnalysisFFTBlockSize, ref fftFileData);
                        indexInSaveFile = aveSignal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
                        bIsCalculateFiledData = true;
                    }
                    m_CplxAverage.GetPhase(aTmpData);
                    aveSignal.SaveBlockDataToBuffer(indexInSaveFile, nAnalysisFFTBlockSize, aTmpData, fftFileData, false, false);
                }
                // Slot 5 stores the whole complex spectrum flattened to floats instead of
                // aTmpData. In the averaged path the caller has already replaced m_aSpec with the
                // running average, so this is the averaged complex result.
                aveSignal = GetAveFFTSignal(5);
                if (aveSignal != null)
                {
                    if (!bIsCalculateFiledData)
                    {
                        aveSignal.CalXData(0, nAnalysisFFTBlockSize, ref fftFileData);
                        indexInSaveFile = aveSignal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
                        bIsCalculateFiledData = true;
                    }
                    aveSignal.SaveBlockDataToBuffer(indexInSaveFile, nAnalysisFFTBlockSize, ConvertComplexToFloat(m_aSpec), fftFileData, false, false);
                }
            }
            else 
            {
                // The non-averaged branch has the same layout but reads from the single-block FFT
                // and has its own first-signal flag and X data.
                signalShared = GetFFTSignal(0);
                if (signalShared != null)
                {
                    if (!bDoSharedFFt)
                    {
                        signalShared.CalXData(0, nAnalysisFFTBlockSize, ref shardFileData);
                        indexInSaveFile = signalShared.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
                        bDoSharedFFt = true;
                    }
                    // Puts the magnitude of the latest FFT into aTmpData, overwriting the time
                    // samples that the FFT was computed from.
                    m_FFT.GetAmple(aTmpData);
                    int spectrumType = m_FFTAlgParam.m_nSpectrumType;
                    float[] outputAddr = aTmpData;
                    int nFFTLen = nAnalysisFFTBlockSize;
                    int nDimion = 0;
                    int winNumberInBlock = signalShared.GetCalledCount();
                    int nWinType = (int)m_FFTAlgParam.m_WindowParam.m_nWinType;
                    Spectrum.CalSpectrum(spectrumType, outputAddr, nFFTLen, nDimion, signalShared.GetSampleFreq(), nWinType);
                    signalShared.SaveBlockDataToBuffer(indexInSaveFile, nAnalysisFFTBlockSize, aTmpData, shardFileData, false, false);
                    // The export uses aTmpData right after CalSpectrum. It has to run here,
                    // before GetReal overwrites the buffer.
                    if (FFTHelper.IsExportFFTAmpValue)
                    {
                        ExportFFTAmpValue(signalShared, aTmpData, shardFileData);
                    }
                }
                signalShared = GetFFTSignal(1);
                if (signalShared != null)
                {
                    if (!bDoSharedFFt)
                    {
                        signalShared.CalXData(0, nAnalysisFFTBlockSize, ref shardFileData);
                        indexInSaveFile = signalShared.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
                        bDoSharedFFt = true;
                    }
                    // Fills the same scratch buffer with real parts. This is why the amplitude
                    // save and export above must come first.
                    m_FFT.GetReal(aTmpData);
                    signalShared.SaveBlockDataToBuffer(indexInSaveFile, nAnalysisFFTBlockSize, aTmpData, shardFileData, false, false);
                }
                signalShared = GetFFTSignal(2);
                if (signalShared != null)
                {
                    if (!bDoSharedFFt)
                    {
                        signalShared.CalXData(0, nAnalysisFFTBlockSize, ref shardFileData);
                        indexInSaveFile = signalShared.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
                        bDoSharedFFt = true;
                    }
                    m_FFT.GetImag(aTmpData);
                    signalShared.SaveBlockDataToBuffer(indexInSaveFile, nAnalysisFFTBlockSize, aTmpData, shardFileData, false, false);
                }
                signalShared = GetFFTSignal(3);
                if (signalShared != null)
                {
                    if (!bDoSharedFFt)
                    {
                        signalShared.CalXData(0, nAnalysisFFTBlockSize, ref shardFileData);
                        indexInSaveFile = signalShared.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
                        bDoSharedFFt = true;
                    }
                    m_FFT.GetPhase(aTmpData);
                    signalShared.SaveBlockDataToBuffer(indexInSaveFile, nAnalysisFFTBlockSize, aTmpData, shardFileData, false, false);
                }
                signalShared = GetFFTSignal(5);
                if (signalShared != null)
                {
                    if (!bDoSharedFFt)
                    {
                        signalShared.CalXData(0, nAnalysisFFTBlockSize, ref shardFileData);
                        indexInSaveFile = signalShared.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
                        bDoSharedFFt = true;
                    }
                    // m_aSpec here still holds the complex result of the latest CalFFT, with no
                    // averaging applied.
                    signalShared.SaveBlockDataToBuffer(indexInSaveFile, nAnalysisFFTBlockSize, ConvertComplexToFloat(m_aSpec), shardFileData, false, false);
                }
            }
            return indexInSaveFile;
        }

        /// <summary>
        /// Decides whether an averaged block should still be processed. It returns false only when
        /// averaging is selected, the configured average count is positive, the front-block-only
        /// option is set, and the count signal already reports that count. For example, with a
        /// configured count of 8, a reported 5 gives true and a reported 8 gives false. A missing
        /// count signal always gives true, so averaging goes on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsDealData()
        {
            bool bRlt = true;
            if (m_FFTSel.m_bAverage)
            {
                if (m_FFTAlgParam.m_nAverageCount > 0)
                {
                    if (FFTHelper.IsAveFFTCalFrontBlockOnly)
                    {
                        FFTAveCountSignal signalSharedCount = GetFftAveCountSignal() as FFTAveCountSignal;
                        if (signalSharedCount != null)
                        { 
                            int nAve = signalSharedCount.GetAveCount();
                            if (nAve == m_FFTAlgParam.m_nAverageCount)
                            { 
                                bRlt = false;
                            }
                        }
                    }
                }
            }
            return bRlt;
        }

        /// <summary>
        /// Handles a data-changed notification from the source. It returns at once unless
        /// processing is running and the FFT calculation is active. Any exception is logged and not
        /// passed on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            if (!IsProcess()
                || !IsFFTCalActive)
            {
                return;
            }

            try
            {
                bool bFFTDataSourceUpdated = false;
                bool bZoomFFTDataSourceUpdated = false;
                // Only the first source signal is analysed.
                Signal SourceSiganl = SourceSignals[0];

                int analysisFFTBlockSize = GetAnalysisBlockSize();
                // Statistics-serial sources take their own update path and return without the
                // block FFT or zoom steps.
                if (SourceSiganl.IsStatSerial())
                {
                    if (UpdataStatSignalFFTDataSource(SourceSiganl, analysisFFTBlockSize, 0))
                    {
                        FireDataChangedEvent();
                    }
                    return;
                }

                // Update the FFT
                int nBlockIndex = 0;
                int nInstantIndex = 0;
                List<DATAPOS> lstPos;
                long lTotalRead = 0;
                float[] lstBuffer = null;
                bool bDataEnded;
                // GetProcessData supplies the samples in lstBuffer with one position record per
                // stretch. The next line reads the last record, so a true result is taken to come
                // with at least one record.
                if (m_ProcessData.GetProcessData(SourceSiganl, ref lstBuffer, 0, out nInstantIndex, out lstPos, out bDataEnded, false))
                {
                    // The read position becomes the end of the batch: the last record's start plus
                    // its count. For example, a last record at 4096 with 1024 samples gives 5120.
                    lTotalRead = lstPos[lstPos.Count - 1].nTotalDataPos + lstPos[lstPos.Count - 1].nPerDataCount;
                    // The position is advanced before any processing, so a batch that throws below
                    // is logged and not read again.
                    m_ProcessData.SetReadPosition(nInstantIndex, lTotalRead);
                    bFFTDataSourceUpdated = UpdateFFTDataSource(SourceSiganl, analysisFFTBlockSize, lstPos, lstBuffer, nBlockIndex, nInstantIndex);
                    bZoomFFTDataSourceUpdated = false;
                    // The zoom analysis runs only when offline and zoom is selected.
                    if ((!m_IsOnLineStatus) && m_FFTSel.m_IsZoomFFT)
                    {
                        bZoomFFTDataSourceUpdated = UpdateZoomFFTDataSource(SourceSiganl, lstPos, lstBuffer, nInstantIndex);
                    }
                    // One change event is raised per batch, whichever path produced results.
                    if (bFFTDataSourceUpdated || bZoomFFTDataSourceUpdated)
                    {
                        FireDataChangedEvent();
                    }
                }
            }
            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// Cuts the batch into analysis blocks and, for each block, computes the FFT and saves it.
        /// With averaging on, it folds each block into the running average and saves only at the
        /// end of each group. It returns true when any record produced at least one complete block.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool UpdateFFTDataSource(Signal SourceSiganl, int nAnalysisFFTBlockSize, List<DATAPOS> lstPos, float[] lstBuffer, int nBlockIndex, int nInstantIndex)
        {
            // The spectrum array is reallocated only when the block size changes.
            if (m_aSpec.Length != nAnalysisFFTBlockSize)
            {
                m_aSpec = new fcomplex[nAnalysisFFTBlockSize];
            }
            int nStart = 0;
            bool bRlt = false;
            for (int i = 0; i < lstPos.Count; i++)
            {
                // FillData returns the number of complete blocks now ready. nStart is the offset
                // of this record in lstBuffer, and it grows by every record's count even when no
                // block completes. For example, records of 1000 and 1500 samples start at 0 and
                // 1000.
                int nWrote = m_averagefftwrap.FillData(lstPos[i].nTotalDataPos, lstBuffer, lstPos[i].nPerDataCount, nStart);
                nStart += (int)lstPos[i].nPerDataCount;
                if (0 == nWrote )
                {
                    continue;
                }
                bRlt = true;
                // The passed-in nBlockIndex is replaced by the wrapper's first block number and
                // then goes up by one for each block.
                nBlockIndex = m_averagefftwrap.GetStartBlockIndex();

                List<float[]> processDatasBlock = m_averagefftwrap.GetProcessBlockData();
                for (int j = 0; j < nWrote; j++)
                { 
                    float[] aTmpData = processDatasBlock[j];
                    if (!m_FFTSel.m_bAverage)
                    {
                        if (CalFFT(SourceSiganl.GetSampleFreq(), aTmpData, m_aSpec))
                        {
                            // Saving follows the transform because the save helper reads m_FFT's
                            // outputs and m_aSpec.
                            int indexInSaveFile = SaveFFTBufferData(false, nInstantIndex, nBlockIndex, nAnalysisFFTBlockSize, aTmpData);
                            if (IsStore())      // 文件是否存盘
                            {
                                SaveData(indexInSaveFile, m_aSpec, nAnalysisFFTBlockSize);
                            }
                        }
                    }
                    else
                    {
                        if (IsDealData())
                        {
                            if (CalFFT(SourceSiganl.GetSampleFreq(), aTmpData, m_aSpec))
                            {
                                // The new spectrum is added to the averager, and then m_aSpec is
                                // overwritten with the running average, so every save below uses
                                // averaged data.
                                m_CplxAverage.SetOrginalData(m_aSpec);
                                m_CplxAverage.GetAverageData(m_aSpec);

                                int indexInSaveFile = SaveFFTBufferData(true, nInstantIndex, nBlockIndex, nAnalysisFFTBlockSize, aTmpData);
                                int nCurrentAveCount = m_CplxAverage.GetAverageCount();

                                // The current average count is published after every averaged
                                // block, not only when a group completes.
                                SaveFFTAveCountSignalData(nCurrentAveCount);
                                // A configured count of 0 means the running average is saved after
                                // every block and never reset.
                                if ((m_FFTAlgParam.m_nAverageCount == nCurrentAveCount) ||    // 达到平均次数
                                    (m_FFTAlgParam.m_nAverageCount == 0))
                                {
                                    if (IsStore())
                                    {
                                        if (m_FFTAlgParam.m_nAverageCount != 0)
                                        {
                                            // The index is converted to a group number by integer
                                            // division. For example, index 16 with an average
                                            // count of 8 gives 2.
                                            indexInSaveFile /= m_FFTAlgParam.m_nAverageCount;       // 除以平均次数
                                        }
                                        SaveData(indexInSaveFile, m_aSpec, nAnalysisFFTBlockSize);
                                    }
                                    if (m_FFTAlgParam.m_nAverageCount != 0)
                                    {
                                        // Resetting starts a new average group. It is skipped for
                                        // count 0, so that average keeps accumulating.
                                        m_CplxAverage.ResetAverage();
                                    }
                                }
                            }
                        }
                    }
                    ++nBlockIndex;
                }
            }
            return bRlt;
        }

        /// <summary>
        /// Returns the number of zoom-FFT output points from the real sample count, the zoom
        /// factor, the frame length and the start and end frequencies. A result of 0 tells the
        /// caller to skip the zoom analysis.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetZoomFFTLen(Signal signal)
        { 
            int lPointBegin = (int)ZoomFFTAlgorithm.Zoom_GetRealSampleNum(signal);
            int nPointNumAfterZoom = m_FFTAlgParam.m_ZoomFFTZoomInNum;          // 变换过Zoom到后，数据的个数
            int iResultPointNum = Get_FramLength();            // 2^n
            float fStartFreq = m_FFTAlgParam.m_ZoomFFTStartFreq;                        // 起始频率
            float fObservedFreq = m_FFTAlgParam.m_ZoomFFTEndFreq;                       // 需要分析的最高频率
            int nNeedPoints = 0;

            ZoomFFTAlgorithm.Zoom_GetNeedCount(lPointBegin, nPointNumAfterZoom, iResultPointNum, fStartFreq, fObservedFreq, ref nNeedPoints);
            return nNeedPoints;
        }

        /// <summary>
        /// Same block-by-block structure as UpdateFFTDataSource, using the zoom wrapper and the
        /// zoom averager. Any exception is swallowed, and the method returns whatever it had
        /// reached so far.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool UpdateZoomFFTDataSource(Signal SourceSiganl, List<DATAPOS> lstPos, float[] lstBuffer, int nInstantIndex)
        {
            bool bRlt = false;
            try
            {
                int nZoomFFTLen = GetZoomFFTLen(SourceSiganl);
                if (0 == nZoomFFTLen)                    // 如果长度为0 
                {
                    return bRlt;
                }

                // The allocation runs only when the length changes. Each block later replaces this
                // array with a freshly converted one.
                if (m_aSpecZoomFFT.Length != nZoomFFTLen)
                {
                    m_aSpecZoomFFT = new fcomplex[nZoomFFTLen];
                }
                int nStart = 0;
                for (int i = 0; i < lstPos.Count; i++)
                {
                    int nWrote = m_zoomfftwrap.FillData(lstPos[i].nTotalDataPos, lstBuffer, lstPos[i].nPerDataCount, nStart);
                    nStart += (int)lstPos[i].nPerDataCount;
                    if (0 == nWrote)
                    {
                        continue;
                    }

                    bRlt = true;
                    int nBlockIndex = m_zoomfftwrap.GetStartBlockIndex();

                    List<float[]> procDataBlock = m_zoomfftwrap.GetProcessBlockData();
                    // The block index goes up in the loop header, so the continue below still
                    // advances it.
                    for (int j = 0; j < nWrote; j++, ++nBlockIndex)
                    {
                        float[] datafromSS = procDataBlock[j];
                        // 这两个数组的长度是不一样的
                        float[] magnitudeOutput = new float[nZoomFFTLen];
                        // Twice the output length, giving two floats per complex point, which are
                        // converted back to complex values below.
                        float[] resultComplexFloatOutput = new float[nZoomFFTLen * 2];
                        // When ZoomFFT reports failure the block is skipped without saving, but
                        // its index still advances.
                        if (ZoomFFTAlgorithm.ZoomFFT(SourceSiganl.GetAnalysisBlockSize(),
                            m_FFTAlgParam.m_ZoomFFTZoomInNum,
                            datafromSS,
                            SourceSiganl.GetSampleFreq(),
                            m_FFTAlgParam.m_ZoomFFTStartFreq,
                            m_FFTAlgParam.m_ZoomFFTEndFreq,
                            m_FFTAlgParam.m_WindowParam.m_nWinType,
                            nZoomFFTLen,
                            magnitudeOutput,
                            resultComplexFloatOutput))
                        {
                            if (!m_FFTSel.m_bAverage)
                            {
                                m_aSpecZoomFFT = ConvertFloatToComplex(resultComplexFloatOutput);
                                int indexInSaveFile = SaveZoomFFTBufferData(false, nInstantIndex, nBlockIndex, nZoomFFTLen, magnitudeOutput);
                                if (IsStore())      // 文件是否存盘
                                {
                                    SaveZoomFFTData(indexInSaveFile, m_aSpecZoomFFT, nZoomFFTLen);
                                }
                            }
                            else
                            {
                                // Unlike the plain FFT path, this check does not publish the
                                // average count for zoom blocks.
                                if (!IsDealData())
                                {
                                    continue;
                                }

                                m_aSpecZoomFFT = ConvertFloatToComplex(resultComplexFloatOutput);
                                m_ZoomFFTCplxAverage.SetOrginalData(m_aSpecZoomFFT);
                                // After this line m_aSpecZoomFFT holds the running average that is
                                // saved below.
                                m_ZoomFFTCplxAverage.GetAverageData(m_aSpecZoomFFT);  // 取得平均后的结果

                                int indexInSaveFile = SaveZoomFFTBufferData(true, nInstantIndex, nBlockIndex, nZoomFFTLen, magnitudeOutput);
                                int nCurrentAveCount = m_ZoomFFTCplxAverage.GetAverageCount();
                                // The same rule as the plain FFT path: save when the group is full
                                // or when the count is 0, then reset only for a nonzero count.
                                if ((m_FFTAlgParam.m_nAverageCount == nCurrentAveCount) ||    // 达到平均次数
                                    (m_FFTAlgParam.m_nAverageCount == 0))
                                {
                                    if (IsStore())
                                    {
                                        if (m_FFTAlgParam.m_nAverageCount != 0)
                                        {
                                            indexInSaveFile /= m_FFTAlgParam.m_nAverageCount;       // 除以平均次数
                                        }
                                        SaveZoomFFTData(indexInSaveFile, m_aSpecZoomFFT, nZoomFFTLen);
                                    }
                                    if (m_FFTAlgParam.m_nAverageCount != 0)
                                    {
                                        m_ZoomFFTCplxAverage.ResetAverage();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            { 
            }
            return bRlt;
        }
    }
}
