/*
 * Holds the settings of a stress analysis and stores them in XML beneath a signal attribute.
 * StressComAlgParam keeps two segment sizes, a value type, a statistics method and a frequency
 * band, and can copy itself, compare itself with another set, and write or read six named child
 * values. StresComFirstAttri owns one parameter set plus a data index, writes both as child
 * elements before calling SignalAttri, and reads them back by the same element names.
 */
using System;

namespace Algorithm
{
    /// <summary>
    /// 应力分析算法的参数
    /// </summary>
    public class StressComAlgParam
    {
        #region 统计方式
        /// <summary>
        /// Codes stored in m_nStatType; the constructor picks STAT_TYPE_PSP by default.
        /// </summary>
        public const int STAT_TYPE_AVE = 0;             //有效值
        public const int STAT_TYPE_PEAK = 1;            //峰值
        public const int STAT_TYPE_MAX = 2;             //最大值
        public const int STAT_TYPE_PSP = 3;             //峰峰值 
        #endregion

        #region
        /// <summary>
        /// This name is public because StresComFirstAttri uses it to create and to find the element
        /// that holds the parameter set.
        /// </summary>
        public const string XML_STRESSCOMPARAM = "StressAlgParam";
        protected const string XML_FIRSTPOINTS = "FirstPoints";
        protected const string XML_SECONDPOINTS = "SecondPoints";
        protected const string XML_VALUETYPE = "ValueType";
        protected const string XML_STATTYPE = "StatType";
        protected const string XML_UPFREQ = "UpFreq";
        protected const string XML_DOWNFREQ = "DownFreq";
        #endregion

        public float m_fltFirstValue;                   //第一统计区段
        public int m_nSecondPoints;                     //第二统计区段
        public int m_nValueType;                        //数值类型
        public int m_nStatType;                         //统计方法
        public float m_UpFreq;                          //分量的上限频率
        public float m_DownFreq;                        //分量的下限频率

        /// <summary>
        /// 20140526 增加获取块大小的函数
        /// 块大小的定义：块大小 = 第一统计区段 * 第二统计区段
        /// 
        /// </summary>
        /// <returns></returns>
        public int GetBlockSize()
        {
            // The first segment is truncated to an int before multiplying: the defaults 100 and 3
            // give 300, and 2.9 with 3 gives 6. A product of zero or less, as from 0.5 with 3,
            // falls back to 1, so a block never has size zero.
            int nCount = (int)m_fltFirstValue * m_nSecondPoints;
            return nCount > 0? nCount : 1;
        }
        /// <summary>
        /// 克隆
        /// </summary>
        public StressComAlgParam Clone()
        {
            // Every field is a value type, so the member-wise copy does not depend on the source.
            return (StressComAlgParam)MemberwiseClone();
        }

        /// <summary>
        /// 判断是否相等
        /// </summary>
        public bool IsSameParam(StressComAlgParam param)
        {
            // Compares all six fields, the floats through SignalAttri.IsValueEqual and the ints
            // exactly. The param argument must not be null, because its fields are read directly.
            if (param.m_nSecondPoints != m_nSecondPoints)
                return false;
            else if (!SignalAttri.IsValueEqual(param.m_fltFirstValue, m_fltFirstValue))
                return false;
            else if (param.m_nStatType != m_nStatType)
                return false;
            else if (!SignalAttri.IsValueEqual(param.m_UpFreq, m_UpFreq))
                return false;
            else if(!SignalAttri.IsValueEqual(param.m_DownFreq,m_DownFreq))
                return false;
            else if(param.m_nValueType != m_nValueType)
                return false;
            return true;
        }

        /// <summary>
        /// 保存算法的参数
        /// </summary>
        public void SaveAlgParamEx(System.Xml.XmlElement node)
        {
            // ReadAlgParamEx reads these same six names, so the two methods must change together.
            ObdeVio.ExtFun.AddChild(node, XML_FIRSTPOINTS, m_fltFirstValue);
            ObdeVio.ExtFun.AddChild(node, XML_SECONDPOINTS, m_nSecondPoints);
            ObdeVio.ExtFun.AddChild(node, XML_VALUETYPE, m_nValueType);
            ObdeVio.ExtFun.AddChild(node, XML_STATTYPE, m_nStatType);
            ObdeVio.ExtFun.AddChild(node, XML_UPFREQ, m_UpFreq);
            ObdeVio.ExtFun.AddChild(node, XML_DOWNFREQ, m_DownFreq);
        }

