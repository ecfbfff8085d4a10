using System.Xml;

namespace Channel
{
    public partial class ChannelGroup
    {
        //由仪器xml的GroupChannel节点更新组信息
        public void UpdateChannelGroupInfo(XmlNode root)
        {
            if (root != null)
                LoadReCreateChannel(root);
        }

        //组所在仪器的信息(仪器型号)
        public GroupMachineInfo GetMachineInfo()
        {
            return new GroupMachineInfo(GetInstrumentType());
        }
    }

    //通道组所在的仪器
    public class GroupMachineInfo
    {
        private int m_nInstrumentType;

        public GroupMachineInfo(int nInstrumentType)
        {
            m_nInstrumentType = nInstrumentType;
        }

        //仪器能否通过该接口多机联网(Linux系统仪器的网络接口，同GroupChannelManage.IsLinuxSystemMac)
        public bool IsSupportInterface(int nInterfaceType)
        {
            return GroupChannelManage.IsLinuxSystemMac(m_nInstrumentType, nInterfaceType);
        }
    }
}
