using System.Collections.Generic;

namespace Channel
{
    public partial class GroupChannelManage
    {
        //清除组(连同组内绑定的通道)
        protected void RemoveBondChannel(List<ChannelGroup> lstGroup)
        {
            lstGroup.Clear();
        }

        //组所在的队列号
        protected int GetTeamNoByGroupIndex(ChannelGroup group)
        {
            return group.TeamID;
        }

        //是否存在设备通道组
        public bool IsExistGroup()
        {
            return m_lstGroupChannel.Count > 0;
        }

        //设备通道组中是否存在通道
        public bool IsExistChannel()
        {
            return m_lstGroupChannel.Exists(g => g.GetChannelCount() > 0);
        }

        public bool ExistGroupId(int nGroupID)
        {
            return m_lstGroupChannel.Exists(g => g.GetChannelGroupID() == nGroupID);
        }

        //设置通道组的连接状态，找不到组时不处理
        public void SetGroupLinkStatus(int nGroupID, string strIP, bool bLink)
        {
            ChannelGroup group;
            if (GetGroupChannel(nGroupID, strIP, out group))
                group.ChangeLink(bLink);
        }

        //设置通道的在线状态，找不到通道时不处理
        public void SetChannelLinkStatus(string strIP, int nGroupID, int nChannelID, bool bLink)
        {
            ChannelGroup group;
            if (!GetGroupChannel(nGroupID, strIP, out group))
                return;
            foreach (HardChannel channel in group.GetAllChannel())
            {
                if (channel.m_nChannelID == nChannelID)
                    channel.m_bOnLineFlag = bLink;
            }
        }

        protected bool m_bLinkCut;       //连接中断
        protected bool m_bBalance;       //正在平衡

        public void SetLinkCutStatus(bool bLinkCut) { m_bLinkCut = bLinkCut; }
        public bool IsLinkCut() { return m_bLinkCut; }
        public void SetBalanceStatus(bool bBalance) { m_bBalance = bBalance; }
        public bool IsBalanceStatus() { return m_bBalance; }

        //设备通道组来自多台机器(不同IP)
        public bool HasMultiMachine()
        {
            HashSet<string> ips = new HashSet<string>();
            foreach (ChannelGroup group in m_lstGroupChannel)
                ips.Add(group.GetMachineIP());
            return ips.Count > 1;
        }

        //队列的采样参数：取队列中第一组的，队列没有组时取公共采样参数
        public SampleParam GetSampleParam(int nTeamID)
        {
            List<ChannelGroup> lstGroup = GetTeamGroup(nTeamID);
            if (lstGroup.Count == 0)
                return GetSampleParam();
            return lstGroup[0].GetSampleParam();
        }
    }
}
