using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 一块采集数据（硬件回调、回放或读文件得到的数据块）：数据缓冲区、所属小组/机器/通道，
    /// 块的起始位置、每通道点数和需存储的点数。
    /// 一块内各小组同步采集，位置和点数对块内每个索引相同，所以带索引的读取都返回块的值。
    /// </summary>
    public class SampleData
    {
        /// <summary>
        /// 数据缓冲区
        /// </summary>
        public byte[] m_SampleData;

        public int m_nChannelGroupID;

        public int m_nTotalBytesCount;

        public int m_nTrigBlockIndex;

        public int m_nMessageID;

        /// <summary>
        /// 数据块的消息号(m_nMessageID)：从文件读出的单个通道组(小组)的模拟数据块，
        /// 与AnalysisTime.ReadTeamAnalogDataFromFile的块同号
        /// </summary>
        public enum MessageID
        {
            LVM_SAMPLEDATA = MESSAGEIDType.MESSAGEID_TEAM_DATAREADY,
        }

        public int m_nChannelStyle;

        public int m_nMachineID;

        public int m_nMacChnID;

        public string m_strMachineIP;

        /// <summary>
        /// 本块中没有数据的小组编号
        /// </summary>
        public List<int> m_lstNoDataGroupID = new List<int>();

        /// <summary>
        /// 触发判断后本块是否是最后一块（停止采集）
        /// </summary>
        public bool IsStopSample;

        //块起始位置（之前已采集的每通道点数）
        private long m_nStartPos;

        //每通道点数
        private int m_nPerChnCount;

        //需存储的每通道点数
        private int m_nSaveChnCount;

        //ReleaseData 时是否释放缓冲区
        private bool m_bReleaseBuffer = true;

        public long GetStartPos(int nIndex)
        {
            return m_nStartPos;
        }

        public void SetStartPos(long nStartPos)
        {
            m_nStartPos = nStartPos;
        }

        /// <summary>
        /// 硬件回调给出的总数据量即本块的起始位置
        /// </summary>
        public void SetTotalDataCount(long nTotalDataCount)
        {
            SetStartPos(nTotalDataCount);
        }

        /// <summary>
        /// 回放数据：已接收的点数即本块的起始位置
        /// </summary>
        public void SetReceiveCount(int nReceiveCount)
        {
            SetStartPos(nReceiveCount);
        }

        public int GetPerChnCount(int nIndex)
        {
            return m_nPerChnCount;
        }

        /// <summary>
        /// 设置每通道点数，存储点数随之为整块
        /// </summary>
        public void SetPerChnCount(int nCount)
        {
            m_nPerChnCount = nCount;
            m_nSaveChnCount = nCount;
        }

        /// <summary>
        /// 回放数据：本块每通道的点数
        /// </summary>
        public void SetChnCount(int nCount)
        {
            SetPerChnCount(nCount);
        }

        public int GetSaveChnCount()
        {
            return m_nSaveChnCount;
        }

        public void SetSaveChnCount(int nCount)
        {
            m_nSaveChnCount = nCount;
        }

        /// <summary>
        /// 存储数据的位置
        /// </summary>
        public long GetDataPos(int nIndex)
        {
            return GetStartPos(nIndex);
        }

        /// <summary>
        /// 存储数据的长度
        /// </summary>
        public int GetDataLen(int nIndex)
        {
            return m_nSaveChnCount;
        }

        public void SetDataLen(int nLen)
        {
            SetSaveChnCount(nLen);
        }

        /// <summary>
        /// 是否是最后一块数据
        /// </summary>
        public bool IsEndData()
        {
            return IsStopSample;
        }

        /// <summary>
        /// Valrolor 存储方式下可处理的块：模拟数据(0,5)、外部数据(7)和 Valrolor IO 数据(12)
        /// </summary>
        public bool IsValrolorCanDeal()
        {
            switch (m_nMessageID)
            {
                case 0:
                case 5:
                case 7:
                case 12:
                    return true;
                default:
                    return false;
            }
        }

        public void SetReleaseBufferStatus(bool bRelease)
        {
            m_bReleaseBuffer = bRelease;
        }

        /// <summary>
        /// 数据处理完后释放缓冲区（设为不释放的缓冲区保留下来重复使用）
        /// </summary>
        public void ReleaseData()
        {
            if (m_bReleaseBuffer)
            {
                m_SampleData = null;
            }
        }

        public void Clear()
        {
            m_SampleData = null;
            m_lstNoDataGroupID.Clear();
        }

        /// <summary>
        /// 复制块信息，缓冲区共用
        /// </summary>
        public SampleData Clone()
        {
            SampleData data = (SampleData)MemberwiseClone();
            data.m_lstNoDataGroupID = new List<int>(m_lstNoDataGroupID);
            return data;
        }
    }
}
