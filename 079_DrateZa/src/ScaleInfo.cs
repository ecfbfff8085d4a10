/*
 * Holds the drawing scale settings for a recorder chart and stores them as XML. The constructor
 * fills in defaults, and Clone makes an independent copy because every field is a value type.
 * SaveLayOut and LoadLayOut write and read each field as a child element named by the private Xml_
 * constants. A field added to one of them must be added to the other under the same name.
 */
using System.Xml;
using ObdeVio;

namespace DrateZa
{
    /// <summary>
    /// XYRecorder绘图配置
    /// </summary>
    public class ScaleInfo
    {
        public const float RecorderYAutoScaleCoiefDefultValue = 1.0f;
        public const int DefaultYDigitalCount = 3;
        public const string Xml_ScaleInfo = "ScaleInfo";

        /// <summary>
        /// 实验索引
        /// </summary>
        private const string Xml_ExprimentIndex = "ExprimentIndex";
        /// <summary>
        /// 是否自动缩放画图
        /// </summary>
        private const string Xml_IsAutoScale = "IsAutoScale";
        /// <summary>
        /// 自动缩放画图
        /// </summary>
        private const string Xml_RecorderYAutoScaleCoief = "RecorderYAutoScaleCoief";
        /// <summary>
        /// 缩放
        /// </summary>
        private const string Xml_ValueCoief = "ValueCoief";
        /// <summary>
        /// 最小值
        /// </summary>
        private const string XML_Min = "Min";
        /// <summary>
        /// 最大值
        /// </summary>
        private const string XML_Max = "Max";
        /// <summary>
        /// 是否画圆
        /// </summary>
        private const string Xml_IsDrawCicle = "IsDrawCicle";
        /// <summary>
        /// 保存数字点数的方式
        /// </summary>
        private const string Xml_YDigitalCount = "YDigitalCount";
        /// <summary>
        /// 自动缩放比
        /// </summary>
        private const string Xml_XYRecorderXAutoScaleCoief = "XYRecorderXAutoScaleCoief";
        /// <summary>
        /// 实验索引
        /// </summary>
        public int ExprimentIndex;
        /// <summary>
        /// 是否自动缩放画图
        /// </summary>
        public bool IsAutoScale;
        /// <summary>
        /// 自动缩放画图
        /// </summary>
        public float RecorderYAutoScaleCoief;
        /// <summary>
        /// 自动缩放比
        /// </summary>
        public float XYRecorderXAutoScaleCoief;
        /// <summary>
        /// 最小值
        /// </summary>
        public double MinValue;
        /// <summary>
        /// 最大值
        /// </summary>
        public double MaxValue;
        /// <summary>
        /// 缩放
        /// </summary>
        public float ValueCoief;
        /// <summary>
        /// 是否画圆
        /// </summary>
        public bool IsDrawCicle;
        /// <summary>
        /// 保存数字点数的方式
        /// </summary>
        public int YDigitalCount;

        /// <summary>
        /// Every setting gets a value here, so an instance is usable before any LoadLayOut call.
        /// The Y auto-scale coefficient and the digit count take their values from the public
        /// constants.
        /// </summary>
        public ScaleInfo()
        {
            ExprimentIndex = 0;
            IsAutoScale = true;
            RecorderYAutoScaleCoief = RecorderYAutoScaleCoiefDefultValue;
            MinValue = 0;
            MaxValue = 10;
            ValueCoief = 1000f;
            IsDrawCicle = false;
            YDigitalCount = DefaultYDigitalCount;
            XYRecorderXAutoScaleCoief = 30.0f;
        }
        public ScaleInfo Clone()
        {
            // MemberwiseClone is enough because all fields are value types, so changing the copy
            // never affects the original.
            return (ScaleInfo)this.MemberwiseClone();
        }

        /// <summary>
        /// Writes the nine fields as children of root in a fixed order. Xml_ScaleInfo is not used
        /// here, so the caller supplies the enclosing element.
        /// </summary>
        public void SaveLayOut(XmlElement root)
        {
            ObdeVio.ExtFun.AddChild(root, Xml_ExprimentIndex, ExprimentIndex);
            ObdeVio.ExtFun.AddChild(root, Xml_IsAutoScale, IsAutoScale);
            ObdeVio.ExtFun.AddChild(root, Xml_RecorderYAutoScaleCoief, RecorderYAutoScaleCoief);
            ObdeVio.ExtFun.AddChild(root, XML_Min, MinValue);
            ObdeVio.ExtFun.AddChild(root, XML_Max, MaxValue);
            ObdeVio.ExtFun.AddChild(root, Xml_ValueCoief, ValueCoief);
            ObdeVio.ExtFun.AddChild(root, Xml_IsDrawCicle, IsDrawCicle);
            ObdeVio.ExtFun.AddChild(root, Xml_YDigitalCount, YDigitalCount);
            ObdeVio.ExtFun.AddChild(root, Xml_XYRecorderXAutoScaleCoief, XYRecorderXAutoScaleCoief);
        }
        public void LoadLayOut(XmlNode node)
        {
            // Reads back the same element names that SaveLayOut writes, each into its field by
            // ref.
            ObdeVio.ExtFun.GetValue(node, Xml_ExprimentIndex, ref ExprimentIndex);
            ObdeVio.ExtFun.GetValue(node, Xml_IsAutoScale, ref IsAutoScale);
            ObdeVio.ExtFun.GetValue(node, Xml_RecorderYAutoScaleCoief, ref RecorderYAutoScaleCoief);
            ObdeVio.ExtFun.GetValue(node, XML_Min, ref MinValue);
            ObdeVio.ExtFun.GetValue(node, XML_Max, ref MaxValue);
            ObdeVio.ExtFun.GetValue(node, Xml_ValueCoief, ref ValueCoief);
            ObdeVio.ExtFun.GetValue(node, Xml_IsDrawCicle, ref IsDrawCicle);
            ObdeVio.ExtFun.GetValue(node, Xml_YDigitalCount, ref YDigitalCount);
            ObdeVio.ExtFun.GetValue(node, Xml_XYRecorderXAutoScaleCoief, ref XYRecorderXAutoScaleCoief);
        }
    }
}
