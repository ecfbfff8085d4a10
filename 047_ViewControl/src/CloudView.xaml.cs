/*
 * Acts as the settings panel for a 3D cloud chart. SetChat stores the chart and wires the control
 * events, and each handler turns a control change into an ExtFun.SendCmd call carrying a numeric
 * command code and the new value. ReloadParam detaches and then reattaches the same twelve
 * subscriptions, and DisposeControl only detaches them. The export button casts the stored chart
 * to Cloud3DChart and writes either an Excel or a text file, then offers to open it.
 */
using System;
using System.Windows.Controls;
using Display;
using DH3DGlobal;
using ObdeVio;
using Algorithm;
using System.Windows;
using System.Diagnostics;
using FenbeVel;

namespace ViewControl
{
    /// <summary>
    /// CloudView.xaml 的交互逻辑
    /// </summary>
    public partial class CloudView : UserControl, IParamControl
    {
        /// <summary>
        /// The chart that every command goes to; it stays null until SetChat runs.
        /// </summary>
        private Chat m_chat = null;
        private QueryCommand qCmd = new QueryCommand(2);

        public CloudView()
        {
            InitializeComponent();
        }

        private void btnBkPic_Click(object sender, RoutedEventArgs e)
        {
            string fn = "";
            // Proceeds only when the dialog reports success and the callback has delivered a
            // non-blank path; the path is shown and kept as the tooltip even when no chart is set
            // yet.
            if (WpfUtil.OpenFile(4055, "", (A) => { fn = A; }) && (!string.IsNullOrWhiteSpace(fn)))
            {
                tbBkPic.Text = fn;
                tbBkPic.ToolTip = fn;
                if (m_chat != null)
                {
                    ExtFun.SendCmd(m_chat, 197, "BKPIC", fn);
                }
            }
        }

