using System;
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 转速测量组：通道转速算法（ChannelRenneliaAlg）和额外转速算法（ExtraRenneliaAlg，按数采）
    /// </summary>
    public class RenneliaGroup : HardWareGroup
    {
        public RenneliaGroup()
        {
            m_GroupType = (int)DataConvert.DHAlgorithmType.Rennelia;
        }

        /// <summary>
        /// 按保存的算法类型重建算法（类型由各算法的构造函数决定）
        /// </summary>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            if (new ChannelRenneliaAlg().GetAlgorithmType() == t)
            {
                return CreateRenneliaAlgorithm(0, 0);
            }
            if (new ExtraRenneliaAlg().GetAlgorithmType() == t)
            {
                return CreateExtraRenneliaAlg(0);
            }
            return null;
        }

        private void AddRenneliaAlgorithm(RenneliaAlgorithm alg, int nMachineID, int nChannelID)
        {
            alg.SetChannelGroupID(m_nChannelGroupID, nMachineID, m_strMachineIP, nChannelID, m_bAssicateInstr);
            InitialAlgorithm(alg);
            AddAlgorithm(alg);
        }

        //创建通道转速算法
        public ChannelRenneliaAlg CreateRenneliaAlgorithm(int nMachineID, int nChannelID)
        {
            ChannelRenneliaAlg alg = new ChannelRenneliaAlg();
            AddRenneliaAlgorithm(alg, nMachineID, nChannelID);
            return alg;
        }

        //创建额外转速算法，通道ID固定为0，按数采ID查找
        public ExtraRenneliaAlg CreateExtraRenneliaAlg(int nMachineID)
        {
            ExtraRenneliaAlg alg = new ExtraRenneliaAlg();
            AddRenneliaAlgorithm(alg, nMachineID, 0);
            return alg;
        }

        /// <summary>
        /// 找到通道ID相同的通道转速算法（没找到返回null）
        /// </summary>
        public ChannelRenneliaAlg FindRenneliaAlgo(int nChannelID)
        {
            foreach (DHAlgorithm alg in m_Algorithms)
            {
                ChannelRenneliaAlg renneliaAlg = alg as ChannelRenneliaAlg;
                if (renneliaAlg != null && renneliaAlg.GetChannelID() == nChannelID)
                {
                    return renneliaAlg;
                }
            }
            return null;
        }

        /// <summary>
        /// 找到数采ID相同的额外转速算法（没找到返回null）
        /// </summary>
        public ExtraRenneliaAlg FindExtraRenneliaAlgo(int nMachineID)
        {
            foreach (DHAlgorithm alg in m_Algorithms)
            {
                ExtraRenneliaAlg extraAlg = alg as ExtraRenneliaAlg;
                if (extraAlg != null && extraAlg.GetMachineID() == nMachineID)
                {
                    return extraAlg;
                }
            }
            return null;
        }

        public List<ExtraRenneliaAlg> FindAllExtraRenneliaAlg()
        {
            List<ExtraRenneliaAlg> lstAlg = new List<ExtraRenneliaAlg>();
            foreach (DHAlgorithm alg in m_Algorithms)
            {
                ExtraRenneliaAlg extraAlg = alg as ExtraRenneliaAlg;
                if (extraAlg != null)
                {
                    lstAlg.Add(extraAlg);
                }
            }
            return lstAlg;
        }

        /// <summary>
        /// 所有通道转速算法（非额外转速）的转速信号
        /// </summary>
        public List<OriRotateSignal> FindAllRenneliaSignal()
        {
            List<OriRotateSignal> lstSignal = new List<OriRotateSignal>();
            foreach (DHAlgorithm alg in m_Algorithms)
            {
                if (!(alg is ChannelRenneliaAlg))
                {
                    continue;
                }
                foreach (Signal signal in alg.DesSignals)
                {
                    OriRotateSignal rotate = signal as OriRotateSignal;
                    if (rotate != null)
                    {
                        lstSignal.Add(rotate);
                    }
                }
            }
            return lstSignal;
        }

        /// <summary>
        /// 删除通道的转速算法
        /// </summary>
        public void DelRenneliaAlg(int nChannelID)
        {
            ChannelRenneliaAlg alg = FindRenneliaAlgo(nChannelID);
            if (alg != null)
            {
                DeleteAlgorithm(alg);
            }
        }

        public void ReadExtraRenneliaDataFromFile(int nBlockIndex, long nStart, int nCount, List<SampleData> lstData)
        {
            foreach (ExtraRenneliaAlg alg in FindAllExtraRenneliaAlg())
            {
                alg.ReadExtraRenneliaDataFromFile(nBlockIndex, nStart, nCount, lstData);
            }
        }

        /// <summary>
        /// 存储额外转速的原始数据，没有该数采的算法时丢弃
        /// </summary>
        public void SaveExtraRenneliaData(int nMachineID, int nBlockIndex, long nDataPos, byte[] buffer, int nBytesCount)
        {
            ExtraRenneliaAlg alg = FindExtraRenneliaAlgo(nMachineID);
            if (alg != null)
            {
                alg.SaveRenneliaData(nBlockIndex, nDataPos, buffer, nBytesCount);
            }
        }

        /// <summary>
        /// 存储额外转速丢失的数据
        /// </summary>
        public void SaveLostExtraRenneliaData(int nMachineID, int nBlockIndex, long nDataPos, byte[] buffer, int nBytesCount)
        {
            ExtraRenneliaAlg alg = FindExtraRenneliaAlgo(nMachineID);
            if (alg != null)
            {
                alg.SaveLostRenneliaData(nBlockIndex, nDataPos, buffer, nBytesCount);
            }
        }

        /// <summary>
        /// 把额外转速的原始数据交给算法，等待CalProcessData计算
        /// </summary>
        public void PickupExtraRennelia(int nMachineID, int nBlockIndex, long nDataPos, byte[] buffer, int nBytesCount)
        {
            ExtraRenneliaAlg alg = FindExtraRenneliaAlgo(nMachineID);
            if (alg != null)
            {
                alg.ReceiveProcessData(nBlockIndex, nDataPos, buffer, nBytesCount);
            }
        }

        public override void CalProcessData()
        {
            foreach (ExtraRenneliaAlg alg in FindAllExtraRenneliaAlg())
            {
                alg.CalRenneliaData();
            }
        }

        public override void FireAllAlgDataChangeEvent()
        {
            foreach (ExtraRenneliaAlg alg in FindAllExtraRenneliaAlg())
            {
                alg.FireAllDataChangeEvent();
            }
        }

        public override long GetOneSecondNeedSaveBytes()
        {
            long nBytes = 0;
            foreach (DHAlgorithm alg in m_Algorithms)
            {
                RenneliaAlgorithm renneliaAlg = alg as RenneliaAlgorithm;
                if (renneliaAlg != null)
                {
                    nBytes += renneliaAlg.GetOneSecondNeedSaveBytes();
                }
            }
            return nBytes;
        }

        /// <summary>
        /// 得到算法的采样频率，没有算法时为1000
        /// </summary>
        public float GetHardSampleFreq()
        {
            float fltSampleFrep = 1000;
            if (Algorithms.Count != 0)
            {
                fltSampleFrep = Algorithms[0].GetHardSampleFreq();
            }
            return fltSampleFrep;
        }

        //只有额外转速自己保存数据，删除、截取和重采样都交给它们
        public override bool DeleteData(float fltSampleFreq, double dbStart, double dbEnd, Action<string> eventstring)
        {
            List<ExtraRenneliaAlg> lstAlg = FindAllExtraRenneliaAlg();
            if (m_AssociateGroup == null || lstAlg.Count == 0)
            {
                return false;
            }
            bool bResult = true;
            foreach (ExtraRenneliaAlg alg in lstAlg)
            {
                bResult = bResult && alg.DeleteData(fltSampleFreq, dbStart, dbEnd, eventstring);
            }
            return bResult;
        }

        public override bool DeleteData(float fltSampleFreq, List<Start_End> lstStartEnd, Action<string> eventstring)
        {
            List<ExtraRenneliaAlg> lstAlg = FindAllExtraRenneliaAlg();
            if (m_AssociateGroup == null || lstAlg.Count == 0)
            {
                return false;
            }
            bool bResult = true;
            foreach (ExtraRenneliaAlg alg in lstAlg)
            {
                bResult = bResult && alg.DeleteData(fltSampleFreq, lstStartEnd, eventstring);
            }
            return bResult;
        }

        public override bool DeleteOwnData(float fltSampleFreq, double dbStart, double dbEnd, Action<string> eventstring)
        {
            if (m_AssociateGroup == null)
            {
                return false;
            }
            foreach (ExtraRenneliaAlg alg in FindAllExtraRenneliaAlg())
            {
                alg.DeleteOwnData(fltSampleFreq, dbStart, dbEnd, eventstring);
            }
            return true;
        }

        public override bool Intercept(int nInstantIndex, double dbStart, double dbEnd, bool bInner, Action<string> eventstring)
        {
            if (m_AssociateGroup == null)
            {
                return false;
            }
            float fltSampleFreq = GetHardSampleFreq();
            foreach (ExtraRenneliaAlg alg in FindAllExtraRenneliaAlg())
            {
                alg.Intercept(fltSampleFreq, nInstantIndex, dbStart, dbEnd, bInner, eventstring);
            }
            return true;
        }

        public override bool ResampleData(float fltSourFreq, float fltReSampleFreq, int nInstantIndex, double dbStart, double dbEnd, bool bAllInstant, bool bContinueSample, Action<string> eventstring)
        {
            if (m_AssociateGroup == null)
            {
                return false;
            }
            foreach (ExtraRenneliaAlg alg in FindAllExtraRenneliaAlg())
            {
                alg.ResampleData(fltSourFreq, fltReSampleFreq, nInstantIndex, dbStart, dbEnd, bAllInstant, bContinueSample, eventstring);
            }
            return true;
        }
    }
}
