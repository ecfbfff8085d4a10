/*
 * Extension and helper methods that connect chat display objects to their host controls and
 * context menus, scale and convert curve data for plotting, and pass data lines to EFDDControl
 * grids. Chat settings are read and changed here through numbered QueryCommand queries and SendCmd
 * commands, so methods such as SetChatDB and ResizeData depend on what the chat answers at call
 * time. Data goes from double or float pairs through DD2DC into dcomplex arrays, then through
 * ResizeData or the auto-Y scaling into GetIPosByValue, which returns screen Points. The menu
 * helpers build, remove and check-toggle ToolStripMenuItem entries, matching them by their Text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Display;
using ObdeVio;
using Algorithm;
using System.Drawing;
using ViewControl;
using PelviFen;
using Point = System.Drawing.Point;

namespace PelviFen
{
    public static class ControlHelper
    {
        /// <summary>
        /// Fixed value handed to each chat's SetAutoScaleCoief in CreateChat; it is one shared
        /// static, so changing it affects every chat set up afterwards.
        /// </summary>
        private static double autoScaleCoief = 0.0078125;

        /// <summary>
        /// 将图形属性属性复制到子窗口图形
        /// </summary>
        /// <param name="control">宿主图形</param>
        /// <param name="chat">显示窗体</param>
        public static void CreateChat<T>(this ViewControl.BaseControl control, T chat) where T : CommonChat
        {
            // Designer mode is switched off even when chat is null; everything below runs only
            // when a chat is given.
            control.SetDesigner(false);
            if (chat != null)
            {
                // The chat's parent, analysis flag, sampling flag, line cap and auto-scale value
                // are all set before the control takes the chat through SetChat.
                chat.m_Parent = control;
                chat.m_isAnalysisChat = true;
                chat.m_bSampling      = false;
                chat.m_nMaxLineCount  = ModalDefine.MAX_GRAPH_LINE_CNT;
                chat.SetAutoScaleCoief(autoScaleCoief);

                // 响应坐标轴最大最小值变化消息
                chat.ChatMaxMinChanged += control.SetPreViewMaxMin;
                // 响应游标位置变化消息
                chat.AnchorPointChanged += control.SetPreViewAnchorPoint;
                // Each call adds the two handlers again, so passing the same chat twice makes the
                // control receive each range change and anchor change twice.
                control.SetChat(chat);
                // 标记为分析系统的chat 
                control.SetIsAnalysis(true);
                // Project-chat state is cleared with false and null after the chat and the
                // analysis flag are set.
                control.SetProjectChat(false, null);
            }
        }

        /// <summary>
        /// 根据属性ID构建菜单
        /// </summary>
        /// <param name="id">属性ID</param>
        /// <param name="handler">事件</param>
        /// <returns>返回菜单</returns>
        public static ToolStripMenuItem BuildMenuItem(int id, EventHandler handler)
        {
            // The menu text comes from MultiLanguage.GetText for the id; no image is set, and
            // handler becomes the Click handler.
            ToolStripMenuItem item = new ToolStripMenuItem(MultiLanguage.GetText(id), null, handler);

            return item;
        }

        /// <summary>
        /// Uses key itself as the item text, which is the value RemoveMenuItem later matches
        /// against.
        /// </summary>
        public static ToolStripMenuItem BuildMenuItem(string key, EventHandler handler)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(key, null, handler);
            return item;
        }

        /// <summary>
        /// Removes every menu item whose Text equals key (ordinal, case-sensitive string equality),
        /// detaches handler from each, and returns true when at least one matched.
        /// </summary>
        public static bool RemoveMenuItem(this ContextMenuStrip menu, string key, EventHandler handler)
        {
            bool     isFinded = false;
            List<ToolStripMenuItem> listToDelete = new List<ToolStripMenuItem>();
            // Matches are collected first because removing from menu.Items inside this foreach
            // would throw. Only ToolStripMenuItem entries are considered, so a separator or other
            // item type in the menu is skipped.
            foreach (ToolStripMenuItem item in menu.Items.OfType<ToolStripMenuItem>())
            {
                if (item.Text == key)
                {
                    listToDelete.Add(item);
                    isFinded = true;
                }
            }

            // Click is unsubscribed before removal so the removed item no longer calls handler;
            // unsubscribing a handler that was never attached does nothing.
            for (int i = 0; i < listToDelete.Count; i++)
            {
                listToDelete[i].Click -= handler;
                menu.Items.Remove(listToDelete[i]);
            }
            return isFinded;
          
        }

        /// <summary>
        /// 设置选中的项
        /// </summary>
        /// <param name="item">选中的项</param>
        public static void SetSelectPoint(ToolStripMenuItem item)
        {
            // Toggles rather than sets, so calling it twice restores the original state.
            item.Checked = !item.Checked;
        }

        /// <summary>
        /// 当子菜单选中后，设置父菜单状态
        /// </summary>
        /// <param name="item">子菜单</param>
        /// <returns>返回是否选中如果是则为true否则为false</returns>
        public static bool CheckStatus(ToolStripMenuItem item)
        {
            if (item == null)
            {
                return false;
            }

            // The toggle happens before the early return below, so an item with no sibling
            // collection still has its state flipped even though false is returned.
            SetSelectPoint(item); //改变选中状态

            ToolStripItemCollection items = null;

            // A top-level item has no OwnerItem and takes its siblings from the strip it sits on;
            // a submenu item takes them from its owner's DropDownItems.
            if (item.OwnerItem == null && item.GetCurrentParent() != null)
            {
                items = item.GetCurrentParent().Items;
            }
            else if (item.OwnerItem != null)
            {
                items = (item.OwnerItem as ToolStripMenuItem).DropDownItems;
            }

            if (items == null)
            {
                return false;
            }

            // Only a newly checked item clears its siblings, giving radio-style behaviour;
            // unchecking leaves the others alone. Siblings are compared by Text, so one that
            // shares the item's text stays checked.
            if (item.Checked)
            {
                foreach (ToolStripMenuItem menuItem in items.OfType<ToolStripMenuItem>())
                {
                    if (!item.Text.Equals(menuItem.Text))
                    {
                        menuItem.Checked = false;
                    }
                }
            }
            // Returns the state after the toggle.
            return item.Checked;
        }

        /// <summary>
        /// 缩放传进来的数组
        /// </summary>
        /// <param name="chat">显示chat</param>
        /// <param name="data">数据</param>
        /// <returns>返回缩放后数据</returns>
        public static dcomplex[] ResizeData(BaseChat chat, dcomplex[] data)
        {
            // dcomplex overload: only the imaginary part is filtered, measured and scaled; re
            // passes through unchanged.
            return ResizeData(chat,
                              data,
                              /*过滤处理*/
                              x =>
                              {
                                  // NaN or infinite values become 0 before the max and min are
                                  // taken, so they cannot widen the range.
                                  if (double.IsNaN(x.im) || double.IsInfinity(x.im))
                                  {
                                      x.im = 0;
                                  }
                                  return x;
                              },
                              /*最大值*/
                              xArray =>
                              {
                                  // Null or empty input yields 0 here and in the minimum lambda
                                  // below.
                                  if (xArray == null || xArray.Length == 0)
                                  {
                                      return 0;
                                  }

                                  double ret = xArray[0].im;
                                  for (int i = 0; i < xArray.Length; i++)
                                  {
                                      if (xArray[i].im > ret)
                                      {
                                          ret = xArray[i].im;
                                      }
                                  }
                                  return ret;
                              },
                              /*最小值*/
                              xArray =>
                              {
                                  if (xArray == null || xArray.Length == 0)
                                  {
                                      return 0;
                                  }

                                  double ret = xArray[0].im;
                                  for (int i = 0; i < xArray.Length; i++)
                                  {
                                      if (xArray[i].im < ret)
                                      {
                                          ret = xArray[i].im;
                                      }
                                  }
                                  return ret;
                              },
                              /*放大比例*/
                              (x, d) =>
                              {
                                  // Multiplies im by the coefficient from the generic method;
                                  // there is no offset, so the curve is stretched about zero
                                  // rather than moved.
                                  x.im = x.im * d;
                                  return x;
                              });
        }

        /// <summary>
        /// 缩放数组
        /// </summary>
        /// <param name="chat">显示chat</param>
        /// <param name="data">数据</param>
        /// <returns>缩放后数据</returns>
        public static double[] ResizeData(BaseChat chat, double[] data)
        {
            // double overload: the same steps applied to each value directly, with LINQ Max and
            // Min for the bounds.
            return ResizeData(chat,
                              data,
                              /*过滤处理*/
                              x =>
                              {
                                  if (double.IsNaN(x) || double.IsInfinity(x))
                                  {
                                      x = 0;
                                  }
                                  return x;
                              },
                              /*最大值*/
                              xArray => xArray.Max(),
                              /*最小值*/
                              xArray => xArray.Min(),
                              /*放大比例*/
                              (x, d) => x * d
                              );
        }

        /// <summary>
        /// 缩放传进来的数组
        /// </summary>
        /// <param name="chat">显示chat</param>
        /// <param name="data">数据</param>
        /// <returns>返回缩放后数据</returns>
        private static T[] ResizeData<T>(BaseChat chat, T[] data, Func<T, T> validation, Func<T[], double> max, Func<T[], double> min, Func<T, double, T> func)
        {
            // Work is done on a new array of the same length; if the query below fails, that
            // unfiltered, unscaled array is returned.
            T[] newData = new T[data.Length];
            Array.Copy(data, newData, newData.Length);

            // 查询x轴最大最小值
            QueryCommand xCmd = new QueryCommand(46);
            xCmd.m_wParam = null; // 最大值
            xCmd.m_lParam = null; // 最小值
            // Query 46 fills m_wParam and m_lParam, which are read as the upper and lower axis
            // bounds and cast to double, so both must come back as boxed doubles.
            if (chat.Query(xCmd))
            {
                // x轴最小值
                double xMin = (double)xCmd.m_lParam;
                // x轴最大值
                double xMax = (double)xCmd.m_wParam;

                // 数据过滤
                for (int i = 0; i < newData.Length; i++)
                {
                    // Filtering runs before max and min so invalid values do not affect the
                    // coefficient.
                    newData[i] = validation(newData[i]);
                }

                // 数组最大值
                double cMax = max(newData);
                //数组最小值
                double cMin = min(newData);

                // The target span is 90% of the axis span. Example: axis 0 to 100 gives cxAbs 90;
                // data from -1 to 4 gives cAbs 5, so cCoef is 18 and the values become -18 to 72.
                double cxAbs = Math.Abs(xMax - xMin);
                cxAbs -= cxAbs / 10;
                double cAbs = Math.Abs(cMin - cMax);
                // When all values are equal the coefficient is 1, which avoids dividing by zero,
                // so the array comes back filtered but unscaled.
                double cCoef = cAbs == 0 ? 1 : cxAbs / cAbs;

                for (int i = 0; i < newData.Length; i++)
                {
                    newData[i] = func(newData[i], cCoef);
                }
            }
            return newData;
        }

        /// <summary>
        /// 设置分贝值
        /// </summary>
        /// <param name="chat">chart</param>
        /// <param name="yType">0：线性 1：分贝</param>
        /// <param name="dbValue">分贝值</param>
        public static void SetChatDB(this Chat chat, int yType, double dbValue)
        {
            if (chat != null)
            {
                // The y-type command is sent first, so GetDBValue reads the chat's value after the
                // type change.
                chat.SendCmd(104, yType);
                double olddbValue = GetDBValue(chat);
                //优先执行关联CHAT的OP_SETYTYPE操作
                if (yType > (int)YTypeMode.LINEAR && dbValue != olddbValue)
                {
                    // The dB value is sent only for a non-linear y type and only when it differs
                    // from the current one, so repeating a call with the same value sends nothing
                    // more.
                    chat.SendCmd(147, dbValue);
                }
            }
        }

        /// <summary>
        /// 设置chat一些属性和chat的宽度和高度
        /// </summary>
        /// <param name="m_Chat">chat实例</param>
        /// <param name="operateID">要执行的命令</param>
        /// <param name="value">命令参数</param>
        public static void SetChatParam<T>(this Chat m_Chat, int operateID, T value)
        {
            // Generic pass-through to SendCmd; neither operateID nor the type of value is checked
            // here.
            m_Chat.SendCmd(operateID, value);
        }

        /// <summary>
        /// 获取chat当前的分贝值
        /// </summary>
        /// <param name="m_Chat">显示对象</param>
        /// <returns>分贝值</returns>
        public static double GetDBValue(this Chat m_Chat)
        {
            if (m_Chat == null)
            {
                return 0;
            }
            // The return value of Query is ignored; the result is taken from m_wParam and cast to
            // double.
            Display.QueryCommand qeuCmd = new Display.QueryCommand(22);
            m_Chat.Query(qeuCmd);
            return (double)qeuCmd.m_wParam;
        }

        /// <summary>
        /// 获取当前数据对应chat上位置
        /// </summary>
        /// <param name="chat">显示对象</param>
        /// <param name="data">数据</param>
        /// <returns>chat上对应的点</returns>
        public static Point[] GetPointByValue(this Chat chat, dcomplex[] data)
        {
            // Copies the Points from GetIPosByValue into a new array; returns null when the query
            // fails or yields no points, never an empty array.
            var points = chat.GetIPosByValue(data);
            Point[] retPoint = null;
            if (points != null && points.Length > 0)
            {
                retPoint = new Point[points.Length];
                for (int i = 0; i < points.Length; i++)
                {
                    retPoint[i].X = points[i].X;
                    retPoint[i].Y = points[i].Y;
                }
            }
            return retPoint;
        }


        /// <summary>
        /// 获取当前数据对应chat上位置
        /// </summary>
        /// <param name="chat">显示对象</param>
        /// <param name="data">数据</param>
        /// <returns>chat上对应的点</returns>
        public static Point[] GetIPosByValue(this Chat chat, dcomplex[] data)
        {
            var queryCmd = new QueryCommand(37);
            // Real parts go out as x values and imaginary parts as y values, both narrowed to
            // float; on success the chat replaces m_wParam with the Point[] result.
            queryCmd.m_wParam = data.Select(F => (float)F.re).ToArray();
            queryCmd.m_lParam = data.Select(F => (float)F.im).ToArray();
            if (chat.Query(queryCmd))
            {
                return (Point[])queryCmd.m_wParam;
            }
            return null;
        }

        /// <summary>
        /// Scales im to the chat's y range through GetIPosByAutoYCoord, which changes the caller's
        /// data, then copies the resulting points into a new array, or returns null when there is
        /// no result.
        /// </summary>
        public static Point[] GetPointsByAutoYCoord(this Chat chart, dcomplex[] data)
        {
            var result = GetIPosByAutoYCoord(chart, data);

            if (result != null)
            {
                Point[] points = new Point[result.Length];
                for (int i = 0; i < result.Length; i++)
                {
                    points[i].X = double.IsNaN(result[i].X) ? 0 : result[i].X;
                    points[i].Y = double.IsNaN(result[i].Y) ? 0 : result[i].Y;
                }
                return points;
            }
            return null;
        }

        public static Point[] GetIPosByAutoYCoord(this Chat chart, dcomplex[] data)
        {
            // Query 46 supplies the two bounds whose absolute difference is the target span; if it
            // fails, data is left untouched and null is returned.
            QueryCommand upLowCmd = new QueryCommand(46);
            if (chart.Query(upLowCmd))
            {
                // Validation maps NaN to 0 and either infinity to double.MaxValue before values
                // are compared.
                var max = data.Max(F => F.im.Validation());
                var min = data.Min(F => F.im.Validation());

                // The span ratio is divided by 1.3 to leave a margin. Example: bounds 0 and 100
                // with im from 0 to 50 give 100 / 50 / 1.3, about 1.54. Equal max and min give 1.
                var coeff = max == min ? 1 : Math.Abs((((double)upLowCmd.m_lParam - (double)upLowCmd.m_wParam) / (max - min))) / 1.3f;
                // Scales data in place, so the caller's array holds the scaled values after the
                // call; only im changes, and re keeps its x positions.
                for (int i = 0; i < data.Length; i++)
                    data[i].im *= coeff;
                return GetIPosByValue(chart, data);
            }

            return null;
        }

        /// <summary>
        /// NaN becomes 0, positive or negative infinity becomes double.MaxValue, and finite values
        /// are returned unchanged.
        /// </summary>
        public static double Validation(this double data)
        {
            if (double.IsNaN(data))
                return 0;
            if (double.IsInfinity(data))
                return double.MaxValue;
            return data;
        }

        /// <summary>
        /// Pairs xd[i] as re with yd[i] as im. Returns null if either array is null or empty; the
        /// result length follows xd, so yd must be at least as long.
        /// </summary>
        public static dcomplex[] DD2DC(double[] xd, double[] yd)
        {
            if (xd == null || yd == null || xd.Length == 0 || yd.Length == 0)
            {
                return null;
            }
            int size        = xd.Length;
            dcomplex[] data = new dcomplex[size];
            for (int i = 0; i < size; i++)
            {
                data[i] = new dcomplex()
                {
                    re = xd[i],
                    im = yd[i]
                };
            }

            return data;
        }

        /// <summary>
        /// Float version; values are widened to double when stored.
        /// </summary>
        public static dcomplex[] DD2DC(float[] xd, float[] yd)
        {
            if (xd == null || yd == null || xd.Length == 0 || yd.Length == 0)
            {
                return null;
            }
            int size        = xd.Length;
            dcomplex[] data = new dcomplex[size];
            for (int i = 0; i < size; i++)
            {
                data[i] = new dcomplex()
                {
                    re = xd[i],
                    im = yd[i]
                };
            }

            return data;
        }

        /// <summary>
        /// 显示相位详情窗体（带参数）
        /// </summary>
        /// <param name="source"></param>
        public static void ShowPhaseDetail(List<ModalMeaShape> source)
        {
            // The window is fixed at 480 by 450, cannot be resized and is centred on the screen;
            // ShowDialog blocks until it is closed.
            AmplitudePhaseView form   = new AmplitudePhaseView(source);
            form.Width                = 480;
            form.Height               = 450;
            form.ResizeMode           = System.Windows.ResizeMode.NoResize;
            form.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            form.ShowDialog();
        }

        #region Grid

        /// <summary>
        /// Does nothing for a null control or for a null or empty signal list; otherwise sets the
        /// draw type before handing the signals to AddLine.
        /// </summary>
        public static void AddLineForSelectFreq(this EFDDControl control, List<Signal> signals)
        {
            if (control == null || signals == null || signals.Count == 0)
            {
                return;
            }
            control.ControlDrawType = DrawType.SelectFreq;
            control.AddLine(signals);
        }

        /// <summary>
        /// Unlike the other two, this one passes signals to AddLine even when null or empty; help
        /// data is set before AddLine, and Invalidate then asks the control to repaint.
        /// </summary>
        public static void AddLineForHelpLine(this EFDDControl control, List<Signal> signals, float[] xHelpData = null, float[] yHelpData = null)
        {
            if (control == null)
            {
                return;
            }
            control.ControlDrawType = DrawType.HelpLine;
            control.SetHelpData(xHelpData, yHelpData, false);
            control.AddLine(signals);
            control.Invalidate();
        }

        /// <summary>
        /// StartFreq and EndFreq come from the first signal's x values at the two indices, or are
        /// both -1 when there are no signals, the data is null, or either index is negative or out
        /// of range.
        /// </summary>
        public static void AddLineForGrid(this EFDDControl control, List<Signal> tunnels, int xStartIndex = -1, int xEndIndex = -1)
        {
            if (control == null)
            {
                return;
            }
            if (control.ControlDrawType != DrawType.Grid)
            {
                control.ControlDrawType = DrawType.Grid;
            }

            float startFreq;
            float endFreq;
            if (tunnels == null || tunnels.Count == 0)
            {
                startFreq = -1;
                endFreq = -1;
            }
            else
            {
                float[] yDatas = null;
                float[] xDatas = null;
                // Only the first signal is read. ReadBlockSignalData hands back y first and x
                // second, so yDatas here holds its x values, which supply the two bounds.
                ModalDataInfo.ReadBlockSignalData(tunnels[0], out xDatas, out yDatas);
                if (yDatas != null && xStartIndex >= 0 && xEndIndex >= 0 && yDatas.Length > xStartIndex && yDatas.Length > xEndIndex)
                {
                    startFreq = yDatas[xStartIndex];
                    endFreq = yDatas[xEndIndex];
                }
                else
                {
                    startFreq = -1;
                    endFreq = -1;
                }
            }
            // Both bounds are assigned before AddLine so the control already has them when the
            // lines are added.
            control.StartFreq = startFreq;
            control.EndFreq = endFreq;
            control.AddLine(tunnels);
        }
        #endregion
    }
}
