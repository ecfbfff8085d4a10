/*
 * Edits a chart's alarm bands in a WPF panel: two upper limits, two lower limits and a normal
 * color, each limit with an enable box, a numeric value and a colored border. SetChat must come
 * first, because every query and every command goes through the stored chart. ReloadParam pulls
 * enable flags, values and colors into the controls through one shared QueryCommand, with the
 * value handlers detached so that loading sends nothing back. AddEvents and DeleteEvents attach
 * and detach the user handlers. Each user edit runs ValidateUpLow, which shows a tip when the
 * enabled values are out of order, and sends flags, values and colors back with ExtFun.SendCmd.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using Display;
using ObdeVio;
using FenbeVel;

namespace ViewControl
{
    /// <summary>
    /// AlarmSetup.xaml 的交互逻辑
    /// </summary>
    public partial class AlarmSetup : UserControl
    {
        #region 字段与属性
        /// <summary>
        /// Chart that all queries and commands go to; it stays null until SetChat is called.
        /// </summary>
        private Chat asChat;
        /// <summary>
        /// Reused by every query: each ExtFun.QueryCmd call overwrites m_wParam and m_lParam, so a
        /// result must be read before the next query is made. The id given here is replaced by the
        /// id passed to each call.
        /// </summary>
        private QueryCommand qCmd = new QueryCommand((int)QuerySetType.CHAT_BACKGROUNDINFO);
        private bool _IsShowSecondLevelAlarm;


        //保存一下背景色，切换不同的报警类型时用来设置颜色
        private Brush m_LastUpBorder1Brush;
        /// <summary>
        /// Each stays null until its checkbox is cleared while the border has a background.
        /// Re-checking before then falls back to red for level 1 and orange for level 2.
        /// </summary>
        private Brush m_LastUpBorder2Brush;
        private Brush m_LastLowBoder1Brush;
        private Brush m_LastLowBoder2Brush;

        /// <summary>
        /// Only shows or hides the level-1 controls and swaps the labels and tip text; nothing is
        /// sent. A hidden level-1 box that is still checked keeps counting in ValidateUpLow.
        /// </summary>
        public bool IsShowSecondLevelAlarm
        {
            get { return _IsShowSecondLevelAlarm; }
            set
            {
                _IsShowSecondLevelAlarm = value;
                useUpValue1.Visibility = upValue1.Visibility = useLowValue1.Visibility = lowValue1.Visibility = upBorder1.Visibility = lowBorder1.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                useUpValue2.Content = value ? MultiLanguage.GetText(LangID.ALARM_USE_FIRSTUP) : MultiLanguage.GetText(LangID.ALARM_USE_UP);
                useLowValue2.Content = value ? MultiLanguage.GetText(LangID.ALARM_USE_FIRSTLOW) : MultiLanguage.GetText(LangID.ALARM_USE_LOW);
                tipMsg.Text = value ? MultiLanguage.GetText(LangID.ALARM_TIPMSG1) : MultiLanguage.GetText(LangID.ALARM_TIPMSG2);
            }
        }
        #endregion

        #region 重载函数
        /// <summary>
        /// InitializeComponent has to run before anything touches the named controls. The saved
        /// brushes start null, so the first re-check uses the default colors.
        /// </summary>
        public AlarmSetup()
        {
            this.InitializeComponent();
            m_LastUpBorder1Brush = null;
            m_LastUpBorder2Brush = null;
            m_LastLowBoder1Brush = null;
            m_LastLowBoder2Brush = null;
        }
        #endregion

        #region 公有函数
        /// <summary>
        /// Call this before ReloadParam and before AddEvents, since every query and send passes
        /// this chart.
        /// </summary>
        public void SetChat(Chat chat)
        {
            asChat = chat;
        }

        /// <summary>
        /// Both levels share one handler per kind, and each handler picks its controls by comparing
        /// the sender. Each call adds another subscription, so calling it twice without
        /// DeleteEvents makes every handler run twice.
        /// </summary>
        public void AddEvents()
        {
            useUpValue1.Click += new RoutedEventHandler(UseUpValue_Click);
            upValue1.ValueChanged += new RoutedEventHandler(UpValue_ValueChanged);
            upColor1.MouseLeftButtonDown += new MouseButtonEventHandler(UpColor_MouseLeftButtonDown);

            useUpValue2.Click += new RoutedEventHandler(UseUpValue_Click);
            upValue2.ValueChanged += new RoutedEventHandler(UpValue_ValueChanged);
            upColor2.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(UpColor_MouseLeftButtonDown);

            nomalColor.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(NomalColor_MouseLeftButtonDown);

            useLowValue2.Click += new RoutedEventHandler(UseLowValue_Click);
            lowValue2.ValueChanged += new RoutedEventHandler(LowValue_ValueChanged);
            lowColor2.MouseLeftButtonDown += new MouseButtonEventHandler(LowColor_MouseLeftButtonDown);

            useLowValue1.Click += new RoutedEventHandler(UseLowValue_Click);
            lowValue1.ValueChanged += new RoutedEventHandler(LowValue_ValueChanged);
            lowColor1.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(LowColor_MouseLeftButtonDown);
        }

        /// <summary>
        /// Removing a newly built delegate still works, because delegates compare equal by target
        /// and method.
        /// </summary>
        public void DeleteEvents()
        {
            useUpValue1.Click -= new RoutedEventHandler(UseUpValue_Click);
            upValue1.ValueChanged -= new RoutedEventHandler(UpValue_ValueChanged);
            upColor1.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(UpColor_MouseLeftButtonDown);

            useUpValue2.Click -= new RoutedEventHandler(UseUpValue_Click);
            upValue2.ValueChanged -= new RoutedEventHandler(UpValue_ValueChanged);
            upColor2.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(UpColor_MouseLeftButtonDown);

            nomalColor.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(NomalColor_MouseLeftButtonDown);

            useLowValue2.Click -= new RoutedEventHandler(UseLowValue_Click);
            lowValue2.ValueChanged -= new RoutedEventHandler(LowValue_ValueChanged);
            lowColor2.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(LowColor_MouseLeftButtonDown);

            useLowValue1.Click -= new RoutedEventHandler(UseLowValue_Click);
            lowValue1.ValueChanged -= new RoutedEventHandler(LowValue_ValueChanged);
            lowColor1.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(LowColor_MouseLeftButtonDown);
        }

        public void ReloadParam()
        {
            //ChatForm加载窗体的时候会修改useUpValue1等等的值，导致不会将新的值发送给ChatControl，所以需要取消事件加载后再加入事件
            upValue1.ValueChanged -= new RoutedEventHandler(UpValue_ValueChanged);
            upValue2.ValueChanged -= new RoutedEventHandler(UpValue_ValueChanged);
            lowValue2.ValueChanged -= new RoutedEventHandler(LowValue_ValueChanged);
            lowValue1.ValueChanged -= new RoutedEventHandler(LowValue_ValueChanged);

            //加载值
            ExtFun.QueryCmd(asChat, qCmd,(int)QuerySetType.CHAT_UPV1_ENABLE);
            // A null reply counts as unchecked; any other reply is unboxed as a bool.
            useUpValue1.IsChecked = qCmd.m_wParam == null ? false : (bool)qCmd.m_wParam;

            ExtFun.QueryCmd(asChat, qCmd, (int)QuerySetType.CHAT_USE_UPVALUE);
            useUpValue2.IsChecked = qCmd.m_wParam == null ? false : (bool)qCmd.m_wParam;

            ExtFun.QueryCmd(asChat, qCmd, (int)QuerySetType.CHAT_USE_LOWVALUE);
            useLowValue2.IsChecked = qCmd.m_wParam == null ? false : (bool)qCmd.m_wParam;

            ExtFun.QueryCmd(asChat, qCmd, (int)QuerySetType.CHAT_LOW1_ENABLE);
            useLowValue1.IsChecked = qCmd.m_wParam == null ? false : (bool)qCmd.m_wParam;

            //加载颜色
            LoadBackground((int)QuerySetType.CHAT_UPV1_BACKGROUNDINFO, useUpValue1, upValue1, upBorder1);
            // These run after the checkbox states are set, because LoadBackground only paints a
            // border whose box is checked. The normal border passes null controls and is painted
            // whenever a color comes back.
            LoadBackground((int)QuerySetType.CHAT_BACKGROUNDINFO1, useUpValue2, upValue2, upBorder2);
            LoadBackground((int)QuerySetType.CHAT_BACKGROUNDINFO2, null, null, nomalBorder);
            LoadBackground((int)QuerySetType.CHAT_BACKGROUNDINFO3, useLowValue2, lowValue2, lowBorder2);
            LoadBackground((int)QuerySetType.CHAT_BACKGROUNDINFO4, useLowValue1, lowValue1, lowBorder1);
            // Runs once every value is loaded, so the tip reflects the stored settings before any
            // edit.
            ValidateUpLow();

            // Reattached only after loading, so the values written above are not echoed back to
            // the chart.
            upValue1.ValueChanged += new RoutedEventHandler(UpValue_ValueChanged);
            upValue2.ValueChanged += new RoutedEventHandler(UpValue_ValueChanged);
            lowValue2.ValueChanged += new RoutedEventHandler(LowValue_ValueChanged);
            lowValue1.ValueChanged += new RoutedEventHandler(LowValue_ValueChanged);
        }

        /// <summary>
        /// Queries qid into qCmd, where m_lParam holds the color number and m_wParam the limit
        /// value. A null color ends the method and leaves the value box unchanged. For an unchecked
        /// limit the value is still loaded but the border keeps its current background.
        /// </summary>
        private void LoadBackground(int qid, CheckBox ck, NumericBox nb, Border bd)
        {
            ExtFun.QueryCmd(asChat, qCmd,qid);
            if (qCmd.m_lParam == null)
                return;

            if (qid == (int)QuerySetType.CHAT_BACKGROUNDINFO2 || (ck != null && ck.IsChecked.Value))
            {
                bd.Background = ElriTix.GetColorBrush((int)qCmd.m_lParam);
            }
            if (nb != null)
                nb.Value = (double)qCmd.m_wParam;
        }

        //判断报警值的大小是否符合，如果不符合则需要提示
        private void ValidateUpLow()
        {
            // Enabled values are collected in band order: up1, up2, low2, low1. Each must be
            // strictly greater than the next. Example: 90, 80, 20, 10 passes; with up2 at 90 the
            // check 90 <= 90 fails and the tip appears. With up2 disabled the list 90, 20, 10
            // still passes.
            List<double> dList = new List<double>();
            //添加上限值
            if (useUpValue1.IsChecked.Value)
                dList.Add(upValue1.Value);
            if (useUpValue2.IsChecked.Value)
                dList.Add(upValue2.Value);
            if (useLowValue2.IsChecked.Value)
                dList.Add(lowValue2.Value);
            if (useLowValue1.IsChecked.Value)
                dList.Add(lowValue1.Value);

            bool valid = true;
            // With fewer than two enabled values there is nothing to compare, so the check always
            // passes.
            if (dList.Count >= 2)
            {
                for (int i = 0; i < dList.Count - 1; ++i)
                {
                    if (dList[i] <= dList[i + 1])
                    {
                        valid = false;
                        break;
                    }
                }
            }
            tipMsg.Visibility = valid ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Any checkbox other than useUpValue1 is treated as the level-2 upper box.
        /// </summary>
        private void UseUpValue_Click(object sender, RoutedEventArgs e)
        {
            CheckBox ck = sender as CheckBox;

            NumericBox nb;
            Border border;
            ChatSetType cst;
            if (ck == useUpValue1)
            {
                nb = upValue1;
                border = upBorder1;
                cst = ChatSetType.CHAT_UPV1_ENABLE;
            }
            else
            {
                nb = upValue2;
                border = upBorder2;
                cst = ChatSetType.CHAT_USE_UPVALUE;
            }

            // Checking restores the saved brush, or red or orange, and then reuses the value
            // handler to validate and send the value and color. Unchecking saves the current
            // brush, greys the border and revalidates without sending a value.
            if (ck.IsChecked.Value)
            {
                Brush brush = null;
                if (border == upBorder1)
                {
                    brush = m_LastUpBorder1Brush;
                    if (brush == null)
                        brush = Brushes.Red;
                }
                else
                {
                    brush = m_LastUpBorder2Brush;
                    if (brush == null)
                        brush = Brushes.Orange;
                }
                border.Background = brush;
                // The handler never reads its event args, so null is passed.
                UpValue_ValueChanged(nb, null);
            }
            else
            {
                if (border.Background != null)
                {
                    if (border == upBorder1)
                        m_LastUpBorder1Brush = border.Background;
                    else
                        m_LastUpBorder2Brush = border.Background;
                }
                border.Background = Brushes.Gray;
                ValidateUpLow();
            }
            // The enable flag is sent last, after the value and color when the box was checked.
            ExtFun.SendCmd(asChat, (int)cst, ck.IsChecked.Value);
        }

        /// <summary>
        /// A value is sent only while validation passes. An out-of-order edit stays in the box with
        /// the tip shown, and nothing goes to the chart.
        /// </summary>
        private void UpValue_ValueChanged(object sender, RoutedEventArgs e)
        {
            NumericBox nb = sender as NumericBox;
            ChatSetType cst;
            Border border;
            if (nb == upValue1)
            {
                cst = ChatSetType.CHAT_UPV1_VALUE;
                border = upBorder1;
            }
            else
            {
                cst = ChatSetType.CHAT_UPVALUE_VALUE;
                border = upBorder2;
            }
            ValidateUpLow();
            if(tipMsg.Visibility == Visibility.Collapsed)
                SetUpLowValue((int)cst, border, nb);
        }

        /// <summary>
        /// Sends the value and new color straight away without running ValidateUpLow, so a color
        /// change is sent even while the tip is visible.
        /// </summary>
        private void UpColor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            ChatSetType cst;
            Border border;
            NumericBox nb;
            if (tb == upColor1)
            {
                cst = ChatSetType.CHAT_UPV1_VALUE;
                border = upBorder1;
                nb = upValue1;
            }
            else
            {
                cst = ChatSetType.CHAT_UPVALUE_VALUE;
                border = upBorder2;
                nb = upValue2;
            }
            SetBackground(border);
            SetUpLowValue((int)cst, border, nb);
        }

        /// <summary>
        /// The normal band has no checkbox or value box, so only its color is sent.
        /// </summary>
        private void NomalColor_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            SetBackground(nomalBorder);
            //0表示无数值面板
            SetUpLowValue((int)ChatSetType.CHAT_BACKGROUND3, nomalBorder, null);
        }

        /// <summary>
        /// Mirrors UseUpValue_Click for the lower limits, with the same red and orange defaults for
        /// levels 1 and 2.
        /// </summary>
        private void UseLowValue_Click(object sender, RoutedEventArgs e)
        {
            CheckBox ck = sender as CheckBox;
            NumericBox nb;
            Border border;
            ChatSetType cst;
            if (ck == useLowValue1)
            {
                nb = lowValue1;
                border = lowBorder1;
                cst = ChatSetType.CHAT_LOW1_ENABLE;
            }
            else
            {
                nb = lowValue2;
                border = lowBorder2;
                cst = ChatSetType.CHAT_USE_LOWVALUE;
            }

            if (ck.IsChecked.Value)
            {
                Brush brush = null;
                if (border == lowBorder1)
                {
                    brush = m_LastLowBoder1Brush;
                    if (brush == null)
                        brush = Brushes.Red;
                }
                else
                {
                    brush = m_LastLowBoder2Brush;
                    if (brush == null)
                        brush = Brushes.Orange;
                }
                border.Background = brush;
                LowValue_ValueChanged(nb, null);
            }
            else
            {
                if (border.Background != null)
                {
                    if (border == lowBorder1)
                        m_LastLowBoder1Brush = border.Background;
                    else
                        m_LastLowBoder2Brush = border.Background;
                }
                border.Background = Brushes.Gray;
                ValidateUpLow();
            }

            ExtFun.SendCmd(asChat, (int)cst, ck.IsChecked.Value);
        }

        /// <summary>
        /// Mirrors UpValue_ValueChanged: any box other than lowValue1 maps to the level-2 lower
        /// limit.
        /// </summary>
        private void LowValue_ValueChanged(object sender, RoutedEventArgs e)
        {
            NumericBox nb = sender as NumericBox;
            ChatSetType cst;
            Border border;
            if (nb == lowValue1)
            {
                cst = ChatSetType.CHAT_LOW1_VALUE;
                border = lowBorder1;
            }
            else
            {
                cst = ChatSetType.CHAT_LOWVALUE_VALUE;
                border = lowBorder2;
            }

            ValidateUpLow();
            if (tipMsg.Visibility == Visibility.Collapsed)
                SetUpLowValue((int)cst, border, nb);
        }

        /// <summary>
        /// Mirrors UpColor_MouseLeftButtonDown for the lower limits, again sending without
        /// validation.
        /// </summary>
        private void LowColor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            ChatSetType cst;
            Border border;
            NumericBox nb;
            if (tb == lowColor1)
            {
                cst = ChatSetType.CHAT_LOW1_VALUE;
                border = lowBorder1;
                nb = lowValue1;
            }
            else
            {
                cst = ChatSetType.CHAT_LOWVALUE_VALUE;
                border = lowBorder2;
                nb = lowValue2;
            }

            SetBackground(border);
            SetUpLowValue((int)cst, border, nb);
        }

        /// <summary>
        /// Sends the id, the border color as an ARGB integer and the value, which is 0 when there
        /// is no value box. Nothing is sent while the value box reports its input invalid.
        /// </summary>
        private void SetUpLowValue(int oid, Border border, NumericBox nb)
        {
            if (nb == null || nb.IsValid)//因为有背景色是没有数值面板的。
                ExtFun.SendCmd(asChat, oid, WpfExtFun.ToArgb((border.Background as SolidColorBrush).Color), nb == null ? 0 : nb.Value);
        }

        /// <summary>
        /// The ref argument starts at 0. If no brush comes back the border keeps its old one, so
        /// the caller then resends the unchanged color.
        /// </summary>
        private void SetBackground(Border border)
        {
            int c = 0;
            SolidColorBrush scb = ElriTix.GetColorBrush(ref c, border.Background);
            if (scb != null)
                border.Background = scb;
        }

        #endregion
    }
}
