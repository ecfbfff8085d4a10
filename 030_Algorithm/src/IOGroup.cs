using System;
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 开关量测量组：模拟通道开关量算法（AnalogIOAlgorithm）和额外开关量算法（ExtraIOAlgorithm），都按通道ID查找
    /// </summary>
    public class IOGroup : HardWareGroup
    {
        public IOGroup()
        {
            m_GroupType = (int)DataConvert.DHAlgorithmType.IO;
        }

        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            if (new AnalogIOAlgorithm().GetAlgorithmType() == t)
            {
                return CreateIOAlgorithm(0, 0);
            }
            if (new ExtraIOAlgorithm().GetAlgorithmType() == t)
            {
                return CreateExtraIOAlgorithm(0, 0);
            }
            return null;
        }

        private void AddIOAlgorithm(DHHardwareAlgorithm alg, int nMachineID, int nChannelID)
        {
            alg.SetChannelGroupID(m_nChannelGroupID, nMachineID, m_strMachineIP, nChannelID, m_bAssicateInstr);
            InitialAlgorithm(alg);
            AddAlgorithm(alg);
        }

        public AnalogIOAlgorithm CreateIOAlgorithm(int nMachineID, int nChannelID)
        {
            AnalogIOAlgorithm alg = new AnalogIOAlgorithm();
            AddIOAlgorithm(alg, nMachineID, nChannelID);
            return alg;
        }

        public ExtraIOAlgorithm CreateExtraIOAlgorithm(int nMachineID, int nChannelID)
        {
            ExtraIOAlgorithm alg = new ExtraIOAlgorithm();
            AddIOAlgorithm(alg, nMachineID, nChannelID);
            return alg;
        }

        public AnalogIOAlgorithm FindIOAlgorithm(int nChannelID)
        {
            foreach (DHAlgorithm alg in m_Algorithms)
            {
                AnalogIOAlgorithm ioAlg = alg as AnalogIOAlgorithm;
                if (ioAlg != null && ioAlg.GetChannelID() == nChannelID)
                {
                    return ioAlg;
                }
            }
            return null;
        }

        public ExtraIOAlgorithm FindExtraIOAlgorithm(int nChannelID)
        {
            foreach (DHAlgorithm alg in m_Algorithms)
            {
                ExtraIOAlgorithm ioAlg = alg as ExtraIOAlgorithm;
                if (ioAlg != null && ioAlg.GetChannelID() == nChannelID)
                {
                    return ioAlg;
                }
            }
            return null;
        }

        public List<ExtraIOAlgorithm> FindAllExtraIOAlgorithm()
        {
            List<ExtraIOAlgorithm> lstAlg = new List<ExtraIOAlgorithm>();
            foreach (DHAlgorithm alg in m_Algorithms)
            {
                ExtraIOAlgorithm ioAlg = alg as ExtraIOAlgorithm;
                if (ioAlg != null)
                {
                    lstAlg.Add(ioAlg);
                }
            }
            return lstAlg;
        }

        public void SaveExtraIOData(int nChannelID, int nBlockIndex, long nDataPos, byte[] buffer, int nBytesCount)
        {
            ExtraIOAlgorithm alg = FindExtraIOAlgorithm(nChannelID);
            if (alg != null)
            {
                alg.SaveIOData(nBlockIndex, nDataPos, buffer, nBytesCount);
            }
        }

        public void PickupExtraIOData(int nChannelID, int nBlockIndex, long nDataPos, byte[] buffer, int nBytesCount)
        {
            ExtraIOAlgorithm alg = FindExtraIOAlgorithm(nChannelID);
            if (alg != null)
            {
                alg.ReceiveProcessData(nBlockIndex, nDataPos, buffer, nBytesCount);
            }
        }

        public void ReadExtraIODataFromFile(int nBlockIndex, long nStart, int nCount, List<SampleData> lstData)
        {
            foreach (ExtraIOAlgorithm alg in FindAllExtraIOAlgorithm())
            {
                alg.ReadIODataFromFile(nBlockIndex, nStart, nCount, lstData);
            }
        }

        public override void CalProcessData()
        {
            foreach (ExtraIOAlgorithm alg in FindAllExtraIOAlgorithm())
            {
                alg.CalIOData();
            }
        }

        public override void FireAllAlgDataChangeEvent()
        {
            foreach (ExtraIOAlgorithm alg in FindAllExtraIOAlgorithm())
            {
                alg.FireAllDataChangeEvent();
            }
        }
    }
}
