/*
 * Pairs a channel name with its threshold points. In XML it is a ChannelName attribute plus a
 * LevelItems child that holds one LevelItem element per point.
 */
using System.Linq;
using System.Xml;
using ObdeVio;

namespace ViewControl
{
    public struct ThresholdItem
    {
        public const string Xml_ThresholdItem = "ThresholdItem";

        private const string Xml_ChannelName = "ChannelName";
        private const string Xml_LevelItems = "LevelItems";

        public string ChannelName;
        public LevelItem[] LevelItems;


        public ThresholdItem(string channelName,LevelItem[] items)
        {
            ChannelName = channelName;
            LevelItems = items;
        }

        public void SaveLayOut(XmlElement element)
        {
            XmlAttribute attrChannelName = element.OwnerDocument.CreateAttribute(Xml_ChannelName);
            attrChannelName.Value = ChannelName;
            element.Attributes.Append(attrChannelName);

            XmlElement levelItemsElement = element.OwnerDocument.CreateElement(Xml_LevelItems);
            // The foreach needs LevelItems to be non-null, so an item with no points array cannot
            // be saved.
            foreach(var item in LevelItems)
            {
                XmlElement levelItemElement = element.OwnerDocument.CreateElement(LevelItem.Xml_LevelItem);
                item.SaveLayOut(levelItemElement);
                levelItemsElement.AppendChild(levelItemElement);
            }
            element.AppendChild(levelItemsElement);
        }

        /// <summary>
        /// A missing attribute or LevelItems child leaves that field as it was. On a default item,
        /// LevelItems stays null when no point elements are found.
        /// </summary>
        public void LoadLayOut(XmlNode node)
        { 
             XmlAttribute attrChannelName = node.Attributes[Xml_ChannelName];
             if(attrChannelName!=null)
             {
                 ChannelName = attrChannelName.Value;
             }

             XmlNode levelItemsNode = node.SelectSingleNode(Xml_LevelItems);
             if(levelItemsNode!=null)
             {
                 XmlNodeList nodeList = levelItemsNode.SelectNodes(LevelItem.Xml_LevelItem);
                 if(nodeList!=null&&nodeList.Count>0)
                 {
                     int count = nodeList.Count;
                     LevelItems = new LevelItem[count];
                     for(int index = 0; index<count;++index)
                     {
                         LevelItem item = new LevelItem();
                         item.LoadLayOut(nodeList[index]);
                         LevelItems[index] = item;
                     }
                 }
             }
        }
    }
}
