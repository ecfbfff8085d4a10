/*
 * Computes statistics for a curve after dropping its trailing invalid entries, then follows the
 * inherited sequence. The kept points go to m_Cal for max, min and average and to m_CalVirMethod
 * for the Vir value. They also pass through m_GetRealCoordData into a second array, which feeds
 * the optional total before ValueToArray publishes m_Information.
 */
using System;
using Algorithm;

namespace Display
{
    #region 类定义
    /// <summary>
    /// 类名：CalStatInfo_Octave
    /// 创建日期：2007-12-
    /// 类说明：倍频谱返回幅值
    /// /// 修改记录：
    ///日    期        版本    修改人  修改内容
    ///2008-07-26        v1.0            文件创建  
    ///2008-07-28        v1.0            改装
    ///2008-09-25        v1.0            注释完善
    ///</summary>
    public class CalStatInfo_Octave : CalRemainTypeStatInfo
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
            bool bPelsStat; //是否为倍频谱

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
 
            // Only the leading points are kept: with a Length of 10 and an invalid count of 2,
            // eight values (indices 0 to 7) are copied and the last two are ignored.
            pYLineCoordData = new float[m_LineCoordData.Length - nOctaveDataCount];
            nNumber = pYLineCoordData.Length;

             Array.Copy(m_LineCoordData.m_aYLineCoordData, pYLineCoordData, nNumber);
             if (0 == pYLineCoordData.Length)
             {
                 return;
             }
            // From here nNumber is the last index, inclusive; in the example above it is 7, so
            // arrays sized nNumber + 1 hold every kept point.
            nNumber--;
            m_Cal.CalStat(0, nNumber, pYLineCoordData);
            m_Information.m_fltValueMax = m_Cal.m_fltValueMax;
            m_Information.m_fltValueMin = m_Cal.m_fltValueMin;
            m_Information.m_fltValueAve = m_Cal.m_fltValueAve;

            m_Information.m_fltValueVir1 = m_CalVirMethod.CalVirInfo(0, nNumber, pYLineCoordData);
            m_Information.m_fltValueVir = m_Information.m_fltValueVir1;

            float[] pYLineData = new float[nNumber + 1];
            m_GetRealCoordData.GetOriginData(0, nNumber, pYLineCoordData, pYLineData);

            if (AXIS_Y_TYPE.AXIS_YTYPE_OCTAVE == m_Condition.m_nYType)
            {
                bPelsStat = true;
            }
            else
            {
                bPelsStat = false;
            }
            // The total is computed only when a method was supplied through SetCalTotalValMethord;
            // otherwise m_fltValueTotal keeps its earlier value.
            if (null != m_CalTotalVal)
            {
                m_Information.m_fltValueTotal = m_CalTotalVal.Cal(0, nNumber, pYLineData, bPelsStat, m_MiddleData.m_dbNormValue, m_LineCoordData.m_dbDelta);
            }
            ValueToArray();
        }      

    }
    #endregion
}
