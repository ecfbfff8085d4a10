/*
 * Holds one correction setting, an on/off flag and a value tied to an experiment index, and maps
 * it to and from XML child elements. The flag is stored as 1 or 0 and read back as true only for
 * 1. Clone is a shallow copy, which covers every field because all are value types.
 */
using ExtFun = ObdeVio.ExtFun;
using System.Xml;


namespace DrateZa
{
    public class RepairInfo
    {
        public const string Xml_RepairInfo = @"RepairInfo";
        private const string Xml_ExperimentIndex = @"ExperimentIndex";
        private const string Xml_IsRepair = @"IsRepair";
        private const string Xml_RepairValue = @"RepairValue";

        /// <summary>
        /// 所属 采样循环的索引
        /// </summary>
        public int ExperimentIndex
        {
            get;
            set;
        }

        /// <summary>
        /// 是否开启修正
        /// </summary>
        public bool IsRepair
        {
            get;
            set;
        }

        /// <summary>
        /// 修正值
        /// </summary>
        public float RepairValue
        {
            get;
            set;
        }
        
        public RepairInfo()
        {
            // Correction starts off; RepairValue and ExperimentIndex start at 0.
            this.IsRepair = false;
        }

        public void SaveLayOut(XmlElement element)
        {
            ExtFun.AddChild(element, Xml_ExperimentIndex, this.ExperimentIndex);
            ExtFun.AddChild(element, Xml_IsRepair, this.IsRepair ? 1 : 0);
            ExtFun.AddChild(element, Xml_RepairValue, this.RepairValue);
        }

        public void LoadLayOut(XmlNode node)
        {
            int index = 0;
            ExtFun.GetValue(node, Xml_ExperimentIndex, ref index);
            this.ExperimentIndex = index;
            float rapairValue = 0;
            // Each value is found by tag name, so the reading order does not need to match the
            // saving order.
            ExtFun.GetValue(node, Xml_RepairValue, ref rapairValue); 
            this.RepairValue = rapairValue;
            int isRepair = 0;
            ExtFun.GetValue(node, Xml_IsRepair, ref isRepair);
            // Any stored value other than 1 turns correction off.
            this.IsRepair = (isRepair == 1);
        }

        public RepairInfo Clone()
        {
            return this.MemberwiseClone() as RepairInfo;
        }
    }
}
