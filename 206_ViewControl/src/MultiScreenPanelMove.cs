/*
 * Extends the single-container tiling of PanelMoveCommon to chart windows spread over several
 * monitors. Horizontal and Vertical first tile the shared SplitContainerLayout through the base
 * class. When more than one monitor exists, they then group the given windows by the monitor that
 * holds each window's top-left corner and pull out the CommonControl hosted inside each window.
 * Each group is then tiled inside its own monitor's working area. Monitors are numbered by their
 * left-to-right order of bounds, so every screen index used here is a position in the
 * GetAllScreens array. The per-monitor grid rules follow the base class formulas, but they move
 * the windows and resize the hosted controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;

namespace ViewControl
{
    /// <summary>
    /// 多个控件时控件的拖动工具类：多屏
    /// </summary>
    public class MultiScreenPanelMove : PanelMoveCommon
    {

        /// <summary>
        /// 获取控件窗体中的图形控件
        /// </summary>
        /// <param name="window"></param>
        /// <returns></returns>
        private CommonControl GetChartControl(Window window)
        {
            // Returns null unless the window's content is a WindowsFormsHost whose child is a
            // Panel with at least one control; only the panel's first control is taken, and a
            // first child that is not a CommonControl also yields null.
            CommonControl chartControl = null;
            if (window.Content is System.Windows.Forms.Integration.WindowsFormsHost)
            {
                var formshost = window.Content as System.Windows.Forms.Integration.WindowsFormsHost;
                if (formshost.Child is System.Windows.Forms.Panel)
                {
                    var panel = formshost.Child as System.Windows.Forms.Panel;
                    if (panel.Controls.Count > 0)
                    {
                        chartControl = panel.Controls[0] as CommonControl;
                    }
                }
            }

            return chartControl;
        }
        /// <summary>
        /// 获取窗体内的图形控件
        /// </summary>
        /// <param name="lstWindow"></param>
        /// <returns></returns>
        private List<CommonControl> GetChartControls(List<Window> lstWindow)
        {
            List<CommonControl> list = new List<CommonControl>();
            // A null or empty window list gives an empty result rather than null.
            if (lstWindow != null && lstWindow.Count > 0)
            {
                CommonControl chartControl;
                foreach (var window in lstWindow)
                {
                    chartControl = GetChartControl(window);
                    // Windows without a reachable chart control are skipped, so the result can be
                    // shorter than the input; callers compare the two counts to detect this.
                    if (chartControl != null)
                        list.Add(chartControl);
                }
            }
            return list;
        }
        /// <summary>
        /// 获取所有显示器（自定义排序--默认System.Windows.Forms.Screen.AllScreens是主显示器优先）
        /// </summary>
        /// <returns></returns>
        public static Screen[] GetAllScreens()
        {
            // Screen.AllScreens lists the primary monitor first; sorting by left edge gives
            // indices in physical left-to-right order, e.g. a secondary monitor at X = -1920 gets
            // index 0 and the primary at X = 0 gets index 1.
            var screens = Screen.AllScreens.ToList();
            if (screens.Count == 1)
            {
                // A single monitor needs no sorting and is returned as is.
                return Screen.AllScreens;
            }

            screens.Sort(Sort);
            return screens.ToArray();
        }
        /// <summary>
        /// 按显示器X坐标排序
        /// </summary>
        /// <param name="Screen1"></param>
        /// <param name="Screen2"></param>
        /// <returns></returns>
        private static int Sort(Screen Screen1, Screen Screen2)
        {
            // Only Bounds.X is compared, so monitors stacked vertically at the same X compare
            // equal, and List.Sort, being unstable, gives them no fixed relative order.
            var screenX1 = Screen1.Bounds.X;
            var screenX2 = Screen2.Bounds.X;
            if (screenX1 > screenX2)
                return 1;
            if (screenX1 < screenX2)
                return -1;

            return 0;
        }

        /// <summary>
        /// 获取窗体所在的显示器序号(如果两个显示器高宽不一样，可能会出现窗体按照x坐标所在的显示器并不在同一个显示器上）
        /// </summary>
        /// <param name="window"></param>
        /// <returns></returns>
        public static int GetScreenIndex(Window window)
        {
            // Only the window's top-left corner decides the monitor, with the WPF Left and Top
            // values truncated to integers; a window that straddles two monitors is counted on the
            // one holding that corner.
            var screen = Screen.FromPoint(new System.Drawing.Point((int)window.Left, (int)window.Top));
            int index = -1;

            // -1 is kept only if no screen comes back; otherwise the screen is mapped to its
            // position in the sorted array.
            if (screen != null)
            {
                index = GetScreenIndex(screen);
            }
            return index;
        }
        /// <summary>
        /// 获取窗体之前显示器的宽度
        /// </summary>
        /// <param name="window"></param>
        /// <returns></returns>
        public static int GetForwardScreenWidth(Window window)
        {
            // Sums the working-area widths of all monitors left of the window's monitor, e.g.
            // monitors 1920 and 1280 wide with the window on the second give 1920.
            var screen = Screen.FromPoint(new System.Drawing.Point((int)window.Left, (int)window.Top));
            int index = GetScreenIndex(screen);
            return GetForwardScreenWidth(index);
        }
        /// <summary>
        /// 获取screen的Index
        /// </summary>
        /// <param name="screen"></param>
        /// <returns></returns>
        private static int GetScreenIndex(Screen screen)
        {
            // Monitors are matched by the top-left corner of their bounds; if none matches, index
            // 0 is returned.
            int index = 0;
            var screens = GetAllScreens();
            for (int i = 0; i < screens.Length; i++)
            {
                var item = screens[i];
                if (item.Bounds.X == screen.Bounds.X && item.Bounds.Y == screen.Bounds.Y)
                {
                    index = i;
                    break;
                }
            }

            return index;
        }
        /// <summary>
        /// 获取主显示器的序号
        /// </summary>
        /// <returns></returns>
        public static int GetPrimaryScreenIndex()
        {
            // Stays -1 only if no monitor reports itself as primary.
            int primaryIndex = -1;
            var screens = GetAllScreens();
            for (int i = 0; i < screens.Length; i++)
            {
                var item = screens[i];
                if (item.Primary)
                {
                    primaryIndex = i;
                    break;
                }
            }
            return primaryIndex;
        }

        /// <summary>
        /// 获取之前显示器的宽度
        /// </summary>
        /// <param name="screenIndex"></param>
        /// <returns></returns>
        public static int GetForwardScreenWidth(int screenIndex)
        {
            // Adds WorkingArea.Width for indices 0 through screenIndex - 1, so index 0 or a
            // negative index gives 0; e.g. working widths 1920, 1280, 1600 and index 2 give 3200.
            // Working areas exclude the taskbar, so the sum can differ from the bounds' X of the
            // target monitor.
            int forwardScreenWidth = 0;
            var screens = GetAllScreens();
            for (int i = 0; i <= screenIndex - 1; i++)
            {
                forwardScreenWidth = forwardScreenWidth + screens[i].WorkingArea.Width;
            }
            return forwardScreenWidth;
        }
        /// <summary>
        /// 将zoomwindow分别归到各个显示器（key)
        /// </summary>
        /// <param name="allWindow"></param>
        /// <returns></returns>
        private Dictionary<int, List<Window>> GetFeachInfos(List<Window> allWindow)
        {
            // Keys are monitor indices; within each list the windows keep their input order, and
            // the grid layout places them in that order.
            Dictionary<int, List<Window>> dic = new Dictionary<int, List<Window>>();
            foreach (var window in allWindow)
            {
                int index = GetScreenIndex(window);

                if (dic.ContainsKey(index))
                {

                    dic[index].Add(window);
                }
                else
                {
                    dic.Add(index, new List<Window>() { window });
                }
            }

            return dic;
        }
        /// <summary>
        /// 横向排列（多屏）
        /// </summary>
        /// <param name="allWindow"></param>
        public void Horizontal(List<Window> allWindow)
        {
            #region 基础布局处理
            // The shared container is tiled first, so it is relaid even when the multi-monitor
            // pass below returns early.
            Horizontal();
            #endregion
            #region 处理多屏布局
            var screens = GetAllScreens();
            // With one monitor only the base container layout is applied.
            if (screens.Length == 1)
                return;

            if (allWindow == null || allWindow.Count == 0)
                return;

            var dic = GetFeachInfos(allWindow);

            foreach (var key in dic.Keys)
            {
                var lstWindow = dic[key];
                var lstChartControl = GetChartControls(lstWindow);
                // A group is laid out only if every window in it yielded a chart control, because
                // the layout indexes both lists in parallel; otherwise that monitor's windows stay
                // where they are.
                if (lstWindow.Count == lstChartControl.Count)
                {
                    var screenWidth = screens[key].WorkingArea.Width;
                    var screenHeight = screens[key].WorkingArea.Height;

                    // Passing the working area's left edge puts window positions in virtual-screen
                    // coordinates, and the working-area size excludes the taskbar.
                    HorizontalCommonControl(lstChartControl, lstWindow, screens[key].WorkingArea.Left, screenWidth, screenHeight);
                }
            }

            #endregion
        }

        /// <summary>
        /// 横向居中型
        /// </summary>
        /// <param name="lstChartControl"></param>
        /// <param name="lstWindow"></param>
        /// <param name="screenLeft"></param>
        /// <param name="screenWidth">当前屏幕宽度</param>
        /// <param name="screenHeight">当前屏幕高度</param>
        private void HorizontalCommonControl(List<CommonControl> lstChartControl, List<Window> lstWindow, int screenLeft, int screenWidth, int screenHeight)
        {
            if (lstChartControl.Count != lstWindow.Count)
                return;

            int w = 0, h = 0, nControlsCount = 0;
            int nIndex = 0;

            nControlsCount = lstChartControl.Count;
            // IsUseBaseControl returns true for any chart type, so nothing is subtracted and
            // nControlsCount equals the number of controls.
            foreach (CommonControl cc in lstChartControl)
            {
                //	不是系统面板消去，不区分是否控件数量是否从简优化，按照系统面板逻辑销去

                if (IsUseBaseControl(cc.GetChartType()) == false)
                    --nControlsCount;
            }
            int n = 1;
            // With no controls there is nothing to place, and returning here also keeps the
            // divisions below from dividing by zero.
            if (nControlsCount == 0)
                return;
            // Default for up to three controls: a single full-width column of strips, e.g. 3
            // controls on a 1080-high area get h = 360 at tops 0, 360 and 720.
            w = screenWidth;
            h = screenHeight / nControlsCount;

            #region
            if (nControlsCount > 3)
            {
                // Multiples of 4 other than 4: 8 gives n = 4 columns in 2 rows, 16 gives 4 by 4,
                // and 20 gives n = 5 columns in 4 rows of quarter height.
                if ((nControlsCount % 4) == 0 && nControlsCount != 4)
                {
                    if ((nControlsCount / 4) > 4)
                    {
                        w = screenWidth / (nControlsCount / 4);
                        h = screenHeight / 4;
                        n = nControlsCount / 4;
                    }
                    else
                    {
                        w = screenWidth / 4;
                        h = screenHeight / (nControlsCount / 4);
                        n = 4;
                    }
                }
                else if ((nControlsCount) % 3 == 0)
                {
                    w = screenWidth / (nControlsCount / 3);
                    h = screenHeight / 3;
                    n = nControlsCount / 3;
                }
                else if (nControlsCount % 2 == 0)
                {
                    w = screenWidth / (nControlsCount / 2);
                    h = screenHeight / 2;
                    n = nControlsCount / 2;
                }
                else
                {
                    //3太多的多余的呢？先移动到大的格子排布

                    w = screenWidth / ((nControlsCount - nControlsCount % 3) / 3);
                    // Counts not divisible by 2, 3 or 4 (5, 7, 11, 13...) put the largest multiple
                    // of 3 into three quarter-height rows of n columns, and put the one or two
                    // leftovers in a fourth row; e.g. 7 gives three rows of two, then one control
                    // alone.
                    h = screenHeight / 4;
                    n = (nControlsCount - nControlsCount % 3) / 3;

                    //处理大的
                    for (int nCircleIndex = 0; nCircleIndex < nControlsCount - nControlsCount % 3; nCircleIndex++)
                    {
                        var win = lstWindow[nCircleIndex];
                        var chartControl = lstChartControl[nCircleIndex];
                        // Row-major placement: index i goes to column i % n and row i / n, shifted
                        // by the monitor's left edge.
                        win.Left = ((nCircleIndex % n) * w) + screenLeft;
                        win.Top = (nCircleIndex / n) * h;
                        chartControl.Width = w;
                        chartControl.Height = h;
                    }
                    // 处理小的
                    w = screenWidth / (nControlsCount % 3);
                    // Leftovers share the fourth row equally: one leftover takes the full width
                    // and two take half each.
                    for (int nCircleIndex = nControlsCount - nControlsCount % 3; nCircleIndex < nControlsCount; nCircleIndex++)
                    {
                        var win = lstWindow[nCircleIndex];
                        var chartControl = lstChartControl[nCircleIndex];
                        win.Left = ((nCircleIndex - (nControlsCount - nControlsCount % 3)) * w) + screenLeft;
                        win.Top = 3 * h;
                        chartControl.Width = w;
                        chartControl.Height = h;
                    }
                    // Returns here because the generic pass below would overwrite these positions.
                    return;
                }
            }
            #endregion
            #region 计算一个基准值
            // Generic pass: nIndex counts only placed controls, so positions stay packed; because
            // every control counts, it equals nIndex1. With n = 1 every window sits at the
            // monitor's left edge and the windows stack downward.
            for (int nIndex1 = 0; nIndex1 < lstChartControl.Count; nIndex1++)
            {
                if (IsUseBaseControl(lstChartControl[nIndex1].GetChartType()))
                {
                    var win = lstWindow[nIndex1];
                    var chartControl = lstChartControl[nIndex1];
                    win.Left = (n > 1 ? (nIndex % n) * w : 0) + screenLeft;
                    win.Top = nIndex / n * h;
                    chartControl.Width = w;
                    chartControl.Height = h;
                    nIndex++;
                }
            }

            #endregion
        }
        /// <summary>
        /// 纵向排列（多屏）
        /// </summary>
        /// <param name="allWindow"></param>
        public void Vertical(List<Window> allWindow)
        {
            // Same flow as Horizontal, but with the column-first grid of VerticalCommonControl.
            Vertical();
            var screens = GetAllScreens();
            if (screens.Length == 1)
                return;

            if (allWindow == null || allWindow.Count == 0)
                return;
            var dic = GetFeachInfos(allWindow);

            foreach (var key in dic.Keys)
            {
                var lstWindow = dic[key];
                var lstChartControl = GetChartControls(lstWindow);
                // As in Horizontal, a group with any window lacking a chart control is skipped.
                if (lstWindow.Count == lstChartControl.Count)
                {
                    var screenWidth = screens[key].WorkingArea.Width;
                    var screenHeight = screens[key].WorkingArea.Height;

                    // The working area's left edge is passed in the forwardScreenWidth parameter
                    // and is added to every Left.
                    VerticalCommonControl(lstChartControl, lstWindow, screens[key].WorkingArea.Left, screenWidth, screenHeight);
                }
            }
        }
        /// <summary>
        /// 纵向排列当前屏幕内的窗体
        /// </summary>
        /// <param name="lstChartControl"></param>
        /// <param name="lstWindow"></param>
        /// <param name="forwardScreenWidth"></param>
        /// <param name="screenWidth">当前屏幕宽度</param>
        /// <param name="screenHeight">当前屏幕高度</param>
        private void VerticalCommonControl(List<CommonControl> lstChartControl, List<Window> lstWindow, int forwardScreenWidth, int screenWidth, int screenHeight)
        {
            if (lstChartControl.Count != lstWindow.Count)
                return;

            int w = 0, h = 0, nControlsCount = 0;
            int nColumnCount, nRowCount;
            int nIndex = 0;
            nColumnCount = nRowCount = nControlsCount = lstChartControl.Count;

            // Every chart type counts, because IsUseBaseControl always returns true.
            foreach (CommonControl chartControl in lstChartControl)
            {
                //	不是系统面板消去，不区分是否控件数量是否从简优化，按照系统面板逻辑销去
                if (IsUseBaseControl(chartControl.GetChartType()) == false)
                    --nControlsCount;
            }

            nColumnCount = nControlsCount;
            nRowCount = 1;


            // Returning on zero also protects the divisions that follow.
            if (nControlsCount == 0)
                return;
            // Default for up to three controls: one row of equal columns at full height, e.g. 3
            // controls on a 1920-wide area get w = 640 at lefts 0, 640 and 1280.
            w = screenWidth / nControlsCount;
            h = screenHeight;

            #region
            if (nControlsCount > 3)
            {
                // Multiples of 4 other than 4 transpose the horizontal grid: 8 gives 2 columns by
                // 4 rows, and 20 gives 4 columns by 5 rows.
                if ((nControlsCount % 4) == 0 && nControlsCount != 4)
                {
                    if ((nControlsCount / 4) > 4)
                    {
                        w = screenWidth / 4;
                        h = screenHeight / (nControlsCount / 4);
                        nColumnCount = 4;
                        nRowCount = nControlsCount / 4;
                    }
                    else
                    {
                        w = screenWidth / (nControlsCount / 4);
                        h = screenHeight / 4;
                        nColumnCount = nControlsCount / 4;
                        nRowCount = 4;
                    }
                }
                else if ((nControlsCount) % 3 == 0)
                {
                    w = screenWidth / 3;
                    h = screenHeight / (nControlsCount / 3);
                    nColumnCount = 3;
                    nRowCount = nControlsCount / 3;
                }
                else if (nControlsCount % 2 == 0)
                {
                    w = screenWidth / 2;
                    h = screenHeight / (nControlsCount / 2);
                    nColumnCount = 2;
                    nRowCount = nControlsCount / 2;
                }
                else
                {
                    //3太多的多余的呢？先移动到大的格子排布
                    w = screenWidth / 4;
                    // Odd leftovers: the largest multiple of 3 fills three quarter-width columns
                    // with count / 3 rows, and the remaining one or two controls stack in a fourth
                    // column at x = 3 * w; e.g. 7 gives a 3 by 2 block plus one full-height
                    // control.
                    h = screenHeight / ((nControlsCount - nControlsCount % 3) / 3);
                    //处理大的

                    for (int nCircleIndex = 0; nCircleIndex < nControlsCount - nControlsCount % 3; nCircleIndex++)
                    {
                        var chartControl = lstChartControl[nCircleIndex];
                        var win = lstWindow[nCircleIndex];

                        win.Left = ((nCircleIndex % 3) * w) + forwardScreenWidth;
                        win.Top = (nCircleIndex / 3) * h;
                        chartControl.Width = w;
                        chartControl.Height = h;
                    }
                    //	处理小的
                    h = screenHeight / (nControlsCount - nControlsCount / 3 * 3);
                    // The divisor above equals count % 3, so a single leftover takes the full
                    // height and two leftovers split it.
                    for (int nCircleIndex = nControlsCount - nControlsCount % 3; nCircleIndex < nControlsCount; nCircleIndex++)
                    {
                        var chartControl = lstChartControl[nCircleIndex];
                        var win = lstWindow[nCircleIndex];
                        win.Left = 3 * w + forwardScreenWidth;
                        win.Top = (nCircleIndex - (nControlsCount - nControlsCount % 3)) * h;
                        chartControl.Width = w;
                        chartControl.Height = h;
                    }

                    // Returns so the generic pass does not overwrite the block layout.
                    return;
                }
            }
            #endregion
            #region

            // Generic pass: the column is nIndex % nColumnCount, and Top is forced to 0 when there
            // is a single row.
            for (int nCircleIndex = 0; nCircleIndex < lstChartControl.Count; nCircleIndex++)
            {
                var chartControl = lstChartControl[nCircleIndex];
                if (IsUseBaseControl(chartControl.GetChartType()))
                {
                    var win = lstWindow[nCircleIndex];
                    win.Left = (nIndex % nColumnCount) * w + forwardScreenWidth;
                    win.Top = nRowCount > 1 ? nIndex / nColumnCount * h : 0;
                    chartControl.Width = w;
                    chartControl.Height = h;
                    nIndex++;
                }
            }
            #endregion
        }

    }
}
