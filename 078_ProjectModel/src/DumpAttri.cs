/*
 * Holds the damping calculation's settings (result, frequency in Hz and decimal places) on top of
 * the base signal attributes, and moves them to and from XML. LoadSignalAttri and SaveSignalAttri
 * use the same three DumpDefine keys on the node they are given. Each then hands the node to the
 * base class, so the base fields are handled on the same node.
 */
using Algorithm;
using System.Xml;
using ObdeVio;

namespace ProjectModel
{
    /// <summary>
    /// 阻尼算法的属性设置
    /// </summary>
    public class DumpAttri : SignalAttri
    {
        #region 类的属性类

        /// <summary>
        /// Result of the damping calculation; DumpControl shows the value -1 as "--".
        /// </summary>
        private float calResult;
        private float freq;
        /// <summary>
        /// Decimal places used to build the "n" format string in DumpControl, so 2 gives "n2".
        /// </summary>
        private int digits;

        /// <summary>
        /// 计算结果
        /// </summary>
        public float CalResult
        {
            get { return calResult; }
            set { calResult = value; }
        }
        /// <summary>
        /// 频率（Hz）
        /// </summary>
        public float Freq
        {
            get { return freq; }
            set { freq = value; }
        }
        /// <summary>
        /// 保留小数（位）
        /// </summary>
        public int Digits
        {
            get { return digits; }
            set { digits = value; }
        }

        #endregion

        /// <summary>
        /// 加载信号的属性参数
        /// </summary>
        /// <param name="node"></param>
        public override void LoadSignalAttri(XmlNode node)
        {
            node.SelectSingleNode(DumpDefine.Xml_DumpParam);
            ExtFun.GetValue(node, DumpDefine.Xml_CalResult, ref this.calResult);
            ExtFun.GetValue(node, DumpDefine.Xml_Freq, ref this.freq);
            ExtFun.GetValue(node, DumpDefine.Xml_Digits, ref this.digits);
            // Base fields are loaded after the damping fields, in the same order SaveSignalAttri
            // writes them.
            base.LoadSignalAttri(node);
        }

        /// <summary>
        /// 保存信号属性参数
        /// </summary>
        public override void SaveSignalAttri(XmlElement node)
        {
            XmlElement eleDump = node.OwnerDocument.CreateElement(DumpDefine.Xml_DumpParam);
            node.AppendChild(eleDump);
            // Values are added to node itself, the same node LoadSignalAttri reads them from.
            ExtFun.AddChild(node, DumpDefine.Xml_CalResult, this.calResult);
            ExtFun.AddChild(node, DumpDefine.Xml_Freq, this.freq);
            ExtFun.AddChild(node, DumpDefine.Xml_Digits, this.digits);
            base.SaveSignalAttri(node);
        }
    }
}
