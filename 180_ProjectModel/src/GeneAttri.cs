/*
 * Extends the signal attributes with the gene result, the peak frequency and a display digit
 * count, and persists them as XML. Values are read from and written to children of the given node
 * itself. On save, an empty GeneParam element is added beside them. Base attributes follow in both
 * directions.
 */
using Algorithm;
using System.Xml;
using ObdeVio;


namespace ProjectModel
{
    public class GeneAttri:SignalAttri
    {
        /// <summary>
        /// 变质参数
        /// </summary>
        private float calResult;
        /// <summary>
        /// GeneAlgorithm stores -1 here when no cursor data was available, or 0 when the
        /// calculation rejected the data.
        /// </summary>
        public float CalResult
        {
            get { return calResult; }
            set { calResult = value; }
        }

        /// <summary>
        /// 频率
        /// </summary>
        private float freq;
        public float Freq
        {
            get { return freq; }
            set { freq = value; }
        }

        /// <summary>
        /// 小数数字
        /// </summary>
        private int digits;
        /// <summary>
        /// SpoilageGeneControl uses this as the decimal count in "n" number formatting.
        /// </summary>
        public int Digits
        {
            get { return digits; }
            set { digits = value; }
        }

        #region 保存加载

        public override void LoadSignalAttri(XmlNode node)
        {
            node.SelectSingleNode(SpoilageGeneDefine.Xml_GeneParam);
            ExtFun.GetValue(node, SpoilageGeneDefine.Xml_CalResult, ref calResult);
            ExtFun.GetValue(node, SpoilageGeneDefine.Xml_Freq, ref freq);
            ExtFun.GetValue(node, SpoilageGeneDefine.Xml_Digits, ref digits);
            base.LoadSignalAttri(node);
        }

        public override void SaveSignalAttri(XmlElement node)
        {
            XmlElement nodeParam = node.OwnerDocument.CreateElement(SpoilageGeneDefine.Xml_GeneParam);
            node.AppendChild(nodeParam);
            ExtFun.AddChild(node, SpoilageGeneDefine.Xml_CalResult, this.calResult);
            ExtFun.AddChild(node, SpoilageGeneDefine.Xml_Freq, this.freq);
            ExtFun.AddChild(node, SpoilageGeneDefine.Xml_Digits, this.digits);
            base.SaveSignalAttri(node);
        }

        #endregion
    }
}
