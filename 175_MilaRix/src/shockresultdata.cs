/*
 * Defines the per-position result record read from a row of text fields. ValueInfo pairs a value
 * with a flag marking it as the extreme, and FreqValueInfo adds a frequency. ResultData fills one
 * ValueInfo for the time peak and two FreqValueInfo for the 8K and 4K peaks, plus a sensor id and
 * a conversion factor. Every flag starts false from these constructors, so readers of m_IsMaxValue
 * depend on it being set afterwards.
 */
using System.Collections.Generic;
using ObdeVio;

namespace MilaRix
{
    public class ValueInfo
    {
        // 数值
        public float m_MaxValue;

        // 是否是最值
        public bool m_IsMaxValue;

        public ValueInfo(float maxValue, bool isMaxValue = false)
        {
            m_MaxValue = maxValue;
            m_IsMaxValue = isMaxValue;
        }
    }

    public class FreqValueInfo : ValueInfo
    {
        // 频率
        public float m_Freq;

        public FreqValueInfo(float maxValue, float freq, bool isMaxValue = false)
            : base(maxValue, isMaxValue)
        {
            m_Freq = freq;
        }
    }

    public class ResultData
    {
        /// <summary>
        /// 当前数据的个数
        /// </summary>
        public const int DataCount = 8;

        // 位置信息
        public PositionInfo m_PositionInfo;

        #region 新增的数据
        // 基本全是从excel那边传输过来的，基本不是从设备直接传过来
        // 这些数据在分析完后从这边就可以直接获得了

        // 最大时间 -- 最值可能为0，用IsMaxValue来判断是最大值还是最小值。
        public ValueInfo m_TimeMax;

        // 8K的最大加速度和频率
        public FreqValueInfo m_EightKMax;

        // 4K的最大加速度和频率
        public FreqValueInfo m_FourKMax;

        // 传感器Id
        public int m_SensorId;

        // 转换因子
        public float m_TransFactor;
        #endregion

        #region 构造方法
        public ResultData(List<string> lstData)
        {
            // Only a row of exactly eight fields is parsed, in the order: position, time peak, 8K
            // peak and frequency, 4K peak and frequency, sensor id, factor. Null or any other
            // length yields placeholders with position number -1 and sensor id -1.
            if (lstData != null && lstData.Count == DataCount)
            {
                string strPosition = lstData[0];
                int positionNumber;
                string direction;
                // The parse result is ignored. For a text such as "abc", the number stays -1 and
                // the direction empty, but the raw text is still kept as the position string.
                WpfSensorParam.GetPositionNumber(strPosition, out positionNumber, out direction);
                m_PositionInfo = new PositionInfo(positionNumber, direction, strPosition);
                m_TimeMax = new ValueInfo(ExtFun.ToFloat(lstData[1]));
                m_EightKMax = new FreqValueInfo(ExtFun.ToFloat(lstData[2]), ExtFun.ToFloat(lstData[3]));
                m_FourKMax = new FreqValueInfo(ExtFun.ToFloat(lstData[4]), ExtFun.ToFloat(lstData[5]));
                m_SensorId = ExtFun.ToInt(lstData[6]);
                m_TransFactor = ExtFun.ToFloat(lstData[7]);
            }
            else
            {
                m_PositionInfo = new PositionInfo(-1, "", "");
                m_TimeMax = new ValueInfo(0);
                m_EightKMax = new FreqValueInfo(0, 0);
                m_FourKMax = new FreqValueInfo(0, 0);
                m_SensorId = -1;
                m_TransFactor = 0;
            }
        }
        #endregion

        #region 排序
        /// <summary>
        /// 排序
        /// </summary>
        public static int Sort(ResultData result1, ResultData result2)
        {
            // Orders ascending by position number, then by direction enum value, so results for 3
            // come before 10 even though "10x" would sort first as text. An equal number and
            // direction return 0.
            int number1 = result1.m_PositionInfo.m_PositionNumber;
            int number2 = result2.m_PositionInfo.m_PositionNumber;
            if (number1 > number2)
            {
                return 1;
            }
            else if (number1 < number2)
            {
                return -1;
            }
            else
            {
                int dir1 = (int)result1.m_PositionInfo.m_DirectionEnum;
                int dir2 = (int)result2.m_PositionInfo.m_DirectionEnum;
                if (dir1 > dir2)
                {
                    return 1;
                }
                else if (dir1 < dir2)
                {
                    return -1;
                }
            }
            return 0;
        }
        #endregion
    }
}
