/*
 * Computes transfer functions between reference and response signals block by block and collects
 * the results for each signal pair. SetParam stores the signals and settings, drops old buffers
 * and results, and configures one of three calculators (a MIMOHV or one of two SIMOHV instances),
 * chosen by how many signals are references. DealHVData then sizes shared scratch buffers on first
 * use, reads each new block from every signal, runs the calculator, and appends transfer,
 * coherence, APS, CPSD and pulse results to five public lists. m_nLastBlockIndex carries progress
 * between calls, doReBack steps it back one block, and ClearData or Release empties the lists.
 */
using System;
using System.Collections.Generic;

using Algorithm;

namespace ZalneBex
{
    public class HvHelper
    {
        /// <summary>
        /// Block length in samples; used as the FFT size, as the length of every per-signal buffer
        /// and as the length requested by each block read.
        /// </summary>
        int m_nAnalysisSize;
        List<Signal> m_SourceSignals;
        WIN_TYPE m_RefWindowType;
        WIN_TYPE m_RespondWindowType;
        AVERAGE_TYPE m_AverageType;
        /// <summary>
        /// DealHVData computes only when this equals Arithmetic.TRF_TYPE_HV; doReBack acts only
        /// when it is 4.
        /// </summary>
        public int m_nTransType;

        /// <summary>
        /// Scratch buffers with one row per signal; the Y and X rows receive the two outputs of
        /// ReadBlockDataFromBuffer for the current block. In MISO mode the "Ref" rows hold the
        /// single response signal and the "Respond" rows hold the references, matching the swapped
        /// counts in CheckBuffer.
        /// </summary>
        float[][] m_RefYData;
        float[][] m_RefXData;
        float[][] m_RespondYData;
        float[][] m_RespondXData;
        /// <summary>
        /// Calculator outputs indexed [ref][respond][bin]; in MISO mode the first two indices are
        /// swapped, so SaveData reads them as [respond][ref].
        /// </summary>
        fcomplex[][][] m_HvData;
        float[][] m_CoherenceData;
        float[][] m_RefApsData;
        float[][] m_RespondApsData;
        fcomplex[][][] m_CpsdData;
        float[][][] m_PulseData;

        /// <summary>
        /// Result lists: SaveData adds one entry per reference/response pair for each processed
        /// block. Only ClearData and Release empty them, so they keep growing across DealHVData
        /// calls.
        /// </summary>
        public List<MultiInputSignalData> m_lstTransferData;
        public List<MultiInputSignalData> m_lstCoherenceData;
        public List<MultiInputSignalData> m_lstApsData;
        public List<MultiInputSignalData> m_lstCpsdData;
        public List<MultiInputSignalData> m_lstPulseData;

        /// <summary>
        /// First block index not yet processed; DealHVData resumes from here.
        /// </summary>
        int m_nLastBlockIndex;
        /// <summary>
        /// ResetParam sets this so that the next CheckBuffer sizes the buffers for the current
        /// signal counts.
        /// </summary>
        bool m_IsNeedResetBuffer = true;

        public HvHelper()
        {
            m_MultiInputMultiOutput = new MIMOHV();
            m_OneInput = new SIMOHV();
            m_OneOutPut = new SIMOHV();

            m_RefYData = null;
            m_RefXData = null;
            m_RespondYData = null;
            m_RespondXData = null;
            m_HvData = null;
            m_CoherenceData = null;
            m_RefApsData = null;
            m_RespondApsData = null;
            m_CpsdData = null;
            m_PulseData = null;

            m_lstTransferData = new List<MultiInputSignalData>();
            m_lstCoherenceData = new List<MultiInputSignalData>();
            m_lstApsData = new List<MultiInputSignalData>();
            m_lstCpsdData = new List<MultiInputSignalData>();
            m_lstPulseData = new List<MultiInputSignalData>();
        }

