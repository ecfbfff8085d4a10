/*
 * Constants and small value types for the Lorravio report: axis limits for its scatter and
 * histogram views, integer codes for limit line types, and time-stamped value and frequency
 * records. PVSValue.GetPVSValue reduces an array to the square root of the sum of its squares.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CommonReport.Lorravio
{
    /// <summary>
    /// 设置限界参数
    /// </summary>
    public class LorravioLineCoordValue
    {
        public const int MinX = 1;
        public const int MaxX = 100;

        public const int ScatterMinY = 1;
        /// <summary>
        /// The histogram Y axis starts at 0, while the scatter Y axis starts at 1; both share MaxY
        /// and the X range 1 to 100.
        /// </summary>
        public const int HistogramMinY = 0;
        public const int MaxY = 300;

    }

    /// <summary>
    /// 限界线类型
    /// </summary>
    public class LorravioLineType
    {
        public const int Bs6472_XY = 0;
        public const int Bs6472_Z = 1;
        public const int USBM_0 = 2;
        public const int USBM_1 = 3;
        public const int USBM_2 = 4;
    }

    /// <summary>
    /// Pairs a time with a peak value and the frequency where it was found; WpfSignal creates
    /// these, one per analysed block.
    /// </summary>
    public struct PPVValue
    {
        public DateTime m_Time;
        public float m_Value;
        public float m_Freq;
        public PPVValue(DateTime time, float val, float freq)
        {
            m_Time = time;
            m_Value = val;
            m_Freq = freq;
        }

    }
    public struct PVSValue
    {
        public DateTime m_Time;
        public float m_Value;
        public float m_Freq;
        public PVSValue(DateTime time, float val, float freq)
        {
            m_Time = time;
            m_Value = val;
            m_Freq = freq;
        }

        /// <summary>
        /// 根据频谱值计算出PVS
        /// </summary>
        /// <param name="fltArray"></param>
        /// <returns></returns>
        public static float GetPVSValue(float[] fltArray)
        {
            // Example: {3, 4} gives the square root of 9 + 16, which is 5; an empty array gives 0,
            // and the sum is kept in float.
            float rtn = 0f;
            for (int i = 0; i < fltArray.Length; i++)
            {
                rtn += fltArray[i] * fltArray[i];
            }
            return (float)Math.Sqrt(rtn);
        }
    }
}
