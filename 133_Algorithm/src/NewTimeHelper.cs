/*
 * Runs the TimeHelper cycle with a choice of two sources for each signal's algorithm. A signal
 * with an AssicateSignal reads a fixed count of serial samples from file, starting at the position
 * SetWrapInfo stored; any other signal takes the first array from the shared block reader.
 * SetWrapInfo must run first to set that position and count. ParallDeal then computes the
 * algorithms in parallel, fires events in order, sends results through the first algorithm and
 * marks the cycle DealFinish, or sets IsCurrentCycOver when a file read comes up short.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Algorithm
{
    public class NewTimeHelper : TimeHelper
    {
        /// <summary>
        /// Sample position for file reads, copied from resultParam.Postion in SetWrapInfo.
        /// </summary>
        private long m_CurrentPostion = 0;

        /// <summary>
        /// Samples requested per file read; kept whole-valued though typed double.
        /// </summary>
        private double m_CurrentDataCount = 0;

        public override void SetWrapInfo(OrderMiddleParam resultParam)
        {
            //下次数据量长度
            m_CurrentDataCount = OrderAlgParam.OrderUpLimit * OrderAlgParam.OrderResolution * 2 * resultParam.nStep;
            // Rounds a fractional count up, e.g. 123.4 becomes 124, so the read covers the full
            // resampled length.
            m_CurrentDataCount = (int)(m_CurrentDataCount == (int)(m_CurrentDataCount) ? m_CurrentDataCount : m_CurrentDataCount + 1);
            m_CurrentPostion = resultParam.Postion;
            MiddleParam = resultParam;
        }

        public override void ParallDeal()
        {
            if (m_Signals == null || m_Signals.Count == 0)
                return;
            if (!OrderAlgParam.IsUseVirtualRenneliaValue)
            {
                if (MiddleParam == null || MiddleParam.DealStep != OrderDealStep.DealTimeSignal)
                    return;
            }

            // Without a virtual speed this repeats the check above; with one, nothing runs until
            // DealTimeSignal has been set elsewhere, since this class places no window itself.
            if (MiddleParam != null && MiddleParam.DealStep == OrderDealStep.DealTimeSignal)
            {
                List<OrderMiddleParam> data;
                List<OrderAlgorithm> algs;
                // Calls this class's ReadData, which hides the base method of the same signature.
                if (this.ReadData(out data, out algs))
                {

                    int algCount = algs.Count;
                    Parallel.For(0, algCount, delegate (int F)
                    {//因为算法里面有动态修改类参数的所以这里必须按照次序取
                        if (algs.Count > F && data.Count > F)
                            algs[F].CalData(data[F]);
                    });
                    for (int iAlgIndex = 0; iAlgIndex < algs.Count; iAlgIndex++)
                    {
                        algs[iAlgIndex].FireEvent();
                    }
                    if (algs.Count > 0)
                    {
                        algs[0].SendResultData();
                    }
                    if (m_Signals[0].IsRealTime() && (!IsNewOrder))
                    {
                        MiddleParam.WillSpeedTime = m_Signals.Max(F => F.GetSerialBufferEndPos()) / m_Signals[0].GetSampleFreq();
                    }
                    MiddleParam.DealStep = OrderDealStep.DealFinish;
                    MiddleParam.IsCurrentCycOver = false;

                }
                else
                {
                    // DealStep is not changed here; a short file read has already put it back to
                    // DealTimeSignal.
                    MiddleParam.IsCurrentCycOver = true;
                }
            }

        }

        /// <summary>
        /// Returns false only when a file read delivers fewer than m_CurrentDataCount samples. A
        /// block signal with no data is skipped and the rest still go on, so algs may be shorter
        /// than m_Signals but stays index-aligned with data.
        /// </summary>
        protected bool ReadData(out List<OrderMiddleParam> data, out List<OrderAlgorithm> algs)
        {
            algs = new List<OrderAlgorithm>();
            data = new List<OrderMiddleParam>();
            for (int nSignalIndex = 0; nSignalIndex < m_Signals.Count; nSignalIndex++)
            {
                OrderAlgorithm alg = m_Algorithm[nSignalIndex];
                Signal bufSignal = m_Signals[nSignalIndex];
                if (bufSignal.AssicateSignal == null)
                {
                    List<float[]> yArrays = new List<float[]>();
                    m_BlockProcess.GetBlockData(bufSignal, out yArrays);

                    if (yArrays.Count > 0)
                    {
                        algs.Add(alg);
                        MiddleParam.DealStep = OrderDealStep.DealFinish;
                        // Resampling target per cycle, e.g. OrderUpLimit 10 and OrderResolution 8
                        // give 160 points.
                        int iLevelCountPerCyc = this.OrderAlgParam.OrderUpLimit * this.OrderAlgParam.OrderResolution * 2;
                        OrderMiddleParam clone = MiddleParam.Clone();
                        clone.SerialDataCount = OrderAlgorithmHelper.GetReampData(yArrays[0], MiddleParam.nStep, iLevelCountPerCyc, alg);
                        data.Add(clone);
                    }

                }
                else
                {
                    float[] xArray = null;
                    float[] yArray = null;
                    long nRecvDataCount = bufSignal.ReadSerialDataFromFile(0, m_CurrentPostion, (int)m_CurrentDataCount, ref yArray, ref xArray, true);
                    // A short read means the window is not fully recorded yet, so the step is
                    // reset to DealTimeSignal for a retry on the next call.
                    if (nRecvDataCount < m_CurrentDataCount)
                    {
                        MiddleParam.DealStep = OrderDealStep.DealTimeSignal;
                        return false;
                    }
                    algs.Add(alg);
                    MiddleParam.DealStep = OrderDealStep.DealFinish;
                    int iLevelCountPerCyc = this.OrderAlgParam.OrderUpLimit * this.OrderAlgParam.OrderResolution * 2;
                    OrderMiddleParam clone = MiddleParam.Clone();
                    clone.SerialDataCount = OrderAlgorithmHelper.GetReampData(yArray, MiddleParam.nStep, iLevelCountPerCyc, alg);
                    data.Add(clone);
                }

            }
            return true;
        }
    }
}
