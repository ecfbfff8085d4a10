/*
 * Static WPF helpers that show or hide and enable or disable groups of UI elements, bind a
 * Selector to a list and choose its first selection, build a numbered table of order labels from
 * an order limit and cycle count, load an image from a path, pick a red or black brush from a
 * flag, and check a run name. The methods share no state and need no call order. BindData and
 * IsRightRunName are extension methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Primitives;

namespace FenbeVel
{
    /// <summary>
    /// 控件及其它事物通用函数
    /// </summary>
    public static class CtrlExtFun
    {
        #region 控件特殊操作

        /// <summary>
        /// 设置显示或隐藏一个控件
        /// </summary>
        /// <param name="isShow">显示true  隐藏false</param>
        /// <param name="controls">控件</param>
        public static void SetControlVisible(bool isShow, params UIElement[] controls)
        {
            // A null array returns with no change; calling with no element arguments passes an
            // empty array, so the loop simply does nothing.
            if (null == controls)
            {
                return;
            }
            foreach (var d in controls)
            {
                if (isShow)
                {
                    // Visibility is written only when it differs, so elements already in the
                    // wanted state raise no property change.
                    if (d.Visibility != System.Windows.Visibility.Visible)
                        d.Visibility = System.Windows.Visibility.Visible;
                    continue;
                }
                if (d.Visibility != System.Windows.Visibility.Hidden)
                    d.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 设置一个控件开启或关闭
        /// </summary>
        /// <param name="enabled">开启或者关闭控件,开启true 关闭false</param>
        /// <param name="controls">控件</param>
        public static void SetControlEnable(bool enabled, params UIElement[] controls)
        {
            if (null == controls)
            {
                return;
            }
            else
            {
                foreach (var d in controls)
                {
                    if (!enabled)
                    {
                        // As with visibility, IsEnabled is written only when the value actually
                        // changes.
                        if (d.IsEnabled)
                            d.IsEnabled = enabled;
                        continue;
                    }
                    if (enabled)
                    {
                        if (!d.IsEnabled)
                            d.IsEnabled = enabled;
                    }
                }
            }
        }

        /// <summary>
        /// 控件绑定数据
        /// </summary>
        public static void BindData<T>(this Selector control, T dataSource, string displayField,
            string valueField = null, object selectValue = null) where T : IEnumerable
        {
            // A null source or control leaves the control untouched, including any ItemsSource it
            // already had.
            if (dataSource == null || control == null)
            {
                return;
            }
            control.ItemsSource = dataSource;
            if (!string.IsNullOrEmpty(displayField))
            {
                control.DisplayMemberPath = displayField;
            }
            // SelectedValuePath is set before SelectedValue so the lookup below matches on that
            // field; with no valueField the selected value is compared against the item itself.
            if (!string.IsNullOrEmpty(valueField))
            {
                control.SelectedValuePath = valueField;
            }
            if (selectValue != null)
            {
                control.SelectedValue = selectValue;
                // When selectValue matches no item, SelectedValue stays null and the first item is
                // selected instead; an empty list leaves nothing selected.
                if (control.SelectedValue == null && control.Items.Count > 0)
                {
                    control.SelectedItem = control.Items[0];
                }
            }
            else if (control.Items.Count > 0)
            {
                control.SelectedItem = control.Items[0];
            }

        }

        #endregion

        #region 根据CycleCount,OrderLimit创建Order

        public static Dictionary<int, string> BuildOrder(int orderLimit, int cycleCount, bool needOverall = true)
        {
            // A cycleCount of 0 gives Infinity here rather than an exception; orderCount is then
            // 0, the loop adds nothing, and only key 0 "Overall" is added when needOverall is
            // true.
            float cycleType = 1f / cycleCount;
            int orderCount = orderLimit * cycleCount;
            Dictionary<int, string> orderList = new Dictionary<int, string>();
            if (needOverall)
            {
                orderList.Add(orderCount, "Overall");
            }
            // Keys run from 1 to orderCount - 1. With orderLimit 2 and cycleCount 2, orderCount is
            // 4 and the step is 0.5, so keys 1, 2 and 3 get "0.5X", "1X" and "1.5X", and key 4 holds
            // "Overall".
            for (int i = 1; i < orderCount; i++)
            {
                // The fraction is formatted with the current culture, so the decimal separator can
                // differ, for example "0,5X".
                orderList.Add(i, String.Format("{0}X", i * cycleType));
            }
            return orderList;
        }

        #endregion

        #region 获取图片ImageSource(路径子程序用)

        public static ImageSource GetImageSource(string imageFullPath)
        {
            // Relative paths are accepted; a malformed or null path throws from the Uri
            // constructor.
            return new BitmapImage(new Uri(imageFullPath, UriKind.RelativeOrAbsolute));
        }

        #endregion

        /// <summary>
        /// 判断文件是否存在,存在返回红色画笔，不存在返回黑色画笔
        /// </summary>
        public static Brush GetBrushByFileIsExist(bool isExist)
        {
            Brush brush;
            if (isExist)
            {
                // The predefined Brushes are frozen shared instances, so callers cannot modify the
                // returned brush.
                brush = Brushes.Red;
            }
            else
            {
                brush = Brushes.Black;
            }
            return brush;
        }
        /// <summary>
        /// 判断运行名称是否合法
        /// </summary>
        public static bool IsRightRunName(this string strNewRunName)
        {
            if (string.IsNullOrEmpty(strNewRunName))
            {
                return false;
            }
            // The comparison ignores case, so "scope" and "SCOPE" are also rejected, while
            // whitespace-only names pass.
            if (String.Compare(strNewRunName, "Scope", true) == 0)
            {
                return false;
            }
            return true;
        }
    }
}
