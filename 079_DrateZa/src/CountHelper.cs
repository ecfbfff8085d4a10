/*
 * Estimates how many data points a staircase scan produces by repeating integer code arithmetic.
 * Each method scales the potential range into step codes around 32768, then divides the span it
 * covers by the per-step code, using GetInt for every float-to-int step. The static
 * IsSoftWareLogic switch picks the conversion GetInt uses; the shown code never sets it, so
 * GetInt_HardWare is used. The step is given in millivolts, while the potentials are used
 * unscaled.
 */
using System;

namespace DrateZa
{
    public class CountHelper
    {
        /// <summary>
        /// 软件逻辑
        /// </summary>
        private static bool IsSoftWareLogic = false;

        /// <summary>
        /// 阶梯线性扫描 数据量
        /// </summary>
        /// <param name="eStart">电位起始值</param>
        /// <param name="eEnd">电位终止值</param>
        /// <param name="eStep">电位步长 单位mV</param>
        /// <returns>数据量</returns>
        public static int GetStaircaseLinearCount(float eStart, float eEnd, float eStep)
        {
            // Convert the millivolt step into the unit of eStart and eEnd, so the ratios below
            // have no unit.
            eStep /= 1000f;

            float delRand = Math.Abs(eStart - eEnd);

            // 电压增量码字
            int dacDV = GetInt(65536f * eStep / delRand);

            #region 扫描代码字

            // 锯齿波
            float jcSawToothScanBegin = delRand / 2 / eStep * dacDV * 1;
            // Trace for start 0, end 1 and step 10 mV: eStep is 0.01 and dacDV is GetInt(655.36) =
            // 655. The half span is 0.5 / 0.01 * 655 = 32750, so begin is 18 and end is 65518. The
            // count is then 65500 / 655 + 1 = 101.
            int jcScanBegin = GetInt(32768f - jcSawToothScanBegin);
            int jcScanEnd = GetInt(32768f + jcSawToothScanBegin);

            // 阶跃波
            //JCSCAN_STEPWAVE_VOLTAGE
            int jcStepWaveVoltage = GetInt(65536f * eStep / delRand);

            #endregion

            // 数据量
            int dataCountBY_Artificial = Math.Abs(jcScanEnd - jcScanBegin) / jcStepWaveVoltage + 1;

            // Integer division truncates, and the +1 counts the starting point.
            return dataCountBY_Artificial;
        }

        /// <summary>
        /// 阶梯循环扫描 数据量
        /// </summary>
        /// <param name="eStart">起始电位</param>
        /// <param name="eEnd">终止电位</param>
        /// <param name="ePeak">峰值电位</param>
        /// <param name="eStep">电位步长 单位mV</param>
        /// <returns>数据量</returns>
        public static int GetStaircaseCyclicCount(float eStart, float eEnd, float ePeak, float eStep)
        {
            // Same millivolt conversion; both legs below share this step.
            eStep /= 1000f;

            //峰值与起始的扫描电压之差 半个扫描周期时间
            float deltaPeakST = Math.Abs(eStart - ePeak);
            // halfTimePS and halfTimePE are half the number of steps in each leg. GetInt truncates
            // them after adding a tiny bias.
            int halfTimePS = GetInt(deltaPeakST * 0.5f / eStep);

            //峰值与终止的扫描电压之差 半个扫描周期时间
            float deltaPeakEnd = Math.Abs(ePeak - eEnd);
            int halfTimePE = GetInt(deltaPeakEnd * 0.5f / eStep);

            //扫描点 数据量  扫起始到结束
            int dataCountBY_Artificial_St2End = 0;

            // Holds a placeholder until one branch below replaces it with the step code of the
            // longer leg.
            int flagUDA = int.MaxValue;

            // Step code for each leg: the 65536 code range scaled by step over leg length. The
            // longer leg gets the smaller code.
            int timePE = GetInt(65536f * eStep / deltaPeakEnd);
            int timePS = GetInt(65536f * eStep / deltaPeakST);
            float LowfreqWaveStartMaxScan = 0f, LowfreqWaveStartMinScan = 0f, LowfreqWaveEndMinScan = 0f;
            // The longer leg is centred on 32768. The shorter leg is laid onto the same scale from
            // the bottom, so both spans are measured with the one step code in flagUDA.
            if (deltaPeakEnd > deltaPeakST)
            {
                LowfreqWaveStartMaxScan = 32768f + halfTimePE * timePE * 1;
                LowfreqWaveStartMinScan = 32768f - halfTimePE * timePE * 1;
                LowfreqWaveEndMinScan = LowfreqWaveStartMinScan + 2f * halfTimePS * timePE;
                flagUDA = timePE;
            }
            else
            {
                LowfreqWaveEndMinScan = 32768f + halfTimePS * timePS * 1;
                LowfreqWaveStartMinScan = 32768f - halfTimePS * timePS * 1;
                LowfreqWaveStartMaxScan = LowfreqWaveStartMinScan + 2f * halfTimePE * timePS;
                flagUDA = timePS;
            }
            // Each leg adds its span divided by the shared step, and +2 counts the start point of
            // each leg. Trace for start 0, peak 1, end 0.5, step 10 mV: halfTimePS is 50,
            // halfTimePE is 25, timePS is 655 and the else branch runs. That gives 65500 / 655 +
            // 32750 / 655 + 2 = 152.
            dataCountBY_Artificial_St2End = Math.Abs((int)LowfreqWaveStartMinScan - (int)LowfreqWaveEndMinScan) / flagUDA
                + Math.Abs((int)LowfreqWaveStartMinScan - (int)LowfreqWaveStartMaxScan) / flagUDA + 2;


            return dataCountBY_Artificial_St2End;
        }

        /// <summary>
        /// 代码
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        private static int GetInt(float val)
        {
            int result = 0;
            if (IsSoftWareLogic)
            {
                result = GetInt_SoftWare(val);
            }
            else
            {
                result = GetInt_HardWare(val);
            }
            return result;
        }

        /// <summary>
        /// 软件逻辑
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        private static int GetInt_SoftWare(float val)
        {
            // Text that parses as a whole number, such as "655", is used directly. Anything with a
            // fraction or an exponent falls back to a truncating cast.
            string strVal = val.ToString();
            int result = 0;
            if (!int.TryParse(strVal, out result))
            {
                result = (int)val;
            }

            return result;
        }

        /// <summary>
        /// 硬件逻辑
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        private static int GetInt_HardWare(float val)
        {
            // The small bias lets a value that float arithmetic leaves just under a whole number,
            // such as 49.99999, still give 50. Negative values truncate toward zero.
            val += 0.0001f;
            return (int)val;
        }
    }
}