        private void cmbTransp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_chat != null)
            {
                ExtFun.SendCmd(m_chat, 197, "BKTRP", cmbTransp.SelectedIndex);
            }
        }

        public void DisposeControl()
        {
            DeleteEvents();
        }

        public UserControl GetParamControl()
        {
            return this;
        }

        /// <summary>
        /// The control argument is not used; only the chart is stored before the handlers are
        /// rewired.
        /// </summary>
        public void SetChat(Chat chat, CommonControl control)
        {
            m_chat = chat;
            ReloadParam();
        }

        public void ResetParam()
        {
            // Each reload detaches the handlers before attaching them again, so a reset leaves
            // exactly one copy attached.
            ReloadParam();
        }

        /// <summary>
        /// This panel takes no child controls, offers no view-sync checkbox (null is returned) and
        /// ignores sync requests.
        /// </summary>
        public void AddChildControl(UserControl control)
        {
        }

        public System.Windows.Controls.CheckBox GetViewSyncCheckBox()
        {
            return null;
        }

        public void SetViewSync(bool bSync)
        {
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvents()
        {
            // Each subscription here needs a matching removal in DeleteEvents, otherwise
            // ReloadParam would stack duplicate handlers.
            cb_ZType.SelectionChanged += cb_ZType_SelectionChanged;
            cb_YType.SelectionChanged += cb_YType_SelectionChanged;
            cb_SpeedType.SelectionChanged += cb_SpeedType_SelectionChanged;
            cb_ZColor.SelectionChanged += cb_ZColor_SelectionChanged;
            b3D0.Checked += AxisType_Checked;
            b3D1.Checked += AxisType_Checked;
            b3D2.Checked += AxisType_Checked;
            b3D3.Checked += AxisType_Checked;
            lineCount.ValueChanged += lineCount_ValueChanged;
            xAxis.ValueChanged += AxisDotLen_ValueChanged;
            yAxis.ValueChanged += AxisDotLen_ValueChanged;
            zAxis.ValueChanged += AxisDotLen_ValueChanged;
        }

        /// <summary>
        /// 删除事件
        /// </summary>
        private void DeleteEvents()
        {
            cb_ZType.SelectionChanged -= cb_ZType_SelectionChanged;
            cb_YType.SelectionChanged -= cb_YType_SelectionChanged;
            cb_SpeedType.SelectionChanged -= cb_SpeedType_SelectionChanged;
            cb_ZColor.SelectionChanged -= cb_ZColor_SelectionChanged;
            b3D0.Checked -= AxisType_Checked;
            b3D1.Checked -= AxisType_Checked;
            b3D2.Checked -= AxisType_Checked;
            b3D3.Checked -= AxisType_Checked;
            lineCount.ValueChanged -= lineCount_ValueChanged;
            xAxis.ValueChanged -= AxisDotLen_ValueChanged;
            yAxis.ValueChanged -= AxisDotLen_ValueChanged;
            zAxis.ValueChanged -= AxisDotLen_ValueChanged;
        }

        private void cb_ZType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cb_ZType.SelectedIndex == 0)
                ExtFun.SendCmd(m_chat, 550, true);
            else
                ExtFun.SendCmd(m_chat, 550, false);
        }

        private void cb_YType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first Y type hides the speed selector; any other type shows it and then resends
            // the current speed signal so the chart has one to use.
            if (cb_YType.SelectedIndex == 0)
            {
                tbSpeed.Visibility = cb_SpeedType.Visibility = System.Windows.Visibility.Collapsed;
                ExtFun.SendCmd(m_chat, 552, true);
            }
            else
            {
                tbSpeed.Visibility = cb_SpeedType.Visibility = System.Windows.Visibility.Visible;
                ExtFun.SendCmd(m_chat, 552, false);
                cb_SpeedType_SelectionChanged(null,null);
            }
        }

        private void cb_SpeedType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The fallback assumes the box holds at least one item, and that item is cast to
            // Signal rather than checked.
            Signal signal = cb_SpeedType.SelectedItem as Signal;
            if (signal == null) // 获取时可能是NULL,防止画图异常
                signal = (Signal)cb_SpeedType.Items[0];

            ExtFun.SendCmd(m_chat, 551, signal);
        }

        /// <summary>
        /// Uses the same first-entry-is-true mapping as the Z type box, with command 556.
        /// </summary>
        private void cb_ZColor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cb_ZColor.SelectedIndex == 0)
                ExtFun.SendCmd(m_chat, 556, true);
            else
                ExtFun.SendCmd(m_chat, 556, false);
        }

        private void AxisType_Checked(object sender, RoutedEventArgs e)
        {
            // The radio button's name minus its prefix gives the axis mode sent with command 553,
            // so b3D2 sends "2"; all four buttons share this handler.
            string name = (sender as System.Windows.Controls.RadioButton).Name;
            ExtFun.SendCmd(m_chat, 553, name.Replace("b3D",""));
        }

        private void lineCount_ValueChanged(object sender, RoutedEventArgs e)
        {
            ExtFun.SendCmd(m_chat, 557, lineCount.Value);
        }

        private void AxisDotLen_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The sender is cast, so only BriroRa controls can use this handler; the first letter
            // of the control's name tags the axis, so xAxis sends "x" with its value.
            BriroRa num = (BriroRa)sender;
            string type = num.Name.Substring(0, 1);
            ExtFun.SendCmd(m_chat, 555, num.Value, type);
        }

        /// <summary>
        /// 重新加载控件数据
        /// </summary>
        private void ReloadParam()
        {
            // Removing first means the following add leaves one subscription per control, because
            // removing a handler that is not attached changes nothing.
            DeleteEvents();
            AddEvents();
        }

        /// <summary>
        /// 导出确定
        /// </summary>
        private void btnSaveAs_Click(object sender, RoutedEventArgs e)
        {
            string fileName = "";
            bool success = false;

            // The file name arrives through the callback; if the name is still empty after the
            // dialog, nothing was chosen and the method returns without saving.
            WpfUtil.SaveFile(4431, ValteRio.Desktop, (A) => { fileName = A; }, 4066);

            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            Cloud3DChart chart = (Cloud3DChart)m_chat;
            // Only a name ending in .xlsx (case-sensitive) goes to the Excel writer; any other
            // extension is written as text.
            if (fileName.EndsWith(".xlsx"))
            {
                success = chart.SaveExcel(fileName);
            }
            else
            {
                success = chart.SaveText(fileName);
            }

            if (success)
            {
                // After a successful save the user is asked, and only a confirmed answer opens the
                // file with its associated program.
                if (DHMsgBox.Show(3711, DHMsgBoxIcon.Question, null, false, 9))
                {
                    Process.Start(fileName);
                }
            }
            else
            {
                DHMsgBox.Show(19411, DHMsgBoxIcon.Warning, null, false, 9);
            }
        }
    }
}
