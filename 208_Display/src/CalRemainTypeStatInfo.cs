using Algorithm;

namespace Display
{
    #region 类定义
    /// <summary>
    /// 类名：CalRemainTypeStatInfo
    /// 创建日期：2007-12-
    /// 类说明：提取信息机制
    /// /// 修改记录：
    ///日    期        版本    修改人  修改内容
    ///2008-07-26        v1.0        文件创建  
    ///2008-07-28        v1.0             改装
    ///2008-09-25        v1.0         注释完善
    ///</summary>
    public class CalRemainTypeStatInfo : CalStat
    {
        protected CalStatInfo m_Cal;
        protected CalTotalValue m_CalTotalVal;
        public GetRealCoordData m_GetRealCoordData;
        public CalVirMethod m_CalVirMethod;

        /// <summary>
        /// 函 数 名：GetStatInfo()
        /// 功    能：虚方法 提取统计项
        /// 算法实现：  算量统计       
        /// 全局变量：
        /// 输入参数：
        /// 返 回 值：
        /// 修改记录：
        ///日     期        版本     修改人         修改内容
        ///2008-08-04        v1.0                文件创建
        /// </summary>
        public override void GetStatInfo()
        {
            int nNumber;
            float[] pYLineCoordData;
            bool bPelsStat;

            if (null == m_LineCoordData)
            {
                return;
            }
            if (null == m_Information)
            {
                return;
            }
            
            nNumber = m_LineCoordData.Length;
            if (0 == nNumber)
            {
                return;
            }
            m_Cal.Delta = m_LineCoordData.m_dbDelta;
            
            //峰峰值、峰值系数等需要统计整条
            nNumber--;

            // The SINAD flag has to be set before CalStat runs, so that m_fltSINAD is filled for
            // item 21.
            if (m_Condition.m_bStatItem[21] == true)
            {
                m_Cal.m_bValueSINAD = true;
            }
            else
            {
                m_Cal.m_bValueSINAD = false;
            }

            m_Cal.CalStat(0, nNumber, m_LineCoordData.m_aYLineCoordData);
            m_Information.m_fltValueMax = m_Cal.m_fltValueMax;
            m_Information.m_fltValueMin = m_Cal.m_fltValueMin;
            m_Information.m_fltValueAve = m_Cal.m_fltValueAve;
            m_Information.m_fltStatValue[21] = m_Cal.m_fltSINAD;
            m_Information.m_fltValueVir1 = m_CalVirMethod.CalVirInfo(0, nNumber, m_LineCoordData.m_aYLineCoordData);

            m_Information.m_fltValueVir = m_Information.m_fltValueVir1;
            // The buffer holds nNumber + 1 values, one for each index from 0 to nNumber inclusive,
            // and the converted data is written into it.
            pYLineCoordData = new float[nNumber + 1];
            m_GetRealCoordData.GetOriginData(0, nNumber, m_LineCoordData.m_aYLineCoordData, pYLineCoordData);

            // Octave audio axes set the flag that is passed to the total-value calculation.
            bPelsStat = (AXIS_Y_TYPE.AXIS_YTYPE_OCTAVE == m_Condition.m_nYType);
            
            // The total value is only computed after a method has been set through
            // SetCalTotalValMethord; otherwise it keeps its previous value.
            if (null != m_CalTotalVal)
            {
                m_Information.m_fltValueTotal = m_CalTotalVal.Cal(0, nNumber, pYLineCoordData, bPelsStat, m_MiddleData.m_dbNormValue, m_LineCoordData.m_dbDelta);
            }
            ValueToArray();
        }

        /// <summary>
        /// 函 数 名：SetCalTotalValMethord(CalTotalValue CalMethord)
        /// 功    能：设置算总值方法
        /// 算法实现：  算量统计
        /// 全局变量：
        /// 输入参数：
        /// 返 回 值：
        /// 修改记录：
        ///日     期        版本     修改人         修改内容
        ///2008-08-04        v1.0                文件创建
        /// </summary>
        public void SetCalTotalValMethord(CalTotalValue CalMethord)
        {
            m_CalTotalVal = CalMethord;
        }
       
    }
    #endregion
}
