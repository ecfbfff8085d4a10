/*
 * Holds the shock coefficient result and its display precision on top of the base signal
 * attributes, and carries the result through XML load and save.
 */
using Algorithm;
using System.Xml;
using ObdeVio;

namespace ProjectModel
{
    public class ShockCoefAttri:SignalAttri
    {
        private float calResult;
        public float CalResult
        {
            get { return calResult; }
            set { calResult = value; }
        }

        private int k;
        public int Digits
        {
            get { return k; }
            set { k = value;}
        }

        public override void LoadSignalAttri(XmlNode node)
        {
            XmlNode ShockCoefParamNode = node.SelectSingleNode("ShockCoefParam");
            // CalResult is read from the node itself, which is the same place SaveSignalAttri
            // writes it.
            ExtFun.GetValue(node, "CalResult", ref calResult);
            base.LoadSignalAttri(node);
        }

        public override void SaveSignalAttri(XmlElement node)
        {
            base.SaveSignalAttri(node);
            // An empty ShockCoefParam child is appended before CalResult is added to the parent
            // node.
            XmlElement ShockCoefchildnode = node.OwnerDocument.CreateElement("ShockCoefParam");
            node.AppendChild(ShockCoefchildnode);
            ExtFun.AddChild(node, "CalResult", calResult);
        }

        /// <summary>
        /// 构建一个冲击系数的属性
        /// </summary>
        public ShockCoefAttri()
        {
        }
    }

}
