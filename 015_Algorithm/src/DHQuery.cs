/*
 * Loads one analysis configuration from an XML tree into the AnalysisCfg held in m_Cfg, then
 * answers client lookups from it. SetCfgNode must run first. It finds DH/<nodeName> and reads the
 * analysis name, the Signal elements and the Group elements. Each group record gets numbered lists
 * of input ids and its display names. The query methods only forward to m_Cfg or return its
 * fields, so their answers reflect the last SetCfgNode call, and no analysis is performed here.
 */
using Algorithm;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.CompilerServices;

namespace Algorithm
{
    /// <summary>
    /// 
    /// DHQuery 分析器查询接口
    /// 
    /// 功能说明：
    /// 
    /// 1、该类只用于供客户端查询分析相关信息
    /// 
    /// 2、不实现实际的分析功能
    /// 
    /// </summary>
    public class DHQuery
    {
        /// <summary>
        /// These are element and attribute names looked up in the configuration XML; XML_INPUTID
        /// and XML_SHOWGROUPNAME are also used as prefixes with a number appended.
        /// </summary>
        protected const string XML_SIGNAL = "Signal";
        protected const string XML_GROUP = "Group";
        protected const string XML_SHOWGROUPNAME = "ShowGroupName";
        protected const string XML_SHOWGROUPNAMECOUNT = "ShowGroupNameCount";
        protected const string XML_INPUT_COUNT = "InputCount";
        protected const string XML_INPUTID = "input";
        protected const string XML_NAME = "name";
        protected const string XML_ID = "id";
        protected const string XML_SERIAL = "SerialNumber"; //序列号

        /// <summary>
        /// Shared state: written by SetCfgNode and read by every query method.
        /// </summary>
        protected AnalysisCfg m_Cfg = null;
        #region 初始化 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DHQuery()
        {
            // Creating the config here keeps m_Cfg non-null, so the query methods can be called
            // before SetCfgNode without a null reference on the field.
            m_Cfg = new AnalysisCfg();
        }

        /// <summary>
        /// 根据节点名(nodeName)设置分析参数节点
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetCfgNode(XmlNode doc, string nodeName)
        {
            XmlNode xmlRoot = null, xmlNode = null, idNode = null;
            XmlNodeList signalNodeList = null;
            // This runs before the null checks, so it happens even when the method then returns
            // false.
            m_Cfg.Clear();
            if (doc == null)
                return false;
            // The path is relative, so doc must be the parent of the DH element (for example the
            // XmlDocument itself), not the DH element.
            xmlRoot = doc.SelectSingleNode("DH");
            if (xmlRoot == null)
                return false;
            xmlNode = xmlRoot.SelectSingleNode(nodeName);
            if (xmlNode == null)
                return false;
            // The name attribute is optional; without it the analysis name is not set here.
            idNode = xmlNode.Attributes.GetNamedItem(XML_NAME);
            if (idNode != null)
                m_Cfg.m_strAnalysisName = idNode.InnerText;
            signalNodeList = xmlNode.SelectNodes(XML_SIGNAL);
            for (int i = 0; i < signalNodeList.Count; i++)
            {
                XmlNode nameNode = signalNodeList[i].Attributes.GetNamedItem(XML_NAME);
                XmlNode valueNode = signalNodeList[i].Attributes.GetNamedItem(XML_ID);
                // A Signal missing either name or id is skipped; a non-numeric id is stored as 0,
                // since int.TryParse outputs 0 on failure.
                if (nameNode != null && valueNode != null)
                {
                    SIGNAL_INFO info = new SIGNAL_INFO();
                    info.m_strName = nameNode.InnerText;
                    int.TryParse(valueNode.InnerText, out info.m_nID);
                    m_Cfg.m_lstSignalInfo.Add(info);
                }
            }
            signalNodeList = xmlNode.SelectNodes(XML_GROUP);
            for (int i = 0; i < signalNodeList.Count; i++)
            {
                XmlNode nameNode = signalNodeList[i].Attributes.GetNamedItem(XML_NAME);
                XmlNode IdNode = signalNodeList[i].Attributes.GetNamedItem(XML_ID);
                XmlNode SerialNode = signalNodeList[i].Attributes.GetNamedItem(XML_SERIAL);
                if (nameNode != null && IdNode != null)
                {
                    GROUP_INFO info = new GROUP_INFO();
                    int.TryParse(IdNode.InnerText, out info.m_nGroupID);
                    info.m_strName = nameNode.InnerText;
                    if (SerialNode != null)
                        info.m_strSerialNumber = SerialNode.InnerText;
                    // Without an InputCount element the group gets one input list; an unparsable
                    // InputCount becomes 0, and then no input lists are stored.
                    int groupCount = 1;
                    xmlRoot = signalNodeList[i].SelectSingleNode(XML_INPUT_COUNT);
                    if (xmlRoot != null)
                        int.TryParse(xmlRoot.InnerText, out groupCount);
                    for (int j = 0; j < groupCount; j++)
                    {
                        XmlNodeList group = null;
                        // Index 0 reads elements named "input", later indices "input1", "input2"
                        // and so on: InputCount 3 fills keys 0, 1 and 2 from input, input1 and
                        // input2.
                        if (j == 0)
                            group = signalNodeList[i].SelectNodes(XML_INPUTID);
                        else
                            group = signalNodeList[i].SelectNodes(XML_INPUTID + j.ToString());
                        List<int> signalType = new List<int>();
                        info.m_DicInputID[j] = signalType;
                        int signalCount = group.Count;
                        for (int m = 0; m < signalCount; m++)
                        {
                            // Input elements without an id are skipped, so a list can be shorter
                            // than its element count; an empty list is still stored under its
                            // index.
                            XmlNode childNode = group[m].Attributes.GetNamedItem(XML_ID);
                            if (childNode == null)
                                continue;
                            int id = 0;
                            int.TryParse(childNode.InnerText, out id);
                            signalType.Add(id);
                        }
                    }
                    // Unlike inputs, display names are numbered from 0: ShowGroupNameCount 2 reads
                    // ShowGroupName0 and ShowGroupName1, and a missing one is left out, which
                    // shifts the positions of later names.
                    int showCount = 1;
                    xmlRoot = signalNodeList[i].SelectSingleNode(XML_SHOWGROUPNAMECOUNT);
                    if (xmlRoot != null)
                        int.TryParse(xmlRoot.InnerText, out showCount);
                    for (int x = 0; x < showCount; x++)
                    {
                        XmlNode showNameNode = signalNodeList[i].SelectSingleNode(XML_SHOWGROUPNAME + x.ToString());
                        if (showNameNode != null)
                            info.m_lstShowName.Add(showNameNode.InnerText);
                    }
                    m_Cfg.m_lstGroupInfo.Add(info);
                }
            }
            // True only means DH/nodeName was found, even if it holds no Signal or Group entries.
            return true;
        }
        #endregion 初始化 构造函数

