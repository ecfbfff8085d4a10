/*
 * Configures a statistics signal and reads its stored statistics in groups of m_fltFirstValue
 * times m_nSecondPoints raw points. The constructor pairs a StresComFirstAttri with a
 * StresComHeader and keeps their signal type in step. For non-real-time signals, the read methods
 * turn a requested start and count into a file start and count for that group size. They then read
 * Y and Z data through m_DataOperator at m_nDataIndex and build matching X data with
 * StressComSecondSignal.GetXData. Real-time signals fall back to the base Signal behaviour.
 * GetParamValue exposes the data index and a localized label for the statistic type.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using TalveDor;
using ObdeVio;
using ZalneBex;
using ZalneBex;

namespace Algorithm
{
    /// <summary>
    /// 环压绘图
    /// </summary>


    public class StressComFirstSignal : Signal
    {

        public StressComFirstSignal()
        {
            m_SignalAttri = new StresComFirstAttri();
            m_Header = new StresComHeader();
            m_SignalAttri.m_SignalType = 98;
            // The header takes its type from the attribute so both objects report the same signal
            // type.
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_DataBuffer = new DataBuffer(2);//stresscom需要的按块存储，多开辟一个内存；
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }



        /// <summary>
        /// 获得信号x轴单位
        /// </summary>
        /// <returns></returns>
        public override string GetXUnit()
        {
            return "s";
        }

        /// <summary>
        /// 获得属性
        /// </summary>
        /// <returns></returns>
        public StresComFirstAttri GetStatAttri()
        {
            return m_SignalAttri as StresComFirstAttri;
        }

        /// <summary>
        /// 获得属性
        /// </summary>
        /// <returns></returns>
        public StresComHeader GetStatHeader()
        {
            return m_Header as StresComHeader;
        }

        /// <summary>
        /// 读取统计数据
        /// </summary>
        /// <returns>读点数，-1读取失败</returns>
        public override Int64 ReadStatDataFromFileEx(int nInstantIndex, Int64 iStart, Int64 iCount, out List<DATAPOS> lstPos, out List<float[]> lstYData, out List<float[]> lstXData, out List<List<float[]>> lstZData)
        {
            // Real-time signals skip the grouped-file path and use the base implementation
            // unchanged.
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            }
            // Wraps this class's own single-read method in a delegate, so the shared AlgoUtil
            // helper can call it while building the list outputs.
            AlgoUtil.ReadStatDataFromFileHandler statparam = new AlgoUtil.ReadStatDataFromFileHandler(this.ReadStatDataFromFile);
            iCount = AlgoUtil.ReadStatDataFromFileEx(statparam, m_DataOperator, nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            statparam = null;
            return iCount;
        }

        /// <summary>
        /// 获得统计数据数目
        /// </summary>
        /// <param name="instantIndex"></param>
        /// <param name="start"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public override Int64 GetReadStatDataCount(int instantIndex, Int64 start, Int64 count)
        {
            StresComFirstAttri statAttr = this.GetStatAttri();
            // The cast applies only to m_fltFirstValue, before the multiplication, so any fraction
            // is dropped. For example, 2.7 and 100 give 2 * 100 = 200 points per group.
            int iLoop = (int)statAttr.m_StatAlgParam.m_fltFirstValue * statAttr.m_StatAlgParam.m_nSecondPoints;
            Int64 rStat = GetStatFileDataCount(start, count, iLoop, 0);//（以压力重复的点数m_fltFirstValue * m_nSecondPoints 进行分组统计）
            return rStat;
        }

        /// <summary>
        /// 读统计点
        /// </summary>
        /// <param name="nInstantIndex"></param>
        /// <param name="iStart"></param>
        /// <param name="iCount"></param>
        /// <returns></returns>
        public override Int64 ReadStatDataFromFile(int nInstantIndex, Int64 iStart, Int64 iCount, out float[] lstYData, out float[] lstXData, out List<float[]> lstzdata)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFile(nInstantIndex, iStart, iCount, out lstYData, out lstXData, out lstzdata);
            }
            // Keeps the requested count, because iCount is overwritten below by the file-side
            // count.
            Int64 resCount = iCount;//获得库内应读数目
						
            StresComFirstAttri att = this.GetStatAttri();
            // Uses the same group size as GetReadStatDataCount, so counts and reads map ranges the
            // same way.
            int segWin = (int)(att.m_StatAlgParam.m_fltFirstValue) * att.m_StatAlgParam.m_nSecondPoints;
            int iBlockSize = att.m_StatAlgParam.GetBlockSize();
            float fSampleFreq = this.GetSampleFreq();
            //计算各个部分
            Int64 start = GetStatFileStartIndex(iStart,segWin,0);
            // Maps the original iStart and requested count, not the converted start, into the
            // number of stored statistic points.
            iCount = GetStatFileDataCount(iStart, resCount, segWin,0);
            iCount = ZalneBex.AlgoUtil.ReadStatDataFromFile(m_DataOperator, att.m_nDataIndex, start, iCount, out lstYData, out lstzdata);
            // The X array is reset so that GetXData fills it from the file start, block size and
            // sample frequency.
            lstXData = null;
            // X values come from the same start and count as the Y read, so the arrays line up
            // point for point.
            StressComSecondSignal.GetXData((int)start, (int)iCount, iBlockSize, fSampleFreq, ref lstXData);
            return iCount;
        }

        /// <summary>
        /// 根据起始点计算二级转换中x轴数据
        /// </summary>
        /// <param name="iStart"></param>
        /// <param name="nCount"></param>
        /// <param name="lstXData"></param>
        /// <returns></returns>
        public override Int64 CalXData(Int64 iStart, Int64 nCount, ref float[] lstXData)
        {
            StresComFirstAttri att = this.GetStatAttri();
            int segWin = (int)(att.m_StatAlgParam.m_fltFirstValue) * att.m_StatAlgParam.m_nSecondPoints;
            //计算各个部分
            Int64 start = GetStatFileStartIndex(iStart, segWin, 0);
            Int64 iCount = GetStatFileDataCount(iStart, nCount, segWin,0);
            // Repeats the start and count mapping from ReadStatDataFromFile, so X data computed
            // here matches what a read would return.
            return StressComSecondSignal.GetXData(start, (int)iCount, att.m_StatAlgParam.GetBlockSize(), GetSampleFreq(), ref lstXData);//获得一级统计x数据int start, int iCount, int iStatBlockSize, float fSampleFreq, out float[] lstXData)
        }

        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            // Parameter names are matched by exact, case-sensitive string comparison.
            if (strParamName == "PressType")
            {
                StresComFirstAttri statAttr = this.GetStatAttri();
                Value = statAttr.m_nDataIndex;
                return true;
            }
            else if (strParamName == "PressStatType")
            {
                StresComFirstAttri statAttr = this.GetStatAttri();
                // Statistic types 0, 1 and 2 each get their own localized text; any other value
                // gets a shared fallback text.
                switch (statAttr.m_StatAlgParam.m_nStatType)
                {
                    case 1:
                        Value = MultiLanguage.GetText(26206);
                        break;
                    case 0:
                        Value = MultiLanguage.GetText(26205);
                        break;
                    case 2:
                        Value = MultiLanguage.GetText(26207);
                        break;
                    default:
                        Value = MultiLanguage.GetText(26219);
                        break;
                }
                return true;
            }
            // Unrecognized parameter names return false with a null value.
            Value = null;
            return false;
        }

    }
}
