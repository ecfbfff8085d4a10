/*
 * Holds the stable-analysis algorithm settings and moves them to and from XML child elements.
 * ReadAlgParam and SaveAlgParam use the same element names, so a saved node can be read back. Enum
 * fields are read as integers into locals and then cast.
 */
namespace AnalysisStable
{
    using System.Xml;

    public class StableAlgParam
    {
        public const string XML_STABLEALGPARAM = "StableAlgParam";
        public const string XML_TRAINSORT = "TrainSort";
        public const string XML_TESTSPEED = "TestSpeed";
        public const string XML_SPEEDLEVEL = "SpeedLevel";
        public const string XML_AXESWEIGHT = "AxesWeight";
        public const string XML_WHEELBASE = "WheelBase";
        public const string XML_AXESSTYLE = "AxesStyle";
        public const string XML_WHEELDIAMETER = "WheelDiameter";
        public const string XML_SPEEDMODE = "SpeedMode";
        public TRAIN_SORT m_nTrainSort;
        /// <summary>
        /// The default maximum test speed is 100 and the speed step is 10; StableSignal exposes
        /// them as MaxSpeed and SpeedStep.
        /// </summary>
        public int m_nMaxTestSpeed = 100;
        public int m_nSpeedLevel = 10;
        public float m_fltAxesWeight;
        public float m_fltWheelbase;
        /// <summary>
        /// m_nInterval is neither read nor saved, so it stays 20 unless code sets it. StableSignal
        /// multiplies it by the sample frequency to get the statistic interval in samples.
        /// </summary>
        public int m_nInterval = 20;
        public AXES_STYLE m_nAxesStyle;
        public float m_fltWheelDiameter;
        public SPEED_MODE m_nSpeedMode;

        public StableAlgParam()
        {
            this.m_nTrainSort = TRAIN_SORT.TRAIN_TYPE_JICHE;
            this.m_nAxesStyle = AXES_STYLE.AXES_TYPE_BOBO;
            this.m_nSpeedMode = SPEED_MODE.SPEED_CHANNEL;
            this.m_fltWheelDiameter = 20f;
        }

        /// <summary>
        /// Every field is a value type or an enum, so the memberwise copy is fully independent of
        /// the source.
        /// </summary>
        public StableAlgParam Clone()
        {
            return (StableAlgParam)base.MemberwiseClone();
        }

        public void ReadAlgParam(XmlNode node)
        {
            // The cast does not check the value, so a number outside TRAIN_SORT's members is kept
            // as it is; AxesStyle and SpeedMode below are cast the same way.
            int trainSort = 0;
            ObdeVio.ExtFun.GetValue(node, "TrainSort", ref trainSort);
            this.m_nTrainSort = (TRAIN_SORT)trainSort;
            ObdeVio.ExtFun.GetValue(node, "TestSpeed", ref this.m_nMaxTestSpeed);
            ObdeVio.ExtFun.GetValue(node, "SpeedLevel", ref this.m_nSpeedLevel);
            ObdeVio.ExtFun.GetValue(node, "AxesWeight", ref this.m_fltAxesWeight);
            ObdeVio.ExtFun.GetValue(node, "WheelBase", ref this.m_fltWheelbase);
            int axesStyle = 0;
            ObdeVio.ExtFun.GetValue(node, "AxesStyle", ref axesStyle);
            this.m_nAxesStyle = (AXES_STYLE)axesStyle;
            ObdeVio.ExtFun.GetValue(node, "WheelDiameter", ref this.m_fltWheelDiameter);
            int speedMode = 0;
            ObdeVio.ExtFun.GetValue(node, "SpeedMode", ref speedMode);
            this.m_nSpeedMode = (SPEED_MODE)speedMode;
        }

        /// <summary>
        /// Writes one child for every field except m_nInterval, under the names that ReadAlgParam
        /// looks up.
        /// </summary>
        public void SaveAlgParam(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, "TrainSort", (int)this.m_nTrainSort);
            ObdeVio.ExtFun.AddChild(node, "TestSpeed", this.m_nMaxTestSpeed);
            ObdeVio.ExtFun.AddChild(node, "SpeedLevel", this.m_nSpeedLevel);
            ObdeVio.ExtFun.AddChild(node, "AxesWeight", this.m_fltAxesWeight);
            ObdeVio.ExtFun.AddChild(node, "WheelBase", this.m_fltWheelbase);
            ObdeVio.ExtFun.AddChild(node, "AxesStyle", this.m_nAxesStyle);
            ObdeVio.ExtFun.AddChild(node, "WheelDiameter", this.m_fltWheelDiameter);
            ObdeVio.ExtFun.AddChild(node, "SpeedMode", this.m_nSpeedMode);
        }
    }
}
