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

        //与channel同卡的其它通道：同一台仪器上，按每卡通道数nCardChnCount划分的同一张卡
        public void GetMacCardAssChannel(HardChannel channel, int nCardChnCount, out System.Collections.Generic.List<HardChannel> lstAssChannel)
        {
            lstAssChannel = new System.Collections.Generic.List<HardChannel>();
            if (channel == null || nCardChnCount <= 0)
                return;
            int nCard = channel.m_nMacChnID / nCardChnCount;
            foreach (HardChannel chn in m_lstChannel)
            {
                if (chn != channel && chn.m_nMachineID == channel.m_nMachineID && chn.m_nMacChnID / nCardChnCount == nCard)
                    lstAssChannel.Add(chn);
            }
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
