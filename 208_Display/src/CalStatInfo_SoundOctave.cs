/*
 * Computes statistics for a curve after trimming its trailing invalid entries, as the octave
 * variant does, but takes the total from ComFunc.SPLWeighting instead of the configurable total
 * method. Max, min, average and the Vir value come from m_Cal and m_CalVirMethod over the kept
 * points, and ValueToArray publishes what is stored in m_Information.
 */
using System;
using Algorithm;

namespace Display
{
    #region 类定义
    /// <summary>
    /// 类名：CalStatInfo_SoundOctave
    /// 创建日期：2007-12-
    /// 类说明：声级计
    /// /// 修改记录：
    ///日    期        版本    修改人  修改内容
    ///2008-07-26        v1.0        文件创建  
    ///2008-07-28        v1.0        改装
    ///2008-09-25        v1.0        注释完善
    ///</summary>
    public class CalStatInfo_SoundOctave : CalRemainTypeStatInfo
    {
        /// <summary>
        /// 函 数 名：GetStatInfo()
        /// 功    能：提取统计信息
        /// 算法实现：   
        /// 全局变量：
        /// 输入参数： 
        /// 返 回 值： 
        /// 修改记录：
        ///日     期        版本     修改人         修改内容
        ///2008-08-04        v1.0                文件创建
        /// </summary>
        public override void GetStatInfo()
        {
            int nOctaveDataCount; //倍频谱数据量
            int nNumber; //统计点数
            float[] pYLineCoordData; //统计纵坐标集合
            double[] aYLineCoordData; //统计换算值集合
            int nI;

            if (null == m_LineCoordData)
            {
                return;
            }
            if (null == m_Information)
            {
                return;
            }
            m_Cal.Delta = m_LineCoordData.m_dbDelta;
            nOctaveDataCount = m_LineCoordData.GetOctaveInvalidDataCount();

            // Only the first Length minus invalid-count values are copied; for a Length of 12 with
            // 3 invalid entries, indices 0 to 8 are kept.
            pYLineCoordData = new float[m_LineCoordData.Length - nOctaveDataCount];
            nNumber = pYLineCoordData.Length;
         
            Array.Copy(m_LineCoordData.m_aYLineCoordData, pYLineCoordData, nNumber);

            if (0 == pYLineCoordData.Length)
            {
                return;
            }
            nNumber--;
            
            m_Cal.CalStat(0, nNumber, pYLineCoordData);

            m_Information.m_fltValueMax = m_Cal.m_fltValueMax;
            m_Information.m_fltValueMin = m_Cal.m_fltValueMin;
            m_Information.m_fltValueAve = m_Cal.m_fltValueAve;

            m_Information.m_fltValueVir1 = m_CalVirMethod.CalVirInfo(0, nNumber, pYLineCoordData);
            m_Information.m_fltValueVir = m_Information.m_fltValueVir1;

      		// The kept values are widened to double for SPLWeighting, which receives the count
      		// nNumber + 1 and the values as stored, without the GetRealCoordData conversion used
      		// in the other variants.
      		aYLineCoordData = new double[nNumber + 1];
            for (nI = 0; nI < nNumber+1; nI++)
            {
                aYLineCoordData[nI] = pYLineCoordData[nI];
            }
            m_Information.m_fltValueTotal = ComFunc.SPLWeighting(nNumber+1, aYLineCoordData);
            ValueToArray();
        }
    }
    #endregion
}
