/*
 * Runs the order calculation on one block of time-signal data for several algorithms in parallel,
 * once the speed search has reached the DealTimeSignal step.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

namespace Algorithm
{
    /// <summary>
    /// 跟踪分析类
    /// </summary>
    public class ResampleTimeHelper : TimeHelper
    {
        /// <summary>
        /// 设置包络信息
        /// </summary>
        /// <param name="resultParam"></param>
        public override void SetWrapInfo(OrderMiddleParam resultParam)
        {
            // Block size in resampled points: OrderUpLimit * OrderResolution * 2 plus the 500 offset
            // points ReadData drops, e.g. 8 * 4 * 2 + 500 = 564.
            int blockSize = OrderAlgParam.OrderUpLimit * OrderAlgParam.OrderResolution * 2 + OFFSETPOINTS;

            // Block reading starts at the position chosen by the speed search; resultParam is kept
            // as MiddleParam so ParallDeal can check and advance its step.
            m_BlockProcess.SetPos(0, resultParam.Postion);
            m_BlockProcess.SetWrapInfo(blockSize, 0, 1, true);

            MiddleParam = resultParam;
        }

        /// <summary>
        /// 并行处理
        /// </summary>
        public override void ParallDeal()
        {
            if (m_Signals == null || m_Signals.Count == 0)
            {
                return;
            }
            // Calls do nothing unless the speed search left DealTimeSignal, which this method
            // replaces with DealFinish at the end.
            if (MiddleParam == null || MiddleParam.DealStep != OrderDealStep.DealTimeSignal)
            {
                return;
            }

            //1、获得数据
            List<OrderMiddleParam> dataList;
            List<OrderAlgorithm> algorithmList;
            if (!ReadData(out dataList, out algorithmList))
            {
                return;
            }

            //2、处理计算
            int groupCount = algorithmList.Count;
            Parallel.For(0, groupCount, F =>
            {
                // The bound check guards against dataList holding fewer entries than there are
                // algorithms.
                if (algorithmList.Count > F && dataList.Count > F)
                {
                    algorithmList[F].CalData(dataList[F]);
                }
            });

            //3.触发事件
            for (int i = 0; i < algorithmList.Count; ++i)
            {
                // Events fire in order, only after Parallel.For has finished every calculation.
                algorithmList[i].FireEvent();
            }

            //4.将结果输出，供外部使用
            if (algorithmList.Count > 0)
            {
                // Only the first algorithm sends result data.
                algorithmList[0].SendResultData();
            }

            //5.将本次重采样结束时间
            //5.1 如果是实时数据，则将处理时间设置为当前最大数据位
            if (m_Signals[0].IsRealTime())
            {
                // For real-time input, the next search starts at the latest end position among all
                // signals, converted with the first signal's rate.
                MiddleParam.WillSpeedTime = m_Signals.Max(F => F.GetSerialBufferEndPos()) / m_Signals[0].GetSampleFreq();
            }

            //5.2.发送处理数据完成信号
            MiddleParam.DealStep = OrderDealStep.DealFinish;
        }
    }
}
