/*
 * Registers an algorithm group with type 47 and name "FreqDatasClear" and keeps one template
 * parameter object. Each algorithm it creates gets its own clone of that template before the base
 * class initialises and adds it. Setting the list stores it in the template and also passes it to
 * every algorithm in Algorithms. Setting the count changes only the template. Saving writes the
 * parameters under a FreqDatasClearParam element before the base content. Loading reads that
 * element before the base content, and Clone gives the copied group its own parameters.
 */
using System.Collections.Generic;
using System.Xml;
using System.Windows;
using AnalysisInterface;

namespace Algorithm
{
    /// <summary>
    /// 频域数据解压函数组
    /// </summary>
    public class FreqDatasClearGroup:Group
    {
        /// <summary>
        /// 频域数据解压函数参数
        /// </summary>
        FreqDatasClearAlgParam m_FreqDatasClearAlgParam;
        /// <summary>
        /// 构造函数
        /// </summary>
        public FreqDatasClearGroup()
        {
            m_GroupType = 47;

            m_GroupName = "FreqDatasClear";

            m_FreqDatasClearAlgParam = new FreqDatasClearAlgParam();
        }
        /// <summary>
        /// 获得数组解压组的算法对象
        /// </summary>
        /// <param name="t">实际类型</param>
        /// <returns>函数对象</returns>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            // Only type 47 yields an algorithm; any other value returns null.
            return t == 47 ? CreateFreqDatasClearAlgorithm() : null;
        }
        /// <summary>
        /// 获得频域数据解压算法
        /// </summary>
        /// <returns>频域数据解压算法对象</returns>
        public FreqDatasClearAlgorithm CreateFreqDatasClearAlgorithm()
        {
            FreqDatasClearAlgorithm pAlgorithm = new FreqDatasClearAlgorithm();
            // Each algorithm gets its own copy, so a later SetFreqCount on the group does not
            // reach algorithms that already exist.
            pAlgorithm.m_FreqDatasClearAlgParam = m_FreqDatasClearAlgParam.Clone();
            base.InitialAlgorithm(pAlgorithm);
            base.AddAlgorithm(pAlgorithm);
            return pAlgorithm;
        }

        /// <summary>
        /// 频域数据解压函数参数——数组长度
        /// </summary>
        /// <returns>数量</returns>
        public int GetFreqCount()
        {
            return m_FreqDatasClearAlgParam.m_FreqCount;
        }
        /// <summary>
        /// 频域数据解压长度
        /// </summary>
        /// <param name="count">函数参数频域数据解压长度</param>
        public void SetFreqCount(int count)
        {
            // An equal count means nothing to change, so it returns early.
            if (GetFreqCount() == count)
                return;
            m_FreqDatasClearAlgParam.m_FreqCount = count;
        }
        /// <summary>
        /// 获得频域数据列表
        /// </summary>
        /// <returns>频域数据</returns>
        public List<float> GetListParam()
        {
            // Returns the template's own list, so edits made through it change the template but,
            // unlike SetListParam, are not passed to the algorithms.
            return m_FreqDatasClearAlgParam.m_ListFreqData;
        }

        /// <summary>
        /// 设置频域数据列表
        /// </summary>
        /// <param name="lstparam">频域数据</param>
        public void SetListParam(List<float>  lstparam)
        {
            // The caller's list is stored by reference, not copied, so its later changes show up
            // in the template.
            m_FreqDatasClearAlgParam.m_ListFreqData = lstparam;
            foreach(FreqDatasClearAlgorithm pAlg in  Algorithms)
            {
                pAlg.SetListFreqData(lstparam);
            }
        }

        // 加载Group，用于打开xml文件  
        public override void LoadGroup(XmlNode node, string strAnalysisDir, bool isNew, bool isOnLine)
        {
            // 加载算法配置参数
            XmlNode xmlNode = node.SelectSingleNode(FreqDatasClearAlgParam.XML_FREQDATASCLEARALGPARAM);
            // When the element is missing, the current parameters stay as they are and only the
            // base content is loaded.
            if (xmlNode != null)
            {
                m_FreqDatasClearAlgParam.LoadAlgParam(xmlNode);
            }
            // 加载父类的内容
            base.LoadGroup(node, strAnalysisDir, isNew, isOnLine);
        }
        // 保存Group内容，用于保存xml文件  
        public override void SaveGroup(XmlElement node)
        {
            // The parameter element is appended to the node before the base class writes its own
            // content.
            XmlElement functionxml = node.OwnerDocument.CreateElement(FreqDatasClearAlgParam.XML_FREQDATASCLEARALGPARAM);
            m_FreqDatasClearAlgParam.SaveAlgParam(functionxml);
            node.AppendChild(functionxml);
            base.SaveGroup(node);
        }

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passParam, string directory, bool isNew)
        {
            FreqDatasClearGroup fdpGroup = base.Clone(cloneParentAnalysis, passParam, directory, isNew) as FreqDatasClearGroup;
            // Replaces the copied group's parameters with a fresh clone, so edits to one group's
            // template do not affect the other.
            fdpGroup.m_FreqDatasClearAlgParam = this.m_FreqDatasClearAlgParam.Clone();
            return fdpGroup;
        }
    }
}
