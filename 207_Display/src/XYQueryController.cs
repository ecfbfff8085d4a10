/*
 * Answers XY-plot queries carried by a QueryCommand. The base QueryController gets the first try,
 * and a true result ends the call; only otherwise is the operate ID matched here. Most cases scan
 * m_lstSingleLineController for the first line whose condition has m_bActiveLine set, read one
 * value from it, and leave a preset default when no line is active. The raw-data and statistics
 * cases turn the bounds in m_wParam and m_lParam into sample positions using the first line's
 * Y-axis sample frequency, then read samples through the axis data conditions. Answers go back in
 * m_wParam and m_lParam, and the return value reports success.
 */
using System.Collections.Generic;
using Algorithm;

namespace Display
{
    public partial class XYQueryController : QueryController
    {
        /// <summary>
        /// Public and null at start; the signal-info query hands out this list and
        /// m_lstSignalInfoBlock by reference, whether or not they are null.
        /// </summary>
        public List<SignalInfo> m_lstSignalInfo = null;
        public List<SignalInfo> m_lstSignalInfoBlock = null;
        public override bool Query(QueryCommand querycmd)
        {

            // Because the base runs first, a case below cannot change the answer for any ID the
            // base already answers.
            bool bResult = base.Query(querycmd);
            if (bResult)
            {
                return true;
            }
            switch (querycmd.m_OperateID)
            {
                case QUERY_ID.OPERATE_QUERY_XY_DRAWTYPE:
                    {
                        // Stays the enum's zero value, with a false result, when no line is
                        // active.
                        XY_DRAWTYPE drawType = default(XY_DRAWTYPE);
                        foreach (BaseLineController lc in m_lstSingleLineController)
                        {
                            if (lc.GetCondition().m_bActiveLine)
                            {
                                bResult = true;
                                drawType = lc.GetCondition().m_nDrawType;
                                break;
                            }
                        }
                        querycmd.m_wParam = drawType;
                    }
                    break;
                case QUERY_ID.OPERATE_QUERY_XY_PAIR_TYPE://查询解释指标
                    {
                        // Answered from m_MiddleData without checking any lines, so this case
                        // always succeeds.
                        querycmd.m_wParam = m_MiddleData.m_XYPairType;
                        bResult = true;
                    }
                    break;
                    
                case QUERY_ID.OPERATE_QUERY_XY_SIGNALINFO://查询切除动态趋势
                    {
                        querycmd.m_wParam = m_lstSignalInfo;
                        querycmd.m_lParam = m_lstSignalInfoBlock;
                        bResult = true;
                    }
                    break;
                case QUERY_ID.OPERATE_QUERY_XYSCREENCOUNTTYPE:
                    {
                        // 64 is sent back, with a false result, when no line is active.
                        int nLineCount = 64;
                        foreach (BaseLineController lc in m_lstSingleLineController)
                        {
                            if (lc.GetCondition().m_bActiveLine)
                            {
                                bResult = true;
                                nLineCount = (int)lc.GetOriginDataCondition().m_Position.ScreenDataCount;
                                break;
                            }
                        }
                        querycmd.m_wParam = nLineCount;
                    }
                    break;
                case QUERY_ID.OPERATE_QUERY_XY_DATA:
                    {
                        // Guards the index into the first line below; the break here leaves the
                        // switch with a false result.
                        if (m_lstSingleLineController == null || m_lstSingleLineController.Count == 0)
                        {
                            bResult = false;
                            break;
                        }
                        // The sample frequency of the first line's Y axis scales both bounds, even
                        // when another line is the active one.
                        float fltSampleFreq = m_lstSingleLineController[0].GetOriginDataCondition().m_YAxisDataCondition.m_fltSampleFreq;
                        int nLineIndex = querycmd.m_nLineIndex;
                        // m_wParam and m_lParam must hold boxed doubles, because unboxing to
                        // double throws for any other boxed type. Example: a start of 2.0 and an
                        // end of 3.5 at a frequency of 1000 give positions 2000 and 3500, so 1500
                        // samples are read; fractional products are truncated toward zero.
                        long lStartPos = (long)((double)querycmd.m_wParam * fltSampleFreq);
                        long lEndPos = (long)((double)querycmd.m_lParam * fltSampleFreq);
                        int nDataCount = (int)(lEndPos - lStartPos);
                        List<float[]> lstXData = new List<float[]>();
                        List<float[]> lstYData = new List<float[]>();
                        float[] Xaxis = new float[nDataCount];
                        float[] Yaxis = new float[nDataCount];
                        // Temp takes the second output of each read and is not returned.
                        float[] Temp = new float[nDataCount];
                        foreach (BaseLineController lc in m_lstSingleLineController)
                        {
                            if (lc.GetCondition().m_bActiveLine)
                            {
                                // Both axes are read from the same start position and count, so
                                // the X and Y arrays line up sample for sample.
                                lc.GetOriginDataCondition().m_XAxisDataCondition.GetSerialDataFromFile(nLineIndex, lStartPos, nDataCount, ref Xaxis, ref Temp, false);
                                lc.GetOriginDataCondition().m_YAxisDataCondition.GetSerialDataFromFile(nLineIndex, lStartPos, nDataCount, ref Yaxis, ref Temp, false);
                                // The break below means only the first active line is read, so
                                // each list holds one array or none.
                                lstXData.Add(Xaxis);
                                lstYData.Add(Yaxis);
                                bResult = true;
                                break;
                            }
                        }
                        querycmd.m_wParam = lstXData;
                        querycmd.m_lParam = lstYData;
                    }
                    break;
                case QUERY_ID.OPERATE_QUERY_XYSTATTYPE:
                    {
                        // -1 is sent back, with a false result, when no line is active.
                        int bStatType = -1;
                        foreach (BaseLineController lc in m_lstSingleLineController)
                        {
                            if (lc.GetCondition().m_bActiveLine)
                            {
                                bResult = true;
                                bStatType = lc.GetCondition().m_nStatType;
                                break;
                            }
                        }
                        querycmd.m_wParam = bStatType;
                    }
                    break;
                case QUERY_ID.OPERATE_QUERY_XYSTATSPACE:
                    {
                        // Defaults to 1 when no line is active, and the result is then false.
                        double spanRefresh = 1;
                        foreach (BaseLineController lc in m_lstSingleLineController)
                        {
                            if (lc.GetCondition().m_bActiveLine)
                            {
                                bResult = true;
                                spanRefresh = lc.GetCondition().m_dbStatSpace;
                                break;
                            }
                        }
                        querycmd.m_wParam = spanRefresh;
                    }
                    break;
                case QUERY_ID.OPERATE_QUERY_XY_STATDATA:
                    {
                        if (m_lstSingleLineController == null || m_lstSingleLineController.Count == 0)
                        {
                            bResult = false;
                            break;
                        }
                        float fltSampleFreq = m_lstSingleLineController[0].GetOriginDataCondition().m_YAxisDataCondition.m_fltSampleFreq;
                        int LineIndex = querycmd.m_nLineIndex;
                        // Uses the same conversion as the raw-data case. Dataspan is the end
                        // position, not a length, and Plotspan is the sample count between the
                        // two; for example, bounds of 1.0 and 1.25 at 2000 give 2000 and 2500, a
                        // span of 500.
                        long startpos = (long)((double)querycmd.m_wParam * fltSampleFreq);
                        long Dataspan = (long)((double)querycmd.m_lParam * fltSampleFreq);
                        int Plotspan = (int)(Dataspan - startpos);
                        Dictionary<float[], float[]> dicXData = new Dictionary<float[], float[]>();
                        Dictionary<float[], float[]> dicYData = new Dictionary<float[], float[]>();
                        foreach (BaseLineController lc in m_lstSingleLineController)
                        {
                            if (lc.GetCondition().m_bActiveLine)
                            {
                                float[] Xaxis, Xaxis1, Yaxis, Yaxis1;
                                List<float[]> orbitX, orbitY;
                                // The orbit lists are filled by the call but are not passed back.
                                lc.GetOriginDataCondition().m_XAxisDataCondition.GetStatDataFromFile(LineIndex, startpos, Plotspan, out Xaxis1, out Xaxis, out orbitX);
                                lc.GetOriginDataCondition().m_YAxisDataCondition.GetStatDataFromFile(LineIndex, startpos, Plotspan, out Yaxis1, out Yaxis, out orbitY);
                                // Each dictionary is keyed by the second output array, with the
                                // first as its value, and holds at most one entry because of the
                                // break below.
                                dicXData.Add(Xaxis, Xaxis1);
                                dicYData.Add(Yaxis, Yaxis1);
                                bResult = true;
                                break;
                            }
                        }
                        querycmd.m_wParam = dicXData;
                        querycmd.m_lParam = dicYData;
                    }
                    break;
                case QUERY_ID.OPERATE_QUERY_SYPOSITION:
                    {
                        // Unlike the other cases, every non-null line is checked whether it is
                        // active or not, and lines without an IsStableIndex parameter are skipped.
                        foreach (BaseLineController lc in m_lstSingleLineController)
                        {
                            if (lc == null)
                            {
                                continue;
                            }
                            AxisDataCondition yAxisCondition = lc.GetOriginDataCondition().m_YAxisDataCondition;
                            object objValue;
                            if (!yAxisCondition.GetParamValue("IsStableIndex", out objValue))
                            {
                                continue;
                            }
                            bResult = true;
                            // The parameter must be a boxed bool. Each value found overwrites
                            // m_wParam, and the loop stops at the first true, so the answer is
                            // true if any line is stable and otherwise the last line's false. If
                            // no line has the parameter, the result is false and m_wParam is
                            // unchanged.
                            bool bStable = (bool)objValue;
                            querycmd.m_wParam = bStable;
                            if (bStable)
                            {
                                break;
                            }
                        }
                    }
                    break;
                // The axis range of the first active line: X in m_wParam, Y in m_lParam.
                case QUERY_ID.OPERATE_QUERY_XY_MAXSCALE:
                case QUERY_ID.OPERATE_QUERY_XY_MINSCALE:
                    foreach (BaseLineController lc in m_lstSingleLineController)
                    {
                        if (!lc.GetCondition().m_bActiveLine)
                            continue;
                        Scale scale = lc.GetCondition().m_Scale;
                        // Both IDs share this branch, and the ID picks the max or the min pair.
                        bool bMax = querycmd.m_OperateID == QUERY_ID.OPERATE_QUERY_XY_MAXSCALE;
                        querycmd.m_wParam = bMax ? scale.m_dbSingleMaxX : scale.m_dbSingleMinX;
                        querycmd.m_lParam = bMax ? scale.m_dbSingleMaxY : scale.m_dbSingleMinY;
                        bResult = true;
                        break;
                    }
                    break;
                
                // Unmatched IDs return false, since the base also failed to answer them.
                default:
                    break;
            }
            return bResult;
        }
    }
}
