/*
 * Builds Bode and full-cycle result records from analysis signals. The order or cycle count comes
 * from each signal's "ORDER_RESOLUTION" parameter, and without it an all-zero record is returned.
 * Time and speed for a block come from a full-cycle-time signal, either the signal itself or the
 * first such signal among its destinations. Each lookup first sets that signal's "BlockIndex"
 * parameter and then queries it, so these calls leave that signal's stored block index changed.
 * Real-time signals are read from buffers or from their newest record, others from file at a
 * cursor time or block index.
 */
using System;
using System.Linq;
using Algorithm;
using ObdeVio;

namespace ZalneBex
{
    public class OrderHelper
    {
        /// <summary>
        /// These are the digit counts passed to ExtFun.Round: 3 for amplitude, phase, peak and
        /// position, and 5 for the gap value.
        /// </summary>
        private const int Digital = 3;
        private const int JianXiDital = 5;
        /// <summary>
        /// Selects full-cycle-time signals when searching a signal's destinations.
        /// </summary>
        private static Func<Signal, bool> sts = (s) =>
        {
            return s.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_FULLCYCLE_TIME;
        };


        /// <summary>
        /// 获取阶次周期数
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="cycleCount"></param>
        /// <returns></returns>
        private static bool GetCycleCount(Signal signal, out int cycleCount)
        {
            // Returns false when the signal does not answer ORDER_RESOLUTION. When it does, the
            // boxed value must be an int, because the unboxing cast throws InvalidCastException
            // for any other type.
            cycleCount = 0;
            object objvalue;
            //判断阶次周期
            bool bHave = signal.GetParamValue("ORDER_RESOLUTION", null, out objvalue);
            if (!bHave)
            {
                return false;
            }

            cycleCount = (int)objvalue;
            return true;
        }

        /// <summary>
        /// 获取全周期分频时间参数
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="blockIndex"></param>
        /// <returns></returns>
        public static float GetFullCycleSignalTime(Signal signal, int blockIndex)
        {
            // The result stays 0 when neither the signal nor any of its destinations is a
            // full-cycle-time signal.
            float result = 0f;
            Signal fullCycleSignal = null;
            if (signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_FULLCYCLE_TIME)
            {
                fullCycleSignal = signal;
            }
            else
            {
                var desSignals = signal.GetDesSignals();
                if (desSignals != null && desSignals.Count > 0)
                {
                    // The first match in destination order is used.
                    fullCycleSignal = desSignals.Where(sts).FirstOrDefault();
                }
            }

            if (fullCycleSignal == null)
            {
                return result;
            }
            // The block index is stored on the full-cycle signal first and the time is read
            // second, and the index stays set afterwards. The boxed answer must be a float to
            // unbox.
            fullCycleSignal.SetParamValue("BlockIndex", blockIndex);
            object time = 0f;
            if (fullCycleSignal.GetParamValue("GetTimeValue", null, out time))
            {
                result = (float)time;
            }
            return result;
        }


        /// <summary>
        /// Follows the same lookup and set-then-query sequence as GetFullCycleSignalTime, but asks
        /// for GetRenneliaValue instead of GetTimeValue.
        /// </summary>
        public static float GetFullCycleRenneliaValue(Signal signal, int blockIndex)
        {
            float result = 0f;
            Signal fullCycleSignal = null;
            if (signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_FULLCYCLE_TIME)
            {
                fullCycleSignal = signal;
            }
            else
            {
                var desSignals = signal.GetDesSignals();
                if (desSignals != null && desSignals.Count > 0)
                {
                    fullCycleSignal = desSignals.Where(sts).FirstOrDefault();
                }
            }

            if (fullCycleSignal == null)
            {
                return result;
            }
            fullCycleSignal.SetParamValue("BlockIndex", blockIndex);
            object time = 0f;
            if (fullCycleSignal.GetParamValue("GetRenneliaValue", null, out time))
            {
                result = (float)time;
            }
            return result;
        }

