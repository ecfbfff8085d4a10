/*
 * Represents a fatigue result signal of type 140 whose attribute carries a FatigueParam, which the
 * properties here read and write directly. Outside real-time mode the statistics reads return a
 * single point: the Y value read at offset 0 and an X value derived from the analysis block size
 * and the sample frequency. In real-time mode both read paths hand over to the base Signal.
 */
using System;
using System.Collections.Generic;
using System.Windows;


namespace Algorithm
{
    /// <summary>
    /// 疲劳信号类（工作年）
    /// </summary>
    public class FatigueWorkYearSignal : Signal
    {

        /// <summary>
        /// 构造
        /// </summary>
        public FatigueWorkYearSignal()
        {
            // The attribute must be a FatigueAttri, because GetFatigueAttri and every property
            // cast m_SignalAttri to that type.
            m_SignalAttri = new FatigueAttri();
            m_SignalAttri.m_SignalType = 140;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
            m_DataBuffer = new DataBuffer(2);
        }

        public FatigueAttri GetFatigueAttri()
        {
            // This is a direct cast, so it throws if m_SignalAttri holds another attribute type;
            // it returns null only when m_SignalAttri itself is null.
            return (FatigueAttri)m_SignalAttri;
        }

        /// <summary>
        /// All properties follow one pattern: getters read straight from the attribute's
        /// FatigueParam, and setters write only when the value differs and skip when the attribute
        /// is null.
        /// </summary>
        public int FatigueMethodType
        {
            get
            {
                return GetFatigueAttri().m_FatigueParam.m_FatigueMethodType;
            }
            set
            {
                FatigueAttri attri = GetFatigueAttri();
                if (attri != null && value != attri.m_FatigueParam.m_FatigueMethodType)
                {
                    attri.m_FatigueParam.m_FatigueMethodType = value;
                }
            }
        }

        public float HasWorkTime
        {
            get
            {
                return GetFatigueAttri().m_FatigueParam.m_HasWorkTime;
            }
            set
            {
                FatigueAttri attri = GetFatigueAttri();
                if (attri != null && value != attri.m_FatigueParam.m_HasWorkTime)
                {
                    attri.m_FatigueParam.m_HasWorkTime = value;
                }
            }
        }

        public float WorkTimeOneDay
        {
            get
            {
                return GetFatigueAttri().m_FatigueParam.m_WorkTimeOneDay;
            }
            set
            {
                FatigueAttri attri = GetFatigueAttri();
                if (attri != null && value != attri.m_FatigueParam.m_WorkTimeOneDay)
                {
                    attri.m_FatigueParam.m_WorkTimeOneDay = value;
                }
            }
        }

        public float WorkTimeOneYear
        {
            get
            {
                return GetFatigueAttri().m_FatigueParam.m_WorkTimeOneYear;
            }
            set
            {
                FatigueAttri attri = GetFatigueAttri();
                if (attri != null && value != attri.m_FatigueParam.m_WorkTimeOneYear)
                {
                    attri.m_FatigueParam.m_WorkTimeOneYear = value;
                }
            }
        }

        public bool IsRemoveLoop
        {
            get
            {
                return GetFatigueAttri().m_FatigueParam.m_IsRemoveLoop;
            }
            set
            {
                FatigueAttri attri = GetFatigueAttri();
                if (attri != null && value != attri.m_FatigueParam.m_IsRemoveLoop)
                {
                    attri.m_FatigueParam.m_IsRemoveLoop = value;
                }
            }
        }

        public int RemoveLoopPer
        {
            get
            {
                return GetFatigueAttri().m_FatigueParam.m_RemoveLoopPer;
            }
            set
            {
                FatigueAttri attri = GetFatigueAttri();
                if (attri != null && value != attri.m_FatigueParam.m_RemoveLoopPer)
                {
                    attri.m_FatigueParam.m_RemoveLoopPer = value;
                }
            }
        }

        public bool IsRemoveTrend
        {
            get
            {
                return GetFatigueAttri().m_FatigueParam.m_IsRemoveTrend;
            }
            set
            {
                FatigueAttri attri = GetFatigueAttri();
                if (attri != null && value != attri.m_FatigueParam.m_IsRemoveTrend)
                {
                    attri.m_FatigueParam.m_IsRemoveTrend = value;
                }
            }
        }

