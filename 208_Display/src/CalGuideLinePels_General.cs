/*
 * Builds the diagonal guide lines of a log-log frequency/velocity chart. There are lines of
 * constant acceleration, where velocity = a·9.8/(2π·f) falls as frequency rises, and lines of
 * constant displacement, where velocity = s·2π·f rises with it. CalGuideLinePelsData reads the
 * graph rectangle from m_LineArea and the axis ends from the scale lists in m_PelsPosition. It
 * then walks a grid of values i·10^j, clips each line to the visible axis range, converts both
 * ends to pixels and appends them to m_PelsPosition. Each accepted line adds two points to its
 * point list and one label to its label list, so label k belongs to points 2k and 2k+1.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace Display
{
    /// <summary>
    /// 一般处理
    /// </summary>
    public class CalGuideLinePels_General : CalGuideLinePels
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CalGuideLinePelsData()
        {
            // 清除上次保存的数据
            m_PelsPosition.m_lstA.Clear();
            m_PelsPosition.m_lstS.Clear();
            m_PelsPosition.m_lstFVSPels.Clear();
            m_PelsPosition.m_lstFVAPels.Clear();
            // The lists are emptied before the switch is checked, so turning guidelines off leaves
            // nothing from the previous call to be drawn.
            if (m_MiddleData.m_bGuideline == false)
            {
                return;
            }

            // 获得图形区域left，top，right，bottom
            int nFGraphLeft, nFGraphTop, nFGraphRight, nFGraphBottom;
            nFGraphLeft = m_LineArea.GetFGraphLeft();
            nFGraphTop = m_LineArea.GetFGraphTop();
            nFGraphRight = m_LineArea.GetFGraphRight();
            nFGraphBottom = m_LineArea.GetFGraphBottom();

            int nShowCountX, nShowCountY;
            nShowCountX = m_PelsPosition.m_aCoordScaleX.Count;

            // The first and last scale entries are taken as the axis ends, so both scale lists
            // must hold at least one entry; dbStartX and dbMinValueY must also be positive because
            // they are divided into and passed to Log10 below.
            double dbStartX = m_PelsPosition.m_aCoordScaleX[0];
            double dbEndX = m_PelsPosition.m_aCoordScaleX[nShowCountX - 1];

            nShowCountY = m_PelsPosition.m_aCoordScaleY.Count;
            double dbMaxValueY = m_PelsPosition.m_aCoordScaleY[nShowCountY - 1];
            double dbMinValueY = m_PelsPosition.m_aCoordScaleY[0];

            // 计算坐标刻度的数量级
            int nScaleStartX = DisplayCommon.GetScaleEntries(dbStartX);
            int nScaleEndX = DisplayCommon.GetScaleEntries(dbEndX);
            int nScaleMinY = DisplayCommon.GetScaleEntries(dbMinValueY);
            int nScaleMaxY = DisplayCommon.GetScaleEntries(dbMaxValueY);

            // The magnitude span is the union of both axes: the smaller of the two start
            // magnitudes and the larger of the two end magnitudes.
            int nScaleMin = nScaleMinY;
            if (nScaleStartX < nScaleMinY)
            {
                nScaleMin = nScaleStartX;
            }

            int nScaleMax = nScaleMaxY;
            if (nScaleEndX > nScaleMaxY)
            {
                nScaleMax = nScaleEndX;
            }

            // Pixels per decade of each axis: a value v is placed at left +
            // ratioX·log10(v/startX), so with startX = 1 and ratioX = 100, X = 10 lands 100 pixels
            // right of the left edge; Y works the same way upward from the bottom.
            double dbRatioX = m_Information.m_dbSingleRatioX;
            double dbRatioY = m_Information.m_dbSingleRatioY;
            int nScaleRange = nScaleMax - nScaleMin;

            #region 加速度线

            // 速度 = 加速度 * 9.8 / (2 * π * 频率)
            for (int j = nScaleMin - nScaleRange; j <= nScaleMax + nScaleRange; j++)
            {
                // j runs one full span beyond each end, e.g. nScaleMin = -1 and nScaleMax = 2 give
                // a span of 3 and j from -4 to 5, with i = 1..9 within each decade; lines that
                // never cross the graph are dropped by the checks below.
                for (int i = 1; i <= 9; i++)
                {
                    // 起点：从X轴起始频率开始
                    double dbX = dbStartX;
                    double dbA = Math.Pow(10, j) * i;
                    // A constant-acceleration line falls as X rises, so its highest point is at
                    // the left edge; if even that is below the Y minimum the whole line lies under
                    // the graph. dbA is multiplied by 9.8, matching the g unit in its label.
                    double dbY = dbA * 9.8 / (2 * Math.PI * dbX);
                    if (dbY < dbMinValueY)
                    {
                        continue;
                    }

                    if (dbY > dbMaxValueY)
                    {
                        // Above the top, the start slides along the line to where it meets the Y
                        // maximum, solving X = a·9.8/(2π·Ymax); if that X is outside the axis the
                        // line misses the graph.
                        dbY = dbMaxValueY;
                        dbX = dbA * 9.8 / (2 * Math.PI * dbY);
                        if (dbX > dbEndX || dbX < dbStartX)
                        {
                            continue;
                        }
                    }

                    // Integer truncation can put an end one pixel past the rectangle, hence the
                    // one-pixel tolerance in the bounds check.
                    int nPosX = nFGraphLeft + (int)(dbRatioX * Math.Log10(dbX / dbStartX));
                    int nPosY = nFGraphBottom - (int)(dbRatioY * Math.Log10(dbY / dbMinValueY));

                    // 必须在图形区域内
                    if (nPosX < nFGraphLeft - 1 || nPosX > nFGraphRight + 1 || nPosY < nFGraphTop - 1 || nPosY > nFGraphBottom + 1)
                    {
                        continue;
                    }

                    Point ptStart = Point.Empty;
                    ptStart.X = nPosX;
                    ptStart.Y = nPosY;

                    // 终点：从Y轴最小值开始
                    dbY = dbMinValueY;
                    // The other end is where the line meets the Y minimum, its largest X; left of
                    // the X start the line never enters the graph, right of the X end it is cut at
                    // the right edge instead.
                    dbX = dbA * 9.8 / (2 * Math.PI * dbY);
                    if (dbX < dbStartX)
                    {
                        continue;
                    }

                    if (dbX > dbEndX)
                    {
                        dbX = dbEndX;
                        dbY = dbA * 9.8 / (2 * Math.PI * dbX);
                        if (dbY > dbMaxValueY || dbY < dbMinValueY)
                        {
                            continue;
                        }
                    }

                    nPosX = nFGraphLeft + (int)(dbRatioX * Math.Log10(dbX / dbStartX));
                    nPosY = nFGraphBottom - (int)(dbRatioY * Math.Log10(dbY / dbMinValueY));
                    if (nPosX < nFGraphLeft - 1 || nPosX > nFGraphRight + 1 || nPosY < nFGraphTop - 1 || nPosY > nFGraphBottom + 1)
                    {
                        continue;
                    }

                    Point ptEnd = Point.Empty;
                    ptEnd.X = nPosX;
                    ptEnd.Y = nPosY;

                    m_PelsPosition.m_lstFVAPels.Add(ptStart);
                    m_PelsPosition.m_lstFVAPels.Add(ptEnd);

                    // 只有每个数量级的第一根线显示标签
                    if (i == 1)
                    {
                        // E0 writes one mantissa digit in exponential form, so 0.01 becomes
                        // 1E-002g; the other eight lines of the decade get an empty string so the
                        // label list stays aligned with the point pairs.
                        m_PelsPosition.m_lstA.Add(dbA.ToString("E0") + "g");
                    }
                    else
                    {
                        m_PelsPosition.m_lstA.Add("");
                    }
                }
            }

            #endregion

            #region 位移线

            // 速度 = 位移 * (2 * π * 频率)
            for (int j = nScaleMin - nScaleRange; j <= nScaleMax + nScaleRange; j++)
            {
                for (int i = 1; i <= 9; i++)
                {
                    // 起点：从X轴结束频率开始
                    double dbX = dbEndX;
                    double dbS = Math.Pow(10, j) * i;
                    // A constant-displacement line rises with X, so its highest point is at the
                    // right edge; it mirrors the acceleration case, clipped at the top by X =
                    // Ymax/(2π·s).
                    double dbY = dbS * (2 * Math.PI * dbX);
                    if (dbY < dbMinValueY)
                    {
                        continue;
                    }

                    if (dbY > dbMaxValueY)
                    {
                        dbY = dbMaxValueY;
                        dbX = dbY / (2 * Math.PI * dbS);
                        if (dbX > dbEndX || dbX < dbStartX)
                        {
                            continue;
                        }
                    }

                    int nPosX = nFGraphLeft + (int)(dbRatioX * Math.Log10(dbX / dbStartX));
                    int nPosY = nFGraphBottom - (int)(dbRatioY * Math.Log10(dbY / dbMinValueY));

                    // 必须在图形区域内
                    if (nPosX < nFGraphLeft - 1 || nPosX > nFGraphRight + 1 || nPosY < nFGraphTop - 1 || nPosY > nFGraphBottom + 1)
                    {
                        continue;
                    }

                    Point ptStart = Point.Empty;
                    ptStart.X = nPosX;
                    ptStart.Y = nPosY;

                    // 终点：从Y轴最小值开始
                    dbY = dbMinValueY;
                    // The lowest point is where velocity equals the Y minimum; past the X end the
                    // line lies wholly below the graph, and before the X start it is cut at the
                    // left edge.
                    dbX = dbY / (2 * Math.PI * dbS);
                    if (dbX > dbEndX)
                    {
                        continue;
                    }

                    if (dbX < dbStartX)
                    {
                        dbX = dbStartX;
                        dbY = dbS * (2 * Math.PI * dbX);
                        if (dbY > dbMaxValueY || dbY < dbMinValueY)
                        {
                            continue;
                        }
                    }

                    nPosX = nFGraphLeft + (int)(dbRatioX * Math.Log10(dbX / dbStartX));
                    nPosY = nFGraphBottom - (int)(dbRatioY * Math.Log10(dbY / dbMinValueY));
                    if (nPosX < nFGraphLeft - 1 || nPosX > nFGraphRight + 1 || nPosY < nFGraphTop - 1 || nPosY > nFGraphBottom + 1)
                    {
                        continue;
                    }

                    Point ptEnd = Point.Empty;
                    ptEnd.X = nPosX;
                    ptEnd.Y = nPosY;

                    m_PelsPosition.m_lstFVSPels.Add(ptStart);
                    m_PelsPosition.m_lstFVSPels.Add(ptEnd);

                    // 只有每个数量级的第一根线显示标签
                    if (i == 1)
                    {
                        // The displacement value is multiplied by 100 for the cm label, with the
                        // same one-label-per-decade rule.
                        m_PelsPosition.m_lstS.Add((dbS * 100d).ToString("E0") + "cm");
                    }
                    else
                    {
                        m_PelsPosition.m_lstS.Add("");
                    }
                }
            }

            #endregion
        }
    }
}