        #region 查询接口
        /// <summary>
        /// 依据信号类型查询信号名称
        /// </summary>
        /// <param name="signalType"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetSignalTypeName(int signalType)
        {
            return m_Cfg.GetSignalName(signalType);
        }

        /// <summary>
        /// 获得分析类型名
        /// （有些算法不止一种分析方法，如通频值算法会有基于振动速度信号的分析方法和基于振动加速度信号的分析方法，
        /// 这里的分析类型名即是用来区分两种不同分析方法的）
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetAnalysisTypeName()
        {
            // Read straight from the field that SetCfgNode fills from the name attribute.
            return m_Cfg.m_strAnalysisName;
        }

        /// <summary>
        /// 依据信号组型查询组型名称
        /// </summary>
        /// <param name="groupType"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetGroupName(int groupType)
        {
            return m_Cfg.GetGroupName(groupType);
        }

        /// <summary>
        /// 
        /// 提取特征时，不同的分析子类型可以提取不同的特征。
        /// 
        /// 依据信号组型查询显示信号组名称
        /// 
        /// 比如：通频值分析中7.1表示倍频类型，而1/9倍频程分析中，该特征可以提取9种特征，
        /// 则需要对1/9倍频程类型的7.1这种组型分别显示为0，0.11，0.22，...，0.89等特征。以此区分。
        /// </summary>
        /// <param name="groupType"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetMathShowGroupName(int groupType, int index = 0)
        {
            // index defaults to 0 and is passed on to GetShowName unchanged.
            return m_Cfg.GetShowName(groupType, index);
        }

        /// <summary>
        /// 依据信号组型查询输入信号类型列表
        /// </summary>
        /// <param name="groupType"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<int> GetGroupInputSignalType(int groupType, int index = 0)
        {
            // index is passed on unchanged; in SetCfgNode, key 0 of m_DicInputID holds the ids
            // from "input" elements and key 1 those from "input1".
            return m_Cfg.GetGroupInputSignalType(groupType,index);
        }

        /// <summary>
        /// 
        /// 获得分析器的组型信息 GROUP_INFO
        /// 
        /// 组型信息用于提供算法分析组合的必须信号
        /// 和返回特征列表显示名
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<GROUP_INFO> GetGroupInfo()
        {
            // Returns the list held by m_Cfg itself, not a copy, so a caller that changes it
            // changes the loaded configuration.
            return m_Cfg.m_lstGroupInfo;
        }

        #endregion
    }
}