        /// <summary>
        /// Order matters: Release drops the buffers and results, then ResetParam reconfigures the
        /// calculator and flags the buffers for reallocation on the next DealHVData. The signal
        /// list is stored by reference, so later changes to it change the counts seen by the other
        /// methods.
        /// </summary>
        public void SetParam(int analysisBlockSize, List<Signal> lstSource, WIN_TYPE refWindowType, WIN_TYPE respondWindowType, AVERAGE_TYPE averageType, int transType)
        {
            m_nAnalysisSize = analysisBlockSize;
            m_SourceSignals = lstSource;
            m_RefWindowType = refWindowType;
            m_RespondWindowType = respondWindowType;
            m_AverageType = averageType;
            m_nTransType = transType;

            Release();

            ResetParam();
        }

        float GetSampleFreq()
        {
            // Fallback used when no signals are set; otherwise the first signal's rate is used for
            // all signals.
            float nSampleFreq = 1000;

            if (null != m_SourceSignals && m_SourceSignals.Count > 0)
            {
                nSampleFreq = m_SourceSignals[0].GetSampleFreq();
            }

            return nSampleFreq;
        }

        /// <summary>
        /// Examples: 2 refs and 3 responses give Mimo; 1 ref with any number of responses,
        /// including 1, gives Simo because that test comes first; 3 refs and 1 response give Miso.
        /// A zero count gives Non.
        /// </summary>
        FRFType GetFrfType(int refCount, int respondCount)
        {
            FRFType nFrfType = FRFType.Non;

            if (refCount >= 1 && respondCount >= 1)
            {
                if (refCount > 1 && respondCount > 1)
                {
                    nFrfType = FRFType.Mimo;
                }
                else if (refCount == 1)
                {
                    nFrfType = FRFType.Simo;
                }
                else if (respondCount == 1)
                {
                    nFrfType = FRFType.Miso;
                }
            }

            return nFrfType;
        }

        FRFType GetFrfType()
        {
            int nRefCount, nRespondCount;
            GetRefRespondCount(out nRefCount, out nRespondCount);

            FRFType nFrfType = GetFrfType(nRefCount, nRespondCount);

            return nFrfType;
        }

        /// <summary>
        /// Restarts processing at block 0 and passes the signal counts, the block size as FFT size,
        /// and the sample rate to the calculator for the current mode. For Non no calculator is
        /// configured. nAverageNum is filled by the calculator but not used here.
        /// </summary>
        public void ResetParam()
        {
            m_nLastBlockIndex = 0;

            int nRefCount, nRespondCount;
            GetRefRespondCount(out nRefCount, out nRespondCount);

            int nFFTSize = m_nAnalysisSize;
            float nSampleFreq = GetSampleFreq();
            WIN_TYPE nRefWindowType = m_RefWindowType;
            WIN_TYPE nRespondWindowType = m_RespondWindowType;
            AVERAGE_TYPE nAverageType = m_AverageType;
            int nAverageNum = 0;

            FRFType nFrfType = GetFrfType(nRefCount, nRespondCount);
            if (FRFType.Miso == nFrfType)
            {
                m_OneOutPut.SetParams(nRefCount, nFFTSize, nSampleFreq, nRefWindowType, nAverageType, nRespondWindowType, ref nAverageNum);
            }
            else if (FRFType.Mimo == nFrfType)
            {
                m_MultiInputMultiOutput.SetParams(nRefCount, nRespondCount, nFFTSize, nSampleFreq, nRespondWindowType, nAverageType, nRefWindowType, ref nAverageNum);
            }
            else if (FRFType.Simo == nFrfType)
            {
                m_OneInput.SetParams(nRespondCount, nFFTSize, nSampleFreq, nRespondWindowType, nAverageType, nRefWindowType, ref nAverageNum);
            }

            m_IsNeedResetBuffer = true;
        }

