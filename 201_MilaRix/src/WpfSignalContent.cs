/*
 * Cell content tied to a machine id and a channel id, with -1 constants marking an invalid id;
 * WpfContent.LoadLayOut uses them as defaults. Both ids are set once in the constructor, exposed
 * through getters, and appended to the XML layout after the base fields.
 */
using Algorithm;
using System.Xml; 
using ObdeVio; 

namespace MilaRix
{
    /// <summary>
    /// 信号Content基类
    /// </summary>
    class WpfSignalContent :WpfContent
    {
        public const int InvalidMachineId = -1;//无效的MachineId
        public const int InvalidChannelId = -1;//无效的ChannelId

        protected int m_MachineId;
        protected int m_ChannelId;

        public WpfSignalContent(int id,CellType cellType, string content, bool isCanModify,
            int machineId,int channelId)
            :base(id,cellType,content,isCanModify)
        {
            m_MachineId = machineId;
            m_ChannelId = channelId;
        }

        public int GetMachineId()
        {
            return m_MachineId;
        }

        public int GetChannelId()
        {
            return m_ChannelId;
        }

        public override void SaveLayOut(XmlElement element)
        {
            base.SaveLayOut(element);
            element.AddChild(XML_MachineId, m_MachineId);
            element.AddChild(XML_CHANNELID, m_ChannelId);
        }
    }
}
