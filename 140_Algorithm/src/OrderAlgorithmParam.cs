/*
 * Holds the tuning values for speed tracking: CAN speed limits and change threshold, analysis
 * flags, order limit and resolution, time interval, fluctuation threshold, key-phase valid time,
 * two signal identifiers and a preset value with its use flag. The constructor sets defaults.
 * Clone copies the values into a new instance. Save writes them as children of an "OrderParam"
 * element, and Load reads that element back. Load and Save share the element name held in
 * orderParam, and each child name Save writes matches a case in Load, so a saved element can be
 * loaded into a fresh instance.
 */
using System;
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 转速跟踪算法参数
    /// </summary>
    public class OrderAlgorithmParam
    {
        /// <summary>
        /// 转速跟踪算法参数序列化名称
        /// </summary>
        private string orderParam;
        /// <summary>
        /// 转速跟踪CAN值信号标识
        /// </summary>
        private string canvSignal;
        /// <summary>
        /// 速度状态（的标志）
        /// </summary>
        private SpeedStatus canSpeedStatus;
        /// <summary>
        /// CAN转速变化阈值
        /// </summary>
        private float canSpeedSpan;
        /// <summary>
        /// CAN转速上限
        /// </summary>
        private float canUpLimit;
        /// <summary>
        /// CAN转速下限
        /// </summary>
        private float canDownLimit;
        /// <summary>
        /// 是否使用CAN转速
        /// </summary>
        private bool isCananalysis;
        /// <summary>
        /// 是否使用时间转速
        /// </summary>
        private bool isTimeAnalysis;
        /// <summary>
        /// 转速跟踪次数上限
        /// </summary>
        private int orderUpLimit;
        /// <summary>
        /// 转速跟踪阶次分辨率
        /// </summary>
        private int orderResolution;
        /// <summary>
        /// 转速跟踪时间间隔
        /// </summary>
        private float timeSpan;
        /// <summary>
        /// 波动阈值
        /// </summary>
        private float thresholdValue;
        /// <summary>
        /// 键相有效时间
        /// </summary>
        private float keyPhaseValidTime;
        /// <summary>
        /// 算法相位角信号标识
        /// </summary>
        private string ai;

        /// <summary>
        /// 转速跟踪算法CAN值信号标识
        /// </summary>
        public string CanvSignal
        {
            get { return canvSignal; }
            set { canvSignal = value; }
        }
        /// <summary>
        /// 算法相位角信号标识
        /// </summary>
        public string PhaseSignal
        {
            get { return ai; }
            set { ai = value; }
        }
        /// <summary>
        /// 速度状态（的标志）
        /// </summary>
        public SpeedStatus CanSpeedStatus
        {
            get { return canSpeedStatus; }
            set { canSpeedStatus = value; }
        }
        /// <summary>
        /// CAN转速变化阈值
        /// </summary>
        public float CanSpeedSpan
        {
            get { return canSpeedSpan; }
            set { canSpeedSpan = value; }
        }
        /// <summary>
        /// CAN转速上限
        /// </summary>
        public float CanUpLimit
        {
            get { return canUpLimit; }
            set { canUpLimit = value; }
        }
        /// <summary>
        /// CAN转速下限
        /// </summary>
        public float CanDownLimit
        {
            get { return canDownLimit; }
            set { canDownLimit = value; }
        }
        /// <summary>
        /// 是否使用CAN转速
        /// </summary>
        public bool IsCanAnalysis
        {
            get { return isCananalysis; }
            set { isCananalysis = value; }
        }
        /// <summary>
        /// 是否使用时间转速
        /// </summary>
        public bool IsTimeAnalysis
        {
            get { return isTimeAnalysis; }
            set { isTimeAnalysis = value; }
        }
        /// <summary>
        /// 转速跟踪次数上限
        /// </summary>
        public int OrderUpLimit
        {
            get { return orderUpLimit; }
            set { orderUpLimit = value; }
        }
        /// <summary>
        /// 转速跟踪阶次分辨率
        /// </summary>
        public int OrderResolution
        {
            get { return orderResolution; }
            set { orderResolution = value; }
        }
        /// <summary>
        /// 转速跟踪时间间隔
        /// </summary>
        public float TimeSpan
        {
            get { return timeSpan; }
            set { timeSpan = value; }
        }
        /// <summary>
        /// 波动阈值
        /// </summary>
        public float ThresholdValue
        {
            get { return thresholdValue; }
            set { thresholdValue = value; }
        }
        /// <summary>
        /// 键相有效时间
        /// </summary>
        public float KeyPhaseValidTime
        {
            get { return keyPhaseValidTime; }
            set { keyPhaseValidTime = value; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public OrderAlgorithmParam()
        {
            // Defaults stay in place until Load or a setter replaces them: the fluctuation
            // threshold is 1.0, the key-phase valid time is 500 and the status is None; every
            // other field keeps its language default (0, false or null).
            thresholdValue = 1.0f;
            keyPhaseValidTime = 500;
            canSpeedStatus = SpeedStatus.None;
            // This name is used both to find the element in Load and to create it in Save, so
            // changing it here affects reading and writing alike.
            orderParam = "OrderParam";

            // It is set through the property, so the preset value starts at 2000 while its use
            // flag stays false until loaded or set.
            CanValue = 2000f;
        }

        /// <summary>
        /// 起重机预定角速度1
        /// </summary>
        private float preCanSpeedDown;
        /// <summary>
        /// 是否使用预定角速度1
        /// </summary>
        private bool isUseCanValue;
        /// <summary>
        /// 预定角速度1
        /// </summary>
        private float canValue;

        /// <summary>
        /// 起重机预定角速度1
        /// </summary>
        public float PreCanSpeedDown
        {
            get { return preCanSpeedDown; }
            set { preCanSpeedDown = value; }
        }
        /// <summary>
        /// 是否使用预定角速度1
        /// </summary>
        public bool IsUseCanValue
        {
            get { return isUseCanValue; }
            set { isUseCanValue = value; }
        }
        /// <summary>
        /// 预定角速度1
        /// </summary>
        public float CanValue
        {
            get { return canValue; }
            set { canValue = value; }
        }

        /// <summary>
        /// 复制转速跟踪算法参数
        /// </summary>
        /// <returns>返回转速跟踪算法参数对象</returns>
        public OrderAlgorithmParam Clone()
        {
            // The new instance starts from the constructor defaults, and then each field assigned
            // below is overwritten with this instance's value.
            OrderAlgorithmParam orderParam = new OrderAlgorithmParam();
            orderParam.isCananalysis = isCananalysis;
            orderParam.isTimeAnalysis = isTimeAnalysis;
            orderParam.ThresholdValue = ThresholdValue;
            orderParam.timeSpan = timeSpan;
            orderParam.canSpeedStatus = canSpeedStatus;
            orderParam.canSpeedSpan = canSpeedSpan;
            orderParam.canUpLimit = canUpLimit;
            orderParam.canDownLimit = canDownLimit;
            orderParam.orderUpLimit = orderUpLimit;
            orderParam.orderResolution = orderResolution;
            orderParam.PhaseSignal = PhaseSignal;
            orderParam.keyPhaseValidTime = keyPhaseValidTime;
            orderParam.keyPhaseValidTime = keyPhaseValidTime;
            orderParam.canvSignal = canvSignal;

            orderParam.CanValue = CanValue;
            orderParam.IsUseCanValue = IsUseCanValue;

            return orderParam;
        }

        #region 加载和保存

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="node"></param>
        public void Load(XmlNode node)
        {
            // A plain name used as an XPath expression selects the first direct child with that
            // name. If there is none, Load returns and leaves every field as it was.
            XmlNode dataNode = node.SelectSingleNode(this.orderParam);
            if (dataNode != null)
            {
                XmlNodeList nodeList = dataNode.ChildNodes;

                // Children are matched by element name, so their order does not matter. Names not
                // listed are ignored, and absent elements keep their current values. If a name
                // appears twice, the later element wins.
                foreach (XmlNode xnode in nodeList)
                {
                    string strNodeName = xnode.Name;

                    switch (strNodeName)
                    {
                        case "CanSpeedStatus":
                            // The text "1" gives Acceleration, "2" gives Deceleration and "3"
                            // gives Stop. Any other text, such as "0", "" or "Stop", gives None.
                            // Save writes the status as an integer for this mapping to read back.
                            this.canSpeedStatus = xnode.InnerText.Equals("1") ? SpeedStatus.Acceleration : xnode.InnerText.Equals("2") ? SpeedStatus.Deceleration : xnode.InnerText.Equals("3") ? SpeedStatus.Stop : SpeedStatus.None;
                            break;
                        case "CanSpeedSpan":
                            // float.TryParse with no culture argument uses the current culture. On
                            // failure it writes 0 into the field instead of keeping the earlier
                            // value, so "abc" turns the change threshold into 0.
                            float.TryParse(xnode.InnerText, out this.canSpeedSpan);
                            break;
                        case "CanUpLimit":
                            float.TryParse(xnode.InnerText, out this.canUpLimit);
                            break;
                        case "CanDownLimit":
                            float.TryParse(xnode.InnerText, out this.canDownLimit);
                            break;
                        case "IsCanAnalysis":
                            // bool.TryParse accepts only "true" or "false" in any letter case,
                            // with optional surrounding white space. Text such as "1" or "yes"
                            // makes the flag false.
                            bool.TryParse(xnode.InnerText, out this.isCananalysis);
                            break;
                        case "IsTimeAnalysis":
                            bool.TryParse(xnode.InnerText, out this.isTimeAnalysis);
                            break;
                        case "OrderUpLimit":
                            // int.TryParse rejects decimals, so "12.5" sets the order limit to 0.
                            int.TryParse(xnode.InnerText, out this.orderUpLimit);
                            break;
                        case "OrderResolution":
                            int.TryParse(xnode.InnerText, out this.orderResolution);
                            break;
                        case "TimeSpan":
                            float.TryParse(xnode.InnerText, out this.timeSpan);
                            break;
                        case "ThresholdValue":
                            // A failed parse sets the threshold to 0, not back to its 1.0 default.
                            float.TryParse(xnode.InnerText, out this.thresholdValue);
                            break;
                        case "CanSignal":
                            // The element is named "CanSignal" while the property is CanvSignal.
                            // An empty element gives an empty string, not null.
                            this.canvSignal = xnode.InnerText;
                            break;
                        case "PhaseSignal":
                            this.PhaseSignal = xnode.InnerText;
                            break;
                        case "KeyPhaseValidTime":
                            // Unlike the other numeric fields, this one goes through the ObdeVio
                            // ToInt extension instead of TryParse.
                            this.keyPhaseValidTime = xnode.InnerText.ToInt();
                            break;
                        case "IsUseCanValue":
                            // This flag is read through the ObdeVio extension rather than
                            // bool.TryParse, so the texts it accepts may differ from those
                            // accepted for IsCanAnalysis.
                            IsUseCanValue = xnode.InnerText.ToBool();
                            break;
                        case "CanValue":
                            // It is read through the ObdeVio ToFloat extension, so how it handles
                            // bad text can differ from the TryParse fields above.
                            CanValue = xnode.InnerText.ToFloat();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="node"></param>
        public void Save(XmlElement node)
        {
            // The element is created through the parent's OwnerDocument, so the node passed in
            // must belong to an XmlDocument.
            XmlElement xmlElement = node.OwnerDocument.CreateElement(this.orderParam);

            // Each call appends a new element. Saving twice under the same parent leaves two
            // "OrderParam" children, and Load reads only the first.
            node.AppendChild(xmlElement);

            // The cast writes the status's integer value, which the string comparisons in Load
            // turn back into a status.
            xmlElement.AddChild("CanSpeedStatus", (Int32)this.CanSpeedStatus);
            xmlElement.AddChild("CanSpeedSpan", this.CanSpeedSpan);
            xmlElement.AddChild("CanUpLimit", this.CanUpLimit);
            xmlElement.AddChild("CanDownLimit", this.CanDownLimit);
            xmlElement.AddChild("IsCanAnalysis", this.IsCanAnalysis);
            xmlElement.AddChild("IsTimeAnalysis", this.IsTimeAnalysis);
            xmlElement.AddChild("OrderUpLimit", this.OrderUpLimit);
            xmlElement.AddChild("OrderResolution", this.OrderResolution);
            xmlElement.AddChild("TimeSpan", this.TimeSpan);
            // This is written under "CanSignal", the name Load looks for, not under the property
            // name CanvSignal.
            xmlElement.AddChild("CanSignal", this.canvSignal);
            xmlElement.AddChild("PhaseSignal", this.PhaseSignal);
            xmlElement.AddChild("ThresholdValue", this.thresholdValue);
            xmlElement.AddChild("KeyPhaseValidTime", this.keyPhaseValidTime);
            xmlElement.AddChild("IsUseCanValue", IsUseCanValue);
            xmlElement.AddChild("CanValue", CanValue);
        }
        #endregion
    }
}
