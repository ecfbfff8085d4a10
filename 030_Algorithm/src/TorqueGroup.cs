using System.Collections.Generic;
using Channel;

namespace Algorithm
{
    /// <summary>
    /// 扭振测量组：每个通道四个扭矩算法（瞬时角速度、平均角速度、角速度波动、扭振角度）
    /// </summary>
    public class TorqueGroup : HardWareGroup
    {
        public TorqueGroup()
        {
            // 组类型20，与AnalysisTime.CreateGroup一致
            m_GroupType = (int)DataConvert.DHAlgorithmType.Torque;
        }

        /// <summary>
        /// 按保存的算法类型重建算法（类型由各扭矩算法的构造函数决定）
        /// </summary>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            TorqueAlgorithm[] algs = { new TorqueAlgorithm_InstantDegS(), new TorqueAlgorithm_Average(),
                new TorqueAlgorithm_Deg_S(), new TorqueAlgorithmDeg() };
            foreach (TorqueAlgorithm alg in algs)
            {
                if (alg.GetAlgorithmType() == t)
                {
                    AddTorqueAlgorithm(alg, 0, 0);
                    return alg;
                }
            }
            return null;
        }

        private void AddTorqueAlgorithm(TorqueAlgorithm alg, int nMachineID, int nChannelID)
        {
            alg.SetChannelGroupID(m_nChannelGroupID, nMachineID, m_strMachineIP, nChannelID, m_bAssicateInstr);
            InitialAlgorithm(alg);
            AddAlgorithm(alg);
        }

        /// <summary>
        /// 由时域源信号生成通道的四个扭矩信号，serials依次为瞬时、平均、波动、角度信号的序列号
        /// </summary>
        public void LinkSourceSignal(TimeSignal source, ChannelGroup groupchannel, HardChannel hardchannel, List<string> serials)
        {
            TorqueAlgorithm_InstantDegS instantAlg = new TorqueAlgorithm_InstantDegS();
            AddTorqueAlgorithm(instantAlg, hardchannel.m_nMachineID, hardchannel.m_nChannelID);
            TorqueSignal instant = instantAlg.LinkSourceSignal(source, groupchannel, hardchannel, serials[0]);

            TorqueAlgorithm_Average averageAlg = new TorqueAlgorithm_Average();
            AddTorqueAlgorithm(averageAlg, hardchannel.m_nMachineID, hardchannel.m_nChannelID);
            TorqueSignal average = averageAlg.LinkSourceSignal(groupchannel, hardchannel, serials[1]);

            TorqueAlgorithm_Deg_S degSAlg = new TorqueAlgorithm_Deg_S();
            AddTorqueAlgorithm(degSAlg, hardchannel.m_nMachineID, hardchannel.m_nChannelID);
            degSAlg.LinkSourceSignal(instant, average, groupchannel, hardchannel, serials[2]);

            TorqueAlgorithmDeg degAlg = new TorqueAlgorithmDeg();
            AddTorqueAlgorithm(degAlg, hardchannel.m_nMachineID, hardchannel.m_nChannelID);
            degAlg.LinkSourceSignal(instant, groupchannel, hardchannel, serials[3]);
        }

        /// <summary>
        /// 查找通道的全部扭矩算法
        /// </summary>
        public List<TorqueAlgorithm> FindTorqueAlgo(int nChannelID)
        {
            List<TorqueAlgorithm> algs = new List<TorqueAlgorithm>();
            foreach (DHAlgorithm alg in m_Algorithms)
            {
                TorqueAlgorithm torqueAlg = alg as TorqueAlgorithm;
                if (torqueAlg != null && torqueAlg.GetChannelID() == nChannelID)
                {
                    algs.Add(torqueAlg);
                }
            }
            return algs;
        }

        /// <summary>
        /// 查找通道的全部扭矩信号
        /// </summary>
        public List<TorqueSignal> FindTorqueSignal(int nChannelID)
        {
            List<TorqueSignal> signals = new List<TorqueSignal>();
            foreach (TorqueAlgorithm alg in FindTorqueAlgo(nChannelID))
            {
                foreach (Signal signal in alg.DesSignals)
                {
                    TorqueSignal torqueSignal = signal as TorqueSignal;
                    if (torqueSignal != null)
                    {
                        signals.Add(torqueSignal);
                    }
                }
            }
            return signals;
        }

        /// <summary>
        /// 删除通道的全部扭矩算法
        /// </summary>
        public void DelTorqueAlg(int nChannelID)
        {
            foreach (TorqueAlgorithm alg in FindTorqueAlgo(nChannelID))
            {
                DeleteAlgorithm(alg);
            }
        }
    }
}
