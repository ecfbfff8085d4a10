using System.Collections.Generic;
using ObdeVio;

namespace Algorithm
{
    public class YBHFileHelper
    {
        static YBHFileHelper()
        {
            //先初始化调试用标记;
            YBHFileHelper.isForPCB = false;
            YBHFileHelper.isForFourStrength = false;
            YBHFileHelper.isForMainPowerEstimate = false;
            YBHFileHelper.m_YBHGroupCount = 6;

            //进一步初始化标记;
            CommonIniFile iniHardWare = new CommonIniFile(ValteRio.HardWareCfgPath);
            YBHFileHelper.isForPCB = 0 != iniHardWare.ReadInt("SystemParameter", "IsForPCB", 0);
            YBHFileHelper.isForFourStrength = 0 != iniHardWare.ReadInt("SystemParameter", "IsForFourStrength", 0);
            YBHFileHelper.isForMainPowerEstimate = 1 == iniHardWare.ReadInt("SystemParameter", "IsForMainPowerEstimate", 0) ? true : 0 != iniHardWare.ReadInt("SystemParameter", "IsForMainPowerEstimate", 0);
            YBHFileHelper.InitGroupCount();
        }

        //初始化组合数据个数﻿;
        static void InitGroupCount()
        {
            if (isForMainPowerEstimate)
            { m_YBHGroupCount = 12; }
            else if (isForFourStrength)
            { m_YBHGroupCount = 11; }
            else if (YBHFileHelper.isForPCB)
            { m_YBHGroupCount = 7; }
        }

        public YBHFileHelper()
        {
        }
        public static bool isForPCB = false;                 //是否是发电机电路板故障诊断系统
        public static bool isForFourStrength = false;     //四大要件特殊系统;
        public static bool isForMainPowerEstimate = false;   //用于主功率估算;
        public static int m_YBHGroupCount;          //组合数据个数
    }

    class knockedDownSignal : SerialSignal
    {
        public knockedDownSignal()
        {
            m_SignalAttri.m_SignalType = EMDataType.DT_KnocktedDown;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_DataBuffer = new DataBuffer(0);
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public override long ReadSerialDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPOS,
            ref double[] lstYData, ref double[] lstXData, bool bNeedX)
        {
            return base.GetSerialDataFromFile(0, nInstantIndex, iStart, iCount, out lstPOS,
                ref lstYData, ref lstXData, bNeedX);
        }

        public override long ReadSerialDataFromFile(int nInstantIndex, long iStart, long iCount, ref float[] lstYData,
            ref float[] lstXData, bool bNeedX)
        {
            return base.GetSerialDataFromFile(0, nInstantIndex, iStart, iCount, ref lstYData,
                ref lstXData, bNeedX);
        }
    }
}
