using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Channel
{
    public partial class GroupChannelManage
    {
        //开始/结束存储规则：0 连续采样规则，1 瞬态规则
        protected int m_nStartStopRuleType = 0;

        //各组回收数据的开始位置
        protected Dictionary<int, long> m_DicStartPos = new Dictionary<int, long>();

        //由二进制组信息更新已有的同编号组(格式同LoadAndCreateChannelGroupFromBinary)
        public bool LoadChannelGroupInfoFromBinary(IntPtr point, int dataLength)
        {
            return UpdateChannelGroupFromBinary(point, dataLength);
        }

        //由二进制组数据更新已有的同编号组
        public bool UpdateChannelGroupDataFromBinary(IntPtr point, int dataLength)
        {
            return UpdateChannelGroupFromBinary(point, dataLength);
        }

        private bool UpdateChannelGroupFromBinary(IntPtr point, int dataLength)
        {
            if (point == IntPtr.Zero || dataLength < 2)
                return false;
            int recordLength = 2;
            Int16 nGroupCount = Marshal.ReadInt16(point, 0);
            for (int i = 0; i < nGroupCount && recordLength + 4 <= dataLength; i++)
            {
                int nRetLength = Marshal.ReadInt32(point, recordLength);
                recordLength += 4;
                ChannelGroup read = new ChannelGroup();
                read.Load(point, recordLength, true);
                ChannelGroup group = m_lstGroupChannel.Find(g => g.GetChannelGroupID() == read.GetChannelGroupID() && g.GetMachineIP() == read.GetMachineIP());
                if (group != null)
                    group.Load(point, recordLength, false);
                recordLength += nRetLength;
            }
            return true;
        }

        //规则为连续采样而存储方式不是连续时需要重设
        public bool NeedResetStartStopRule()
        {
            return m_nStartStopRuleType == 0 && m_SoftSampleParam.GetStoreType() != (int)enumStoreType.TYPE_CONTINUE;
        }

        public void SetStartStopRuleType(int nType)
        {
            m_nStartStopRuleType = nType;
        }

        public void SetStartPos(int nGroupID, long nPos)
        {
            m_DicStartPos[nGroupID] = nPos;
        }

        //所有组的采样频率都不超过连续采样的最高频率时才允许手动结束触发
        public bool IsAllowEndHandTrig(float fltMaxContinueFreq)
        {
            return m_lstGroupChannel.TrueForAll(g => g.GetSampleFrequency() <= fltMaxContinueFreq);
        }

        //所有组同属的队列号(不分组时为0)，各组队列不同时为-1
        public int GetAllGroupID()
        {
            if (m_lstGroupChannel.Count == 0)
                return 0;
            int nTeamID = m_lstGroupChannel[0].TeamID;
            return m_lstGroupChannel.TrueForAll(g => g.TeamID == nTeamID) ? nTeamID : -1;
        }
    }
}