        /// <summary>
        /// Allocation waits for the first DealHVData after a ResetParam and then runs once until
        /// the next reset.
        /// </summary>
        void CheckBuffer()
        {
            if (false == m_IsNeedResetBuffer)
            {
                return;
            }

            int nRefCount, nRespondCount;
            GetRefRespondCount(out nRefCount, out nRespondCount);

            FRFType nFrfType = GetFrfType(nRefCount, nRespondCount);
            if (FRFType.Miso == nFrfType)
            {
                // MISO passes the counts swapped, so the single response fills the "Ref" buffers
                // and the references fill the "Respond" buffers, the same swap DealHVData applies
                // when reading.
                AllocateBuffer(nRespondCount, nRefCount);
            }
            else if (FRFType.Mimo == nFrfType)
            {
                AllocateBuffer(nRefCount, nRespondCount);
            }
            else if (FRFType.Simo == nFrfType)
            {
                AllocateBuffer(nRefCount, nRespondCount);
            }

            m_IsNeedResetBuffer = false;
        }

        /// <summary>
        /// Each signal counts as either a reference (IsModalRef) or a response; a null list gives 0
        /// and 0.
        /// </summary>
        void GetRefRespondCount(out int refCount, out int respondCount)
        {
            refCount = 0;
            respondCount = 0;

            if (null != m_SourceSignals)
            {
                foreach (Signal sig in m_SourceSignals)
                {
                    if (sig.IsModalRef())
                    {
                        refCount++;
                    }
                    else
                    {
                        respondCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the source order within each list, which fixes the buffer rows and the name order
        /// in SaveData. Unlike GetRefRespondCount, this method expects m_SourceSignals to be set.
        /// </summary>
        void GetRefRespondSignals(out List<Signal> lstRef, out List<Signal> lstRespond)
        {
            lstRef = new List<Signal>();
            lstRespond = new List<Signal>();

            foreach (Signal sig in m_SourceSignals)
            {
                if (sig.IsModalRef())
                {
                    lstRef.Add(sig);
                }
                else
                {
                    lstRespond.Add(sig);
                }
            }
        }

        /// <summary>
        /// Returns without allocating when either count is 0; the CheckMemory overloads depend on
        /// this because they read data[0].
        /// </summary>
        void AllocateBuffer(int refCount, int respondCount)
        {
            if (0 == refCount || 0 == respondCount)
            {
                return;
            }

            CheckMemory(ref m_RefYData, refCount, m_nAnalysisSize);
            CheckMemory(ref m_RefXData, refCount, m_nAnalysisSize);
            CheckMemory(ref m_RespondYData, respondCount, m_nAnalysisSize);
            CheckMemory(ref m_RespondXData, respondCount, m_nAnalysisSize);

            CheckMemory(ref m_HvData, refCount, respondCount, m_nAnalysisSize);
            CheckMemory(ref m_CoherenceData, respondCount, m_nAnalysisSize);
            CheckMemory(ref m_RefApsData, refCount, m_nAnalysisSize);
            CheckMemory(ref m_RespondApsData, respondCount, m_nAnalysisSize);
            CheckMemory(ref m_CpsdData, refCount, respondCount, m_nAnalysisSize);
            CheckMemory(ref m_PulseData, refCount, respondCount, m_nAnalysisSize);
        }

        /// <summary>
        /// Reuses arrays whose sizes already match. Only row 0 is inspected, and when its length is
        /// wrong every row is reallocated.
        /// </summary>
        private void CheckMemory(ref float[][] data, int dataCount, int analysisBlockSize)
        {
            if (null == data || data.Length != dataCount)
            {
                data = new float[dataCount][];
            }

            if (null == data[0] || data[0].Length != analysisBlockSize)
            {
                for (int i = 0; i < dataCount; i++)
                {
                    data[i] = new float[analysisBlockSize];
                }
            }
        }

        /// <summary>
        /// Applies the same reuse rule at each of the three levels, judged by data[0] and
        /// data[0][0].
        /// </summary>
        private void CheckMemory(ref fcomplex[][][] data, int refCount, int respondCount, int analysisBlockSize)
        {
            if (null == data || data.Length != refCount)
            {
                data = new fcomplex[refCount][][];
            }

            if (null == data[0] || data[0].Length != respondCount)
            {
                for (int i = 0; i < refCount; i++)
                {
                    data[i] = new fcomplex[respondCount][];
                }
            }

            if (null == data[0][0] || data[0][0].Length != analysisBlockSize)
            {
                for (int i = 0; i < refCount; i++)
                {
                    for (int j = 0; j < respondCount; j++)
                    {
                        data[i][j] = new fcomplex[analysisBlockSize];
                    }
                }
            }
        }

        private void CheckMemory(ref float[][][] data, int refCount, int respondCount, int analysisBlockSize)
        {
            if (null == data || data.Length != refCount)
            {
                data = new float[refCount][][];
            }

            if (null == data[0] || data[0].Length != respondCount)
            {
                for (int i = 0; i < refCount; i++)
                {
                    data[i] = new float[respondCount][];
                }
            }

            if (null == data[0][0] || data[0][0].Length != analysisBlockSize)
            {
                for (int i = 0; i < refCount; i++)
                {
                    for (int j = 0; j < respondCount; j++)
                    {
                        data[i][j] = new float[analysisBlockSize];
                    }
                }
            }
        }

        private MIMOHV m_MultiInputMultiOutput;
        private SIMOHV m_OneInput;
        private SIMOHV m_OneOutPut;

        /// <summary>
        /// Returns true only when at least one block was computed and saved. It returns false
        /// without work when the mode is not HV, when either count is 0, or when no new block
        /// exists.
        /// </summary>
        public bool DealHVData()
        {
            // Runs before the mode check, so the buffers are sized even when no computation
            // follows.
            CheckBuffer();

            if (m_nTransType != Arithmetic.TRF_TYPE_HV)
            {
                return false;
            }

            int nRefCount, nRespondCount;
            GetRefRespondCount(out nRefCount, out nRespondCount);

            if (0 == nRefCount || 0 == nRespondCount)
            {
                return false;
            }

            // The first signal's buffer decides how far reading goes for all signals.
            int nMaxBlockIndex = m_SourceSignals[0].GetBufferMaxBlockIndex();
            if (m_nLastBlockIndex > nMaxBlockIndex)
            {
                return false;
            }

            List<Signal> lstRefSignals, lstRespondSignals;
            GetRefRespondSignals(out lstRefSignals, out lstRespondSignals);

            FRFType nFrfType = GetFrfType(nRefCount, nRespondCount);
            List<Signal> lstOneRefSignals, lstOneRespondSignals;
            // In MISO mode the roles are swapped for reading, so the single response lands in row
            // 0 of the "Ref" buffers handed to the calculator.
            if (nFrfType == FRFType.Miso)
            {
                lstOneRefSignals = lstRespondSignals;
                lstOneRespondSignals = lstRefSignals;
            }
            else
            {
                lstOneRefSignals = lstRefSignals;
                lstOneRespondSignals = lstRespondSignals;
            }

            //计算H
            bool bHaveCalced = false;
            // Covers every unread block up to and including nMaxBlockIndex; for example, a last
            // index of 3 and a maximum of 5 processes blocks 3, 4 and 5.
            for (int i = m_nLastBlockIndex; i <= nMaxBlockIndex; i++)
            {
                bool bRefReadSuccess = true;

                bool bRespondReadSuccess = true;

                for (int j = 0; j < lstOneRefSignals.Count; j++)
                {
                    Signal sigCur = lstOneRefSignals[j];
                    int nReadLength = sigCur.ReadBlockDataFromBuffer(i, 0, m_nAnalysisSize, ref m_RefYData[j], ref m_RefXData[j]);
                    // A read shorter than the block size marks the block incomplete, and the whole
                    // block is skipped below.
                    if (nReadLength != m_nAnalysisSize)
                    {
                        bRefReadSuccess = false;
                        break;
                    }
                }

                for (int j = 0; j < lstOneRespondSignals.Count; j++)
                {
                    Signal sigCur = lstOneRespondSignals[j];

                    int nReadLength = sigCur.ReadBlockDataFromBuffer(i, 0, m_nAnalysisSize, ref m_RespondYData[j], ref m_RespondXData[j]);
                    if (nReadLength != m_nAnalysisSize)
                    {
                        bRespondReadSuccess = false;
                        break;
                    }
                }

                if (false == bRefReadSuccess)
                {
                    continue;
                }

                if (false == bRespondReadSuccess)
                {
                    continue;
                }

                if (nFrfType == FRFType.Mimo)
                {
                    m_MultiInputMultiOutput.CalcH(m_RefYData, m_RespondYData,
                       ref m_HvData, ref m_CoherenceData, ref m_RefApsData, ref m_RespondApsData, ref m_CpsdData, ref m_PulseData);
                }
                else if (nFrfType == FRFType.Simo)
                {
                    // The SIMO and MISO calculators receive only row 0 of the single-signal side.
                    m_OneInput.CalcH(m_RefYData[0], m_RespondYData,
                        ref m_HvData[0], ref m_CoherenceData, ref m_RefApsData[0], ref m_RespondApsData, ref m_CpsdData[0], ref m_PulseData[0]);
                }
                else if (nFrfType == FRFType.Miso)
                {
                    m_OneOutPut.CalcH(m_RefYData[0], m_RespondYData,
                        ref m_HvData[0], ref m_CoherenceData, ref m_RefApsData[0], ref m_RespondApsData, ref m_CpsdData[0], ref m_PulseData[0]);
                }

                // Pair names come from the real reference and response lists, not from the swapped
                // reading lists.
                SaveData(i, nFrfType, GetSignalSerials(lstRefSignals), GetSignalSerials(lstRespondSignals));
                bHaveCalced = true;
            }

            // Moves past every block seen, including skipped ones, so a block with a short read is
            // not tried again.
            m_nLastBlockIndex = nMaxBlockIndex + 1;

            return bHaveCalced;
        }

        private List<string> GetSignalSerials(List<Signal> lstSignal)
        {
            List<string> lstSerial = new List<string>();

            if (null != lstSignal && lstSignal.Count > 0)
            {
                foreach (Signal sig in lstSignal)
                {
                    lstSerial.Add(sig.GetSerialNumber());
                }
            }

            return lstSerial;
        }

        /// <summary>
        /// For each reference i and response j, one entry named "ref_respond" (for example "A_B")
        /// goes into each of the five lists, tagged with blockIndex. In MISO mode the indices into
        /// the [respond][ref] buffers are swapped.
        /// </summary>
        private void SaveData(int blockIndex, FRFType frfType, List<string> lstRefSerial, List<string> lstRespondSerial)
        {
            for (int i = 0; i < lstRefSerial.Count; i++)
            {
                string strRef = lstRefSerial[i];
                for (int j = 0; j < lstRespondSerial.Count; j++)
                {
                    string strRespond = lstRespondSerial[j];
                    string strName = string.Format("{0}_{1}", strRef, strRespond);

                    MultiInputSignalData hvData = new MultiInputSignalData();
                    hvData.CalcIndex = blockIndex;
                    hvData.SingleNum = strName;
                    if (frfType == FRFType.Miso)
                    {
                        // Transfer and CPSD values are copied into new arrays by the converters
                        // below.
                        hvData.DataArray = GetComplexFloatData(m_HvData[j][i]);
                    }
                    else
                    {
                        hvData.DataArray = GetComplexFloatData(m_HvData[i][j]);
                    }
                    m_lstTransferData.Add(hvData);

                    MultiInputSignalData coherenceData = new MultiInputSignalData();
                    coherenceData.CalcIndex = blockIndex;
                    coherenceData.SingleNum = strName;
                    if (frfType == FRFType.Miso)
                    {
                        // Coherence, APS and pulse entries reference the scratch buffer arrays
                        // directly rather than copies, so they share storage with those buffers.
                        coherenceData.DataArray = m_CoherenceData[i];
                    }
                    else
                    {
                        coherenceData.DataArray = m_CoherenceData[j];
                    }
                    m_lstCoherenceData.Add(coherenceData);

                    MultiInputSignalData apsData = new MultiInputSignalData();
                    apsData.CalcIndex = blockIndex;
                    apsData.SingleNum = strName;
                    if (frfType == FRFType.Miso)
                    {
                        // APS is always stored per reference signal; in MISO mode the references
                        // occupy the "Respond" APS rows.
                        apsData.DataArray = m_RespondApsData[i];
                    }
                    else
                    {
                        apsData.DataArray = m_RefApsData[i];
                    }
                    m_lstApsData.Add(apsData);

                    MultiInputSignalData cpsdData = new MultiInputSignalData();
                    cpsdData.CalcIndex = blockIndex;
                    cpsdData.SingleNum = strName;
                    if (frfType == FRFType.Miso)
                    {
                        cpsdData.DataArray = GetAmpFloatData(m_CpsdData[j][i]);
                    }
                    else
                    {
                        cpsdData.DataArray = GetAmpFloatData(m_CpsdData[i][j]);
                    }
                    m_lstCpsdData.Add(cpsdData);

                    MultiInputSignalData pulseData = new MultiInputSignalData();
                    pulseData.CalcIndex = blockIndex;
                    pulseData.SingleNum = strName;
                    if (frfType == FRFType.Miso)
                    {
                        pulseData.DataArray = m_PulseData[j][i];
                    }
                    else
                    {
                        pulseData.DataArray = m_PulseData[i][j];
                    }
                    m_lstPulseData.Add(pulseData);
                }
            }
        }

        /// <summary>
        /// Interleaves real and imaginary parts: [(1,2),(3,4)] becomes [1,2,3,4]. Null or empty
        /// input gives an empty array.
        /// </summary>
        private float[] GetComplexFloatData(fcomplex[] complexData)
        {
            float[] lstFloatData = new float[0];
            if (null != complexData && complexData.Length > 0)
            {
                lstFloatData = new float[complexData.Length * 2];
                for (int i = 0; i < complexData.Length; i++)
                {
                    lstFloatData[2 * i] = complexData[i].re;
                    lstFloatData[2 * i + 1] = complexData[i].im;
                }
            }

            return lstFloatData;
        }

        /// <summary>
        /// Takes the magnitude of each bin: (3,4) gives 5. Null or empty input gives an empty
        /// array.
        /// </summary>
        private float[] GetAmpFloatData(fcomplex[] complexData)
        {
            float[] lstFloatData = new float[0];
            if (null != complexData && complexData.Length > 0)
            {
                lstFloatData = new float[complexData.Length];
                for (int i = 0; i < complexData.Length; i++)
                {
                    lstFloatData[i] = (float)Math.Sqrt(complexData[i].re * complexData[i].re + complexData[i].im * complexData[i].im);
                }
            }

            return lstFloatData;
        }

        /// <summary>
        /// Steps back one block so that the next DealHVData re-reads the last block, and tells the
        /// active calculator to drop that block through BackBlock. It runs only when m_nTransType
        /// is 4 and a mode exists.
        /// </summary>
        public void doReBack()
        {
            if (m_nTransType != 4)
            {
                return;
            }

            FRFType nFrfType = GetFrfType();
            if (FRFType.Non == nFrfType)
            {
                return;
            }

            m_nLastBlockIndex--;

            if (FRFType.Mimo == nFrfType)
            {
                m_MultiInputMultiOutput.BackBlock();
            }
            else if (FRFType.Miso == nFrfType)
            {
                m_OneOutPut.BackBlock();
            }
            else if (FRFType.Simo == nFrfType)
            {
                m_OneInput.BackBlock();
            }
        }

        public void ClearData()
        {
            m_lstTransferData.Clear();
            m_lstCoherenceData.Clear();
            m_lstApsData.Clear();
            m_lstCpsdData.Clear();
            m_lstPulseData.Clear();
        }

        /// <summary>
        /// The buffers are rebuilt on the next DealHVData only if ResetParam has set the reset flag
        /// since this call, as SetParam does.
        /// </summary>
        public void Release()
        {
            m_RefYData = null;
            m_RefXData = null;
            m_RespondYData = null;
            m_RespondXData = null;
            m_HvData = null;
            m_CoherenceData = null;
            m_RefApsData = null;
            m_RespondApsData = null;
            m_CpsdData = null;
            m_PulseData = null;

            ClearData();
        }
    }
}