        /// <summary>
        /// 获取Bode图结果数据
        /// </summary>
        /// <param name="bodeSignal">阶次Bode算法实例</param>
        /// <param name="instantIndex">阶次列索引</param>
        /// <param name="yellowPos">时间游标</param>
        /// <returns></returns>
        public static BodeResult GetBodeResult(Signal bodeSignal, int instantIndex, double yellowPos)
        {
            int cycleCount;
            // Without an order resolution, an all-zero record is returned.
            if (!GetCycleCount(bodeSignal, out cycleCount))
            {
                return new BodeResult();
            }
            float[] OrderResult;
            float time = 0f;

            // In real time the newest stat record is used and instantIndex and yellowPos are
            // ignored; otherwise yellowPos is the time in seconds to read at.
            bool isRealTime = bodeSignal.IsRealTime();
            if (isRealTime)
            {
                OrderResult = BodeData.CalRealTimeData_Stat(bodeSignal, cycleCount, out time);
            }
            else
            {
                OrderResult = BodeData.CalAnalysisData_Stat(bodeSignal, yellowPos, instantIndex, cycleCount, out time);
            }
            // This overload leaves m_RenneliaValue at 0; the block overload fills it in.
            return GetBodeResult(OrderResult, time, bodeSignal);
        }

        /// <summary>
        /// 获取Bode图结果数据
        /// </summary>
        /// <param name="orderSignal">阶次Bode算法实例</param>
        /// <param name="instantIndex">阶次列索引</param>
        /// <param name="blockIndex">块数据位置</param>
        /// <returns></returns>
        public static BodeResult GetBodeResult(Signal orderSignal, int instantIndex, int blockIndex)
        {
            BodeResult result = new BodeResult();
            int cycleCount;
            if (!GetCycleCount(orderSignal, out cycleCount))
            {
                return result;
            }
            float[] OrderResult;
            float time = 0f;
            bool isRealTime = orderSignal.IsRealTime();
            if (isRealTime)
            {
                OrderResult = BodeData.CalRealTimeData_Block(orderSignal, cycleCount, blockIndex, out time);
            }
            else
            {
                OrderResult = BodeData.CalAnalysisData_Block(orderSignal, blockIndex, instantIndex, cycleCount, out time);
            }
            result = GetBodeResult(OrderResult, time, orderSignal);
            // The block overload also fetches the speed for that block from the full-cycle signal.
            result.m_RenneliaValue = GetFullCycleRenneliaValue(orderSignal, blockIndex);
            return result;
        }

        /// <summary>
        /// 获取Bode图结果数据
        /// </summary>
        /// <param name="result"></param>
        /// <param name="time"></param>
        /// <param name="bodeSignal"></param>
        /// <returns></returns>
        private static BodeResult GetBodeResult(float[] result, float time, Signal bodeSignal)
        {
            BodeResult bodeResult = new BodeResult();
            // Anything other than a two-element {amplitude, phase} array gives an empty record.
            if (result == null || result.Length != 2)
            {
                return bodeResult;
            }

            float value = result[0];
            float sum = result[1];
            // The X1 top value is twice the amplitude before rounding, so an amplitude of 1.5
            // passes 3.0 to ExtFun.Round.
            bodeResult.m_TopValueX1 = ExtFun.Round(value * 2, Digital);
            bodeResult.m_FuZhiX1 = ExtFun.Round(value, Digital);
            bodeResult.m_XiangWeiX1 = ExtFun.Round(sum, Digital);
            bodeResult.m_Time = time;
            // The absolute time is the first sample's start time, decoded with
            // DateTime.FromBinary, plus the result time in seconds.
            long binary = bodeSignal.GetStartSampleTime(0);
            bodeResult.m_DateTime = DateTime.FromBinary(binary).AddSeconds(time);
            return bodeResult;
        }


        /// <summary>
        /// Chooses the block (the highest buffered block in real time, otherwise the block at
        /// yellowPos for instantIndex) and leaves the rest of the work to the block overload.
        /// </summary>
        public static FullCycleResult GetFullCycleResult(Signal fullCycleSignal, int instantIndex, double yellowPos, bool isTransFactor, double transFactor, float[] calCoiefs, bool isElectricity)
        {
            bool isRealTime = fullCycleSignal.IsRealTime();
            int blockIndex;
            if (isRealTime)
            {
                blockIndex = fullCycleSignal.GetBufferMaxBlockIndex();
            }
            else
            {
                blockIndex = fullCycleSignal.GetBlockDataIndex(instantIndex, yellowPos);
            }
            return GetFullCycleResult(fullCycleSignal, instantIndex, blockIndex, isTransFactor, transFactor, calCoiefs, isElectricity);
        }

