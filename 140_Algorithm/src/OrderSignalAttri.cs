/*
 * Holds four numeric settings for a signal (an upper limit, a cycle count, and a start and end CAN
 * speed) on top of the base SignalAttri data, and moves them to and from XML. Save writes them as
 * children of an OrderSignalAttri element appended to the given node. Load reads that element
 * back. Both methods then pass the same outer node to the base class. Clone copies the four fields
 * onto the base copy.
 */
using System.Xml;

using ObdeVio;

namespace Algorithm
{
    public class OrderSignalAttri: SignalAttri 
    {
        /// <summary>
        /// Load and Save share this element name, so a saved file can only be loaded back while
        /// both use it.
        /// </summary>
        private string  orderSignalAttri = "OrderSignalAttri";
        private int         orderUpLimit;
        private int         orderCycleCount;
        private float       startCanSpeed;
        private float       endCanSpeed;

        /// <summary>
        /// These defaults stay in force for any value whose element is missing at load time.
        /// </summary>
        public OrderSignalAttri()
        {
            OrderUpLimit = 8;
            orderCycleCount = 4;
            startCanSpeed = 10;
            endCanSpeed = 2000;
        }

        public int OrderUpLimit
        {
            get { return orderUpLimit; }
            set { orderUpLimit = value; }
        }

        public int OrderCycleCount
        {
            get { return orderCycleCount; }
            set { orderCycleCount = value; }
        }

        public float StartCanSpeed
        {
            get { return startCanSpeed; }
            set { startCanSpeed = value; }
        }

        public float EndCanSpeed
        {
            get { return endCanSpeed; }
            set { endCanSpeed = value; }
        }

        public override SignalAttri Clone()
        {
            // The cast throws InvalidCastException unless base.Clone returns an object whose
            // runtime type is OrderSignalAttri.
            OrderSignalAttri sa = (OrderSignalAttri)base.Clone();
            sa.orderUpLimit = this.orderUpLimit;
            sa.startCanSpeed = this.startCanSpeed;
            sa.endCanSpeed = this.endCanSpeed;
            sa.orderCycleCount = this.orderCycleCount;
            return sa;
        }

        public override void LoadSignalAttri(XmlNode   node)
        {
            // Only a direct child with this name is found; if there is none, all four fields keep
            // their current values.
            XmlNode node1 = node.SelectSingleNode(orderSignalAttri);
            if (node1 != null)
            {
                foreach (XmlNode childNode in node1.ChildNodes)
                {
                    string name = childNode.Name;
                    // The XML name OrderTimeLimit maps to orderUpLimit, and Save writes the same
                    // name, so the value survives a round trip; child names not matched here are
                    // skipped.
                    if (name == "OrderTimeLimit")
                    {
                        orderUpLimit = ExtFun.ToInt(childNode.InnerText);
                    }
                    else if (name == "StartCanSpeed")
                    {
                        startCanSpeed = ExtFun.ToFloat(childNode.InnerText);
                    }
                    else if (name == "EndCanSpeed")
                    {
                        endCanSpeed = ExtFun.ToFloat(childNode.InnerText);
                    }
                    else if   (name == "OrderCycleCount")
                    {
                        orderCycleCount = ExtFun.ToInt(childNode.InnerText);
                    }
                }
            }
            // The base fields are read from the outer node, not from the nested element.
            base.LoadSignalAttri(node);

        }

        public override void SaveSignalAttri(System.Xml.XmlElement node)
        {
            // CreateElement only builds the element; it joins the tree at AppendChild below.
            XmlElement   elem = node.OwnerDocument.CreateElement(orderSignalAttri);

            ExtFun.AddChild(elem, "OrderTimeLimit", OrderUpLimit);

            ExtFun.AddChild(elem, "OrderCycleCount", OrderCycleCount);

            ExtFun.AddChild(elem, "StartCanSpeed", StartCanSpeed);

            ExtFun.AddChild(elem, "EndCanSpeed", EndCanSpeed);

            node.AppendChild(elem);

            base.SaveSignalAttri(node);
        }

    }
}
