using System;
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// GPS测量组：一个通道组只有一个GPS算法
    /// </summary>
    public class GPSGroup : HardWareGroup
    {
        public GPSGroup()
        {
            m_GroupType = (int)DataConvert.DHAlgorithmType.GPS;
        }

        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            if (new GPSAlgorithm().GetAlgorithmType() == t)
            {
                return CreateGPSAlgorithm(0);
            }
            return null;
        }

        //创建GPS算法，通道ID固定为0
        public GPSAlgorithm CreateGPSAlgorithm(int nMachineID)
        {
            GPSAlgorithm alg = new GPSAlgorithm();
            alg.SetChannelGroupID(m_nChannelGroupID, nMachineID, m_strMachineIP, 0, m_bAssicateInstr);
            InitialAlgorithm(alg);
            AddAlgorithm(alg);
            return alg;
        }

        /// <summary>
        /// 返回组里的第一个GPS算法，没有时为null
        /// </summary>
        public GPSAlgorithm FindGPSAlgorithm()
        {
            foreach (DHAlgorithm alg in m_Algorithms)
            {
                GPSAlgorithm gps = alg as GPSAlgorithm;
                if (gps != null)
                {
                    return gps;
                }
            }
            return null;
        }

        public void SaveGPSData(int nBlockIndex, long nDataPos, byte[] buffer, int nBytesCount)
        {
            GPSAlgorithm alg = FindGPSAlgorithm();
            if (alg != null)
            {
                alg.SaveGPSData(nBlockIndex, nDataPos, buffer, nBytesCount);
            }
        }

        public void PickupGPSData(int nBlockIndex, long nDataPos, byte[] buffer, int nBytesCount)
        {
            GPSAlgorithm alg = FindGPSAlgorithm();
            if (alg != null)
            {
                alg.ReceiveProcessData(nBlockIndex, nDataPos, buffer, nBytesCount);
            }
        }

        public void ReadGPSDataFromFile(int nBlockIndex, long nStart, int nCount, List<SampleData> lstData)
        {
            GPSAlgorithm alg = FindGPSAlgorithm();
            if (alg != null)
            {
                alg.ReadGPSDataFromFile(nBlockIndex, nStart, nCount, lstData);
            }
        }

        public override void CalProcessData()
        {
            GPSAlgorithm alg = FindGPSAlgorithm();
            if (alg != null)
            {
                alg.CalGPSData();
            }
        }

        public override void FireAllAlgDataChangeEvent()
        {
            GPSAlgorithm alg = FindGPSAlgorithm();
            if (alg != null)
            {
                alg.FireAllDataChangeEvent();
            }
        }

        /// <summary>
        /// 每秒一条GPS记录：记录为8字节位置加一个GPS_PARAM
        /// </summary>
        public override long GetOneSecondNeedSaveBytes()
        {
            if (FindGPSAlgorithm() == null)
            {
                return 0;
            }
            return System.Runtime.InteropServices.Marshal.SizeOf(typeof(GPS_PARAM)) + 8;
        }

        public float GetHardSampleFreq()
        {
            float fltSampleFrep = 1000;
            if (Algorithms.Count != 0)
            {
                fltSampleFrep = Algorithms[0].GetHardSampleFreq();
            }
            return fltSampleFrep;
        }

        public override bool DeleteData(float fltSampleFreq, double dbStart, double dbEnd, Action<string> eventstring)
        {
            GPSAlgorithm alg = FindGPSAlgorithm();
            if (m_AssociateGroup == null || alg == null)
            {
                return false;
            }
            return alg.DeleteData(fltSampleFreq, dbStart, dbEnd, eventstring);
        }

        public override bool DeleteData(float fltSampleFreq, List<Start_End> lstStartEnd, Action<string> eventstring)
        {
            GPSAlgorithm alg = FindGPSAlgorithm();
            if (m_AssociateGroup == null || alg == null)
            {
                return false;
            }
            return alg.DeleteData(fltSampleFreq, lstStartEnd, eventstring);
        }

        public override bool DeleteOwnData(float fltSampleFreq, double dbStart, double dbEnd, Action<string> eventstring)
        {
            GPSAlgorithm alg = FindGPSAlgorithm();
            if (m_AssociateGroup == null || alg == null)
            {
                return false;
            }
            return alg.DeleteOwnData(fltSampleFreq, dbStart, dbEnd, eventstring);
        }

        public override bool Intercept(int nInstantIndex, double dbStart, double dbEnd, bool bInner, Action<string> eventstring)
        {
            GPSAlgorithm alg = FindGPSAlgorithm();
            if (m_AssociateGroup == null || alg == null)
            {
                return false;
            }
            return alg.Intercept(GetHardSampleFreq(), nInstantIndex, dbStart, dbEnd, bInner, eventstring);
        }

        public override bool ResampleData(float fltSourFreq, float fltReSampleFreq, int nInstantIndex, double dbStart, double dbEnd, bool bAllInstant, bool bContinueSample, Action<string> eventstring)
        {
            GPSAlgorithm alg = FindGPSAlgorithm();
            if (m_AssociateGroup == null || alg == null)
            {
                return false;
            }
            return alg.ResampleData(fltSourFreq, fltReSampleFreq, nInstantIndex, dbStart, dbEnd, bAllInstant, bContinueSample, eventstring);
        }
    }
}
