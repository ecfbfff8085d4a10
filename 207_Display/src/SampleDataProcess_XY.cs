/*
 * Turns newly arrived samples of an X-Y curve into drawn pixels for one line controller, and
 * scrolls that line's screen window as data advances. ProcessSampleData is the per-cycle entry
 * point. It takes the reachable end position as the smaller of the X and Y axis ends (GetEndPos).
 * It then either only moves the window through SetStartPos, or reads the samples from m_nLastPos
 * to that end, trims them to one screen, draws them and appends them to the line's coordinate
 * data. m_nLastPos is the read cursor shared by these steps: Reset sets it, GetLastPos exposes it,
 * and each successful incremental read advances it. The returned RSD_PROCESS tells the caller
 * whether a full pixel redraw, a screen move or a cursor update is needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Drawing;
using System.Windows.Forms;


namespace Display
{
    /// <summary>
    /// X-Y variant of the sample processor; it relies on the base class for IsDeal,
    /// m_SingleLineController and m_ChangeMaxMin.
    /// </summary>
    public class SampleDataProcess_XY : SampleDataProcessor
    {
        /// <summary>
        /// Supplies two flags read here: m_bContinueDraw selects incremental drawing over plain
        /// window jumps, and m_bCursorArrow enables reading the second-signal cursor values.
        /// </summary>
        public MiddleData m_MiddleData;
        /// <summary>
        /// Sample position from which the next incremental read starts; after a read it points just
        /// past the last sample consumed.
        /// </summary>
        public long m_nLastPos;

        #region 有采样数据时，重置采样数据
        /// <summary>
        /// 重置采样数据
        /// </summary>
        /// <param name="nDataPos">数据位置</param>
        public override bool Reset(long nDataPos)
        {
            // Only moves the read cursor; the drawn line data is left untouched, and the method
            // never fails.
            m_nLastPos = nDataPos;
            return true;
        }
        #endregion

        /// <summary>
        /// Lets callers see how far this processor has consumed the sample stream.
        /// </summary>
        public override long GetLastPos()
        {
            return m_nLastPos;
        }


        #region 处理有采样数据时一个周期采样数据

        /// <summary>
        /// Runs one processing cycle and returns what the caller must refresh; exceptions inside
        /// the main body are swallowed so the cursor step below still runs, but some early returns
        /// skip that step.
        /// </summary>
        public override RSD_PROCESS ProcessSampleData()
        {
            //当采样数据为空
            if (!IsDeal())
            {
                // Nothing to process, so the caller gets no refresh request and the cursor is not
                // touched.
                return RSD_PROCESS.NONE_PROCESS;
            }
            RSD_PROCESS type = RSD_PROCESS.NONE_PROCESS;

            //冻结状态时不处理
            if (m_SingleLineController.GetOriginDataCondition().m_YAxisDataCondition.m_bFreeze)
            {
                // A frozen Y axis suspends all processing, including the cursor reset, and the
                // read cursor does not advance.
                return type;
            }

            // Any exception from reading or drawing is discarded; type keeps whatever value it had
            // when the failure happened.
            try
            {
                #region 局部变量
                Position position = m_SingleLineController.GetOriginDataCondition().m_Position;      //显示参数
                Condition condition = m_SingleLineController.GetCondition();
                AxisDataCondition xAxis = m_SingleLineController.GetOriginDataCondition().m_XAxisDataCondition;
                AxisDataCondition yAxis = m_SingleLineController.GetOriginDataCondition().m_YAxisDataCondition;
                LineCoordData pLineData = m_SingleLineController.GetLineCoordData();
                OriginDataCondition pOriginDataCondition = m_SingleLineController.GetOriginDataCondition();     //数据状态
                PelsPosition Pposition = m_SingleLineController.GetPelsPosition();  //数据位置对象
                #endregion

                // Incremental path taken when both data types are 0 or when they differ; equal
                // types of 2 go to the statistics branch, and any other equal pair skips drawing
                // entirely.
                if ((condition.m_XDataType == 0 && condition.m_YDataType == 0) || condition.m_XDataType != condition.m_YDataType)
                {
                    #region 开始计算数据跨度----计算数据的历史状态
                    // Samples per second, used to convert between time and sample positions.
                    double dblSampleFreq = m_SingleLineController.GetOriginDataCondition().m_YAxisDataCondition.m_fltSampleFreq;   //采样频率
                    //经验值取最小的系列为可到达位置
                    long lngCnt = Math.Min(GetEndPos(xAxis), GetEndPos(yAxis));
                    // A value of -1 means no statistics; any other value selects the statistics
                    // layout, where each screen point covers several samples.
                    int nStatType = m_SingleLineController.GetCondition().m_nStatType;	        //统计类型
                    #endregion

                    if (nStatType != -1)
                    {
                        #region 统计数据
                        // Number of samples behind one statistics point; for example 0.01 s
                        // spacing at 1000 Hz gives 10.
                        int nDrawLen = (int)(m_SingleLineController.GetCondition().m_dbStatSpace * dblSampleFreq);	        //统计单位长度
                        // Points wider than one sample need unit-aligned scrolling; otherwise the
                        // window is handled like plain samples below.
                        if (nDrawLen > 1)
                        {
                            // Scrolls only when the data has run more than one unit past the
                            // window end. Example: start 0, 100 points of 10 samples each cover
                            // 1000 samples, so an end of 1035 exceeds it by 35, which is more than
                            // 10.
                            if (lngCnt - (position.ScreenStartPos + position.ScreenDataCount * nDrawLen) > nDrawLen)
                            {
                                int nLead = (int)(lngCnt - (position.ScreenStartPos + position.ScreenDataCount * nDrawLen));
                                // Rounds the lead down to whole units so points stay aligned: 35
                                // becomes 30, which is 3 points.
                                nLead = nLead / nDrawLen * nDrawLen;
                                //曲线已经够了，删除移出屏幕的数据
                                if (pLineData.Length >= position.ScreenDataCount)
                                {
                                    // When the lead spans a whole screen or more, no existing
                                    // point remains visible, so the line is cleared instead of
                                    // trimmed.
                                    if (nLead / nDrawLen >= position.ScreenDataCount)
                                    {
                                        pLineData.ResetData();
                                    }
                                    else
                                    {
                                        pLineData.DelCount(nLead / nDrawLen);
                                    }
                                }
                                // Shifts the window by the aligned lead, so the example moves the
                                // start from 0 to 30.
                                SetStartPos(position.ScreenStartPos + nLead, dblSampleFreq);
                            }
                            // Reported even when no scroll was needed; unlike the other window
                            // moves, this one continues to the cursor step.
                            type = RSD_PROCESS.CROSS_SCREEN_PRC;
                        }
                        else
                        {
                            // Keeps the newest ScreenDataCount samples on screen once data passes
                            // the window end.
                            if (lngCnt > position.ScreenEndPos)
                            {
                                SetStartPos(lngCnt - position.ScreenDataCount, dblSampleFreq);
                            }
                            // Returns directly, so the cursor reset at the end is skipped.
                            return RSD_PROCESS.CROSS_SCREEN_PRC;
                        }
                        #endregion
                    }
                    else if (!m_MiddleData.m_bContinueDraw)
                    {
                        #region 不连续绘图时，直接移动屏幕
                        // Without continuous drawing the window simply jumps so that its end meets
                        // the newest sample; nothing is read or drawn here.
                        if (lngCnt > position.ScreenEndPos)
                        {
                            SetStartPos(lngCnt - position.ScreenDataCount, dblSampleFreq);
                        }
                        return RSD_PROCESS.CROSS_SCREEN_PRC;
                        #endregion
                    }
                    else
                    {
                        #region 当满足读数据的情况下，读取新的采样数据集
                        // Records which buffer block is current so the reads below and later
                        // cycles use the same block.
                        pOriginDataCondition.m_Position.BlockIndex = pOriginDataCondition.m_YAxisDataCondition.GetBufferInstantIndex();
                        int nBlockIndex = pOriginDataCondition.m_Position.BlockIndex;
                        //没有新的数据
                        if (lngCnt < m_nLastPos)
                        {
                            return type;
                        }
                        // Samples available since the last read; zero still reaches the read call
                        // below.
                        int nAddLen = (int)(lngCnt - m_nLastPos);        //当前数据增加个数

                        CoordDataOffer cCoordDataOffer = m_SingleLineController.GetCoordDataOffer();
                        PelsDataOffer cPelsDataOffer = m_SingleLineController.GetPelsDataOffer();
                        DrawGraph cDrawGraph = m_SingleLineController.GetDrawGraph();

                        float[] pFltXData = null;		    //X坐标值临时内存
                        float[] pFloatYData = null;		    //Y坐标值(主)临时内存
                        float[] pFltTimeData = null;	    //时间值临时内存
                        // Fills the Y, X and time arrays for the requested range and returns the
                        // positions it covered; an empty list means nothing usable arrived.
                        List<Algorithm.DATAPOS> list_dataPos = cCoordDataOffer.GetYCoordData(nBlockIndex, m_nLastPos, nAddLen, ref pFloatYData, ref pFltXData, ref pFltTimeData);//坐标系返回的点
                        if (list_dataPos.Count == 0)
                        {
                            return type;
                        }

                        float[] pFltCurItemData = null;     //CurItem(主)临时内存
                        float[] pFltCurItemTemp = null;
                        int nCntLen = 0;        //当前Curitem数据个数
                        // Cursor values come from a second signal and are read only when the
                        // cursor arrow is enabled.
                        if (m_MiddleData.m_bCursorArrow && pOriginDataCondition.m_YAxisDataCondition.ChatSecondSignal != null)
                        {
                            nCntLen = (int)pOriginDataCondition.m_YAxisDataCondition.ChatSecondSignal.ReadSerialDataFromBuffer(nBlockIndex, m_nLastPos, nAddLen, ref pFltCurItemData, ref pFltCurItemTemp, false);
                            //保证读写安全
                            if (nCntLen <= list_dataPos.Count)
                            {
                                // Copies the cursor values into an array sized to the point count,
                                // so the tail past nCntLen stays zero; the copies use 4 bytes per
                                // float.
                                pFltCurItemTemp = new float[nCntLen];
                                Buffer.BlockCopy(pFltCurItemData, 0, pFltCurItemTemp, 0, nCntLen * 4);
                                pFltCurItemData = new float[list_dataPos.Count];
                                Buffer.BlockCopy(pFltCurItemTemp, 0, pFltCurItemData, 0, nCntLen * 4);
                            }
                        }

                        // Advances the read cursor to just past the last returned block, that is,
                        // its start position plus its sample count, rather than by nAddLen.
                        m_nLastPos = list_dataPos[list_dataPos.Count - 1].nPerDataCount + list_dataPos[list_dataPos.Count - 1].nTotalDataPos;
                        #endregion

                        #region 处理掉屏幕显示个数以上的长度
                        int nScreenCount = (int)pOriginDataCondition.m_Position.ScreenDataCount;
                        // Keeps only the newest nScreenCount samples of each array; for example,
                        // 1200 samples with 1000 on screen drop the first 200. The byte offsets
                        // use 4 bytes per float.
                        if (pFloatYData.Length > nScreenCount)
                        {
                            float[] pFltXTemp = new float[nScreenCount];
                            float[] pFltYTemp = new float[nScreenCount];
                            float[] pFltTimeTemp = new float[nScreenCount];
                            Buffer.BlockCopy(pFltXData, (pFltXData.Length - nScreenCount) * 4, pFltXTemp, 0, nScreenCount * 4);
                            Buffer.BlockCopy(pFloatYData, (pFloatYData.Length - nScreenCount) * 4, pFltYTemp, 0, nScreenCount * 4);
                            Buffer.BlockCopy(pFltTimeData, (pFltTimeData.Length - nScreenCount) * 4, pFltTimeTemp, 0, nScreenCount * 4);
                            pFltXData = pFltXTemp;
                            pFloatYData = pFltYTemp;
                            pFltTimeData = pFltTimeTemp;
                        }
                        #endregion

                        #region 绘图
                        //最大值和最小值改变时，重绘整个象素
                        if (m_ChangeMaxMin.IsChangeMaxMinValue(pFltXData, pFloatYData))
                        {
                            // A changed value range invalidates every existing pixel, so
                            // incremental drawing is skipped and the caller must redraw
                            // everything; the line data is still appended below.
                            type = RSD_PROCESS.PELS_PROCESS;
                        }
                        else
                        {
                            Point[] PelsDataPoints = null;
                            //从当前数据中算出象素数据Point
                            if (!cPelsDataOffer.CalSamplePelsData(pLineData.Length, pFltXData, pFloatYData, out PelsDataPoints))
                            {
                                // When CalSamplePelsData returns false, all computed points are
                                // drawn and stored with flag 0.
                                cDrawGraph.ShowSampleData(PelsDataPoints);
                                Pposition.AddLinePelsData_XY(nScreenCount, PelsDataPoints, 0);
                            }
                            else if (PelsDataPoints.Length > nScreenCount)
                            {
                                // When there are more points than fit on screen, the first point
                                // is dropped and exactly nScreenCount points are kept.
                                Point[] DrawPoints = new Point[nScreenCount];
                                Array.Copy(PelsDataPoints, 1, DrawPoints, 0, nScreenCount);
                                cDrawGraph.ShowSampleData(DrawPoints);
                                Pposition.AddLinePelsData_XY(nScreenCount, DrawPoints, 0);
                            }
                            else
                            {
                                //新数据是否与曲线最后一个点相连
                                bool bContinue = false;
                                // Checks whether the new data follows the stored curve directly:
                                // the last stored time plus one sample period (0.001 s at 1000 Hz)
                                // must equal the first new time within 1e-05.
                                if (pLineData.m_aZLineCoordData != null && pLineData.m_aZLineCoordData.Length > 0 && pFltTimeData != null && pFltTimeData.Length > 0)
                                {
                                    float dblDrawTime = pLineData.m_aZLineCoordData[pLineData.m_aZLineCoordData.Length - 1];  //绘图起始时间
                                    dblDrawTime += (float)(1d / dblSampleFreq);
                                    if (Math.Abs(pFltTimeData[0] - dblDrawTime) < 1e-05)
                                    {
                                        bContinue = true;
                                    }
                                }

                                // Contiguous data is drawn with every point and stored with flag
                                // 1.
                                if (bContinue)
                                {
                                    cDrawGraph.ShowSampleData(PelsDataPoints);
                                    Pposition.AddLinePelsData_XY(nScreenCount, PelsDataPoints, 1);
                                }
                                else
                                {
                                    // Otherwise the first computed point is dropped before
                                    // drawing, and the rest is stored with flag 0.
                                    Point[] DrawPoints = new Point[PelsDataPoints.Length - 1];
                                    Array.Copy(PelsDataPoints, 1, DrawPoints, 0, PelsDataPoints.Length - 1);
                                    cDrawGraph.ShowSampleData(DrawPoints);
                                    Pposition.AddLinePelsData_XY(nScreenCount, DrawPoints, 0);
                                }
                            }
                        }
                        // Appends the trimmed samples and cursor values to the line's coordinate
                        // data, which later cycles read, for example the continuity check above.
                        pLineData.AddLineData_XY(nScreenCount, pFloatYData.Length, pFltXData, pFloatYData, pFltTimeData, pFltCurItemData);
                        #endregion
                    }
                }
                else if (condition.m_XDataType == 2)
                {
                    #region 两个坐标轴同为统计数据
                    // Both axes hold statistics, so each axis end is its last statistic time
                    // converted to a sample position.
                    long lngTotalLen = Math.Min(GetEndPos(xAxis), GetEndPos(yAxis));
                    double dblSampleFreq = m_SingleLineController.GetOriginDataCondition().m_YAxisDataCondition.m_fltSampleFreq;   //采样频率
                    pOriginDataCondition.m_Position.BlockIndex = pOriginDataCondition.m_YAxisDataCondition.GetBufferInstantIndex();
                    int nBlockIndex = pOriginDataCondition.m_Position.BlockIndex;
                    //没有新的数据
                    if (lngTotalLen < m_nLastPos)
                    {
                        return type;
                    }
                    int nAddLen = (int)(lngTotalLen - m_nLastPos);        //当前数据增加个数
                    // Window length in samples, for example a 2 s screen at 500 Hz gives 1000.
                    int nScreenLen = (int)(pOriginDataCondition.m_Position.ScreenTime * dblSampleFreq);

                    CoordDataOffer cCoordDataOffer = m_SingleLineController.GetCoordDataOffer();
                    PelsDataOffer cPelsDataOffer = m_SingleLineController.GetPelsDataOffer();
                    DrawGraph cDrawGraph = m_SingleLineController.GetDrawGraph();

                    float[] pFltXData = null;		    //X坐标值临时内存
                    float[] pFloatYData = null;		    //Y坐标值(主)临时内存
                    float[] pFltTimeData = null;	    //时间值临时内存
                    List<Algorithm.DATAPOS> list_dataPos = cCoordDataOffer.GetYCoordData(nBlockIndex, m_nLastPos, nAddLen, ref pFloatYData, ref pFltXData, ref pFltTimeData);//坐标系返回的点
                    // An empty time array means no new statistics, so nothing is drawn or
                    // advanced.
                    if (pFltTimeData.Length == 0)
                    {
                        return type;
                    }

                    float[] pFltCurItemData = null;     //CurItem(主)临时内存
                    float[] pFltCurItemTemp = null;
                    int nCntLen = 0;        //当前Curitem数据个数
                    if (m_MiddleData.m_bCursorArrow && pOriginDataCondition.m_YAxisDataCondition.ChatSecondSignal != null)
                    {
                        // Unlike the serial read in the other branch, this read is block-based and
                        // takes the start position as an int.
                        nCntLen = pOriginDataCondition.m_YAxisDataCondition.ChatSecondSignal.ReadBlockDataFromBuffer(nBlockIndex, (int)m_nLastPos, nAddLen, ref pFltCurItemData, ref pFltCurItemTemp);
                        //保证读写安全
                        if (nCntLen <= list_dataPos.Count)
                        {
                            pFltCurItemTemp = new float[nCntLen];
                            Buffer.BlockCopy(pFltCurItemData, 0, pFltCurItemTemp, 0, nCntLen * 4);
                            pFltCurItemData = new float[list_dataPos.Count];
                            Buffer.BlockCopy(pFltCurItemTemp, 0, pFltCurItemData, 0, nCntLen * 4);
                        }
                    }

                    // The read cursor is derived from the last statistic time, for example 2.35 s
                    // at 1000 Hz gives 2350.
                    m_nLastPos = (long)(pFltTimeData[pFltTimeData.Length - 1] * dblSampleFreq);
                    //超出屏幕时移动显示起始位置
                    if (m_nLastPos > pOriginDataCondition.m_Position.ScreenStartPos + nScreenLen)
                    {
                        // The window start snaps to the screen-length grid point nearest the newest
                        // position and then backs off half a screen. Example: nScreenLen 1000 and
                        // position 2350 give start 1500, which shows 1500 to 2500.
                        long nStartPos = (m_nLastPos + nScreenLen / 2) / nScreenLen * nScreenLen - nScreenLen / 2;
                        SetStartPos(nStartPos, dblSampleFreq);
                    }

                    //最大值和最小值改变时，重绘整个象素
                    if (m_ChangeMaxMin.IsChangeMaxMinValue(pFltXData, pFloatYData))
                    {
                        type = RSD_PROCESS.PELS_PROCESS;
                    }
                    else
                    {
                        Point[] PelsDataPoints = null;
                        // Both outcomes draw every point; the result only selects the flag passed
                        // to the pixel store, 1 for true and 0 for false.
                        if (cPelsDataOffer.CalSamplePelsData(pLineData.Length, pFltXData, pFloatYData, out PelsDataPoints))
                        {
                            cDrawGraph.ShowSampleData(PelsDataPoints);
                            Pposition.AddLinePelsData_XY(nScreenLen, PelsDataPoints, 1);
                        }
                        else
                        {
                            cDrawGraph.ShowSampleData(PelsDataPoints);
                            Pposition.AddLinePelsData_XY(nScreenLen, PelsDataPoints, 0);
                        }
                    }
                    // Stores the new statistics with the screen length in samples as the capacity.
                    pLineData.AddLineData_XY(nScreenLen, pFloatYData.Length, pFltXData, pFloatYData, pFltTimeData, pFltCurItemData);
                    #endregion
                }
            }
            catch (Exception)
            {
            }

            #region 重置光标值
            // Single-cursor mode pins the active cursor to the newest stored point after each
            // cycle that reaches this step.
            CURSOR cursor = m_SingleLineController.GetCondition().m_Cursor;
            if (cursor.GetCursorType() == CURSOR_TYPE.CURSOR_TYPE_SINGLE)
            {
                cursor.SetActiveCursorPos(m_SingleLineController.GetLineCoordData().Length - 1);
                // Raises the result to at least a cursor update without lowering a stronger
                // request such as a pixel redraw; this relies on the enum order.
                if (type < RSD_PROCESS.CURSOR_PPROCESS)
                {
                    type = RSD_PROCESS.CURSOR_PPROCESS;
                }
            }
            return type;
            #endregion
        }
        #endregion
        #region 得到yOrigin当前最大彩数据数

        /// <summary>
        /// Converts an axis's available data into a sample position: serial axes report it
        /// directly, statistics axes convert their last statistic time with the axis frequency (2.5
        /// s at 1000 Hz gives 2500), and any other axis yields 0.
        /// </summary>
        private long GetEndPos(AxisDataCondition axis)
        {
            if (axis.IsTimeSerial())
            {
                return axis.GetSerialEndPos();
            }
            else if (axis.IsStatSerial())
            {
                return (long)(axis.GetBufferLastStatData().time * axis.m_fltSampleFreq);
            }
            return 0;
        }
        #endregion


        #region 改变开始绘图的时间参数和开始位置
        /// <summary>
        /// Keeps the window's start position and start time consistent; for example, position 30 at
        /// 1000 Hz gives a start time of 0.03 s.
        /// </summary>
        protected void SetStartPos(long startPos, double freq)
        {
            Position position = m_SingleLineController.GetOriginDataCondition().m_Position;
            position.ScreenStartPos = startPos;
            position.ScreenStartTime = startPos / freq;
        }
        #endregion
    }
}
