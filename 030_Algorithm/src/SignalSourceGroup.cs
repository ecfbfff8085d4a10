/*
 * Holds signal-source algorithms in the inherited m_Algorithms list. These are per-channel
 * ChannelSignalSourceAlg entries and ExtraSignalSourceAlg entries. Creating one stamps it with the
 * group's channel-group ID, machine IP and association flag, initialises it and adds it to the
 * list. Lookups filter the list with `as`, so both kinds can share it. Saving and loading are left
 * to HardWareGroup.
 */
using System.Xml;

namespace Algorithm
{
    public class SignalSourceGroup : HardWareGroup
    {
        public SignalSourceGroup()
        {
            m_GroupType = (int)DataConvert.DHAlgorithmType.SignalSource;
        }
        /// <summary>
        /// The two signal-source type constants each create their algorithm with machine and
        /// channel 0; any other type returns null.
        /// </summary>
        public override DHAlgorithm CreateDHAlgorithm(int type)
        {
            DHAlgorithm pAlgorithm = null;
            switch (type)
            {
                case TimeDefine.SIGNAL_SOURCE_ALGORITHM:
                    pAlgorithm = CreatChanneleSignalSourceAlgorithm(0, 0, 0);
                    break;
                case TimeDefine.EXTRA_SIGNAL_SOURCE_ALGORITHM:
                    pAlgorithm = CreateExtraSignalSourceAlg(0);
                    break;
            }
            return pAlgorithm;
        }
        /// <summary>
        /// 查找附加信号源算法
        /// </summary>
        public ExtraSignalSourceAlg FindExtraSignalSourceAlgo()
        {
            // Returns the first extra signal-source algorithm in list order, or null; any further
            // ones are not reachable through this lookup.
            foreach (DHAlgorithm algColor in m_Algorithms)
            {
                ExtraSignalSourceAlg pAlgorithm = algColor as ExtraSignalSourceAlg;
                if (pAlgorithm != null)
                {
                    return pAlgorithm;
                }
            }
            return null;
        }
        public ChannelSignalSourceAlg FindSignalSourceAlgo(int nChannelID)
        {
            foreach (DHAlgorithm algColor in m_Algorithms)
            {
                // Entries of other types fail the `as` cast and are skipped rather than throwing.
                ChannelSignalSourceAlg pAlgorithm = algColor as ChannelSignalSourceAlg;
                if (pAlgorithm != null && pAlgorithm.GetChannelID() == nChannelID)
                {
                    return pAlgorithm;
                }
            }
            return null;
        }
        public ChannelSignalSourceAlg CreatChanneleSignalSourceAlgorithm(int nInstrumentType, int nMachineID, int nChannelID)
        {
            ChannelSignalSourceAlg pAlgorithm = new ChannelSignalSourceAlg();
            pAlgorithm.SetChannelGroupID(m_nChannelGroupID, nMachineID, m_strMachineIP, nChannelID, m_bAssicateInstr);
            // As in other hardware groups, identity is set before initialisation and before the
            // algorithm joins the list.
            base.InitialAlgorithm(pAlgorithm);
            base.AddAlgorithm(pAlgorithm);
            return pAlgorithm;
        }

        public ExtraSignalSourceAlg CreateExtraSignalSourceAlg(int nMachineID)
        {
            ExtraSignalSourceAlg pAlgorithm = new ExtraSignalSourceAlg();
            // The extra signal source is always given channel ID 0.
            pAlgorithm.SetChannelGroupID(m_nChannelGroupID, nMachineID, m_strMachineIP, 0, m_bAssicateInstr);
            base.InitialAlgorithm(pAlgorithm);
            base.AddAlgorithm(pAlgorithm);
            return pAlgorithm;
        }
        /// <summary>
        /// 保存当前链表中的算法节点信息
        /// </summary>
        public override void SaveGroup(XmlElement node)
        {           
            base.SaveGroup(node);
        }

        /// <summary>
        /// 恢复组下的一个算法节点信息
        /// </summary>
        /// <param name="node">代表single节点，通过该节点的属性判断唯一性创建类</param>
        /// <param name="m_strAnalysisDir">工程文件的目录</param>
        /// <param name="bNew">代表操作的性质，创建一个新的节点还是恢复该节点的信息</param>
        /// <param name="bOnLine">代表系统是否连机运行</param>
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }
    }
}
