/*
 * Computes statistics over the trace segment between the first two cursors. The cursor positions
 * are clamped into the trace and put in order, then m_Cal produces max, min, average and SINAD,
 * and m_CalVirMethod produces a further value over the same inclusive range. The segment is then
 * converted to real values through m_GetRealCoordData and, when m_CalTotalVal is set, totalled.
 * All results are written into m_Information, and ValueToArray is called last.
 */
namespace Display
{
    /// <summary>
    /// 双游标余留功率计算
    /// </summary>
    public class CalRemainTypeDblCursorStatInfo : CalRemainTypeStatInfo
    { 	
        #region 成员函数
        /// <summary>
        /// 得到统计信息
        /// </summary>
        public override void GetStatInfo()
        {
            //要判断光标是否存在，还有就是可能轨迹中没有数据
            if (m_LineCoordData != null && m_Information != null)
            {
                int nCoorCound = m_LineCoordData.Length;
                long nStartPos;
                long nEndPos;

                // An empty trace gives no statistics, because the clamping below would produce an
                // index of -1.
                if (nCoorCound == 0)
                {
                    return;
                }

                m_Cal.Delta = m_LineCoordData.m_dbDelta;

                // At least two cursors are needed, and only cursors 0 and 1 are read; with fewer,
                // m_Information keeps its previous values.
                if (m_Condition.m_Cursor.GetCursorCount() < 2)
                {
                    return;
                }

                nStartPos = m_Condition.m_Cursor.GetCursorPos(0);
                nEndPos = m_Condition.m_Cursor.GetCursorPos(1);

                // Clamp both positions into 0..nCoorCound-1. For example, with 100 points, cursors
                // at -5 and 120 become 0 and 99.
                if (nStartPos<0)
                {
                    nStartPos = 0;
                }

                if (nStartPos>=nCoorCound)
                {
                    nStartPos = nCoorCound-1;
                }

                if (nEndPos<0)
                {
                    nEndPos = 0;
                }
                
                if (nEndPos>=(nCoorCound-1))
                {
                    nEndPos = nCoorCound-1;
                }

                // Swap so that start never exceeds end, since the inclusive loops and the buffer
                // length below depend on it. For example, cursors at 80 and 20 become the range
                // 20..80, which is 61 points.
                if (nStartPos>nEndPos)
                {
                    long nTemp = nStartPos;
                    nStartPos = nEndPos;
                    nEndPos = nTemp;
                }

                if (m_Condition.m_bStatItem[(int)STAT_ITEM.STAT_ITEM_SINAD])   
                {
                    m_Cal.m_bValueSINAD = true;
                }
                else
                {
                    m_Cal.m_bValueSINAD = false;
                }
                                
                // Delta and m_bValueSINAD are assigned before this call so that they are in place
                // when it runs.
                m_Cal.CalStat(nStartPos, nEndPos, m_LineCoordData.m_aYLineCoordData);
                m_Information.m_fltValueMax = m_Cal.m_fltValueMax;
                m_Information.m_fltValueMin = m_Cal.m_fltValueMin;
                m_Information.m_fltValueAve = m_Cal.m_fltValueAve;
                m_Information.m_fltStatValue[(int)STAT_ITEM.STAT_ITEM_SINAD] = m_Cal.m_fltSINAD;

                m_Information.m_fltValueVir1 = m_CalVirMethod.CalVirInfo(nStartPos, nEndPos, m_LineCoordData.m_aYLineCoordData);
                m_Information.m_fltValueVir = m_Information.m_fltValueVir1;

                // One slot for each point of the inclusive range, filled from index 0.
                float[] aRealCoord = new float[(nEndPos-nStartPos)+1];
                //获取实际值
                m_GetRealCoordData.GetOriginData(nStartPos, nEndPos, m_LineCoordData.m_aYLineCoordData, aRealCoord);

                bool bNorm = (m_Condition.m_nYType==AXIS_Y_TYPE.AXIS_YTYPE_LIN_NORM)?true:false;
                if (m_CalTotalVal != null)
                {
                    // The indices given here are relative to aRealCoord, which begins at
                    // nStartPos, so they run from 0 to the point count minus one.
                    m_Information.m_fltValueTotal = 
                        m_CalTotalVal.Cal(0, (int)(nEndPos-nStartPos), aRealCoord, bNorm, m_MiddleData.m_dbNormValue, m_LineCoordData.m_dbDelta);
                }

                ValueToArray();
            }
        }
        #endregion
    }
}
