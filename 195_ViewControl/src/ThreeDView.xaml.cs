/*
 * Binds a WPF settings panel to a ThreeDChatView chart. SetChat stores the chart and calls
 * ReloadParam, which detaches every handler and reads the chart's state through numbered QueryCmd
 * requests on the shared qCmd object and through getters. It fills the controls and only then
 * reattaches the handlers, so the filling itself sends nothing back. After that, each user edit
 * goes to the chart, mostly as a numbered SendCmd whose payload mirrors the matching query, or
 * through setters such as SetStartTime and SetdBReference. SetQuery fills the speed-signal list,
 * and the export buttons ask for a folder and let the chart write Excel or text files there.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Display;
using Algorithm;
using ObdeVio;
using FenbeVel;
using Microsoft.Win32;

namespace ViewControl
{
    /// <summary>
    /// ThreeDView.xaml 的交互逻辑
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public partial class ThreeDView : UserControl, IParamControl
    {
        /// <summary>
        /// The chart this panel edits, null until SetChat receives a ThreeDChatView. Handlers
        /// attached by AddEvents use it without a null check, which holds because ReloadParam
        /// attaches them only after confirming it is non-null.
        /// </summary>
        ThreeDChatView chat;
        /// <summary>
        /// One reusable query object: each ExtFun.QueryCmd call in ReloadParam overwrites its
        /// m_wParam and m_lParam, so each result is read right after its own query, before the next
        /// one is issued.
        /// </summary>
        private QueryCommand qCmd;
        public ThreeDView()
        {
            qCmd = new QueryCommand(2);
            InitializeComponent();
            // cmbDBRefMeterage_SelectionChanged is registered in AddEvents, which has not run at
            // this point, so filling the combo here reaches no chart.
            ParamControlUtil.InitDBMeterage(cmbDBRefMeterage);
            string viewParam = MultiLanguage.GetText(2498);
            if (string.IsNullOrEmpty(viewParam))
                return;
            string[] strs = viewParam.Split(',');
            List<float> li = new List<float>();
            for (int i = 0; i < strs.Length; i++)
            {
                li.Add(ObdeVio.ExtFun.ToFloat(strs[i]));
            }
        }

        public void SetQuery(bool isAnalysis, ILookupSignal onLineQuery, IProject findSignal)
        {
            // The export expander is shown only in analysis mode. This line runs on every call,
            // unlike the speed list below.
            datExportExpander.Visibility = isAnalysis ? Visibility.Visible : Visibility.Collapsed;

            // The speed list is filled once. The outer if has no braces and guards the whole
            // block, so later calls with a populated list change nothing. Calls with either lookup
            // null leave the list empty, so a later call can still fill it.
            if (cb_SpeedType.Items.Count == 0)
                if (onLineQuery != null && findSignal != null)
                {
                    List<int> lsType = new List<int>();
                    lsType.Add(18);
                    List<Signal> lsSignal = new List<Signal>();
                    if (!isAnalysis)// 在线，活动转速绑定全转速
                        onLineQuery.FindSignal(lsType, ref lsSignal, true, false);
                    else				// 分析，活动转速绑定活动转速
                        findSignal.FindActiveRunSignal(lsType, ref lsSignal, true, false);
                 
                    if (lsSignal.Count > 0)
                    {
                        // If ReloadParam has already attached the handlers, assigning SelectedItem
                        // raises cb_SpeedType_SelectionChanged, which sends this first signal to
                        // the chart with command 551.
                        cb_SpeedType.ItemsSource = lsSignal;
                        cb_SpeedType.SelectedItem = lsSignal.FirstOrDefault();
                    }
                    else
                    {
                        // With no speed signals the "Speed" Y-axis entry is removed, leaving only
                        // "Time". This runs only while cb_SpeedType is empty and both lookups are
                        // non-null, so a repeat call that still finds nothing leaves the single
                        // remaining entry in place.
                        if (cb_YType.Items.Count > 1)
                            cb_YType.Items.RemoveAt(1);
                    }
               }
        }
       
        /// <summary>
        /// 析构时，清除掉代理
        /// </summary>
        public void DisposeControl()
        {
            // Detaches the handlers registered by AddEvents. The chat field is not cleared, so
            // handlers outside that list, such as the media buttons, still reach the chart while
            // it is set.
            DeleteEvents();
        }

        public UserControl GetParamControl()
        {
            return this;
        }

        public void SetChat(Chat chat, CommonControl control)
        {
            // The as cast turns any chart that is not a ThreeDChatView into null. ReloadParam then
            // only detaches the handlers and leaves the controls as they were.
            this.chat = chat as ThreeDChatView;
            ReloadParam();
        }

        public void SetViewSync(bool bSync)
        { }

        public CheckBox GetViewSyncCheckBox()
        {
            // This panel offers no view-sync checkbox, so callers receive null.
            return null;
        }

        public void ResetParam()
        {
            // Runs the same full reload as SetChat, against the chart already stored.
            ReloadParam();
        }

        public void AddChildControl(UserControl control) { }

        // 页面载入时，并不会触发相应的回调，但当用户修改时，会触发相应函数。

        private void AddEvents()
        {
            // Called only at the end of ReloadParam, after every control has been set from the
            // chart, so those assignments raise none of these handlers. The media handlers and
            // cmbTransp_SelectionChanged are not in this list.
            this.cmbGraphType.SelectionChanged += new SelectionChangedEventHandler(cmbGraphType_SelectionChanged);
            this.cbHorizonSlice.Click += new RoutedEventHandler(cbHorizonSlice_Click);
            this.cbVerticalSlice.Click += new RoutedEventHandler(cbVerticalSlice_Click);
            this.btnExcelExport.Click += new RoutedEventHandler(btnExcelExport_Click);
            this.btnTxtExport.Click += new RoutedEventHandler(btnTxtExport_Click);
            this.cb_XType.SelectionChanged += new SelectionChangedEventHandler(cb_XType_SelectionChanged);
            this.cb_ZType.SelectionChanged += new SelectionChangedEventHandler(cb_ZType_SelectionChanged);
            this.cb_YType.SelectionChanged += new SelectionChangedEventHandler(cb_YType_SelectionChanged);
            this.cb_SpeedType.SelectionChanged += new SelectionChangedEventHandler(cb_SpeedType_SelectionChanged);
            this.cb_ZColor.SelectionChanged += new SelectionChangedEventHandler(cb_ZColor_SelectionChanged);
            this.b3D0.Checked += new RoutedEventHandler(AxisType_Checked);
            this.b3D1.Checked += new RoutedEventHandler(AxisType_Checked);
            this.b3D2.Checked += new RoutedEventHandler(AxisType_Checked);
            this.b3D3.Checked += new RoutedEventHandler(AxisType_Checked);
            this.lineCount.ValueChanged += new RoutedEventHandler(lineCount_ValueChanged);
            this.xAxis.ValueChanged += new RoutedEventHandler(AxisDotLen_ValueChanged);
            this.yAxis.ValueChanged += new RoutedEventHandler(AxisDotLen_ValueChanged);
            this.zAxis.ValueChanged += new RoutedEventHandler(AxisDotLen_ValueChanged);
            this.btnAddScale.Click += new RoutedEventHandler(btnAddScale_Click);
            this.btnRemoveScale.Click += new RoutedEventHandler(btnRemoveScale_Click);
            this.cmbDBRefMeterage.SelectionChanged += new SelectionChangedEventHandler(cmbDBRefMeterage_SelectionChanged);
            this.nbdB.ValueChanged += new RoutedEventHandler(nbdB_ValueChanged);
            this.cbDataRange.Click +=new RoutedEventHandler(cbDataRange_Click);
            this.txtStartTime.ValueChanged += new RoutedEventHandler(txtStartTime_ValueChanged);
            this.txtEndTime.ValueChanged += new RoutedEventHandler(txtEndTime_ValueChanged);
        }

        /// <summary>
        /// Removing with a new delegate instance works because delegates compare equal when target
        /// and method match, so each line undoes its counterpart in AddEvents. Removing a handler
        /// that is not attached does nothing. This lets ReloadParam call this unconditionally and
        /// keeps handlers from being attached twice.
        /// </summary>
        private void DeleteEvents()
        {
            this.cmbGraphType.SelectionChanged -= new SelectionChangedEventHandler(cmbGraphType_SelectionChanged);
            this.cbHorizonSlice.Click -= new RoutedEventHandler(cbHorizonSlice_Click);
            this.cbVerticalSlice.Click -= new RoutedEventHandler(cbVerticalSlice_Click);
            this.btnExcelExport.Click -= new RoutedEventHandler(btnExcelExport_Click);
            this.btnTxtExport.Click -= new RoutedEventHandler(btnTxtExport_Click);
            this.cb_XType.SelectionChanged -= new SelectionChangedEventHandler(cb_XType_SelectionChanged);
            this.cb_ZType.SelectionChanged -= new SelectionChangedEventHandler(cb_ZType_SelectionChanged);
            this.cb_YType.SelectionChanged -= new SelectionChangedEventHandler(cb_YType_SelectionChanged);
            this.cb_SpeedType.SelectionChanged -= new SelectionChangedEventHandler(cb_SpeedType_SelectionChanged);
            this.cb_ZColor.SelectionChanged -= new SelectionChangedEventHandler(cb_ZColor_SelectionChanged);
            this.b3D0.Checked -= new RoutedEventHandler(AxisType_Checked);
            this.b3D1.Checked -= new RoutedEventHandler(AxisType_Checked);
            this.b3D2.Checked -= new RoutedEventHandler(AxisType_Checked);
            this.b3D3.Checked -= new RoutedEventHandler(AxisType_Checked);
            this.lineCount.ValueChanged -= new RoutedEventHandler(lineCount_ValueChanged);
            this.xAxis.ValueChanged -= new RoutedEventHandler(AxisDotLen_ValueChanged);
            this.yAxis.ValueChanged -= new RoutedEventHandler(AxisDotLen_ValueChanged);
            this.zAxis.ValueChanged -= new RoutedEventHandler(AxisDotLen_ValueChanged);
            this.btnAddScale.Click -= new RoutedEventHandler(btnAddScale_Click);
            this.btnRemoveScale.Click -= new RoutedEventHandler(btnRemoveScale_Click);
            this.cmbDBRefMeterage.SelectionChanged -= new SelectionChangedEventHandler(cmbDBRefMeterage_SelectionChanged);
            this.nbdB.ValueChanged -= new RoutedEventHandler(nbdB_ValueChanged);
            this.cbDataRange.Click -= new RoutedEventHandler(cbDataRange_Click);
            this.txtStartTime.ValueChanged -= new RoutedEventHandler(txtStartTime_ValueChanged);
            this.txtEndTime.ValueChanged -= new RoutedEventHandler(txtEndTime_ValueChanged);
        }

        /// <summary>
        /// Returns an empty string when the dialog is cancelled, which both export handlers treat
        /// as a stop. On OK it returns the chosen path, creating the folder if it does not exist.
        /// </summary>
        private string GetFilePath()
        {
            string fileFolder = "";

            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.Description = MultiLanguage.GetText(4048);
            dialog.SelectedPath = ValteRio.Desktop;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                fileFolder = dialog.SelectedPath;

                if (!System.IO.Directory.Exists(fileFolder))
                {
                    System.IO.Directory.CreateDirectory(fileFolder);
                }
            }
            // The WinForms dialog is disposed on both the OK and the cancel path before returning.
            dialog.Dispose();

            return fileFolder;
        }

        private void ShowTip(bool isSuccess, string fileFolder)
        {
            // On success, message 3711 is shown with a question icon, and a true answer opens the
            // export folder with Process.Start. On failure, message 19411 is shown instead.
            if (isSuccess)
            {
                if (DHMsgBox.Show(3711, DHMsgBoxIcon.Question) == true)
                {
                    System.Diagnostics.Process.Start(fileFolder);
                }
            }
            else
            {
                DHMsgBox.Show(19411, DHMsgBoxIcon.Information);
            }
        }

        /// <summary>
        /// Both scale buttons call the chart directly. Like every AddEvents handler, they rely on
        /// ReloadParam having confirmed that chat is non-null.
        /// </summary>
        void btnRemoveScale_Click(object sender, RoutedEventArgs e)
        {
            chat.ReduceXYScale();
        }

        void btnAddScale_Click(object sender, RoutedEventArgs e)
        {
            chat.AddXYScale();
        }

        void cmbGraphType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection is ignored rather than cast to a display type.
            if (null == cmbGraphType.SelectedItem)
                return;

            // The cast relies on the combo's item order matching the DisplayType values.
            // ReloadParam uses the same mapping in reverse when it sets SelectedIndex from
            // GetDisplayType.
            chat.SetDisplayType((DisplayType)cmbGraphType.SelectedIndex);
            // A new display type changes which controls apply, so the whole panel is reloaded.
            // ReloadParam detaches handlers while it resets this combo, so the reload does not
            // re-enter this handler.
            ResetParam();
        }

        void cbHorizonSlice_Click(object sender, RoutedEventArgs e)
        {
            chat.SetHorizonSlice(cbHorizonSlice.IsChecked.Value);
        }

        void cbVerticalSlice_Click(object sender, RoutedEventArgs e)
        {
            chat.SetVerticalSlice(cbVerticalSlice.IsChecked.Value);
        }

        void btnExcelExport_Click(object sender, RoutedEventArgs e)
        {
            // Each export runs only when a chart is set and a folder was chosen and still exists.
            if (null != chat)
            {
                string filePath = GetFilePath();

                if (string.IsNullOrEmpty(filePath))
                    return;

                if (!System.IO.Directory.Exists(filePath))
                    return;

                // The chart writes the file itself into the chosen folder. Its boolean result
                // picks the success or failure message.
                bool isSuccess = chat.SaveExcel(filePath);

                ShowTip(isSuccess, filePath);
            }
        }

        void btnTxtExport_Click(object sender, RoutedEventArgs e)
        {
            if (null != chat)
            {
                string filePath = GetFilePath();

                if (string.IsNullOrEmpty(filePath))
                    return;

                if (!System.IO.Directory.Exists(filePath))
                    return;

                // Same flow as the Excel export, with SaveText writing the data.
                bool isSuccess = chat.SaveText(filePath);

                ShowTip(isSuccess, filePath);
            }
        }

        private Visibility GetVisibility(bool isVisible)
        {
            if (isVisible)
                return Visibility.Visible;
            else
                return Visibility.Collapsed;
        }
        /// <summary>
        /// 重新获得参数
        /// </summary>
        private void ReloadParam()
        {
            // Handlers attached for an earlier chart are removed first; without a chart nothing is
            // loaded and AddEvents is never reached.
            DeleteEvents();
            if (null == chat)
                return;

            DisplayType disType = chat.GetDisplayType();
            // monitor is true only for the waterfall display. It shows the slice checkboxes and
            // XY-scale controls and hides the colour combo, the data-range box and the axis-type,
            // picture/AVI and tip expanders.
            bool monitor = disType == DisplayType.WaterFall;

            cmbGraphType.SelectedIndex = (int)disType;

            cbHorizonSlice.IsChecked = chat.IsHorizonSlice();
            cbVerticalSlice.IsChecked = chat.IsVerticalSlice();
            cbHorizonSlice.Visibility = GetVisibility(monitor);
            cbVerticalSlice.Visibility = GetVisibility(monitor);
            scalePanel.Visibility = tbXYScale.Visibility = GetVisibility(monitor);
            tbDbTitle.Visibility = dbGrid.Visibility = GetVisibility(cb_ZType.SelectedIndex == 3);

            // Query 81 returns a bool in m_wParam. When it is true, the background-picture
            // expander is shown with its path cleared and transparency reset to index 4.
            ExtFun.QueryCmd(chat, qCmd, 81);
            if ((bool)qCmd.m_wParam)
            {
                epBkPic.Visibility = Visibility.Visible;
                tbBkPic.Text = "";
                cmbTransp.SelectedIndex = 4;
            }
            else
            {
                epBkPic.Visibility = Visibility.Collapsed;
            }

            // Query 64 carries two values: m_lParam is the upper bound and m_wParam the current
            // line count. The bound is applied before the value.
            ExtFun.QueryCmd(chat, qCmd, 64);
            lineCount.MaxValue = (int)qCmd.m_lParam;
            lineCount.Value = (int)qCmd.m_wParam;

            // Rotate maps to index 1 and every other axis type to index 0. This is the inverse of
            // cb_XType_SelectionChanged, which sends Freq for index 0 and Rotate otherwise through
            // command 549.
            ExtFun.QueryCmd(chat, qCmd, 126);
            if ((AXISSHOW_X_TYPE)qCmd.m_wParam == AXISSHOW_X_TYPE.Rotate)
                cb_XType.SelectedIndex = 1;
            else
                cb_XType.SelectedIndex = 0;

            // Both axis-type grids share one visibility, computed by SetAxisTypeVisible from the
            // first sub-chart's signal type.
            gdAxisTypeL.Visibility = GetVisibility(SetAxisTypeVisible());
            gdAxisTypeR.Visibility = GetVisibility(SetAxisTypeVisible());

            ExtFun.QueryCmd(chat, qCmd, 68);
            // Linear maps to index 0, log to 1 and any other value to 2. cb_ZType_SelectionChanged
            // sends index 2 back as the dB type, and the dB reference grid is shown when index 2
            // is selected.
            switch ((AXIS_Y_TYPE)qCmd.m_wParam)
            {
                case AXIS_Y_TYPE.AXIS_YTYPE_LIN:
                    cb_ZType.SelectedIndex = 0;
                    break;
                case AXIS_Y_TYPE.AXIS_YTYPE_LOG:
                    cb_ZType.SelectedIndex = 1;
                    break;
                default:
                    cb_ZType.SelectedIndex = 2;
                    break;
            }
            tbDbTitle.Visibility = dbGrid.Visibility = GetVisibility(cb_ZType.SelectedIndex == 2);

            // The log entry is hidden when the display type is DisplayType's zero value.
            logCmbItem.Visibility = disType == 0 ? Visibility.Collapsed : Visibility.Visible;
            ExtFun.QueryCmd(chat, qCmd, 66);
            // Query 66 returning true means a time Y axis (index 0) and hides the speed picker.
            // False selects the speed axis, and query 65 then supplies the speed signal.
            if ((bool)qCmd.m_wParam)
            {
                cb_YType.SelectedIndex = 0;
                cb_SpeedType.Visibility = Visibility.Collapsed;
                tbSpeed.Visibility = Visibility.Collapsed;
            }
            else
            {
                // 选择转速
                cb_YType.SelectedIndex = 1;
                tbSpeed.Visibility = cb_SpeedType.Visibility = Visibility.Visible;

                ExtFun.QueryCmd(chat, qCmd, 65);
                // If query 65 does not return a Signal, the first list entry is selected instead.
                Signal s = qCmd.m_wParam as Algorithm.Signal;
                if (null != s)
                {
                    cb_SpeedType.SelectedItem = s;
                }
                else
                {
                    cb_SpeedType.SelectedIndex = 0;
                }
            }

            // Query 67 maps true to colour index 0 and false to 1. This matches
            // cb_ZColor_SelectionChanged, which sends true for index 0 through command 556.
            ExtFun.QueryCmd(chat, qCmd, 67);
            if ((bool)qCmd.m_wParam)
            {
                cb_ZColor.SelectedIndex = 0;
            }
            else
            {
                cb_ZColor.SelectedIndex = 1;
            }

            cb_ZColor.Visibility = GetVisibility(!monitor);

            ExtFun.QueryCmd(chat, qCmd, 71);
            // Only values 0 to 3 check a radio button; any other value leaves the previous check
            // in place. AxisType_Checked later sends the same digit, taken from the button name.
            switch ((int)qCmd.m_wParam)
            {
                case 0:
                    b3D0.IsChecked = true;
                    break;
                case 1:
                    b3D1.IsChecked = true;
                    break;
                case 2:
                    b3D2.IsChecked = true;
                    break;
                case 3:
                    b3D3.IsChecked = true;
                    break;
            }

            ExtFun.QueryCmd(chat, qCmd, 69);
            // Query 69 returns a comma-separated string read as x, y and z in that order, and at
            // least three fields are expected. For example, 10,20,30 sets xAxis to 10, yAxis to 20
            // and zAxis to 30.
            string[] strs = ((string)qCmd.m_wParam).Split(',');
            xAxis.Value = ObdeVio.ExtFun.ToInt(strs[0]);
            yAxis.Value = ObdeVio.ExtFun.ToInt(strs[1]);
            zAxis.Value = ObdeVio.ExtFun.ToInt(strs[2]);

            bool isAnalysis = chat.m_isAnalysisChat;
            // The data-range checkbox is offered only for online charts that are not waterfall
            // displays.
            cbDataRange.Visibility = GetVisibility(!isAnalysis && !monitor);
            cbDataRange.IsChecked = chat.GetIsYSelfDefine();

            // The times are written as text while the time handlers are still detached, so they
            // are not sent back to the chart.
            txtStartTime.Text = chat.GetStartTime().ToString();
            txtEndTime.Text = chat.GetEndTime().ToString();

            axisTypeExpander.Visibility = GetVisibility(!monitor);
            picAviExpander.Visibility = GetVisibility(!monitor);
            CaoZuoTiShiExpand.Visibility = GetVisibility(!monitor); //三维图 有此操作提示功能

            // Setting the dB type index while detached keeps cmbDBRefMeterage_SelectionChanged
            // from replacing the chart's stored reference with that type's preset. The next line
            // can therefore show the stored value.
            cmbDBRefMeterage.SelectedIndex = chat.GetdBType();
            nbdB.Text = chat.GetdBReference().ToString();

            AddEvents();
        }

        /// <summary>
        /// 判断4个轴标是否可见，
        /// 1.当显示类型为瞬态波形图及频谱图时此3D通道绑定的信号为瞬态波形图时
        /// 2.当通道个数为0时，
        /// </summary>
        /// <returns></returns>
        private bool SetAxisTypeVisible()
        {
            // The result is true when there are no sub-charts, or when the first sub-chart's
            // signal type is neither 184 nor 39. Only the first entry of GetThreeDChats is
            // checked.
            bool isVisible = false;

            if (chat.GetThreeDChats().Count > 0)
            {
                if (chat.GetThreeDChats()[0].ChatSignal.GetSignalType() == 184)
                {
                    isVisible = false;
                }
                else
                {
                    if (chat.GetThreeDChats()[0].ChatSignal.GetSignalType() == 39)
                    {
                        isVisible = false;
                    }
                    else
                    {
                        isVisible = true;
                    }

                }
            
            }
            else
            {
                isVisible = true;
            }
            return isVisible;
        }

        void cb_XType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cb_XType.SelectedIndex == 0)
            {
                chat.SendCmd(549, AXISSHOW_X_TYPE.Freq);
            }
            else
            {
                chat.SendCmd(549, AXISSHOW_X_TYPE.Rotate);
            }
        }

        void cb_ZType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (((ComboBox)sender).SelectedIndex)
            {
                case 0:
                    chat.SendCmd(550, AXIS_Y_TYPE.AXIS_YTYPE_LIN);
                    break;

                case 1:
                    chat.SendCmd(550, AXIS_Y_TYPE.AXIS_YTYPE_LOG);
                    break;

                default:
                    chat.SendCmd(550, AXIS_Y_TYPE.AXIS_YTYPE_DB);
                    break;
            }

            // Uses the same index-2 rule as ReloadParam for showing the dB reference controls.
            tbDbTitle.Visibility = dbGrid.Visibility = GetVisibility(cb_ZType.SelectedIndex == 2);
        }

        /// <summary>
        /// y轴类型改变时需改变tbSpeed的显示效果
        /// </summary>
        void cb_YType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
    
            // Index 0 is the time axis: the speed controls hide and command 552 gets true. Any
            // other index shows them, resends the current speed signal through
            // cb_SpeedType_SelectionChanged, and then sends 552 with false.
            if (cb_YType.SelectedIndex == 0)
            {
                tbSpeed.Visibility = cb_SpeedType.Visibility = Visibility.Collapsed;

                chat.SendCmd(552, true);
            }               
            else
            {
                tbSpeed.Visibility = cb_SpeedType.Visibility = Visibility.Visible;

                cb_SpeedType_SelectionChanged(null, null);

                chat.SendCmd(552, false);
            }
        }

        /// <summary>
        /// Called with null arguments from cb_YType_SelectionChanged. With nothing selected it
        /// falls back to the first item, and sends nothing when the list is empty.
        /// </summary>
        void cb_SpeedType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Signal s = cb_SpeedType.SelectedItem as Signal;
            if (s == null)
            {
                if (cb_SpeedType.Items.Count == 0)
                    return;
                s = (Signal)cb_SpeedType.Items[0];
            }
            // Command 551 carries the Signal object itself, the same kind of value that query 65
            // returns in ReloadParam.
            chat.SendCmd(551, s);
        }

        void cb_ZColor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (((ComboBox)sender).SelectedIndex == 0)
            {
                chat.SendCmd(556, true);
            }
            else
            {
                chat.SendCmd(556, false);
            }
        }

        private void AxisType_Checked(object sender, RoutedEventArgs e)
        {
            // The digit after the b3D prefix is the payload, so b3D2 sends "2" with command 553,
            // matching the 0 to 3 values query 71 reports. Only Checked is handled, so unchecking
            // a button sends nothing.
            RadioButton rb = sender as RadioButton;
            string sTag = rb.Name;
            string sType = sTag.Replace("b3D", "");
            chat.SendCmd(553, sType);
        }

        private void lineCount_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Sends the current line count with command 557 on every value change.
            chat.SendCmd(557, lineCount.Value);
        }

        private void AxisDotLen_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The axis is identified by the first letter of the control name: xAxis sends "x",
            // yAxis "y" and zAxis "z". Each is sent together with the new value through command
            // 555.
            BriroRa rb = (BriroRa)sender;
            string sType = rb.Name.Substring(0, 1);
            chat.SendCmd(555, rb.Value, sType);
        }

        #region 添加mediaui界面代码

        /// <summary>
        /// These media handlers are not managed by AddEvents, so each one checks chat itself.
        /// Command 197 serves all of them, told apart by the first argument, and BMP carries no
        /// extra argument.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (chat != null)
            {
                chat.SendCmd(197, "BMP");
            }

        }
        private void AVI_Click(object sender, RoutedEventArgs e)
        {
            if (chat != null) //视频录制
            {
                // The AVI request also passes the clicked control along with the command.
                chat.SendCmd(197, "AVI", sender);
            }

        }

        private void btnBkPic_Click(object sender, RoutedEventArgs e)
        {
            string fn = "";
            // OpenFile reports the chosen path through the callback into fn. A blank path is
            // ignored even when OpenFile returns true.
            if (WpfUtil.OpenFile(4055/*请选择图片文件*/, "", (A) => fn = A, 0))
            {
                if (string.IsNullOrWhiteSpace(fn))
                    return;

                // The text box and its tooltip show the path even when no chart is set. The chart
                // receives the path under BKPIC only when it is present.
                tbBkPic.Text = fn;
                tbBkPic.ToolTip = fn;
                if (chat != null)
                    chat.SendCmd(197, "BKPIC", fn);
            }
        }
        private void cmbTransp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected transparency index is sent as is under BKTRP. ReloadParam resets this
            // combo to index 4 when the picture option is available.
            if (chat != null)
                chat.SendCmd(197, "BKTRP", cmbTransp.SelectedIndex);
        }
        #endregion

        private void cbDataRange_Click(object sender, RoutedEventArgs e)
        {
            // Sets whether the Y data range is user-defined. ReloadParam reads the same flag back
            // through GetIsYSelfDefine.
            chat.SetIsYSelfDefine(cbDataRange.IsChecked.Value);
        }

        private void txtStartTime_ValueChanged(object sender, RoutedEventArgs e)
        {
            string text = txtStartTime.Text;
            // Empty or unparsable text is ignored, and parsing uses the current culture's number
            // format.
            if (null != text && text.Length > 0)
            {
                float time;
                if (float.TryParse(text, out time))
                {
                    // A start time is accepted only if it is not negative and lies before the
                    // current end. For example, with end 10, typing 12 is ignored: the chart keeps
                    // its old start while the box still shows 12.
                    if (time < 0)
                        return;

                    if (time >= chat.GetEndTime())
                        return;

                    chat.SetStartTime(time);
                }
            }
        }

        private void txtEndTime_ValueChanged(object sender, RoutedEventArgs e)
        {
            string text = txtEndTime.Text;
            if (null != text && text.Length > 0)
            {
                float time;
                if (float.TryParse(text, out time))
                {
                    // An end time must be positive and later than the current start. With start 5,
                    // typing 5 or 3 is ignored.
                    if (time <= 0)
                        return;

                    if (time <= chat.GetStartTime())
                        return;
                    chat.SetEndTime(time);
                }
            }
        }

        private void cmbDBRefMeterage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The type index is stored first. Each case then writes its preset into nbdB and
            // passes that same text to SetdBReference, so the box and the chart agree.
            chat.SetdBType(cmbDBRefMeterage.SelectedIndex);

            int type = cmbDBRefMeterage.SelectedIndex;

            // An index outside 0 to 5, such as -1 when nothing is selected, is still stored by
            // SetdBType but leaves the reference text and unit unchanged.
            switch (type)
            {
                // Indices 0 to 4 are fixed presets, each with a unit label and a read-only box.
                case 0:
                    nbdB.Text = "2e-5";
                    chat.SetdBReference(ObdeVio.ExtFun.ToDouble(nbdB.Text));
                    tbdBUnit.Text = "pa";
                    nbdB.IsReadOnly = true;
                    break;
                case 1:
                    nbdB.Text = "1e-6";
                    chat.SetdBReference(ObdeVio.ExtFun.ToDouble(nbdB.Text));
                    tbdBUnit.Text = "m/s2";
                    nbdB.IsReadOnly = true;
                    break;
                case 2:
                    nbdB.Text = "1e-9";
                    chat.SetdBReference(ObdeVio.ExtFun.ToDouble(nbdB.Text));
                    tbdBUnit.Text = "m/s";
                    nbdB.IsReadOnly = true;
                    break;
                case 3:
                    nbdB.Text = "1e-12";
                    chat.SetdBReference(ObdeVio.ExtFun.ToDouble(nbdB.Text));
                    tbdBUnit.Text = "m";
                    nbdB.IsReadOnly = true;
                    break;
                case 4:
                    nbdB.Text = "1e-6";
                    chat.SetdBReference(ObdeVio.ExtFun.ToDouble(nbdB.Text));
                    tbdBUnit.Text = "N";
                    nbdB.IsReadOnly = true;
                    break;
                case 5:
                    // Index 5 has no unit, starts at reference 1 and is the only case that leaves
                    // the box editable.
                    nbdB.Text = "1";
                    chat.SetdBReference(ObdeVio.ExtFun.ToDouble(nbdB.Text));
                    tbdBUnit.Text = "";
                    nbdB.IsReadOnly = false;
                    break;
            }
        }

        private void nbdB_ValueChanged(object sender, RoutedEventArgs e)
        {
            chat.SetdBReference(ObdeVio.ExtFun.ToDouble(nbdB.Text));
        }
    }


}