        /// <summary>
        /// 读取辅助的参数
        /// </summary>
        public void ReadAlgParamEx(System.Xml.XmlNode node)
        {
            // Fills this instance in place through ref arguments, so StresComFirstAttri can load
            // into the object its constructor already made.
            ObdeVio.ExtFun.GetValue(node,XML_FIRSTPOINTS,ref m_fltFirstValue);
            ObdeVio.ExtFun.GetValue(node,XML_SECONDPOINTS,ref m_nSecondPoints);
            ObdeVio.ExtFun.GetValue(node,XML_VALUETYPE,ref m_nValueType);
            ObdeVio.ExtFun.GetValue(node,XML_UPFREQ,ref m_UpFreq);
            ObdeVio.ExtFun.GetValue(node,XML_DOWNFREQ,ref m_DownFreq);
            ObdeVio.ExtFun.GetValue(node,XML_STATTYPE,ref m_nStatType);
        }

        public StressComAlgParam()
        {
            // The defaults give a block size of 100 × 3 = 300, peak-to-peak statistics, a 50 to
            // 100 frequency band and value type 0.
            m_fltFirstValue = 100;
            m_nSecondPoints = 3;
            m_nStatType = STAT_TYPE_PSP;
            m_UpFreq = 100;
            m_DownFreq = 50;
            m_nValueType = 0;
        }

    }

    /// <summary>
    /// 应力分析算法的算法参数
    /// </summary>
    public class StresComFirstAttri : SignalAttri
    {
        protected const string XML_X_VALUE_STATUS = "DataIndex";                //数据索引

        /// <summary>
        /// Created in the constructor, so Load and Save use it without a null check.
        /// </summary>
        public StressComAlgParam m_StatAlgParam;
        public int m_nDataIndex;                              //数据索引
        public override void LoadSignalAttri(System.Xml.XmlNode node)
        {
            // A missing DataIndex element leaves m_nDataIndex unchanged, while text that fails to
            // parse sets it to 0 through TryParse.
            System.Xml.XmlNode subNode = node.SelectSingleNode(XML_X_VALUE_STATUS);
            if (subNode != null)
                int.TryParse(subNode.InnerText, out m_nDataIndex);

            // A missing parameter element leaves the current parameters untouched.
            subNode = node.SelectSingleNode(StressComAlgParam.XML_STRESSCOMPARAM);
            if (subNode != null)
                m_StatAlgParam.ReadAlgParamEx(subNode);

            base.LoadSignalAttri(node);
        }

        public override void SaveSignalAttri(System.Xml.XmlElement node)
        {
            System.Xml.XmlElement subNode = node.OwnerDocument.CreateElement(XML_X_VALUE_STATUS);
            subNode.InnerText = m_nDataIndex.ToString();
            node.AppendChild(subNode);

            // The parameter element is filled before it is appended, and its name matches the one
            // LoadSignalAttri selects.
            subNode = node.OwnerDocument.CreateElement(StressComAlgParam.XML_STRESSCOMPARAM);
            m_StatAlgParam.SaveAlgParamEx(subNode);

            node.AppendChild(subNode);
            base.SaveSignalAttri(node);
        }


        public override SignalAttri Clone()
        {
            // The cast needs base.Clone to return this runtime type. The parameter set is then
            // replaced so that edits to the copy's parameters don't reach the source.
            StresComFirstAttri sign = (StresComFirstAttri)base.Clone();
            sign.m_StatAlgParam = m_StatAlgParam.Clone();
            return sign;
        }


        public StresComFirstAttri()
        { 
            m_StatAlgParam = new StressComAlgParam();
        }

    }

}
