using System;
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// PWM输出组（类型19），每个通道一个PWM算法
    /// </summary>
    public class PWMGroup : HardWareGroup
    {
        public PWMGroup()
        {
            m_GroupType = (int)DataConvert.DHAlgorithmType.PWM;
        }

        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            if (new PWMAlgorithm().GetAlgorithmType() == t)
            {
                return CreatePWMAlgorithm(0, 0);
            }
            return null;
        }

        public PWMAlgorithm CreatePWMAlgorithm(int nMachineID, int nChannelID)
        {
            PWMAlgorithm alg = new PWMAlgorithm();
            alg.SetChannelGroupID(m_nChannelGroupID, nMachineID, m_strMachineIP, nChannelID, m_bAssicateInstr);
            InitialAlgorithm(alg);
            AddAlgorithm(alg);
            return alg;
        }

        public PWMAlgorithm FindPWMAlgorithm(int nChannelID)
        {
            foreach (DHAlgorithm alg in m_Algorithms)
            {
                PWMAlgorithm pwm = alg as PWMAlgorithm;
                if (pwm != null && pwm.GetChannelID() == nChannelID)
                {
                    return pwm;
                }
            }
            return null;
        }
    }
}