        public static FullCycleResult GetFullCycleResult(Signal fullCycleSignal, int instantIndex, int blockIndex, bool isTransFactor, double transFactor, float[] calCoiefs, bool isElectricity)
        {
            FullCycleResult fullCycleResult = new FullCycleResult();
            int cycleCount;
            bool bHave = GetCycleCount(fullCycleSignal, out cycleCount);
            if (!bHave)
            {
                return fullCycleResult;
            }
            float[] blockData = null;
            float[] xData = null;
            int blockSize = fullCycleSignal.GetAnalysisBlockSize();
            bool isRealTime = fullCycleSignal.IsRealTime();
            if (isRealTime)
            {
                fullCycleSignal.ReadBlockDataFromBuffer(blockIndex, 0, blockSize, ref blockData, ref xData);
            }
            else
            {
                fullCycleSignal.ReadBlockDataFromFile(blockIndex, 0, blockSize, ref blockData, ref xData);
            }
            if (blockData == null || blockData.Length == 0)
            {
                return fullCycleResult;
            }

            // The block is split into cycleCount equal parts, so cycleCount must be positive.
            // Samples left over after the last full part count toward the average but not toward
            // any peak; for example, 1030 samples and 4 cycles give parts of 257 samples with 2
            // left over.
            int cycleDataCount = blockData.Length / cycleCount;
            float[] peakArray = new float[cycleCount];
            for (int i = 0; i < cycleCount; i++)
            {
                float max = blockData[cycleDataCount * i];
                float min = blockData[cycleDataCount * i];
                for (int j = 0; j < cycleDataCount; j++)
                {
                    if (blockData[cycleDataCount * i + j] > max)
                    {
                        max = blockData[cycleDataCount * i + j];
                    }
                    if (blockData[cycleDataCount * i + j] < min)
                    {
                        min = blockData[cycleDataCount * i + j];
                    }
                }
                // This is the peak-to-peak span of one part.
                peakArray[i] = max - min;
            }

            //峰峰值
            float topValue = peakArray[0];
            // The largest span over all parts becomes the top value.
            for (int i = 0; i < peakArray.Length; i++)
            {
                if (topValue < peakArray[i])
                {
                    topValue = peakArray[i];
                }
            }
            fullCycleResult.m_TopValueDirect = ExtFun.Round(topValue, Digital);

            //工位
            float workValue = blockData.Average();
            // The working position is the mean of the whole block, including any leftover samples.
            fullCycleResult.m_WorkPosition = ExtFun.Round(workValue, Digital);

            //间隙、应力
            double JianXi = 0;
            // A transfer factor takes precedence: a position of 5 with a factor of 0.2 gives 1.
            // Otherwise a two-coefficient calibration gives (position - c0) / c1, for example (5 -
            // 1) / 2 = 2. With neither, the gap stays 0.
            if (isTransFactor)
            {
                JianXi = workValue * transFactor;
            }
            else if (calCoiefs != null && calCoiefs.Length == 2)
            {
                JianXi = (workValue - calCoiefs[0]) / calCoiefs[1];
            }
            if (isElectricity)
            {
                // When isElectricity is set, the gap is divided by 1000, so 2 becomes 0.002.
                JianXi /= 1000;
            }
            fullCycleResult.m_JianXi = ExtFun.Round((float)JianXi, JianXiDital);


            // Time and speed come from the full-cycle signal for the same block, and each call
            // sets its BlockIndex again before querying.
            fullCycleResult.m_Time = GetFullCycleSignalTime(fullCycleSignal, blockIndex);
            fullCycleResult.m_RenneliaValue = GetFullCycleRenneliaValue(fullCycleSignal, blockIndex);
            long binary = fullCycleSignal.GetStartSampleTime(0);
            // The timestamp is built the same way as for Bode results: the start-time base plus
            // this block's time in seconds.
            fullCycleResult.m_DateTime = DateTime.FromBinary(binary).AddSeconds(fullCycleResult.m_Time);
            return fullCycleResult;
        }
    }
}
