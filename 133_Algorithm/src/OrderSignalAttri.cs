// Written from its callers (OrderAlgorithm.InitAttriAndHeader, the order signals' GetParamValue and readers): no file
// of this part holds it. The order library of AnalysisOrder (140) has one of the same name without the speed direction.
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 阶次信号属性：order limit, resolution (cycle count), speed range and speed direction of the analysis.
    /// </summary>
    public class OrderSignalAttri : SignalAttri
    {
        private const string orderSignalAttri = "OrderSignalAttri";

        public int OrderUpLimit { get; set; } = 8;

        public int OrderCycleCount { get; set; } = 4;

        public float StartCanSpeed { get; set; } = 10;

        public float EndCanSpeed { get; set; } = 2000;

        public int CanSpeedStatus { get; set; }

        public override SignalAttri Clone()
        {
            OrderSignalAttri sa = (OrderSignalAttri)base.Clone();
            sa.OrderUpLimit = OrderUpLimit;
            sa.OrderCycleCount = OrderCycleCount;
            sa.StartCanSpeed = StartCanSpeed;
            sa.EndCanSpeed = EndCanSpeed;
            sa.CanSpeedStatus = CanSpeedStatus;
            return sa;
        }

        public override void LoadSignalAttri(XmlNode node)
        {
            XmlNode node1 = node.SelectSingleNode(orderSignalAttri);
            if (node1 != null)
            {
                foreach (XmlNode childNode in node1.ChildNodes)
                {
                    switch (childNode.Name)
                    {
                        case "OrderUpLimit": OrderUpLimit = ExtFun.ToInt(childNode.InnerText); break;
                        case "OrderCycleCount": OrderCycleCount = ExtFun.ToInt(childNode.InnerText); break;
                        case "StartCanSpeed": StartCanSpeed = ExtFun.ToFloat(childNode.InnerText); break;
                        case "EndCanSpeed": EndCanSpeed = ExtFun.ToFloat(childNode.InnerText); break;
                        case "CanSpeedStatus": CanSpeedStatus = ExtFun.ToInt(childNode.InnerText); break;
                    }
                }
            }
            base.LoadSignalAttri(node);
        }

        public override void SaveSignalAttri(XmlElement node)
        {
            XmlElement elem = node.OwnerDocument.CreateElement(orderSignalAttri);
            ExtFun.AddChild(elem, "OrderUpLimit", OrderUpLimit);
            ExtFun.AddChild(elem, "OrderCycleCount", OrderCycleCount);
            ExtFun.AddChild(elem, "StartCanSpeed", StartCanSpeed);
            ExtFun.AddChild(elem, "EndCanSpeed", EndCanSpeed);
            ExtFun.AddChild(elem, "CanSpeedStatus", CanSpeedStatus);
            node.AppendChild(elem);
            base.SaveSignalAttri(node);
        }
    }
}
