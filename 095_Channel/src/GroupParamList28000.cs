using System.Collections.Generic;
using System.Xml;

namespace Channel
{
    /**
    @class   GroupParamList28000
    @brief   功能：通道任务单参数管理类
    @date    2016/11/8 12:36:18
    @version V1.0.0 2016/11/8 12:36
    */
    public class GroupParamList28000
    {
        #region *** 成员变量与成员属性 ***         

        private const string XML_CHANNELINFO28000 = "ParamList28000";
        public List<ChannelParamList28000> m_lstChn;

        #endregion

        #region *** 构造函数 ***
        public GroupParamList28000()
        {
            m_lstChn = new List<ChannelParamList28000>();
            Reset();
        }
        #endregion

        #region *** 成员函数 ***       
        //复位
        /**
        @brief   功能：通道任务单参数数据复位
        @param   [in]
        @param   [out]
        @return  none
        @date    2016/11/8 13:13:53
        @version V1.0.0 2016/11/8 13:13
        @warning 
        */
        public void Reset()
        {
            m_lstChn.Clear();
        }
        
        //读取通道任务单
        /**
        @brief   功能：读取通道任务单
        @param   [in] str:外部IO操作给出的通道任务单xml document描述
        @param   [out]
        @return  none
        @date    2016/11/8 13:23:12
        @version V1.0.0 2016/11/8 13:23
        @warning 
        */
        public void Load(string str)
        {
            XmlDocument xmlDoc = null;
            XmlNodeList nodelist;
            XmlNode xmlNode;

           
                // A null or empty string returns before Reset, so the current channel list is
                // kept.
                if (string.IsNullOrEmpty(str))
                {
                    return;
                }
                else
                {
                    xmlDoc = new XmlDocument();
                    // With no resolver, external DTDs and entities are not fetched while parsing.
                    xmlDoc.XmlResolver = null;
                    // Malformed XML throws here, before Reset, so the list is unchanged.
                    xmlDoc.InnerXml = str;
                }

                // This relative path from the document matches only a root element with this exact
                // name.
                xmlNode = xmlDoc.SelectSingleNode("GroupParamList28000");

                if (xmlNode == null)
                    return;

                // The list is cleared only after the root is found, so a sheet with the wrong root
                // keeps the old channels.
                Reset();

                nodelist = xmlNode.ChildNodes;

                for (int i = 0; i < nodelist.Count; i++)
                {
                    SetValue(xmlNode.ChildNodes[i], nodelist[i].Name, nodelist[i].InnerText);
                }
        }

        //属性设置函数
        /**
        @brief   功能：通道任务单通道节点下的基本属性设置操作
        @param   [in] node：以"Param"为节点的Xml文档的根节点
        @param   [in] strName：Param节点下的项的名称属性
        @param   [in] strValue：该项属性的值
        @param   [out]  none
        @return  无
        @date    2016/11/8 13:17:25
        @version V1.0.0 2016/11/8 13:17
        @warning 
        */
        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            ChannelParamList28000 Chn = null;

            switch (strName)
            {
                // Only ParamList28000 children become channels, appended in document order. Other
                // children are skipped.
                case XML_CHANNELINFO28000:
                    Chn = new ChannelParamList28000();
                    Chn.Load(node);
                    break;
                default:
                    return;
            }

            m_lstChn.Add(Chn);
        }
        
        //保存仪器配置
        /**
        @brief   功能：保存仪器文件
        @param   [in] node：外部IO操作给出的Xml document
        @param   [out]
        @return  none
        @date    2016/11/8 13:25:22
        @version V1.0.0 2016/11/8 13:25
        @warning 
        */
        public void Save(XmlElement node)
        {
            XmlElement chaNode = null;
            for (int i = 0; i < m_lstChn.Count; i++)
            {
                // Each channel is wrapped in the element name Load looks for, so a saved list
                // reads back one channel per element. The node passed in must belong to a
                // document, because OwnerDocument is used to create the elements.
                chaNode = node.OwnerDocument.CreateElement(XML_CHANNELINFO28000);
                m_lstChn[i].Save(chaNode);
                node.AppendChild(chaNode);
            }
        }
   
        #endregion
    }
}
