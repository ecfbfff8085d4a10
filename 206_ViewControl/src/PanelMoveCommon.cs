/*
 * Snaps and tiles WinForms controls inside the container held in SplitContainerLayout, which must
 * be assigned before any method is called. During a drag, MoveX, MoveY, SizeX and SizeY take a
 * proposed position or size. When it comes within ERROR pixels of the container edge, or of an
 * edge of a sibling that overlaps on the other axis, they write the snapped value and return true.
 * False means no snap was found and the control was not changed. MoveXX and MoveYY supply the
 * overlap test. Horizontal and Vertical tile every child into a grid whose shape depends on the
 * child count, and they need every child to be a CommonControl.
 */
using System;
using System.Windows;
using System.Windows.Forms;

namespace ViewControl
{
    /// <summary>
    /// 多个控件时控件的拖动工具类
    /// </summary>
    public class PanelMoveCommon
    {
        /// <summary>
        /// Snap tolerance in pixels: an edge strictly closer than this to a target edge is pulled
        /// onto it.
        /// </summary>
        private const int ERROR = 10;
        /// <summary>
        /// Bounds every snap, supplies the sibling controls used as snap targets, and holds the
        /// children tiled by Horizontal and Vertical.
        /// </summary>
        public Control SplitContainerLayout;
        /// <summary>
        /// 改变高度
        /// </summary>
        /// <param name="baseControl"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <param name="nMinWidth"></param>
        /// <param name="nMinHeight"></param>
        /// <returns></returns>
        public bool SizeY(Control baseControl, int w, int h, int nMinWidth, int nMinHeight)
        {
            // Heights below the minimum are clamped to it, and no snapping is done.
            if (h < nMinHeight)
            {
                baseControl.Height = nMinHeight;
                return true;
            }

            // Matches a bottom edge within 10 pixels of the container bottom and also any bottom
            // beyond it, since the difference is then negative; e.g. container 600, Top 100 and h
            // 495 give 5, so the height becomes 500.
            if (this.SplitContainerLayout.Height - (baseControl.Top + h) < ERROR)
            {
                // If the control already starts at or below the container bottom, the height is
                // left as is, yet true is still returned.
                if (this.SplitContainerLayout.Height - baseControl.Top > 0)
                {
                    baseControl.Height = this.SplitContainerLayout.Height - baseControl.Top;
                }

                return true;
            }

            // Only siblings whose horizontal span overlaps the control's span are targets, and the
            // first match in Controls order wins.
            foreach (Control bc in this.SplitContainerLayout.Controls)
            {
                if (bc != baseControl)
                {
                    // Bottom edge meets the sibling's top, e.g. Top 100, h 195 and sibling top 300
                    // give a height of 200.
                    if (Math.Abs((baseControl.Top + h) - bc.Top) < ERROR && MoveXX(bc, baseControl, baseControl.Left, baseControl.Top))
                    {
                        if ((bc.Top - baseControl.Top) > 0)
                        {
                            baseControl.Height = (bc.Top - baseControl.Top);
                        }
                        return true;
                    }
                    else if (Math.Abs((baseControl.Top + h) - bc.Bottom) < ERROR && MoveXX(bc, baseControl, baseControl.Left, baseControl.Top))
                    {
                        // Bottom edge lines up with the sibling's bottom.
                        if ((bc.Bottom - baseControl.Top) > 0)
                        {
                            baseControl.Height = (bc.Bottom - baseControl.Top);
                        }
                        return true;
                    }
                }
            }
            // No snap target: the height is not changed here.
            return false;
        }
        /// <summary>
        /// 改变宽度
        /// </summary>
        /// <param name="baseControl"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <param name="nMinWidth"></param>
        /// <param name="nMinHeight"></param>
        /// <returns></returns>
        public bool SizeX(Control baseControl, int w, int h, int nMinWidth, int nMinHeight)
        {
            // Widths below the minimum are clamped to it, and no snapping is done.
            if (w < nMinWidth)
            {
                baseControl.Width = nMinWidth;
                return true;
            }

            // Same right-edge rule as SizeY: a right edge within 10 of the container width, or
            // beyond it, fills to the container edge.
            if (this.SplitContainerLayout.Width - (baseControl.Left + w) < ERROR)
            {
                if (this.SplitContainerLayout.Width - baseControl.Left > 0)
                {
                    baseControl.Width = this.SplitContainerLayout.Width - baseControl.Left;
                }

                return true;
            }

            // Siblings must overlap vertically (MoveYY) to be targets; the first match wins.
            foreach (Control bc in this.SplitContainerLayout.Controls)
            {
                if (bc != baseControl)
                {
                    if (Math.Abs((baseControl.Left + w) - bc.Left) < ERROR && MoveYY(bc, baseControl, baseControl.Left, baseControl.Top))
                    {

                        // Right edge meets the sibling's left edge, so the width becomes the gap
                        // between them.
                        if ((bc.Left - baseControl.Left) > 0)
                        {
                            baseControl.Width = (bc.Left - baseControl.Left);
                        }
                        return true;
                    }
                    else if (Math.Abs((baseControl.Left + w) - bc.Right) < ERROR && MoveYY(bc, baseControl, baseControl.Left, baseControl.Top))
                    {
                        // Right edge lines up with the sibling's right edge.
                        if ((bc.Right - baseControl.Left) > 0)
                        {
                            baseControl.Width = (bc.Right - baseControl.Left);
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 上下移动
        /// </summary>
        /// <param name="baseControl"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="nMinWidth"></param>
        /// <param name="nMinHeight"></param>
        /// <returns></returns>
        public bool MoveY(Control baseControl, int x, int y, int nMinWidth, int nMinHeight)
        {
            // A proposed top within 10 pixels of zero, or negative, pins the control to the top.
            if (y < ERROR)
            {
                baseControl.Top = 0;
                return true;
            }

            // Bottom - Top is the height, so this tests whether the proposed bottom (y + height)
            // lies within 10 of the container bottom; unlike in SizeY, a bottom far beyond it does
            // not match.
            if (Math.Abs(this.SplitContainerLayout.Height - ((baseControl.Bottom - baseControl.Top) + y)) < ERROR)
            {
                if (SplitContainerLayout.Height - baseControl.Height > 0)
                {
                    baseControl.Top = SplitContainerLayout.Height - baseControl.Height;
                }
                return true;
            }

            foreach (Control bc in this.SplitContainerLayout.Controls)
            {
                if (bc != baseControl)
                {
                    // Siblings that extend below the container are ignored as targets.
                    if (bc.Bottom <= SplitContainerLayout.Height)
                    {
                        // Four snaps are tried in order: top to sibling top, top to sibling
                        // bottom, bottom to sibling top, bottom to sibling bottom. The first two
                        // clamp the control inside the container, e.g. container 600, height 200
                        // and sibling top 450 give Top 400 instead of 450.
                        if (Math.Abs((bc.Top) - y) < ERROR && MoveXX(bc, baseControl, x, y))
                        {
                            baseControl.Top = (bc.Top + baseControl.Height > SplitContainerLayout.Height) ? SplitContainerLayout.Height - baseControl.Height : bc.Top;
                            return true;
                        }
                        else if (Math.Abs((bc.Bottom) - y) < ERROR && MoveXX(bc, baseControl, x, y))
                        {
                            baseControl.Top = (bc.Bottom + baseControl.Height) > SplitContainerLayout.Height ? SplitContainerLayout.Height - baseControl.Height : bc.Bottom;
                            return true;
                        }
                        else if (Math.Abs((bc.Top) - ((baseControl.Bottom - baseControl.Top) + y)) < ERROR && MoveXX(bc, baseControl, x, y))
                        {
                            // Bottom meets sibling top: Top becomes sibling top minus height, e.g.
                            // sibling top 300 and height 120 give 180.
                            baseControl.Top = bc.Top < SplitContainerLayout.Height ? bc.Top - baseControl.Height : baseControl.Top;
                            return true;
                        }
                        else if (Math.Abs((bc.Bottom) - ((baseControl.Bottom - baseControl.Top) + y)) < ERROR && MoveXX(bc, baseControl, x, y))
                        {
                            // Bottom lines up with the sibling's bottom, by the same subtraction.
                            baseControl.Top = bc.Bottom < SplitContainerLayout.Height ? bc.Bottom - baseControl.Height : baseControl.Top;
                            return true;
                        }
                    }

                }
            }
            // No snap found: the control is not moved here.
            return false;
        }

        /// <summary>
        /// 左右移动
        /// </summary>
        /// <param name="baseControl"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="nMinWidth"></param>
        /// <param name="nMinHeight"></param>
        /// <returns></returns>
        public bool MoveX(Control baseControl, int x, int y, int nMinWidth, int nMinHeight)
        {
            // A proposed left within 10 of zero, or negative, pins the control to the left edge.
            if (x < ERROR)
            {
                baseControl.Left = 0;
                return true;
            }
            // Right edge within 10 of the container's right side snaps flush to it.
            if (Math.Abs((x + baseControl.Width) - this.SplitContainerLayout.Width) < ERROR)
            {
                baseControl.Left = SplitContainerLayout.Width - baseControl.Width;
                return true;
            }

            foreach (Control bc in this.SplitContainerLayout.Controls)
            {

                if (bc != baseControl)
                {
                    // Siblings that extend past the container's right edge are ignored; the
                    // left-edge snaps clamp as in MoveY.
                    if (bc.Right <= SplitContainerLayout.Width)
                    {
                        if (Math.Abs(bc.Left - x) < ERROR && MoveYY(bc, baseControl, x, y))
                        {
                            baseControl.Left = (bc.Left + baseControl.Width) > SplitContainerLayout.Width ? SplitContainerLayout.Width - baseControl.Width : bc.Left;
                            return true;
                        }
                        else if (Math.Abs((bc.Right) - x) < ERROR && MoveYY(bc, baseControl, x, y))
                        {
                            baseControl.Left = (bc.Right + baseControl.Width) > SplitContainerLayout.Width ? SplitContainerLayout.Width - baseControl.Width : bc.Right;
                            return true;
                        }
                        else if (Math.Abs((bc.Right) - ((baseControl.Right - baseControl.Left) + x)) < ERROR && MoveYY(bc, baseControl, x, y))
                        {
                            // Right edges align only if the new Left stays non-negative and the
                            // sibling ends short of the container edge; true is returned even when
                            // this guard leaves the control unmoved.
                            if (bc.Right - baseControl.Width >= 0 && bc.Right < SplitContainerLayout.Width)
                            {
                                baseControl.Left = bc.Right - baseControl.Width;
                            }
                            return true;
                        }
                        else if (Math.Abs((bc.Left) - ((baseControl.Right - baseControl.Left) + x)) < ERROR && MoveYY(bc, baseControl, x, y))
                        {
                            // Right edge meets the sibling's left edge, under the same guard and
                            // return rule.
                            if (bc.Left - baseControl.Width >= 0 && bc.Left < SplitContainerLayout.Width)
                            {
                                baseControl.Left = bc.Left - baseControl.Width;
                            }
                            return true;
                        }
                    }

                }
            }
            return false;



        }





        /// <summary>
        /// 左右拖动时找临近的上下拖动
        /// </summary>
        /// <param name="bc"></param>
        /// <param name="baseControl"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private bool MoveXX(Control bc, Control baseControl, int x, int y)
        {
            // Treats the control as spanning x to x + its width, and returns true when that span
            // and the sibling's Left..Right share any point, touching edges included; e.g. x 100
            // and width 50 against a sibling at 150..300 match through the second test.
            if (x >= bc.Left && x <= bc.Right)
                return true;
            if ((x + baseControl.Width) >= bc.Left && (x + baseControl.Width) <= bc.Right)
                return true;

            if (bc.Left >= x && bc.Left <= (x + baseControl.Width))
                return true;
            if (bc.Right >= x && bc.Right <= (x + baseControl.Width))
                return true;

            return false;
        }

        /// <summary>
        /// 上下拖动时找临近的左右拖动
        /// </summary>
        /// <param name="bc"></param>
        /// <param name="baseControl"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private bool MoveYY(Control bc, Control baseControl, int x, int y)
        {
            // Vertical counterpart: the spans y..y + height and Top..Bottom must share a point,
            // touching edges included.
            if (y >= bc.Top && y <= bc.Bottom)
                return true;
            if (y + baseControl.Height >= bc.Top && (y + baseControl.Height) <= bc.Bottom)
                return true;

            if (bc.Top >= y && bc.Top <= (baseControl.Height + y))
                return true;
            if (bc.Bottom >= y && bc.Bottom <= (baseControl.Height + y))
                return true;

            return false;
        }

        /// <summary>
        /// Tiles children row by row using the same grid rules as the per-monitor version, with
        /// positions relative to the container's top-left corner.
        /// </summary>
        public void Horizontal()
        {
            int w = 0, h = 0, nControlsCount = 0;
            int nIndex = 0;

            nControlsCount = SplitContainerLayout.Controls.Count;
            // The foreach casts each child to CommonControl, so a child of any other type throws
            // InvalidCastException; the count always stays at Controls.Count.
            foreach (CommonControl cc in SplitContainerLayout.Controls)
            {
                //	不是系统面板消去，不区分是否控件数量是否从简优化，按照系统面板逻辑销去

                if (IsUseBaseControl(cc.GetChartType()) == false)
                    --nControlsCount;
            }
            int n = 1;
            if (nControlsCount == 0)
                return;
            // Up to three children stack as full-width strips, e.g. 2 children in a 400-high
            // container get height 200 each.
            w = SplitContainerLayout.Width;
            h = SplitContainerLayout.Height / nControlsCount;

            #region
            if (nControlsCount > 3)
            {
                if ((nControlsCount % 4) == 0 && nControlsCount != 4)
                {
                    if ((nControlsCount / 4) > 4)
                    {
                        w = SplitContainerLayout.Width / (nControlsCount / 4);
                        h = SplitContainerLayout.Height / 4;
                        n = nControlsCount / 4;
                    }
                    else
                    {
                        w = SplitContainerLayout.Width / 4;
                        h = SplitContainerLayout.Height / (nControlsCount / 4);
                        n = 4;
                    }
                }
                else if ((nControlsCount) % 3 == 0)
                {
                    w = SplitContainerLayout.Width / (nControlsCount / 3);
                    h = SplitContainerLayout.Height / 3;
                    n = nControlsCount / 3;
                }
                else if (nControlsCount % 2 == 0)
                {
                    w = SplitContainerLayout.Width / (nControlsCount / 2);
                    h = SplitContainerLayout.Height / 2;
                    n = nControlsCount / 2;
                }
                else
                {
                    //3太多的多余的呢？先移动到大的格子排布

                    w = SplitContainerLayout.Width / ((nControlsCount - nControlsCount % 3) / 3);
                    // Odd counts such as 7: the first six fill two columns of quarter-height rows
                    // and the seventh fills the fourth row alone; controls are taken by their
                    // index in Controls.
                    h = SplitContainerLayout.Height / 4;
                    n = (nControlsCount - nControlsCount % 3) / 3;

                    //处理大的
                    for (int nCircleIndex = 0; nCircleIndex < nControlsCount - nControlsCount % 3; nCircleIndex++)
                    {
                        Control bc = SplitContainerLayout.Controls[nCircleIndex];
                        bc.Left = (nCircleIndex % n) * w;
                        bc.Top = (nCircleIndex / n) * h;
                        bc.Width = w;
                        bc.Height = h;
                    }
                    // 处理小的
                    w = SplitContainerLayout.Width / (nControlsCount % 3);
                    for (int nCircleIndex = nControlsCount - nControlsCount % 3; nCircleIndex < nControlsCount; nCircleIndex++)
                    {
                        Control bc = SplitContainerLayout.Controls[nCircleIndex];
                        bc.Left = (nCircleIndex - (nControlsCount - nControlsCount % 3)) * w;
                        bc.Top = 3 * h;
                        bc.Width = w;
                        bc.Height = h;
                    }
                    // Returns so the generic pass does not undo the block layout.
                    return;
                }
            }
            #endregion
            #region 计算一个基准值
            // Row-major placement with n columns; with n = 1 every Left is 0.
            foreach (CommonControl bc in SplitContainerLayout.Controls)
            {
                if (IsUseBaseControl(bc.GetChartType()))
                {
                    bc.Left = n > 1 ? (nIndex % n) * w : 0;
                    bc.Top = nIndex / n * h;
                    bc.Width = w;
                    bc.Height = h;
                    nIndex++;
                }
            }
            #endregion
        }

        /// <summary>
        /// Column-first counterpart of Horizontal: up to three children sit side by side at full
        /// height, and larger counts use the 2, 3 or 4 column grids of the per-monitor version.
        /// </summary>
        public void Vertical()
        {

            int w = 0, h = 0, nControlsCount = 0;
            int nColumnCount, nRowCount;
            int nIndex = 0;
            nColumnCount = nRowCount = nControlsCount = SplitContainerLayout.Controls.Count;

            foreach (CommonControl bc in SplitContainerLayout.Controls)
            {
                //	不是系统面板消去，不区分是否控件数量是否从简优化，按照系统面板逻辑销去
                if (IsUseBaseControl(bc.GetChartType()) == false)
                    --nControlsCount;
            }

            nColumnCount = nControlsCount;
            nRowCount = 1;


            // Zero children would divide by zero below.
            if (nControlsCount == 0)
                return;
            w = SplitContainerLayout.Width / nControlsCount;
            h = SplitContainerLayout.Height;

            #region
            if (nControlsCount > 3)
            {
                if ((nControlsCount % 4) == 0 && nControlsCount != 4)
                {
                    if ((nControlsCount / 4) > 4)
                    {
                        w = SplitContainerLayout.Width / 4;
                        h = SplitContainerLayout.Height / (nControlsCount / 4);
                        nColumnCount = 4;
                        nRowCount = nControlsCount / 4;
                    }
                    else
                    {
                        w = SplitContainerLayout.Width / (nControlsCount / 4);
                        h = SplitContainerLayout.Height / 4;
                        nColumnCount = nControlsCount / 4;
                        nRowCount = 4;
                    }
                }
                else if ((nControlsCount) % 3 == 0)
                {
                    w = SplitContainerLayout.Width / 3;
                    h = SplitContainerLayout.Height / (nControlsCount / 3);
                    nColumnCount = 3;
                    nRowCount = nControlsCount / 3;
                }
                else if (nControlsCount % 2 == 0)
                {
                    w = SplitContainerLayout.Width / 2;
                    h = SplitContainerLayout.Height / (nControlsCount / 2);
                    nColumnCount = 2;
                    nRowCount = nControlsCount / 2;
                }
                else
                {
                    //3太多的多余的呢？先移动到大的格子排布
                    w = SplitContainerLayout.Width / 4;
                    // Odd counts such as 5: the first three fill quarter-width columns at full
                    // height, and the last two stack in the fourth column at half height each.
                    h = SplitContainerLayout.Height / ((nControlsCount - nControlsCount % 3) / 3);
                    //处理大的

                    for (int nCircleIndex = 0; nCircleIndex < nControlsCount - nControlsCount % 3; nCircleIndex++)
                    {
                        Control bc = SplitContainerLayout.Controls[nCircleIndex];
                        bc.Left = (nCircleIndex % 3) * w;
                        bc.Top = (nCircleIndex / 3) * h;
                        bc.Width = w;
                        bc.Height = h;
                    }
                    //	处理小的
                    h = SplitContainerLayout.Height / (nControlsCount - nControlsCount / 3 * 3);
                    for (int nCircleIndex = nControlsCount - nControlsCount % 3; nCircleIndex < nControlsCount; nCircleIndex++)
                    {
                        Control bc = SplitContainerLayout.Controls[nCircleIndex];
                        bc.Left = 3 * w;
                        bc.Top = (nCircleIndex - (nControlsCount - nControlsCount % 3)) * h;
                        bc.Width = w;
                        bc.Height = h;
                    }

                    return;
                }
            }
            #endregion

            foreach (CommonControl bc in SplitContainerLayout.Controls)
            {
                if (IsUseBaseControl(bc.GetChartType()))
                {
                    bc.Left = nIndex % nColumnCount * w;
                    // Top is 0 for a single row; otherwise the row is nIndex / nColumnCount.
                    bc.Top = nRowCount > 1 ? nIndex / nColumnCount * h : 0;
                    bc.Width = w;
                    bc.Height = h; ;
                    nIndex++;
                }
            }
        }

        /// <summary>
        /// 系统面板来也用于原来的排列，只是排列数量不进行优化
        /// </summary>
        /// <param name="strMethodID"></param>
        /// <returns></returns>
        protected bool IsUseBaseControl(string strMethodID)
        {
            // Every chart type id counts as a base control, so the count reductions in the layout
            // methods never happen.
            return true;
        }
    }
}
