/*
 * Holds the settings for a frequency-domain integral or differential step, with defaults set at
 * declaration. IsSameParam compares them field by field, Clone copies them, and LoadAlgParam and
 * SaveAlgParam move five of them to and from child elements of an XML node under the tag names
 * below.
 */
using System.Windows;
using System.Windows.Controls;
using System.Xml;

using ObdeVio;
using TalveDor;

namespace Algorithm
{
    public class FreqDomainDifferentialParam
    {
        //算法参数XML文件标签
        public const string FREQDOMAINDIFFERENTIALPARAM = "FreqDomainDifferentialParam";
        protected const string XML_BLOCKSIZE = "BlockSize";                                //分析滤波块大小
        /// <summary>
        /// These tag strings are the keys in saved parameter files, so changing one stops earlier
        /// files from loading that value.
        /// </summary>
        protected const string XML_TYPE = "IntergralType";                                    //积分微分类型
        protected const string XML_FLTDOWNFREQ = "DownFreq";                                   //滤波下限频率
        protected const string XML_FLTCOIEF = "Coief";                                        //低频截止系数
        protected const string XML_ISLOWFREQCUTOFF = "IsLowFreqCutoff";                       //低频截止开关

        public int m_nAnalysisBlockSize = 512;
        /// <summary>
        /// This field is not compared by IsSameParam and is not read or written by LoadAlgParam or
        /// SaveAlgParam.
        /// </summary>
        public WindowParam m_WindowParam = new WindowParam();
        public int m_nDifferentialType = 0; //积分微分类型
        public float m_fltDownFreq = 1;  //滤波下限频率
        public float m_fltCoief = 0.5f;  //低频截止系数
        public bool m_LowFreqCutoff = false; //是否低频截止
        #region 方法
        /// <summary>
        /// 比较两个参数是否相同
        /// </summary>
        /// <param name="param">被比较的参数</param>
        /// <returns>true相同,false不同</returns>
        public bool IsSameParam(FreqDomainDifferentialParam param)
        {
            if (param.m_nAnalysisBlockSize != this.m_nAnalysisBlockSize)
                return false;
            if (param.m_nDifferentialType != this.m_nDifferentialType)
                return false;
            // The two float fields are compared through SignalAttri.IsValueEqual, while the int
            // and bool fields use exact comparison.
            if (!SignalAttri.IsValueEqual(param.m_fltDownFreq, this.m_fltDownFreq))
                return false;
            if (!SignalAttri.IsValueEqual(param.m_fltCoief, this.m_fltCoief))
                return false;
            if (param.m_LowFreqCutoff != this.m_LowFreqCutoff)
                return false;
            return true;
        }

        /// <summary>
        /// 克隆函数
        /// </summary>
        /// <returns>克隆体</returns>
        public FreqDomainDifferentialParam Clone()
        {
            // MemberwiseClone copies each field's value, so any reference-type field would be
            // shared by the clone rather than duplicated.
            return (FreqDomainDifferentialParam)(this.MemberwiseClone());
        }

        /// <summary>
        /// 读取算法参数
        /// </summary>
        /// <param name="node"></param>
        public void LoadAlgParam(XmlNode node)
        {
            //读取算法参数
            ObdeVio.ExtFun.GetValue(node, XML_BLOCKSIZE, ref m_nAnalysisBlockSize);
            // Each value is read straight into its field through the ref argument.
            ObdeVio.ExtFun.GetValue(node, XML_TYPE, ref m_nDifferentialType);
            ObdeVio.ExtFun.GetValue(node, XML_FLTDOWNFREQ, ref m_fltDownFreq);
            ObdeVio.ExtFun.GetValue(node, XML_FLTCOIEF, ref m_fltCoief);
            ObdeVio.ExtFun.GetValue(node, XML_ISLOWFREQCUTOFF, ref m_LowFreqCutoff);
        }
        /// <summary>
        /// Writes the same five tags that LoadAlgParam reads, in a different order.
        /// </summary>
        public void SaveAlgParam(XmlElement node)
        {
            node.AddChild(XML_FLTCOIEF, m_fltCoief);
            node.AddChild(XML_FLTDOWNFREQ, m_fltDownFreq);
            node.AddChild(XML_ISLOWFREQCUTOFF, m_LowFreqCutoff);
            node.AddChild(XML_BLOCKSIZE, m_nAnalysisBlockSize);
            node.AddChild(XML_TYPE, m_nDifferentialType);
        }
        #endregion
    }
}