         public bool IsRemoveUnusualPoint
        {
            get
            {
                return GetFatigueAttri().m_FatigueParam.m_IsRemoveUnusualPoint;
            }
            set
            {
                FatigueAttri attri = GetFatigueAttri();
                if (attri != null && value != attri.m_FatigueParam.m_IsRemoveUnusualPoint)
                {
                    attri.m_FatigueParam.m_IsRemoveUnusualPoint = value;
                }
            }
        }

        public Material SelectedMaterial
        {
            get
            {
                return GetFatigueAttri().m_FatigueParam.m_SelectedMaterial;
            }
            set
            {
                FatigueAttri attri = GetFatigueAttri();

                // Materials are compared by MaterialID, so assigning another Material with the
                // same ID leaves the stored instance in place.
                if (attri != null && value.MaterialID != attri.m_FatigueParam.m_SelectedMaterial.MaterialID)
                {
                    attri.m_FatigueParam.m_SelectedMaterial = value;
                }
            }
        }

        public override Int64 ReadStatDataFromFileEx(int nInstantIndex, Int64 iStart, Int64 iCount,
    out List<DATAPOS> lstPos,
    out List<float[]> lstYData,
     out List<float[]> lstXData,
     out List<List<float[]>> lstZData)
        {
            // Real-time signals use the base reader. Otherwise the work goes to
            // ZalneBex.AlgoUtil.ReadStatDataFromFileEx with this class's ReadStatDataFromFile as
            // the read callback, so the single-point behaviour below applies.
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            }
            else
            {
                ZalneBex.AlgoUtil.ReadStatDataFromFileHandler readHandler = new ZalneBex.AlgoUtil.ReadStatDataFromFileHandler(ReadStatDataFromFile);

                iCount = ZalneBex.AlgoUtil.ReadStatDataFromFileEx(readHandler, m_DataOperator, nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);

                readHandler = null;
                return iCount;
            }
        }

        /// <summary>
        /// 计算XData
        /// </summary>
        /// <param name="iStart"></param>
        /// <param name="nCount"></param>
        /// <param name="lstXData"></param>
        public override Int64 CalXData(Int64 iStart, Int64 nCount, ref float[] lstXData)
        {
            // Spacing between X values is the block size divided by the sample frequency; for
            // example, a block of 1024 at 512 gives 2.
            float determinant = m_SignalAttri.m_AnalysisBlockSize / GetSampleFreq();
            // The lambda maps offset F to (iStart + F + 1) * determinant. With iStart 0 and a
            // spacing of 2, the first point lands at 2, not 0.
            return ZalneBex.AlgoUtil.CalXData(null, iStart, nCount, ref lstXData, (F) => (iStart + F + 1) * determinant);
        }

        /// <summary>
        /// 读入统计数据
        /// </summary>
        /// <param name="iStart"></param>
        /// <param name="iCount"></param>
        /// <param name="lstYData"></param>
        /// <param name="lstXData"></param>
        public override Int64 ReadStatDataFromFile(int nInstantIndex, Int64 iStart, Int64 iCount, out float[] lstYData, out float[] lstXData, out System.Collections.Generic.List<float[]> lstzdata)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFile(nInstantIndex, iStart, iCount, out lstYData, out lstXData, out lstzdata);
            }
            else
            {
                // Ignores nInstantIndex, iStart and iCount: the read always asks for a length of 1
                // with zero start arguments.
                Int64 len = 1;
                len = ZalneBex.AlgoUtil.ReadStatDataFromFile(m_DataOperator, 0, 0, len, out lstYData, out lstzdata);
                lstXData = null;
                // lstXData starts as null and CalXData fills it for one point. With iStart 0 that
                // value equals determinant.
                CalXData(0, 1, ref lstXData);
                return len;
            }
        }

        public override Int64 GetReadStatDataCount(int instantIndex, Int64 start, Int64 count)
        {
            // Always reports one point, whatever range is requested, which matches the single
            // value the non-real-time read returns.
            return 1;
        }
    }
}
