/*
 * Computes a frequency response between two time signals with the single-input SIMOHV engine and
 * returns it as interleaved real and imaginary floats. SetParam stores the block size, source
 * signals, windows and averaging, then ResetParam configures the engine and sizes the work
 * buffers. Either DealHVData overload may run only after that, since both index those buffers. One
 * overload reads two whole signals and feeds them block by block; the other takes one prepared
 * block pair. Both return the first reference-to-response transfer row.
 */
extern alias ZalneBexLib;
using System;
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 声功率，测功能，简易到达场帮助类
    /// </summary>
    public class HvHelper
    {
        /// <summary>
        /// Block length in samples; it sizes every buffer and sets how DealHVData slices the
        /// signals.
        /// </summary>
        int m_nAnalysisSize;
        /// <summary>
        /// Only the first signal is read, by GetSampleFreq.
        /// </summary>
        List<Signal> m_SourceSignals;
        WIN_TYPE m_RefWindowType;
        WIN_TYPE m_RespondWindowType;
        AVERAGE_TYPE m_AverageType;

        public int m_nTransType;

        /// <summary>
        /// Time data per reference channel, indexed [channel][sample]. DealHVData fills channel 0.
        /// </summary>
        private float[][] m_RefYData;
        private float[][] m_RefXData;
        private float[][] m_RespondYData;
        private float[][] m_RespondXData;

        /// <summary>
        /// Indexed [reference][response][bin]. DealHVData returns the [0][0] row.
        /// </summary>
        private fcomplex[][][] m_HvData;
        private float[][] m_CoherenceData;
        private float[][] m_RefApsData;
        private float[][] m_RespondApsData;
        private fcomplex[][][] m_CpsdData;
        private float[][][] m_PulseData;

        public List<ZalneBexLib::ZalneBex.MultiInputSignalData> m_lstTransferData;
        private MIMOHV m_MultiInputMultiOutput;
        private SIMOHV m_OneInput;
        private SIMOHV m_OneOutPut;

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

            m_lstTransferData = new List<ZalneBexLib::ZalneBex.MultiInputSignalData>();
        }
        /// <summary>
        /// The fields must be stored before ResetParam, which reads them to configure the engine
        /// and the buffers. ClearData then empties the transfer list.
        /// </summary>
        public void SetParam(int analysisBlockSize, List<Signal> lstSource, WIN_TYPE refWindowType, WIN_TYPE respondWindowType, AVERAGE_TYPE averageType, int transType)
        {
            m_nAnalysisSize = analysisBlockSize;
            m_SourceSignals = lstSource;
            m_RefWindowType = refWindowType;
            m_RespondWindowType = respondWindowType;
            m_AverageType = averageType;
            m_nTransType = transType;
            ResetParam();
            ClearData();
        }
        /// <summary>
        /// Falls back to 1000 when no source signals are set. Otherwise the first signal's rate is
        /// used for everything.
        /// </summary>
        private float GetSampleFreq()
        {
            float sampleFreq = 1000.0f;
            if (m_SourceSignals != null && m_SourceSignals.Count > 0)
            {
                sampleFreq = m_SourceSignals[0].GetSampleFreq();
            }
            return sampleFreq;
        }
        /// <summary>
        /// Both counts above 1 gives Mimo, and exactly one reference gives Simo. Otherwise exactly
        /// one response gives Miso, and any count below 1 gives Non. Examples: (1,3) gives Simo,
        /// (4,1) gives Miso, and (1,1) gives Simo because the reference test comes first.
        /// </summary>
        private FRFType GetFrfType(int refCount, int respondCount)
        {
            FRFType type = FRFType.Non;
            if (refCount >=1 &&  respondCount >=1)
            {
                if (refCount > 1 && respondCount > 1)
                {
                    type = FRFType.Mimo;
                }
                else if (refCount == 1)
                {
                    type = FRFType.Simo;
                }
                else if (respondCount == 1)
                {
                    type = FRFType.Miso;
                }
            }
            return type;
        }
        /// <summary>
        /// Returns Simo, since (1,1) hits the single-reference branch.
        /// </summary>
        private FRFType GetFrfType()
        {
            FRFType type = GetFrfType(1, 1);
            return type;
        }
        /// <summary>
        /// 重新设置参数
        /// </summary>
        public void ResetParam()
        {
            // Both channel counts are fixed at one, so GetFrfType yields Simo and only m_OneInput
            // is configured and buffered here.
            int refCount = 1;
            int respondCount = 1;
            int analysisBlockSize = this.m_nAnalysisSize;
            float sampleFreq = this.GetSampleFreq();
            WIN_TYPE refWindowType = this.m_RefWindowType;
            WIN_TYPE respondWindowType = this.m_RespondWindowType;
            AVERAGE_TYPE averageType = this.m_AverageType;

            // Passed by ref to SetParams; its value is not read again in this method.
            int cumAveraging = 0;
            FRFType type = GetFrfType(refCount, respondCount);
            if (type == FRFType.Miso)
            {
                m_OneOutPut.SetParams(refCount, analysisBlockSize, sampleFreq, refWindowType, averageType, respondWindowType, ref cumAveraging, 0, 0.99, -3.0f);
                AllocateBuffer(respondCount, refCount);
            }
            else if (type == FRFType.Mimo)
            {
                m_MultiInputMultiOutput.SetParams(refCount, respondCount, analysisBlockSize, sampleFreq, respondWindowType, averageType, refWindowType, ref cumAveraging, 0, 0.99, -3.0f);
                AllocateBuffer(refCount, respondCount);
            }
            else if (type == FRFType.Simo)
            {
                m_OneInput.SetParams(respondCount, analysisBlockSize, sampleFreq, respondWindowType, averageType, refWindowType, ref cumAveraging, 0, 0.99, -3.0f);
                AllocateBuffer(refCount, respondCount);
            }
        }
        /// <summary>
        /// Returns early on a zero count because CheckMemory reads element [0], which a zero-length
        /// array lacks. Buffers whose shape already matches are kept, so repeating ResetParam with
        /// the same sizes allocates nothing.
        /// </summary>
        private void AllocateBuffer(int refCount, int respondCount)
        {
            if (refCount == 0 || respondCount == 0)
            {
                return;
            }
            CheckMemory(ref this.m_RefYData, refCount, this.m_nAnalysisSize);
            CheckMemory(ref this.m_RefXData, refCount, this.m_nAnalysisSize);
            CheckMemory(ref this.m_RespondYData, respondCount, this.m_nAnalysisSize);
            CheckMemory(ref this.m_RespondXData, respondCount, this.m_nAnalysisSize);

            CheckMemory(ref this.m_HvData, refCount, respondCount, this.m_nAnalysisSize);
            CheckMemory(ref this.m_CoherenceData, respondCount, this.m_nAnalysisSize);
            CheckMemory(ref this.m_RefApsData, refCount, this.m_nAnalysisSize);
            CheckMemory(ref this.m_RespondApsData, respondCount, this.m_nAnalysisSize);
            CheckMemory(ref this.m_CpsdData, refCount, respondCount, this.m_nAnalysisSize);     
            CheckMemory(ref this.m_PulseData, refCount, respondCount, this.m_nAnalysisSize);
        }
        /// <summary>
        /// Replaces the outer array only when its length differs. Replaces all rows only when the
        /// first row is missing or the wrong length; rows are always created together here, so the
        /// first row stands for all. Example: going from block 1024 to 2048 with the same count
        /// keeps the outer array and replaces every row.
        /// </summary>
        private void CheckMemory(ref float[][] data, int dataCount, int analysisBlockSize)
        {
            if (data == null || data.Length != dataCount)
            {
                data = new float[dataCount][];
            }
            if (data[0] == null || data[0].Length != analysisBlockSize)
            {
                for (int i = 0; i < dataCount; i++)
                {
                    data[i] = new float[analysisBlockSize];
                }
            }
        }
        /// <summary>
        /// Same reuse rule one level deeper: the outer level is judged by refCount, the middle by
        /// respondCount from [0], and the inner by block size from [0][0].
        /// </summary>
        private void CheckMemory(ref fcomplex[][][] data, int refCount, int respondCount, int analysisBlockSize)
        {
            if (data == null || data.Length != refCount)
            {
                data = new fcomplex[refCount][][];
            }
            if (data[0] == null || data[0].Length != respondCount)
            {
                for (int i = 0; i < refCount; i++)
                {
                    data[i] = new fcomplex[respondCount][];
                }
            }
            if (data[0][0] == null || data[0][0].Length != analysisBlockSize)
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
        /// <summary>
        /// Float counterpart of the complex version above, used for m_PulseData.
        /// </summary>
        private void CheckMemory(ref float[][][] data, int refCount, int respondCount, int analysisBlockSize)
        {
            if (data == null || data.Length != refCount)
            {
                data = new float[refCount][][];
            }
            if (data[0] == null || data[0].Length != respondCount)
            {
                for (int i = 0; i < refCount; i++)
                {
                    data[i] = new float[respondCount][];
                }
            }
            if (data[0][0] == null || data[0][0].Length != analysisBlockSize)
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
        /// <summary>
        /// 声功率，测功能，简易到达场算法
        /// </summary>
        /// <param name="m_Signal1"> 碰锤信号A </param>
        /// <param name="m_Signal2"> 碰锤信号B </param>
        public void DealHVData(Signal m_Signal1, Signal m_Signal2,ref float[] fltTransfer)
        {
            // Reads each whole signal into channel 0 of the reference and response buffers. The
            // arrays are passed by ref, so the reader may replace them with arrays sized to the
            // signal rather than the block.
            m_Signal1.ReadSerialDataFromFile(0, 0, (int)m_Signal1.GetTotalDataCount(), ref m_RefYData[0], ref m_RefXData[0]);
            m_Signal2.ReadSerialDataFromFile(0, 0, (int)m_Signal2.GetTotalDataCount(), ref m_RespondYData[0], ref m_RespondXData[0]);

            // Integer division drops a trailing partial block. Example: 10000 samples with a 4096
            // block give 2 blocks, and the last 1808 samples are not used. The count follows the
            // first signal; Array.Copy throws if the response buffer is shorter than the range
            // copied.
            int lenth = (int)m_Signal1.GetTotalDataCount() / m_nAnalysisSize;
            for (int i = 0; i < lenth; i++)
            {
                // Fresh block arrays on each pass. CalcH takes the response as a jagged array
                // holding one channel.
                float[] refData = new float[m_nAnalysisSize];
                float[][] respondData = new float[1][];
                respondData[0] = new float[m_nAnalysisSize];
                Array.Copy(m_RefYData[0], i * m_nAnalysisSize, refData, 0, m_nAnalysisSize);
                Array.Copy(m_RespondYData[0], i * m_nAnalysisSize, respondData[0], 0, m_nAnalysisSize);
                // Every output is a ref into the shared buffers for reference slot 0. After the
                // loop they hold whatever the last CalcH call left there.
                m_OneInput.CalcH(refData, respondData, ref m_HvData[0], ref m_CoherenceData, ref m_RefApsData[0], ref m_RespondApsData, ref m_CpsdData[0],ref m_PulseData[0]);
            }

            // Only the channel-0 to channel-0 transfer is returned.
            fltTransfer = GetComplexFloatData(m_HvData[0][0]);
        }

        /// <summary>
        /// Single-block variant. lstYData2 must hold at least m_nAnalysisSize samples, while
        /// lstYData1 is handed to CalcH as given and its length is not checked here.
        /// </summary>
        public void DealHVData(float[] lstYData1, float[] lstYData2, ref float[] fltTransfer)
        {
            float[][] respondData = new float[1][];
            respondData[0] = new float[m_nAnalysisSize];
            Array.Copy(lstYData2, 0, respondData[0], 0, m_nAnalysisSize);
            m_OneInput.CalcH(lstYData1, respondData, ref m_HvData[0], ref m_CoherenceData, ref m_RefApsData[0], ref m_RespondApsData, ref m_CpsdData[0], ref m_PulseData[0]);

            fltTransfer = GetComplexFloatData(m_HvData[0][0]);
        }

        /// <summary>
        /// Interleaves re and im: [(1,2),(3,4)] becomes [1,2,3,4]. Null or empty input gives an
        /// empty array, never null.
        /// </summary>
        private float[] GetComplexFloatData(fcomplex[] complexData)
        {
            float[] fltTransfer = new float[0];
            if (complexData != null && complexData.Length > 0)
            {
                fltTransfer = new float[complexData.Length * 2];
                for (int i = 0; i < complexData.Length; i++)
                {
                    fltTransfer[2 * i] = complexData[i].re;
                    fltTransfer[2 * i + 1] = complexData[i].im;
                }
            }
            return fltTransfer;
        }

        /// <summary>
        /// Empties the transfer list. SetParam calls this after ResetParam.
        /// </summary>
        public void ClearData()
        {
            m_lstTransferData.Clear();
        }
    }
}
