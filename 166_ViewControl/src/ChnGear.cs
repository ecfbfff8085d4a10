/*
 * Keeps the gear table of one channel: nine gears with ids 0 to 8, where the first and last are
 * disabled, plus the current and next gear and the channel id. Save writes the channel id and one
 * element per gear in list order. LoadLayOut reads them back into the existing gears by position.
 */
#region using

using ObdeVio;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

#endregion

namespace ViewControl
{
    public class ChnGear
    {
        #region 变量
        // 保存xml语句
        private const string XML_AllWpfGear = "AllWpfGear";
        private const string XMl_WpfGear = "WpfGear";
        private const string XML_ChnId = "ChnId";


        public ObservableCollection<WpfGear> m_GearItems;
        public int m_CurrentGear;       //当前档位
        public int m_NextGear;          //下一档位
        public int m_ChnId;                 //对应的通道的Id

        #endregion

        #region 接口

        public ChnGear(int chnid)
        {
            m_ChnId = chnid;
            // 初始化
            m_GearItems = new ObservableCollection<WpfGear>();
            // Gears 0 and 8 are created disabled, so only gears 1 to 7 start enabled.
            for (int nGear = 0; nGear < 9; nGear++)
            {
                WpfGear gear = new WpfGear();
                gear.Id = nGear;
                if (gear.Id == 0 ||gear.Id ==8)
                {
                    gear.IsEnabled = false;
                }
                m_GearItems.Add(gear);
            }
        }
        public void Save(XmlElement node)
        {

            // The channel id is written as a child of the given node, and the gears are written
            // next to it under one wrapper element.
            ObdeVio.ExtFun.AddChild(node, XML_ChnId, m_ChnId);

            XmlElement allWpfGearNode = node.OwnerDocument.CreateElement(XML_AllWpfGear);
            foreach (WpfGear gear in m_GearItems)
            {
                XmlElement wpfGearNode = node.OwnerDocument.CreateElement(XMl_WpfGear);
                gear.SaveLayOut(wpfGearNode);
                allWpfGearNode.AppendChild(wpfGearNode);
            }
            node.AppendChild(allWpfGearNode);
        }

        public void LoadLayOut(XmlNode node)
        {
            // The channel id is overwritten only when the node holds it. The gear table is
            // restored only when the wrapper element is present.
            ObdeVio.ExtFun.GetValue(node, XML_ChnId, ref m_ChnId);
            XmlNode allWpfGearNode = node.SelectSingleNode(XML_AllWpfGear);
            if (allWpfGearNode != null)
            {
                XmlNodeList allWpfGearList = allWpfGearNode.SelectNodes(XMl_WpfGear);
                for (int i = 0; i < allWpfGearList.Count; i++)
                {
                    // The i-th saved element goes to the i-th existing gear. If fewer elements are
                    // saved, the remaining gears keep their defaults.
                    m_GearItems[i].LoadLayOut(allWpfGearList[i]);
                }
            }
        }
        #endregion
    }
}
