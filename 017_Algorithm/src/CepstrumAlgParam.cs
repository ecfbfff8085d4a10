/*
 * Holds the shared settings for acoustic analysis: three flags, an analysis block size and a
 * nested window parameter object. The class compares two sets field by field, copies them, and
 * stores them in XML. SaveAlgParamEx writes the four simple values as named children and then the
 * window settings in a WindowParam child. ReadAlgParamEx reads the same names back, so both must
 * use the same names.
 */
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 分析算法，一般声学信息分析的共用参数
    /// </summary>
    public class CepstrumAlgParam
    {
        public const string XML_CEPALGPARAM = "CepstrumAlgParam";
        protected const string XML_FACT = "Isfact";
        protected const string XML_DUPLICATE = "Isduplicate";
        protected const string XML_IDUPLICATE = "Isiduplicate";
        /// <summary>
        /// SaveAlgParamEx and ReadAlgParamEx both use these child element names, and they must
        /// agree for a saved value to be read back.
        /// </summary>
        protected const string XML_BLOCKSIZE = "AnalysisBlockSize";

        #region protected

        //是否加窗预处理 
        public bool m_fact;
        public bool m_duplicate;
        public bool m_iduplicate;
        /// <summary>
        /// 数据采集STEP设置为10的时候，分析数据块大小为1024（2的指数）
        /// </summary>
        public int m_nAnalysisBlockSize;
        
        public WindowParam m_WindowParam;//加窗参数
        #endregion

        #region 构造函数

        /// <summary>
        /// 初始化构造函数
        /// </summary>
        public CepstrumAlgParam()
        {
            m_fact = true;
            m_nAnalysisBlockSize = 1024;
            m_WindowParam = new WindowParam();
            m_duplicate = true;
            m_iduplicate = true;
        }

        #endregion

        #region 公有方法

        /// <summary>
        /// 是否相同
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public bool IsSameParam(CepstrumAlgParam param)
        {
            // Equal only when all four simple fields and the window settings match; a null param
            // throws when its window field is read.
            if (m_WindowParam.IsSameParam(param.m_WindowParam) &&
                m_fact == param.m_fact &&
                m_duplicate == param.m_duplicate &&
                m_iduplicate == param.m_iduplicate &&
                m_nAnalysisBlockSize == param.m_nAnalysisBlockSize)
                return true;
            return false;
        }

        /// <summary>
        /// 浅赋值
        /// </summary>
        /// <returns></returns>
        public CepstrumAlgParam Clone()
        {
            // MemberwiseClone copies the flags and block size but leaves both objects pointing at
            // one WindowParam, which the next step replaces.
            CepstrumAlgParam param = (CepstrumAlgParam)MemberwiseClone();

            //深度复制
            param.m_WindowParam = m_WindowParam.Clone();

            return param;
        }

        /// <summary>
        /// 存储分析参数
        /// </summary>
        /// <param name="node"></param>
        public void SaveAlgParamEx(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_FACT, m_fact);
            ObdeVio.ExtFun.AddChild(node, XML_DUPLICATE, m_duplicate);
            ObdeVio.ExtFun.AddChild(node, XML_IDUPLICATE, m_iduplicate);
            ObdeVio.ExtFun.AddChild(node, XML_BLOCKSIZE, m_nAnalysisBlockSize);

            // Created from the node's own document so it can be appended there.
            XmlElement elem = node.OwnerDocument.CreateElement("WindowParam");
            m_WindowParam.Save(elem);
            node.AppendChild(elem);
        }

        /// <summary>
        /// 读出分析参数
        /// </summary>
        /// <param name="node"></param>
        public void ReadAlgParamEx(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_FACT, ref m_fact);
            ObdeVio.ExtFun.GetValue(node, XML_DUPLICATE, ref m_duplicate);
            ObdeVio.ExtFun.GetValue(node, XML_IDUPLICATE, ref m_iduplicate);
            ObdeVio.ExtFun.GetValue(node, XML_BLOCKSIZE, ref m_nAnalysisBlockSize);

            XmlNode elem = node.SelectSingleNode("WindowParam");
            // Without a WindowParam child, the window settings already held are kept unchanged.
            if (elem != null)
                m_WindowParam.Load(elem);
        }

        #endregion

    }
}
