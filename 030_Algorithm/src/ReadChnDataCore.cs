using System;
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 从文件读单轮信号数据的基类：m_FileReadCore取原始值，派生类换算为信号值。
    /// 双精度和分段读取默认由单精度读取得到
    /// </summary>
    public abstract class ReadChnDataCore
    {
        public FileReadCore m_FileReadCore;
        public TimeSignal m_TimeSignal;
        public TimeSignal m_RepairSignal;
        public int m_nFileReadIndex;        //信号在文件中的通道序号

        public abstract long ReadSerialDataFromFile(int nInstantIndex, long iStart, long iCount, ref float[] lstYData, ref float[] lstXData, bool bNeedX);

        public virtual long ReadSerialDataFromFile(int nInstantIndex, long iStart, long iCount, ref double[] lstYData, ref double[] lstXData, bool bNeedX)
        {
            float[] fltY = null;
            float[] fltX = null;
            long nCount = ReadSerialDataFromFile(nInstantIndex, iStart, iCount, ref fltY, ref fltX, bNeedX);
            lstYData = new double[nCount];
            lstXData = new double[bNeedX ? nCount : 0];
            for (long i = 0; i < nCount; i++)
            {
                lstYData[i] = fltY[i];
                if (bNeedX)
                {
                    lstXData[i] = fltX[i];
                }
            }
            return nCount;
        }

        public virtual long ReadSerialDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPOS, ref double[] lstYData, ref double[] lstXData, bool bNeedX)
        {
            long nCount = ReadSerialDataFromFile(nInstantIndex, iStart, iCount, ref lstYData, ref lstXData, bNeedX);
            lstPOS = new List<DATAPOS>();
            if (nCount > 0)
            {
                DATAPOS pos = new DATAPOS();
                pos.nTotalDataPos = iStart;
                pos.nPerDataCount = nCount;
                lstPOS.Add(pos);
            }
            return nCount;
        }

        /// <summary>
        /// 修正通道按源信号的应变显示方式、单位、弹性模量和直径换算时用的参数；源信号不是应变通道时不设置
        /// </summary>
        public static void GetRepairSignalParam(TimeSignal signal, out RepairChnparam param)
        {
            param = new RepairChnparam();
            Channel.StrainParam strain = signal.GetTimeAttri().m_StrainParam;
            if (strain == null)
            {
                return;
            }
            param.bSet = true;
            param.nTmpStrainShowType = strain.m_nStrainShowType;
            param.unit = signal.GetUnit();
            param.dbElasticity = strain.m_fltElasticity;
            param.fltDiameter = strain.m_fltDiameter;
        }

        /// <summary>
        /// 读修正通道前让它暂用源信号的采样频率、量程和单位，原值从out参数返回；没有修正信号时返回false
        /// </summary>
        public static bool SetRepairSignalAsSourceSignalAttri(TimeSignal source, TimeSignal repair, out double fSampleFreq, out float ymax, out string unitName)
        {
            fSampleFreq = 0;
            ymax = 0;
            unitName = "";
            if (source == null || repair == null)
            {
                return false;
            }
            fSampleFreq = repair.GetSampleFreq();
            ymax = (float)repair.GetAttri().m_MaxScaleValue;
            unitName = repair.GetUnit();
            repair.GetAttri().SetSampleFreq(source.GetSampleFreq());
            repair.GetAttri().m_MaxScaleValue = source.GetAttri().m_MaxScaleValue;
            repair.SetUnit(source.GetUnit());
            return true;
        }

        /// <summary>
        /// 读完修正通道后恢复它原来的采样频率、量程和单位
        /// </summary>
        public static void ResetRepairSignalAttri(TimeSignal source, TimeSignal repair, double fSampleFreq, float ymax, string unitName)
        {
            if (repair == null)
            {
                return;
            }
            repair.GetAttri().SetSampleFreq((float)fSampleFreq);
            repair.GetAttri().m_MaxScaleValue = ymax;
            repair.SetUnit(unitName);
        }
    }
}
