/*
 * Drives a set of per-curve controllers through a staged pipeline and keeps them in step through
 * one shared MiddleData object. The setters must inject the MiddleData, the controller list and
 * the background drawer before any stage runs, because the stages use them without null checks.
 * The first passes gather scale data and copy the first curve's scale into MiddleData as the
 * shared scale. The second passes find peaks, valleys and statistics, the third pass turns values
 * into pixel coordinates, and the "_Four" methods paint in a fixed layering order. The
 * m_bLineDetach flag in MiddleData decides throughout whether curves share one axis, offset and
 * overlay set, or each keeps its own.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Algorithm;

namespace Display
{
    /// <summary>
    /// 按照工作流程控制
    /// </summary>
    public class WorkFlowController
    {
        #region 数据成员
        /// <summary>
        /// 中间数据
        /// </summary>
        protected MiddleData m_MiddleData;
        /// <summary>
        /// 曲线列表
        /// </summary>
        protected List<BaseLineController> m_lstSingleLineController;
        /// <summary>
        /// 工作流程控制器的绘制区域
        /// </summary>
        protected Rectangle m_Rect;
        /// <summary>
        /// 绘制默认背景类
        /// </summary>
        protected DrawDefaultBackGround m_DrawDefaultBackGround;
        /// <summary>
        /// 基准谱线的画刷
        /// </summary>
        protected DrawRefSpec m_DrawRefSpec = new DrawRefSpec();

        /// <summary>
        /// Guards the single extra pass in CalPelsData_Third when MiddleData.m_bFixedPeak is set:
        /// it is true only while the nested call runs and is reset inside it, so each outer call
        /// re-runs the pass exactly once.
        /// </summary>
        private bool bFixedPeak = false;
        #endregion

        #region 参数设置
        /// <summary>
        /// 设置中间数据
        /// </summary>
        /// <param name="middledata">中间数据</param>
        public void SetMiddleData(MiddleData middledata)
        {
            m_MiddleData = middledata;
        }

        /// <summary>
        /// 设置曲线控制列表
        /// </summary>
        /// <param name="listLineController">曲线控制列表</param>
        public void SetAllLineController(List<BaseLineController> listLineController)
        {
            // The list is kept by reference, so controllers the caller adds or removes later are
            // seen by every stage; an empty list is allowed, and drawing then falls back to the
            // default background.
            m_lstSingleLineController = listLineController;
        }

        /// <summary>
        /// 设置工作流程控制器的绘制区域
        /// </summary>
        /// <param name="rect">绘制区域</param>
        public void SetClientRect(ref Rectangle rect)
        {
            // Rectangle is a struct, so this stores a copy; changes the caller makes to its
            // rectangle after this call are not seen here.
            m_Rect = rect;
        }

        /// <summary>
        /// 设置默认背景类
        /// </summary>
        /// <param name="drawDefaultBackGround">默认背景类</param>
        public void SetDrawDefaultBackGround(DrawDefaultBackGround drawDefaultBackGround)
        {
            m_DrawDefaultBackGround = drawDefaultBackGround;
        }
        #endregion

        #region 按照生命周期执行的工作流程

        /// <summary>
        /// 酱所有曲线的坐标谐调为一致
        /// </summary>
        public void HarmonizeAllLine()
        {
            // Detached curves each reset their own area visibility and keep their own coordinates;
            // otherwise every controller is handed the same MiddleData so all curves take the
            // shared coordinate information.
            if (m_MiddleData.m_bLineDetach)
                foreach (BaseLineController single in m_lstSingleLineController)
                    single.ResetLineAreaTopBottomVisiable();
            else
            {
                foreach (BaseLineController single in m_lstSingleLineController)
                    single.ChangeInformation(m_MiddleData);
            }     

        }

        /// <summary>
        /// 备份原有的游标位置
        /// </summary>
        public void BackupCursorPos()
        {
            // Each controller's cursor stores its current values in its own backup list, which
            // ResumeCursorPos reads back after a recalculation.
            foreach (BaseLineController otherSingle in m_lstSingleLineController)
            {
                CURSOR curOther = otherSingle.GetCursor();
                curOther.BackupCursorPos();
            }
        }

        /// <summary>
        /// 恢复原有的游标位置
        /// </summary>
        public void ResumeCursorPos()
        {
            foreach (BaseLineController otherSingle in m_lstSingleLineController)
            {
                CURSOR curOther = otherSingle.GetCursor();
                List<CursorValue> lstCur = curOther.m_lstBackCursorValue;
                // The backup is restored index by index, so a curve whose cursor count changed
                // since the backup is skipped rather than mapping cursors to the wrong slots.
                if (curOther.GetCursorCount() != lstCur.Count)
                    continue;

                CalXPels xpels = otherSingle.GetCalXPels();
                Condition condition = otherSingle.GetCondition();
                // Cursor positions are set relative to the file position of the current minimum X
                // scale value, so the absolute file position of that minimum is subtracted from
                // each backed-up position.
                long curMin = xpels.GetPosInFileFromValue(condition.m_Scale.m_dbSingleMinX);
                int curCount = 0;

                //找准对应的光标
                for (curCount = 0; curCount < lstCur.Count; curCount++)
                {
                    // Example: a backed-up X value that maps to file position 500 under a scale
                    // whose minimum maps to 200 puts the cursor at 300; a value left of the
                    // minimum gives a negative result and is clamped to 0.
                    long curPos = xpels.GetPosInFileFromValue(lstCur[curCount].m_dpCursorCoordValue.x);
                    curPos -= curMin;
                    if (curPos < 0)
                        curPos = 0;
                    curOther.SetCursorPos(curCount, curPos);
                }
            }
        }

        /// <summary>
        /// 酱曲线谐调为一致
        /// </summary>
        public void HarmonizeLineMoveOffset()
        {
            // When curves overlay, the move offset is taken from the active curve (the last one if
            // several are flagged, 0 if none); when detached the offset stays 0. In both cases
            // every curve then gets that offset, so detaching resets all offsets to 0.
            int offset = 0;
            if (!m_MiddleData.m_bLineDetach)
            {
                foreach (BaseLineController single in m_lstSingleLineController)
                {
                    if(!single.GetCondition().m_bActiveLine)
                        continue;
                    offset = single.GetLineArea().m_nLineMoveOffset;
                }
            }
            foreach (BaseLineController other in m_lstSingleLineController)
            {
                other.GetLineArea().m_nLineMoveOffset = offset;
            }
        }

        /// <summary>
        /// 检查活动曲线的量程数据
        /// </summary>
        /// <param name="extrasingleline">额外加的曲线</param>
        public void CheckScaleData(BaseLineController extrasingleline)
        {
            // The first curve that is not the extra one supplies the shared scale, and every later
            // curve has its X and Y ranges adjusted against MiddleData. The counter only advances
            // for curves that are not skipped, so if the extra curve comes first in the list, the
            // second curve becomes the source.
            int nIndex = 0;
            foreach (BaseLineController single in m_lstSingleLineController)
            {
                //额外加的曲线不参与量程的同步
                if (single == extrasingleline)
                    continue;
                //第一条曲线的量程作为共享量程
                if (nIndex == 0)
                    m_MiddleData.CopyShare(single.GetCondition().m_Scale);
                else
                {
                    //同步其余曲线的量程
                    m_MiddleData.SetScaleDataYMinMax(single.GetCondition().m_Scale);
                    m_MiddleData.SetScaleDataXMinMax(single.GetCondition().m_Scale);
                }
                nIndex++;
            }
        }

        /// <summary>
        /// 对当前活动曲线进行第一遍From 取数据:取量程数据
        /// </summary>
        public void GetCoordDataBegin_First(BaseLineController singleline)
        {
            // Scales are synchronised over the other curves before the given curve computes its
            // own first pass, so it is excluded from the sync. With a single curve there is
            // nothing to sync against, so its freshly computed scale becomes the shared one.
            this.CheckScaleData(singleline);
            singleline.GetCoordDataBegin_First();
            if (m_lstSingleLineController.Count == 1)
                m_MiddleData.CopyShare(singleline.GetCondition().m_Scale);
            //合成压力数据的计算
            CalComposePressInfo();
        }

        /// <summary>
        /// 第一遍From 取数据:取量程数据即y 值的最大最小值,绘图数据做点的回路
        /// </summary>
        public void GetCoordDataBegin_First()
        {
            // Every curve runs its first pass, but only the first one's scale is copied: the
            // counter reaches 1 after the first copy, and every later curve hits the continue. The
            // copy happens right after the first curve computes, before the others run.
            int nIndex = 0;
            foreach (BaseLineController single in m_lstSingleLineController)
            {
                single.GetCoordDataBegin_First();
                if (nIndex != 0)
                    continue;
                nIndex++;
                m_MiddleData.CopyShare(single.GetCondition().m_Scale);
            }
            //合成压力数据的计算
            CalComposePressInfo();
        }

        /// <summary>
        /// 取坐标数据的最大最小第二遍取数据,取量程数据即x 值的最大最小值
        /// </summary>
        public void GetCoordMaxMin_Second()
        {
            // Same pattern as the first pass: each curve runs its second pass, and only the first
            // curve's result becomes the shared scale, after which the composite value is
            // refreshed.
            int nIndex = 0;
            foreach (BaseLineController single in m_lstSingleLineController)
            {
                single.GetCoordMaxMin_Second();
                if (nIndex != 0)
                    continue;
                nIndex++;
                m_MiddleData.CopyShare(single.GetCondition().m_Scale);
            }
            //合成压力数据的计算
            CalComposePressInfo();
        }

        /// <summary>
        /// 设置每条测量曲线的峰值点数目
        /// </summary>
        public void SetPeakListCount_Second()
        {
            foreach (BaseLineController single in m_lstSingleLineController)
            {
                single.SetPeakListCount_Second();
            }
        }

        /// <summary>
        /// 寻找峰值列表
        /// </summary>
        public bool GetPeakList_Second()
        {
            // The result is true if any curve found peaks; there is no early exit, so every curve
            // still builds its list even after one succeeds.
            bool bFind = false;
            foreach (BaseLineController single in m_lstSingleLineController)
            {
                if (single.GetPeakList_Second())
                    bFind = true;
            }
            return bFind;
        }

        /// <summary>
        /// 设置每条测量曲线的低谷点数目
        /// </summary>
        public void SetValleyListCount_Second()
        {
            foreach (BaseLineController single in m_lstSingleLineController)
            {
                single.SetValleyListCount_Second();
            }
        }

        /// <summary>
        /// 寻找低谷列表
        /// </summary>
        public bool GetValleyList_Second()
        {
            // As with peaks, every curve is searched and the result is true if at least one found
            // valleys.
            bool bFind = false;
            foreach (BaseLineController single in m_lstSingleLineController)
            {
                if (single.GetValleyList_Second())
                    bFind = true;
            }
            return bFind;
        }

        /// <summary>
        /// 设置每条测量曲线的线条点数目
        /// </summary>
        public void SetFz_Second()
        {
            foreach (BaseLineController single in m_lstSingleLineController)
            {
                single.SetFz_Second();
            }
        }

        /// <summary>
        /// 寻找峰值点
        /// </summary>
        public void GetFzList_Second()
        {
            foreach (BaseLineController single in m_lstSingleLineController)
            {
                single.GetFzList_Second();
            }
        }

        /// <summary>
        /// 计算统计信息
        /// </summary>
        public bool GetStatInfo_Second()
        {
            // Returns true if any curve produced statistics, then recomputes the composite value,
            // because it is built from those per-curve statistics.
            bool bFind = false;
            foreach (BaseLineController single in m_lstSingleLineController)
            {
                if (single.GetStatInfo_Second())
                    bFind = true;
            }
            //合成压力统计信息的计算
            CalComposePressInfo();
            return bFind;
        }

        /// <summary>
        /// 合成压力的计算
        /// </summary>
        public bool CalComposePressInfo()
        {
            // The composite value is the root of the sum of squares of half of statistic 5 over
            // the curves that have stat item 16 enabled, and it is written back as statistic 16 on
            // those curves only. Example: two flagged curves with statistic 5 equal to 6 and 8
            // give halves 3 and 4, a sum of 25 and a result of 5. With the static switch off,
            // nothing is computed and false is returned.
            if (!MiddleData.m_bComposeStress)
                return false;
            bool bChange = false;
            double sum = 0;
            int i = 0;
            for (i = 0; i < m_lstSingleLineController.Count; i++)
            {
                if (!m_lstSingleLineController[i].GetCondition().m_bStatItem[16])
                    continue;
                double dValue = m_lstSingleLineController[i].GetInformation().m_fltStatValue[5] / 2;
                sum += dValue * dValue;
            }
            double result = Math.Sqrt(sum);
            for (i = 0; i < m_lstSingleLineController.Count; i++)
            {
                if (!m_lstSingleLineController[i].GetCondition().m_bStatItem[16])
                    continue;
                if (Math.Abs(m_lstSingleLineController[i].GetInformation().m_fltStatValue[16] - sum) > 0.001)
                    bChange = true;
                m_lstSingleLineController[i].GetInformation().m_fltStatValue[16] = result;
            }

            // Every curve, flagged or not, refreshes its statistics pixel data after the composite
            // value is stored, so displayed statistics match the new value.
            foreach (BaseLineController single in m_lstSingleLineController)
            {
                single.GetStatPelsData_Second();
            }
            return bChange;
        }

        /// <summary>
        /// 计算系数数据
        /// </summary>
        public void CalCoefficient_Second()
        {
        }

        /// <summary>
        /// 第三遍取数据:计算图形绘图信息
        /// </summary>
        /// <param name="bResume">是否保持原有的游标位置</param>
        public void CalPelsData_Third(bool bResume = false)
        {
            //复位坐标轴数据的状态
            foreach (BaseLineController single in m_lstSingleLineController)
            {
                // The axis status of both the X and Y data conditions is reset on every curve
                // before any pixel work, so this pass starts from a fresh state.
                single.GetOriginDataCondition().m_XAxisDataCondition.ResetAbStatus();
                single.GetOriginDataCondition().m_YAxisDataCondition.ResetAbStatus();
            }

            foreach (BaseLineController single in m_lstSingleLineController)
            {
                single.CalPrePeslData_Third();
            }

            // Restoring runs after each curve's pre-pass and before cursor pixels are computed, so
            // the restored file positions are the ones CalCursorPelsData converts.
            if (bResume)
                ResumeCursorPos();

            //先计算活动曲线的光标象素坐标
            foreach (BaseLineController single in m_lstSingleLineController)
            {
                // Cursor pixels are computed in two rounds, active curves first and then all
                // others, so every curve is handled once with the active ones ahead.
                if (!single.GetCondition().m_bActiveLine)
                    continue;
                single.CalCursorPelsData();
            }

            //再计算其他曲线的光标象素坐标
            foreach (BaseLineController single in m_lstSingleLineController)
            {
                if (single.GetCondition().m_bActiveLine)
                    continue;
                single.CalCursorPelsData();
            }

            //计算单个象素坐标
            foreach (BaseLineController single in m_lstSingleLineController)
            {
                single.CalPelsData_Third();
            }

            //取所有曲线中最大的峰值宽度和高度
            int nPeakWidth = 0;
            int nPeakHeight = 0;
            foreach (BaseLineController single in m_lstSingleLineController)
            {
                PelsPosition pos = single.GetPelsPosition();
                if (pos.m_nPeakWidth > nPeakWidth)
                    nPeakWidth = pos.m_nPeakWidth;
                if (pos.m_nPeakHeigth > nPeakHeight)
                    nPeakHeight = pos.m_nPeakHeigth;
            }
            m_MiddleData.m_nPeakWidth = nPeakWidth;
            m_MiddleData.m_nPeakHeight = nPeakHeight;

            //固定峰值时按新的峰值尺寸重新计算一遍
            if (MiddleData.m_bFixedPeak)
            {
                // The first entry sets the guard and recurses with bResume false, so cursors are
                // not restored twice, and then returns. The nested call clears the guard and goes
                // on to the reference spectrum, thresholds and over-limit data, so those are
                // computed only in the second pass.
                if (!bFixedPeak)
                {
                    bFixedPeak = true;
                    CalPelsData_Third(false);
                    return;
                }
                bFixedPeak = false;
            }

            if (m_MiddleData.m_bDrawRefSpec)
            {
                //计算基准谱线的象素坐标
                foreach (BaseLineController single in m_lstSingleLineController)
                {
                    PelsPosition pos = single.GetPelsPosition();
                    CalYPels yPels = single.GetCalYPels();
                    CalXPels xPels = single.GetCalXPels();

                    // Each reference point yields an upper and a lower pixel point at the same X,
                    // with Y scaled by the point's percentage levels. Example: y = 2 with an upper
                    // level of 10 and a lower level of 5 gives 2.2 and 1.9 before conversion.
                    pos.m_RefSpecUpPelsData = new Point[m_MiddleData.m_RefSpec.Count];
                    pos.m_RefSpecDownPelsData = new Point[m_MiddleData.m_RefSpec.Count];
                    for (int i = 0; i < m_MiddleData.m_RefSpec.Count; i++)
                    {
                        pos.m_RefSpecUpPelsData[i].X = xPels.GetXAxisScreenPosition(m_MiddleData.m_RefSpec[i].x);
                        double dValue = (1 + m_MiddleData.m_RefSpec[i].fltUpLevel / 100.0f) * m_MiddleData.m_RefSpec[i].y;
                        pos.m_RefSpecUpPelsData[i].Y = yPels.GetYAxisScreenPosition(dValue);

                        pos.m_RefSpecDownPelsData[i].X = xPels.GetXAxisScreenPosition(m_MiddleData.m_RefSpec[i].x);
                        dValue = (1 - m_MiddleData.m_RefSpec[i].fltLowLevel / 100.0f) * m_MiddleData.m_RefSpec[i].y;
                        pos.m_RefSpecDownPelsData[i].Y = yPels.GetYAxisScreenPosition(dValue);
                    }
                }
            }

            if (m_MiddleData.m_DrawThresHoldValue)
            {
                double dbNormValue = m_MiddleData.m_dbNormValue;
                // A norm value at or near zero would make the dB division blow up, so anything
                // below 1e-15 is treated as 1.
                if (dbNormValue < 1e-15)
                    dbNormValue = 1;
                //dB 坐标下门阀值的最小值
                float minLevel = 1e-20f;
                foreach (BaseLineController single in m_lstSingleLineController)
                {
                    PelsPosition pos = single.GetPelsPosition();
                    int nCount = m_MiddleData.m_ThresHoldValue.Count;
                    // With no threshold points, each curve gets empty arrays rather than keeping
                    // stale data from a previous pass, so drawing has nothing to render.
                    if (nCount <= 0)
                    {
                        pos.m_UpThresholdPelsData = new Point[0];
                        pos.m_DownThresholdPelsData = new Point[0];
                        continue;
                    }

                    //曲线超出最后一个门阀点时延长门阀线
                    double dbLastX = m_MiddleData.m_ThresHoldValue[nCount - 1].x;
                    bool bExtend = false;
                    double dbMaxX;
                    double dbMinX;
                    // The arrays hold a start point at X = 0, one point per threshold, and one
                    // extra point when the curve's largest X lies past the last threshold.
                    // Example: 3 thresholds give 4 points, or 5 with the extension. If the curve
                    // has no X range, the line is not extended.
                    if (single.GetLineCoordData().GetXDataMaxMin(out dbMaxX, out dbMinX) && dbMaxX > dbLastX)
                    {
                        pos.m_UpThresholdPelsData = new Point[nCount + 2];
                        pos.m_DownThresholdPelsData = new Point[nCount + 2];
                        bExtend = true;
                    }
                    else
                    {
                        pos.m_UpThresholdPelsData = new Point[nCount + 1];
                        pos.m_DownThresholdPelsData = new Point[nCount + 1];
                    }

                    CalXPels xpels = single.GetCalXPels();
                    CalYPels ypels = single.GetCalYPels();
                    bool bDB = single.GetCondition().m_nYType == AXIS_Y_TYPE.AXIS_YTYPE_DB;

                    //门阀线的起点
                    float dbLevel = m_MiddleData.m_ThresHoldValue[0].fltUpLevel;
                    float dbLow = m_MiddleData.m_ThresHoldValue[0].fltLowLevel;
                    if (bDB)
                    {
                        if (dbLevel < minLevel)
                            dbLevel = minLevel;
                        dbLevel = (float)(10 * Math.Log10(dbLevel / dbNormValue));
                        if (dbLow < minLevel)
                            dbLow = minLevel;
                        dbLow = (float)(10 * Math.Log10(dbLow / dbNormValue));
                    }
                    pos.m_UpThresholdPelsData[0].X = xpels.GetXAxisScreenPosition(0);
                    pos.m_UpThresholdPelsData[0].Y = ypels.GetYAxisScreenPosition(dbLevel);
                    pos.m_DownThresholdPelsData[0].X = xpels.GetXAxisScreenPosition(0);
                    pos.m_DownThresholdPelsData[0].Y = ypels.GetYAxisScreenPosition(dbLow);

                    //各门阀点
                    for (int j = 0; j < nCount; j++)
                    {
                        pos.m_UpThresholdPelsData[j + 1].X = xpels.GetXAxisScreenPosition(m_MiddleData.m_ThresHoldValue[j].x);
                        pos.m_DownThresholdPelsData[j + 1].X = xpels.GetXAxisScreenPosition(m_MiddleData.m_ThresHoldValue[j].x);
                        dbLevel = m_MiddleData.m_ThresHoldValue[j].fltUpLevel;
                        dbLow = m_MiddleData.m_ThresHoldValue[j].fltLowLevel;
                        if (bDB)
                        {
                            if (dbLevel < minLevel)
                                dbLevel = minLevel;
                            dbLevel = (float)(10 * Math.Log10(dbLevel / dbNormValue));
                            if (dbLow < minLevel)
                                dbLow = minLevel;
                            dbLow = (float)(10 * Math.Log10(dbLow / dbNormValue));
                        }
                        pos.m_UpThresholdPelsData[j + 1].Y = ypels.GetYAxisScreenPosition(dbLevel);
                        pos.m_DownThresholdPelsData[j + 1].Y = ypels.GetYAxisScreenPosition(dbLow);
                    }

                    if (!bExtend)
                        continue;

                    //延长到曲线的最大X值
                    dbLevel = m_MiddleData.m_ThresHoldValue[nCount - 1].fltUpLevel;
                    dbLow = m_MiddleData.m_ThresHoldValue[nCount - 1].fltLowLevel;
                    if (bDB)
                    {
                        if (dbLevel < minLevel)
                            dbLevel = minLevel;
                        dbLevel = (float)(10 * Math.Log10(dbLevel / dbNormValue));
                        if (dbLow < minLevel)
                            dbLow = minLevel;
                        dbLow = (float)(10 * Math.Log10(dbLow / dbNormValue));
                    }
                    pos.m_UpThresholdPelsData[nCount + 1].X = xpels.GetXAxisScreenPosition(dbMaxX);
                    pos.m_DownThresholdPelsData[nCount + 1].X = xpels.GetXAxisScreenPosition(dbMaxX);
                    pos.m_UpThresholdPelsData[nCount + 1].Y = ypels.GetYAxisScreenPosition(dbLevel);
                    pos.m_DownThresholdPelsData[nCount + 1].Y = ypels.GetYAxisScreenPosition(dbLow);
                }
            }

            //计算超限信息
            CalcOverLimitInfo();
        }

        /// <summary>
        /// 根据象素坐标计算光标的象素坐标
        /// </summary>
        public void CalCursorPelsData_Third()
        {
            // Only the active curves are handled in this first loop.
            foreach (BaseLineController single in m_lstSingleLineController)
            {
                if (!single.GetCondition().m_bActiveLine)
                    continue;
                single.CalCursorPelsData();
            }

            // The non-active curves are handled in this second loop, so the active curves' cursor
            // pixels are computed first.
            foreach (BaseLineController single in m_lstSingleLineController)
            {
                if (!single.GetCondition().m_bActiveLine)
                {
                    single.CalCursorPelsData();
                    continue;
                }
            }

            // Cursor values are recalculated for every curve after all cursor pixels exist.
            foreach (BaseLineController single in m_lstSingleLineController)
            {
                single.GetPelsDataOffer().CalculateCursorValue();
            }
        }

        /// <summary>
        /// 根据象素坐标计算黄线的象素坐标
        /// </summary>
        public void CalYellowLinePels_Third()
        {
            // Each curve recomputes its yellow-line pixels from the pixel data prepared earlier;
            // nothing is shared between curves here.
            foreach (BaseLineController single in m_lstSingleLineController)
            {
                single.GetPelsDataOffer().CalYellowLinePels();
            }
        }
        #endregion

        #region 绘图操作

        /// <summary>
        /// Paints the whole view; later calls paint over earlier ones, so the order sets the
        /// layering. Non-active cursors and curves go first, then the active curve, marks and
        /// yellow lines, the active cursor, trackers and the title, and last the reference spectrum
        /// and threshold overlays.
        /// </summary>
        public void Draw_Four(Graphics graph)
        {
            // With no curves there is nothing to lay out, so only the default background and title
            // are drawn.
            if (m_lstSingleLineController.Count == 0)
            {
                m_DrawDefaultBackGround.DrawNoLineBackGround(graph);
                m_DrawDefaultBackGround.DrawTitle(graph);
                return;
            }

            //查找活动曲线并用其背景色清空画布
            int nActiveIndex = 0;
            // The first active curve's background colour clears the canvas. If no curve is active,
            // the index ends equal to the list count, the canvas is not cleared, every curve is
            // drawn as non-active, and the bounds checks below skip the active-only calls.
            foreach (BaseLineController single in m_lstSingleLineController)
            {
                if (single.GetCondition().m_bActiveLine)
                {
                    graph.Clear(single.GetGraphAttribute().m_clrViewBack);
                    break;
                }
                nActiveIndex++;
            }

            foreach (BaseLineController single in m_lstSingleLineController)
                single.DrawGraphRect(graph);

            //先画非活动曲线的游标
            int nCount = 0;
            foreach (BaseLineController single in m_lstSingleLineController)
            {
                if (nCount != nActiveIndex)
                    single.DrawCursor(graph);
                nCount++;
            }

            //先画非活动曲线,再画活动曲线
            nCount = 0;
            foreach (BaseLineController single in m_lstSingleLineController)
            {
                if (nCount != nActiveIndex)
                    single.DrawLine(graph);
                nCount++;
            }
            // The active curve is drawn after all others so it sits on top of them.
            if (nActiveIndex < m_lstSingleLineController.Count)
                m_lstSingleLineController[nActiveIndex].DrawLine(graph);

            foreach (BaseLineController single in m_lstSingleLineController)
                single.DrawEventMark(graph);

            foreach (BaseLineController single in m_lstSingleLineController)
                single.DrawYellowLine(graph);

            foreach (BaseLineController single in m_lstSingleLineController)
               single.DrawNoteMark(graph);

            //画活动曲线的游标
            if (nActiveIndex < m_lstSingleLineController.Count)
                m_lstSingleLineController[nActiveIndex].DrawCursor(graph);

            //画追踪
            foreach (BaseLineController single in m_lstSingleLineController)
            {
                single.DrawTracker(graph);
            }

            m_DrawDefaultBackGround.DrawTitle(graph);

            //画基准谱线,曲线不分离时只画一次
            if (m_MiddleData.m_bDrawRefSpec)
            {
                // Octave signals and signal type 15 are skipped. When curves overlay, only the
                // first eligible curve draws the shared reference lines; when detached, each
                // eligible curve draws its own.
                for (int i = 0; i < m_lstSingleLineController.Count; i++)
                {
                    int nSignalType = m_lstSingleLineController[i].GetCondition().m_YSignalType;
                    if (Algorithm.SIGNAL_TYPE.IsOctaveSignal(nSignalType) || nSignalType == 15)
                        continue;

                    PelsPosition pelsPosition = m_lstSingleLineController[i].GetPelsPosition();
                    GraphAttribute graphAttribute = m_lstSingleLineController[i].GetGraphAttribute();
                    m_DrawRefSpec.Draw(graph, pelsPosition.m_RefSpecDownPelsData, graphAttribute.m_clrRefSpec);
                    // The upper line is drawn only when it differs from the lower one, so an
                    // identical line is not painted twice.
                    if (!pelsPosition.IsSameRefSpecPels())
                        m_DrawRefSpec.Draw(graph, pelsPosition.m_RefSpecUpPelsData, graphAttribute.m_clrRefSpec);

                    if (!m_MiddleData.m_bLineDetach)
                        break;
                }
            }

            //画门阀线,曲线不分离时只画一次
            if (!m_MiddleData.m_DrawThresHoldValue)
                return;
            // Threshold lines are drawn only for curves of signal type 135; when curves overlay,
            // drawing stops after the first such curve.
            for (int i = 0; i < m_lstSingleLineController.Count; i++)
            {
                if (m_lstSingleLineController[i].GetCondition().m_YSignalType != 135)
                    continue;

                PelsPosition peltPosition = m_lstSingleLineController[i].GetPelsPosition();
                GraphAttribute grapheAttribute = m_lstSingleLineController[i].GetGraphAttribute();
                m_DrawRefSpec.Draw(graph, peltPosition.m_DownThresholdPelsData, grapheAttribute.m_clrRefSpec);
                m_DrawRefSpec.Draw(graph, peltPosition.m_UpThresholdPelsData, grapheAttribute.m_clrRefSpec);

                if (!m_MiddleData.m_bLineDetach)
                    return;
            }
        }

        /// <summary>
        /// 获取默认背景图的绘制区域
        /// </summary>
        /// <param name="rtAllClinet">客户区域</param>
        /// <returns>绘制区域</returns>
        private Rectangle GetDrawDefaultBackRect(Rectangle rtAllClinet)
        {
            // Returns an empty rectangle unless curves are detached and the grid has an unfilled
            // cell; otherwise it returns the area below the curve above the gap, stretched to the
            // client's right and bottom edges.
            Rectangle rtDraw = new Rectangle(0, 0, 0, 0);
            if (!m_MiddleData.m_bLineDetach)
                return rtDraw;
            if (m_lstSingleLineController.Count == 0)
                return rtDraw;

            int nHalign = m_MiddleData.m_nVertical;
            int nTotalLine = m_MiddleData.m_nTotalLine;
            //获取每行放置曲线的个数和行数
            int nPerRow = nHalign;
            // Curves per row are capped at the total count, and rows are rounded up. Example: 5
            // curves with 3 per row give 3 per row and 2 rows, so 6 cells hold 5 curves and one
            // cell is empty.
            if (nTotalLine < nHalign)
                nPerRow = nTotalLine;
            int nValign = nTotalLine / nPerRow;
            if (nTotalLine % nPerRow != 0)
                nValign++;
            //所有格子都已放置曲线时没有空白区域
            if (nValign * nPerRow <= nTotalLine)
                return rtDraw;

            //空白区域上方的曲线序号
            int nLastRow = nTotalLine / nHalign;
            // Example: 5 curves with 3 per row give last row 1 and index 0 * 3 + 5 % 3 = 2, the
            // curve at the end of the first row, directly above the empty cell.
            int nSendDirect = (nLastRow - 1) * nHalign + nTotalLine % nHalign;
            if (nSendDirect < 0 || nSendDirect >= nTotalLine)
                return rtDraw;

            Rectangle rtSingleArea = new Rectangle(0, 0, 0, 0);
            foreach (BaseLineController single in m_lstSingleLineController)
            {
                if (single.GetLineArea().GetLineIndex() != nSendDirect)
                    continue;

                // If no curve has that index, the area stays empty and the result starts at the
                // client origin.
                rtSingleArea = single.GetLineArea().m_SingleRect;
                break;
            }
            rtDraw.X = rtSingleArea.Left;
            rtDraw.Y = rtSingleArea.Bottom;

            //重新定义全局绘制区域的大小
            rtDraw.Width = rtAllClinet.Right - rtDraw.X;
            rtDraw.Height = rtAllClinet.Bottom - rtDraw.Y;
            return rtDraw;
        }

        /// <summary>
        /// 画游标批注
        /// </summary>
        /// <param name="graph">画布</param>
        public void DrawCursor_Four(Graphics graph)
        {
            if (m_lstSingleLineController.Count == 0)
                return;

            // Non-active cursors are drawn first and the active one last so it is painted on top;
            // with no active curve the index equals the count and every cursor is drawn in the
            // loop.
            int nActiveIndex = GetActiveLineIndex();

            int nCount = 0;
            foreach (BaseLineController single in m_lstSingleLineController)
            {
                if (nCount == nActiveIndex)
                {
                    nCount++;
                    continue;
                }
                single.DrawCursor(graph);
                nCount++;
            }
            if (nActiveIndex < m_lstSingleLineController.Count)
                m_lstSingleLineController[nActiveIndex].DrawCursor(graph);
        }

        /// <summary>
        /// 获取活动曲线的序列
        /// </summary>
        /// <returns>活动曲线的序列</returns>
        private int GetActiveLineIndex()
        {
            // Returns the index of the first active curve, or the list count when none is active;
            // callers compare against the count before indexing.
            int nCount = 0;
            foreach (BaseLineController single in m_lstSingleLineController)
            {
                if (single.GetCondition().m_bActiveLine)
                    break;
                nCount++;
            }
            return nCount;
        }

        /// <summary>
        /// 画跟踪虚线
        /// </summary>
        /// <param name="graph">画布</param>
        public void DrawTracker_Four(Graphics graph)
        {
            // Every curve draws its tracker, with no ordering between active and non-active
            // curves.
            foreach (BaseLineController single in m_lstSingleLineController)
            {
                single.DrawTracker(graph);
            }
        }

        /// <summary>
        /// 是否存在门阀线
        /// </summary>
        /// <returns>否存在门阀线</returns>
        public bool IsExistBlockDataLine()
        {
            // Returns true as soon as any curve has Y data type 1, and false for an empty list.
            int nCount = 0;
            for (nCount = 0; nCount < m_lstSingleLineController.Count; nCount++)
            {
                if (m_lstSingleLineController[nCount].GetCondition().m_YDataType != 1)
                    continue;
                return true;
            }
            return false;
        }
        #endregion

        #region 超限检查
        /// <summary>
        /// 计算超限信息
        /// </summary>
        public void CalcOverLimitInfo()
        {
            // In detached mode each curve of signal type 144 gets its own limits, taken only when
            // its colour and value lists are non-empty and of equal length. Each level adds one
            // colour and two pixel rows, for +value and -value. Example: values 5 and 10 give
            // pixels for 5, -5, 10 and -10 in that order.
            if (m_MiddleData.m_bLineDetach)
            {
                foreach (BaseLineController single in m_lstSingleLineController)
                {
                    // The lists are cleared first on every curve, so curves that no longer qualify
                    // lose stale limits.
                    single.GetPelsPosition().m_lstOverLimitPels.Clear();
                    single.GetPelsPosition().m_lstOverLimitClr.Clear();
                    Signal chatSingal = single.GetOriginDataCondition().m_YAxisDataCondition.ChatSignal;
                    if (chatSingal != null && chatSingal.GetSignalType() == 144)
                    {
                        object objColor = null;
                        object objData = null;
                        List<int> colorList;
                        List<float> dataList;
                        // The parameter values are cast to List<int> and List<float>; an object of
                        // another type makes the cast throw InvalidCastException.
                        if (chatSingal.GetParamValue("OverLimitColor", null, out objColor) && chatSingal.GetParamValue("OverLimitValue", null, out objData))
                        {
                            colorList = (List<int>)objColor;
                            dataList = (List<float>)objData;
                            if (colorList.Count != 0 && dataList.Count != 0 && colorList.Count == dataList.Count)
                            {
                                foreach (int color in colorList)
                                {
                                    single.GetPelsPosition().m_lstOverLimitClr.Add(Color.FromArgb(color));
                                }

                                CalYPels yPels = single.GetCalYPels();
                                for (int i = 0; i < dataList.Count; i++)
                                {
                                    int pels = yPels.GetYAxisScreenPosition(dataList[i]);
                                    single.GetPelsPosition().m_lstOverLimitPels.Add(pels);

                                    pels = yPels.GetYAxisScreenPosition(dataList[i] * -1);
                                    single.GetPelsPosition().m_lstOverLimitPels.Add(pels);
                                }
                            }
                        }
                    }

                }
            }
            else
            {
                //所有曲线共用一组超限值,每一级取各曲线中的最大值
                List<int> colorArr = new List<int>();
                // When curves overlay, the first qualifying curve seeds a merged list, and later
                // curves with the same level count replace level j whenever their value is larger,
                // carrying their colour with it. Example: levels 5 and 10 from one curve and 7 and
                // 8 from another merge to 7 and 10, with level 0 taking the second curve's colour.
                List<float> dataArr = new List<float>();
                foreach (BaseLineController single in m_lstSingleLineController)
                {
                    single.GetPelsPosition().m_lstOverLimitPels.Clear();
                    single.GetPelsPosition().m_lstOverLimitClr.Clear();
                    Signal chatSingal = single.GetOriginDataCondition().m_YAxisDataCondition.ChatSignal;
                    if (chatSingal == null || chatSingal.GetSignalType() != 144)
                        continue;

                    object objColor = null;
                    object objData = null;
                    if (!chatSingal.GetParamValue("OverLimitColor", null, out objColor))
                        continue;
                    if (!chatSingal.GetParamValue("OverLimitValue", null, out objData))
                        continue;

                    List<int> colorList = (List<int>)objColor;
                    List<float> dataList = (List<float>)objData;
                    if (colorList.Count == 0 || dataList.Count == 0 || colorList.Count != dataList.Count)
                        continue;

                    if (colorArr.Count == 0)
                    {
                        for (int i = 0; i < colorList.Count; i++)
                        {
                            colorArr.Add(colorList[i]);
                            dataArr.Add(dataList[i]);
                        }
                        continue;
                    }

                    // A curve whose level count differs from the seeded list is left out of the
                    // merge entirely.
                    if (colorList.Count != colorArr.Count)
                        continue;
                    for (int j = 0; j < colorList.Count; j++)
                    {
                        if (dataList[j] > dataArr[j])
                        {
                            colorArr[j] = colorList[j];
                            dataArr[j] = dataList[j];
                        }
                    }
                }

                // Every type-144 curve receives the same merged levels, converted through its own
                // Y mapping, so pixel rows can differ per curve; curves that did not take part in
                // the merge still get them.
                foreach (BaseLineController otherLine in m_lstSingleLineController)
                {
                    Signal chatSingalTemp = otherLine.GetOriginDataCondition().m_YAxisDataCondition.ChatSignal;
                    if (chatSingalTemp == null || chatSingalTemp.GetSignalType() != 144)
                        continue;

                    foreach (int color in colorArr)
                    {
                        otherLine.GetPelsPosition().m_lstOverLimitClr.Add(Color.FromArgb(color));
                    }
                    CalYPels yPels = otherLine.GetCalYPels();
                    for (int i = 0; i < dataArr.Count; i++)
                    {
                        int pels = yPels.GetYAxisScreenPosition(dataArr[i]);
                        otherLine.GetPelsPosition().m_lstOverLimitPels.Add(pels);

                        pels = yPels.GetYAxisScreenPosition(dataArr[i] * -1);
                        otherLine.GetPelsPosition().m_lstOverLimitPels.Add(pels);
                    }
                }
            }
        }
        #endregion
    }
}
