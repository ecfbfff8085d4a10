/*
 * Holds the display settings of two bar and digital views: threshold values, the brushes drawn
 * with them and show flags. BarParam keeps a shown coordinate range inside a range taken from the
 * signal: the maximum is capped at the signal maximum and the minimum is raised to the signal
 * minimum. Each signal bound is stored before its shown value is set, so the clamp always compares
 * against the current bound. DigitalParam pairs an upper and a lower threshold with flags for
 * whether each one has been crossed, starting at +500 and -500 with red brushes.
 */
using System.Drawing;
using Algorithm;
using ExportDataPlugin;
using ExportData;

namespace ViewControl
{
    //用于预留显示参数
    class BarParam
    {
        //高字符
        public float m_UpValue1
        {
            get;
            set;
        }

        //低字符
        public float m_UpValue2
        {
            get;
            set;
        }

        public bool m_IsShowSetCoordinate;//是否显示坐标提示

        public double m_dMinCoordValue;//默认最小提示

        public double m_dMaxCoordValue;//默认最大提示

        private double m_SignalMaxCoordValue;//根据信号提示的最大坐标

        private double m_SignalMinCoordValue;//根据信号提示的最小坐标


        public bool m_IsShowDisplayString;//是否需要显示提示字符串


        //高字符对应的颜色
        public SolidBrush m_BrushForUpValue1
        {
            get;
            set;
        }

        //低字符对应的颜色
        public SolidBrush m_BrushForUpValue2
        {
            get;
            set;
        }

        /// <summary>
        /// The signal bound is assigned before SetMaxCoordValue and SetMinCoordValue run, because
        /// the clamp reads it; with signalMaxValue 100 and maxValue 150, m_dMaxCoordValue becomes
        /// 100.
        /// </summary>
        public BarParam(double signalMaxValue, double maxValue,double signalMinValue,double minValue ,float upValue1, float upValue2)
        {
            m_IsShowSetCoordinate = true;
            m_IsShowDisplayString = true;
            m_SignalMaxCoordValue = signalMaxValue;
            SetMaxCoordValue(maxValue);

            m_SignalMinCoordValue = signalMinValue;
            SetMinCoordValue(minValue);


            m_UpValue1 = upValue1;
            m_UpValue2 = upValue2;
            
            m_BrushForUpValue1 = new SolidBrush(Color.Blue);
            m_BrushForUpValue2 = new SolidBrush(Color.Red);
        }

        public void SetSignalMaxCoordValue(double dValue)
        {
            m_SignalMaxCoordValue = dValue;
            // Re-applies the stored maximum against the new bound, which can only lower it: if 150
            // was clamped to 100 and the bound is then raised to 200, the maximum stays 100,
            // because the original 150 was never kept.
            SetMaxCoordValue(m_dMaxCoordValue);
        }

        public void SetMaxCoordValue(double dValue)
        {
            // Only a value above the bound is cut; a value equal to or below it is stored
            // unchanged.
            if (dValue > m_SignalMaxCoordValue)
            {
                m_dMaxCoordValue = m_SignalMaxCoordValue;
            }
            else
            {
                m_dMaxCoordValue = dValue;
            }
        }

        public void SetSignalMinCoordValue(double dValue)
        {
            m_SignalMinCoordValue = dValue;
            // Mirrors SetSignalMaxCoordValue: the current minimum can only be raised by a new
            // bound and is never lowered back.
            SetMinCoordValue(m_dMinCoordValue);
        }

        public void SetMinCoordValue(double dValue)
        {
            // Only a value below the bound is replaced; with bound -10, a request of -20 stores
            // -10 and a request of 5 stores 5.
            if (dValue < m_SignalMinCoordValue)
            {
                m_dMinCoordValue = m_SignalMinCoordValue;
            }
            else
            {
                m_dMinCoordValue = dValue;
            }
        }

    }

    //数字直接组态界面，用来控制是否显示极值显示框
    class DigitalParam
    {
        //高越阀值
        public double m_UpValue 
        {
            get;
            set;
        }

        //低越阀值
        public double m_LowValue
        {
            get;
            set;
            
        }

        //是否已经越高阀值了
        public bool m_bUp;

        //是否已经越低阀值了
        public bool m_bLow;

        //越高阀值对应的颜色
        public SolidBrush m_BrushForUpValue
        {
            get;
            set;
        }

        //越低阀值对应的颜色
        public SolidBrush m_BrushForLowValue
        {
            get;
            set;
        }

        public DigitalParam()
        {
            // Both crossing flags start cleared, so nothing counts as out of range until some
            // other code sets them.
            m_bUp = false;
            m_bLow = false;
            m_UpValue = 500;
            m_LowValue = -500;
            m_BrushForUpValue = new SolidBrush(Color.Red);
            m_BrushForLowValue = new SolidBrush(Color.Red);
        }

    }
}
