/*
 * Extracts the amplitude and phase for one order from spectrum data stored as interleaved real and
 * imaginary values. The four public methods differ only in where that data comes from: the newest
 * real-time stat record, a real-time buffer block, a stat record read from file at a given time,
 * or a file block. Each passes the data to GetCalOrder and returns {amplitude, phase}, or {0, 0}
 * when nothing is read. The time out value travels with the result so callers can time-stamp it.
 */
using System;
using System.Collections.Generic;
using Algorithm;
using ObdeVio;

namespace ZalneBex
{
    public class BodeData
    {
        /// <summary>
        /// 计算实时阶次统计数据
        /// </summary>
        /// <param name="signal">信号实例</param>
        /// <param name="Order">阶次</param>
        /// <returns>阶次数据：模值和相位角</returns>
        public static float[] CalRealTimeData_Stat(Signal signal, int Order, out float time)
        {
            time = 0;
            List<STATDATA> lstStatData;
            // Only the newest stat record is fetched, and its Z data holds the spectrum.
            signal.GetLastStatData(1, out lstStatData);
            if (lstStatData == null || lstStatData.Count == 0)
            {
                return new float[2];
            }
            time = (float)lstStatData[0].time;
            return GetCalOrder(lstStatData[0].zData, Order);
        }

        /// <summary>
        /// 计算实时阶次块数据
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="Order"></param>
        /// <param name="time"></param>
        /// <param name="blockIndex"></param>
        /// <returns></returns>
        public static float[] CalRealTimeData_Block(Signal signal, int Order, int blockIndex, out float time)
        {
            // The time comes from the full-cycle signal before the read, so it is returned even
            // when the block turns out to be empty.
            time = OrderHelper.GetFullCycleSignalTime(signal, blockIndex);
            float[] pData = null;
            float[] pXData = null;
            // Reads one analysis block, starting from the beginning of the block.
            signal.ReadBlockDataFromBuffer(blockIndex, 0, signal.GetAnalysisBlockSize(), ref pData, ref pXData);

            if (pData == null || pData.Length == 0)
            {
                return new float[2];
            }
            return GetCalOrder(pData, Order);
        }

        /// <summary>
        /// 计算分析阶次统计数据
        /// </summary>
        /// <param name="signal">信号实例</param>
        /// <param name="Order">阶次</param>
        /// <returns>阶次数据：模值和相位角</returns>
        public static float[] CalAnalysisData_Stat(Signal signal, double startTime, int instantIndex, int Order, out float time)
        {
            time = 0;
            float[] pXData, pfltData;
            List<float[]> lstzdata;
            // The time in seconds becomes a truncated sample index, so 2.5 s at 1000 Hz reads one
            // record starting at sample 2500.
            signal.ReadStatDataFromFile(instantIndex, (long)(startTime * signal.GetSampleFreq()), 1, out pfltData, out pXData, out lstzdata);
            if (lstzdata == null || lstzdata.Count == 0)
            {
                return new float[2];
            }
            // The record's X value is used as its time.
            time = pXData[0];
            pXData = null;
            pfltData = null;
            return GetCalOrder(lstzdata[0], Order);
        }

        /// <summary>
        /// 计算分析阶次块数据
        /// </summary>
        /// <param name="signal">信号实例</param>
        /// <param name="blockIndex">块位置</param>
        /// <param name="instantIndex">列号</param>
        /// <returns>阶次数据：模值和相位角</returns>
        public static float[] CalAnalysisData_Block(Signal signal, int blockIndex, int instantIndex, int Order, out float time)
        {
            time = OrderHelper.GetFullCycleSignalTime(signal, blockIndex);
            float[] pXData = null, pData = null;
            signal.ReadBlockDataFromFile(blockIndex, 0, signal.GetAnalysisBlockSize(), ref pData, ref pXData);
            if (pData == null || pData.Length == 0)
            {
                return new float[2];
            }
            return GetCalOrder(pData, Order);
        }

        private static float[] GetCalOrder(float[] data, int Order)
        {
            float[] OrderResult = new float[2];
            if (data == null || data.Length == 0)
            {
                return OrderResult;
            }

            //阶次1 取面积 (data.Length/2)/阶次1的个数
            if (data != null && data.Length > 1 && Order > 0)
            {
                // A positive order picks its real/imaginary pair at indices 2·Order and 2·Order+1;
                // for example, order 3 uses data[6] and data[7], so data must hold at least
                // 2·Order+2 values.
                CalOrder(out OrderResult[0], out OrderResult[1],
                           new float[] { data[Order * 2], data[Order * 2 + 1] });
            }
            else//从频谱通道取值求总值
            {
                // An order of 0 or less combines the whole spectrum, while a one-element array
                // ends up as {0, 0}.
                CalOrder(out OrderResult[0], out OrderResult[1], data);
            }

            return OrderResult;
        }

        /// <summary>
        /// 根据傅里叶变换后的实虚部数据
        /// 得到模值和相位角
        /// </summary>
        /// <param name="ampValue"></param>
        /// <param name="angle"></param>
        /// <param name="data"></param>
        private static void CalOrder(out float ampValue, out float angle, params float[] data)
        {
            // The data is walked in pairs, so its length must be even; fewer than two values yield
            // an amplitude of 0 and a phase of 0.
            ampValue = angle = 0;
            //判断参数
            if (data == null || data.Length <= 1)
            {
                return;
            }
            //计算实部、虚部平方和

            double sumValue = 0;
            float sumReal = 0, sumVirtual = 0;

            for (int i = 0; i < data.Length; i += 2)
            {
                // The amplitude is the square root of the summed squared magnitudes, while the
                // phase comes from the summed real and imaginary parts; for the single pair (3,
                // 4), the amplitude is 5.
                sumValue += data[i] * data[i] + data[i + 1] * data[i + 1];
                sumReal += data[i];
                sumVirtual += data[i + 1];
            }

            ampValue = ((float)Math.Sqrt(sumValue));
            angle = Utility.CalPhaseToAngle(sumReal, sumVirtual);
        }
    }
}
