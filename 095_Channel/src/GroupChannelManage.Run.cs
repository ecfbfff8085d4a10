using System.Collections.Generic;

namespace Channel
{
    // Members that a run (Project's Run and DHProject) asks of its channel groups.
    public partial class GroupChannelManage
    {
        /// <summary>
        /// 重采样要有硬件通道组
        /// </summary>
        public bool IsAllowResample()
        {
            return m_lstGroupChannel.Count > 0;
        }

        /// <summary>
        /// 取other的各组与采样参数的副本（继续采样时在线通道沿用运行的通道）
        /// </summary>
        public void CopyFrom(GroupChannelManage other)
        {
            GroupChannelManage copy = other.Clone();
            m_lstGroupChannel = copy.m_lstGroupChannel;
            m_lstNotAssicateInstrChnGroup = copy.m_lstNotAssicateInstrChnGroup;
            m_lstOutDataSourceChnGroup = copy.m_lstOutDataSourceChnGroup;
            m_SoftSampleParam = copy.m_SoftSampleParam;
        }

        /// <summary>
        /// 有通道单独的硬件采样频率与所在组不同时为真；bOnlyUsed 时只看参与采样的通道
        /// </summary>
        public bool CheckChangeHardSamplerate(bool bOnlyUsed)
        {
            foreach (ChannelGroup group in m_lstGroupChannel)
            {
                foreach (HardChannel channel in group.GetAllChannel())
                {
                    if (bOnlyUsed && !channel.IsChannelUsed())
                    {
                        continue;
                    }
                    if (channel.m_fltHardSampleFreq != 0 && channel.m_fltHardSampleFreq != group.GetSampleFrequency())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 转换旧数据文件时，各硬件组按bLink置连接状态，随后由时域分析为其建信号
        /// </summary>
        public void SetDataFileInfo(string strDataFilePath, bool bLink, bool bUseGrouping)
        {
            foreach (ChannelGroup group in m_lstGroupChannel)
            {
                group.ChangeLink(bLink);
            }
        }
    }

    public partial class ChannelGroup
    {
        /// <summary>
        /// 存储值为float（GetInstrumentDataSize），满度即1个单位：触发电平按满度比例时再乘通道的满度值
        /// </summary>
        public int GetMaxADValue()
        {
            return 1;
        }
    }

    public partial class HardChannel
    {
        /// <summary>
        /// 满度系数：存储的是物理值，比例电平乘满度值
        /// </summary>
        public bool GetFullValueCoief(ref float fltCoief)
        {
            if (m_fltFullValue == 0)
            {
                return false;
            }
            fltCoief = m_fltFullValue;
            return true;
        }
    }
}
