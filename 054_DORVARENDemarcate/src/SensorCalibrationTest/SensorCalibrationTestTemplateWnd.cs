/*
 * Holds the editable parameters of a sensor calibration template as fields with defaults, such as
 * gear 3, result precision 4 and maximum voltage 7000, behind plain get/set properties. A caller
 * sets these before showing the window. DHWindow_Loaded copies them into the text boxes.
 * btnSubmit_Click writes the edited values back and rebuilds MeasureRanges. The SensorType and
 * ExtendParameter properties use fields declared in the other part of this partial class.
 */
using System;
using System.Collections.Generic;

namespace DORVAREN.Demarcate.SensorCalibrationTest
{
    public partial class SensorCalibrationTestTemplateWnd : System.Windows.Window
    {
        /// <summary>
        /// btnSubmit_Click replaces this with a new list, so a reference obtained before submitting
        /// does not see the ranges built on submit.
        /// </summary>
        private List<MeasureRange<TestSensorRangeValue, float>> m_measureRanges = new List<MeasureRange<TestSensorRangeValue, float>>();

        /// <summary>
        /// 传感器校准模版参数
        /// </summary>
        public List<MeasureRange<TestSensorRangeValue, float>> MeasureRanges
        {
            // Returns the list itself, so callers can change its contents in place.
            get { return m_measureRanges; }
            set { m_measureRanges = value; }
        }

        private string m_sTemplateName  = String.Empty;
        /// <summary>
        /// Submitting always resets this to 3, whatever was set through the Gear property.
        /// </summary>
        private int    m_Gear           = 3;

        private int m_ResultPrecision   = 4;
        private int m_RefPeriodicity    = 10;
        private int m_DelayTime         = 1;
        private int m_StablePrecision   = 2;
        /// <summary>
        /// Submit parses the text box with argument 100, not this default of 7000, and
        /// tbMaxVoltage_LostFocus restores the text from this field.
        /// </summary>
        private int m_MaxVoltage        = 7000;
        /// <summary>
        /// 传感器校准模版名称
        /// </summary>
        public string TemplateName
        {
            get { return m_sTemplateName; }
            set { m_sTemplateName = value; }
        } 

        /// <summary>
        /// 传感器校准模版增益
        /// </summary>
        public int Gear
        {
            get { return m_Gear; }
            set { m_Gear = value; }
        }

        /// <summary>
        /// 传感器校准模版传感器类型
        /// </summary>
        public int SensorType
        {
            get { return m_SensorType; }
            set { m_SensorType = value; }
        }

        /// <summary>
        /// 传感器校准模版结果精度
        /// </summary>
        public int ResultPrecision
        {
            get { return m_ResultPrecision; }
            set { m_ResultPrecision = value; }
        }

        /// <summary>
        /// 传感器校准模版标准周期
        /// </summary>
        public int RefPeriodicity
        {
            get { return m_RefPeriodicity; }
            set { m_RefPeriodicity = value; }
        }

        /// <summary>
        /// 传感器校准模版延时时间
        /// </summary>
        public int DelayTime
        {
            get { return m_DelayTime; }
            set { m_DelayTime = value; }
        }


        /// <summary>
        /// 传感器校准模版稳定度
        /// </summary>
        public int StablePrecision
        {
            get { return m_StablePrecision; }
            set { m_StablePrecision = value; }
        }


        /// <summary>
        /// 采集的最大电压
        /// </summary>
        public int MaxVoltage
        {
            get { return m_MaxVoltage; }
            set { m_MaxVoltage = value; }
        }

        /// <summary>
        /// 扩展参数
        /// </summary>
        public SensorCalibrationTestExtendTemplate ExtendParameter
        {
            get
            {
                return m_extendParameter;
            }
            set
            {
                m_extendParameter = value;
            }
        }
    }
}
