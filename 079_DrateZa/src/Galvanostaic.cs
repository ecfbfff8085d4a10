/*
 * Applies one fixed current expression to whole data batches. The constructor builds the
 * galvanostatic algorithm once from that expression, DealData hands the full batch of current
 * values to it, and the expression is saved to XML and read back as a string.
 */
namespace DrateZa
{
    using System.Xml;
    using ObdeVio;

    internal class Galvanostaic : FakeInfo
    {
        private const string Xml_CurrentValue = "CurrentValue";

        private string m_CurrentValue;
        private GalvanostaicAlg m_Alg;

        /// <summary>
        /// 构造函数
        /// </summary>
        public Galvanostaic(int experimentIndex, string currentValue)
            : base(experimentIndex) 
        {
            m_CurrentValue = currentValue;
            // Built once here; DealData never rebuilds it.
            m_Alg = GalvanostaicAlgFactroy.CreateGalvanostaicAlg(currentValue);
        }

        /// <summary>
        /// 修正该索引范围的Vol和Cur值
        /// </summary>
        public override void DealData(long startIndex, int dataCount, float startTime, float[] time, ref float[] lstVol, ref float[] lstCurrent)
        {
            // If no algorithm was built for the expression, the data is left unchanged.
            if (m_Alg == null)
            {
                return;
            }

            // Passes all dataCount points starting at index 0, so the time values are not used.
            m_Alg.DealData(dataCount, 0, ref lstCurrent);
        }

        /// <summary>
        /// 处理模式
        /// </summary>
        public override FakeType FakeType
        {
            get{return FakeType.Galvanostaic;}
        }  

        /// <summary>
        /// 保存布局
        /// </summary>
        public override void SaveLayOut(XmlElement element)
        {
            base.SaveLayOut(element);

            ExtFun.AddChild(element, Xml_CurrentValue, m_CurrentValue);
        }

        /// <summary>
        /// 加载布局
        /// </summary>
        new public static object LoadLayOut(XmlNode node)
        {
            // Starts as "0" before the read.
            string values = "0";
            ExtFun.GetValue(node, Xml_CurrentValue, ref values);
            return values;
        }
    }
}
