/*
 * Builds and runs a panel of sampling-parameter controls for the hardware behind an
 * IMainController. The controls are the high-speed checkbox, the low and high sample-rate combo
 * boxes, the frequency-mode radio buttons, the delay, duration, trigger and interval text boxes,
 * the save-wave checkbox and the sync-clock checkbox. The constructor creates the controls,
 * GetPanel lays them out once, and SetParam must run before any handler or InitUI because it
 * supplies the controller, the hardware interface and the rate configuration. Every edit follows
 * one pattern: clone the current SampleParam, validate it, raise m_IsInternalStartOrStopSample,
 * stop sampling, push the change to hardware, restart scope sampling, clear the flag, then call
 * InitUI to reload every control from hardware. While the flag is set, InitUI returns at once, so
 * any refresh requested during the stop/restart window is skipped.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Channel;
using Common;
using ObdeVio;
using FenbeVel;
using System.Linq;

namespace ParamCommonControl
{

    public class AnalogSetupHelper
    {
        //高速采样
        CheckBox m_HighSpeedCheckBox;
        //采样频率配置
        private SampleFreqConfig m_SampleFreqConfig;
        //低频
        SampleFreqControl m_LowFreq;
        //高频
        SampleFreqControl m_HighFreq;

        /// <summary>
        /// Shows the total-sample-time hint built by InitFreqTipInfo; it starts collapsed and
        /// empty.
        /// </summary>
        TextBlock m_TipHZ;

        /// <summary>
        /// The TabIndex values 0 and 1 given to these two radio buttons in the constructor are
        /// passed by FreqQueryChange as the frequency mode, so they carry meaning beyond tab order.
        /// </summary>
        RadioButton m_RadiobtnSampleFreqInt;
        RadioButton m_RadiobtnAnalysisFreqInt;

        /// <summary>
        /// Each TextBoxControl pairs a header, a text box and a suffix; its key-down and lost-focus
        /// handlers are supplied at construction.
        /// </summary>
        TextBoxControl m_DelayTimeControl;
        TextBoxControl m_SampleTimeControl;
        TextBoxControl m_TrigTimeControl;
        //整体容器
        Panel m_SamplFreqPanel;
        //同步时钟
        CheckBox m_SyncClock;
        //采样间隔
        TextBoxControl m_SampleTimeSpace;
        //是否保存测试信号
        CheckBox m_IsSapleWave;

        /// <summary>
        /// Outer container returned by GetPanel; it is built on the first call only and reused
        /// after that.
        /// </summary>
        StackPanel m_Panel;

        /// <summary>
        /// Reads the live SampleParam from the controller on every access. Handlers call Clone()
        /// and edit that result, and their edits reach the hardware only through ChangeSampleparam.
        /// </summary>
        Channel.SampleParam GetCurrentSampleParam
        {
            get { return m_Maincontroller.GetOnLineGroupChannelManage().GetSampleParam(); }
        }

        IMainController m_Maincontroller;

        IHardWareCtrl m_HardWareCtrl;

        /// <summary>
        /// Returns true when a team applies, with its id in teamId; the team-specific hardware
        /// calls are used only in that case.
        /// </summary>
        public delegate bool GetCurrentTeamIdDelegate(out int teamId);

        /// <summary>
        /// May stay null; every caller then falls back to the global, non-team hardware settings.
        /// </summary>
        public GetCurrentTeamIdDelegate GetCurrentTeamId;

        //当前模块是否修改了参数
        bool m_IsInternalStartOrStopSample;

        /// <summary>
        /// Raised after a sample-rate change, a save-wave toggle or a sample-interval change; the
        /// delay, duration, trigger, high-speed, clock and mode edits do not raise it.
        /// </summary>
        public event Action SampleFreqChangedEvent;

        /// <summary>
        /// Raised at the end of every InitListRate, which means on every InitUI pass that gets past
        /// the internal-restart guard.
        /// </summary>
        public event Action RefreshFreqListEvent;

        /// <summary>
        /// Only creates and wires controls. m_Maincontroller, m_HardWareCtrl and m_SampleFreqConfig
        /// stay unset until SetParam, and any handler fired before that would dereference them.
        /// </summary>
        public AnalogSetupHelper()
        {
            m_IsInternalStartOrStopSample = false;

            //3-第1行-快速采样
            m_HighSpeedCheckBox = new CheckBox() { Content = MultiLanguage.GetText(1958) };
            m_HighSpeedCheckBox.Click += new RoutedEventHandler(m_HighSpeedCheckBox_Click);
            m_SampleFreqConfig = null;
            m_LowFreq = new SampleFreqControl(154);
            m_HighFreq = new SampleFreqControl(1960);
            m_TipHZ = new TextBlock() { Text = "", VerticalAlignment = VerticalAlignment.Center, Visibility = Visibility.Collapsed };


            m_RadiobtnSampleFreqInt = new RadioButton() { TabIndex = 0, Margin = new Thickness(10, 0, 0, 0), Content = MultiLanguage.GetText(428) };
            m_RadiobtnAnalysisFreqInt = new RadioButton() { TabIndex = 1, Content = MultiLanguage.GetText(429), Margin = new Thickness(5, 0, 5, 0) };
            m_RadiobtnSampleFreqInt.Click += new RoutedEventHandler(FreqQueryChange);
            m_RadiobtnAnalysisFreqInt.Click += new RoutedEventHandler(FreqQueryChange);

            //采装延时
            m_DelayTimeControl = new TextBoxControl(1961, 1963, new KeyEventHandler(DelayTime_KeyDown), new RoutedEventHandler(DelayTime_LostFocus));
            //采样时长
            m_SampleTimeControl = new TextBoxControl(1962, 1963, new KeyEventHandler(SampleTime_KeyDown), new RoutedEventHandler(SampleTime_LostFocus));
            //触发时间
            m_TrigTimeControl = new TextBoxControl(1972, 1963, new KeyEventHandler(TrigTime_KeyDown), new RoutedEventHandler(TrigTime_LostFocus));
            //时钟模式
            m_SyncClock = new CheckBox() { Content = MultiLanguage.GetText(460), VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(3, 0, 0, 0) };
            m_SyncClock.Click += new RoutedEventHandler(m_SyncClock_Click);

            //采样时间间隔
            m_SampleTimeSpace = new TextBoxControl(1979, 1963, new KeyEventHandler(SampleTimeSpace_KeyDown), new RoutedEventHandler(SampleTimeSpace_LostFocus));
            //是否保存测试信号
            m_IsSapleWave = new CheckBox() { Content = MultiLanguage.GetText(1980), VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(3, 0, 0, 0) };
            m_IsSapleWave.Click += new RoutedEventHandler(m_IsSapleWave_Click);
        }

        //采装延时
        void DelayTime_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the value the same way leaving the field does.
            if (e.Key == Key.Return)
            {
                DelayTime_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// Commits a new delay. It must parse, fall within 0 to 60 inclusive, differ from the
        /// stored delay and be strictly below the sample duration. For example, with m_HighTime =
        /// 10, 9.5 is accepted but 10 is rejected. A rejected value is reverted by InitUI, which
        /// rewrites the box from the stored parameter.
        /// </summary>
        void DelayTime_LostFocus(object sender, RoutedEventArgs e)
        {
            SampleParam Param = GetCurrentSampleParam.Clone();
            string newstrDelayTime = m_DelayTimeControl.GetText();

            float newHighDelayTime;
            if (string.IsNullOrEmpty(newstrDelayTime)
             || !float.TryParse(newstrDelayTime, out newHighDelayTime)
             || (newHighDelayTime < 0)
             || (newHighDelayTime > 60)
             || (Param.m_HighDelayTime == newHighDelayTime)
             || (newHighDelayTime >= Param.m_HighTime))
            {
                InitUI();
                return;
            }

            // The flag keeps InitUI inert while sampling is stopped, changed and restarted; it is
            // cleared before the final InitUI so that call really refreshes.
            m_IsInternalStartOrStopSample = true;
            m_Maincontroller.StopSample(false);
            Param.m_HighDelayTime = newHighDelayTime;
            m_HardWareCtrl.ChangeSampleparam(Param);
            m_Maincontroller.ScopSample();
            m_IsInternalStartOrStopSample = false;

            InitUI();
        }
        //采样时长
        void SampleTime_KeyDown(object sender, KeyEventArgs e)
        {
            // Passes nulls; SampleTime_LostFocus does not use its arguments.
            if (e.Key == Key.Return)
            {
                SampleTime_LostFocus(null, null);
            }
        }

        /// <summary>
        /// Commits a new duration. It must parse, be above 0 and at most 180, differ from the
        /// current value and be strictly greater than the delay. For example, with a delay of 2, an
        /// entry of 2 is reverted but 2.1 is applied.
        /// </summary>
        void SampleTime_LostFocus(object sender, RoutedEventArgs e)
        {
            SampleParam Param = GetCurrentSampleParam.Clone();
            string sampletime = m_SampleTimeControl.GetText();

            float newSampleTime;

            if (string.IsNullOrEmpty(sampletime)
              || !float.TryParse(sampletime, out newSampleTime)
              || (newSampleTime <= 0.000)
              || (newSampleTime > 180.000)
              || (Param.m_HighTime == newSampleTime)
              || (newSampleTime <= Param.m_HighDelayTime))
            {
                InitUI();
                return;
            }

            m_IsInternalStartOrStopSample = true;
            m_Maincontroller.StopSample(false);
            Param.m_HighTime = newSampleTime;
            m_HardWareCtrl.ChangeSampleparam(Param);
            m_Maincontroller.ScopSample();
            m_IsInternalStartOrStopSample = false;

            InitUI();
        }

        //触发时间
        void TrigTime_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TrigTime_LostFocus(null, null);
            }
        }

        /// <summary>
        /// Commits a new trigger time. Unlike delay and duration there is no range check; any
        /// parseable float that differs from the current value is applied.
        /// </summary>
        void TrigTime_LostFocus(object sender, RoutedEventArgs e)
        {
            SampleParam Param = GetCurrentSampleParam.Clone();
            string triggertime = m_TrigTimeControl.GetText();

            float currentTrigtime = Param.m_TrigTime;//目前触发时间是完整的浮点
            float newTrigTime;

            if (string.IsNullOrEmpty(triggertime)
             || !float.TryParse(triggertime, out newTrigTime)
             || (currentTrigtime == newTrigTime))
            {
                InitUI();
                return;
            }

            m_IsInternalStartOrStopSample = true;
            m_Maincontroller.StopSample(false);
            Param.m_TrigTime = newTrigTime;
            m_HardWareCtrl.ChangeSampleparam(Param);
            m_Maincontroller.ScopSample();
            m_IsInternalStartOrStopSample = false;

            InitUI();
        }

        /// <summary>
        /// Applies the high-speed flag with no validation. The InitUI that follows also re-runs
        /// SetVisibility, which shows or hides the high-rate, delay, duration and trigger rows
        /// according to the new state.
        /// </summary>
        void m_HighSpeedCheckBox_Click(object sender, RoutedEventArgs e)
        {
            bool ischeck = m_HighSpeedCheckBox.IsChecked.Value;

            m_IsInternalStartOrStopSample = true;
            m_Maincontroller.StopSample(false);


            SampleParam sampleParam = GetCurrentSampleParam.Clone();
            sampleParam.m_IsUseHighSampleFreq = ischeck;
            m_HardWareCtrl.ChangeSampleparam(sampleParam);
            m_Maincontroller.ScopSample();
            m_IsInternalStartOrStopSample = false;
            InitUI();
        }

        //同步时钟
        void m_SyncClock_Click(object sender, RoutedEventArgs e)
        {
            // The field is assigned in the constructor, so this guard only matters if the handler
            // runs before construction completes.
            if (m_SyncClock == null)
            {
                return;
            }
            // Checked maps to clock mode 1 and unchecked to 0. InitClockMode reads the mode back,
            // treating any non-zero value as checked.
            int clockMode;
            bool isCheck = m_SyncClock.IsChecked.Value;
            if (isCheck)
            {
                clockMode = 1;
            }
            else
            {
                clockMode = 0;
            }

            m_IsInternalStartOrStopSample = true;
            m_Maincontroller.StopSample(false); //会修改采样模式

            // Clock mode goes through its own hardware call rather than through SampleParam; the
            // following InitUI disables the frequency panel when the mode is non-zero.
            m_HardWareCtrl.ChangeClockMode(clockMode);

            m_Maincontroller.ScopSample();
            m_IsInternalStartOrStopSample = false;
            InitUI();
        }
        //是否保存测试信号		
        void m_IsSapleWave_Click(object sender, RoutedEventArgs e)
        {
            // Flips only m_bSampleWaveData on a fresh clone before restarting; listeners are
            // notified after the UI has been reloaded.
            bool isCheck = m_IsSapleWave.IsChecked.Value;

            m_IsInternalStartOrStopSample = true;
            m_Maincontroller.StopSample(false);

            SampleParam sampleParam = GetCurrentSampleParam.Clone();
            sampleParam.m_bSampleWaveData = isCheck;
            m_HardWareCtrl.ChangeSampleparam(sampleParam);
            m_Maincontroller.ScopSample();
            m_IsInternalStartOrStopSample = false;
            InitUI();

            if (SampleFreqChangedEvent != null)
            {
                SampleFreqChangedEvent();
            }
        }

        //采样时间间隔
        void SampleTimeSpace_LostFocus(object sender, RoutedEventArgs e)
        {
            SampleParam Param = GetCurrentSampleParam.Clone();
            string sampleTimespace = m_SampleTimeSpace.GetText();

            int currentSampleInterval = Param.m_nSampleInterval;
            int newSampleInterval;

            if (string.IsNullOrEmpty(sampleTimespace)
              || !int.TryParse(sampleTimespace, out newSampleInterval)
              || (currentSampleInterval == newSampleInterval))
            {
                InitUI();
                return;
            }

            m_IsInternalStartOrStopSample = true;
            m_Maincontroller.StopSample(false);

            Param.m_nSampleInterval = newSampleInterval;
            m_HardWareCtrl.ChangeSampleparam(Param);

            m_Maincontroller.ScopSample();
            m_IsInternalStartOrStopSample = false;
            InitUI();

            if (SampleFreqChangedEvent != null)
            {
                SampleFreqChangedEvent();
            }
        }

        void SampleTimeSpace_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Forwards sender and the key event; the lost-focus logic reads neither.
                SampleTimeSpace_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// Width is applied to both rate combo boxes so the low and high rows stay aligned.
        /// </summary>
        public void SetComBoSampleFreqWidth(double mWidth)
        {
            m_LowFreq.m_CmbRate.Width = mWidth;
            m_HighFreq.m_CmbRate.Width = mWidth;
        }

        /// <summary>
        /// Groups one rate control as label, combo box and unit text for the horizontal layout.
        /// </summary>
        StackPanel GetPannel(SampleFreqControl ctl)
        {
            StackPanel m_Pannel = new StackPanel() { Orientation = Orientation.Horizontal };
            m_Pannel.Children.Add(ctl.m_TbSampleFreq);
            m_Pannel.Children.Add(ctl.m_CmbRate);
            m_Pannel.Children.Add(ctl.m_TbHZ);
            return m_Pannel;
        }

        /// <summary>
        /// Groups one text-entry control as header, box and suffix for the horizontal layout.
        /// </summary>
        StackPanel GetPanel(TextBoxControl ctl)
        {
            StackPanel stackpanel = new StackPanel() { Orientation = Orientation.Horizontal };
            stackpanel.Children.Add(ctl.m_TbHeader);
            stackpanel.Children.Add(ctl.m_txtBox);
            stackpanel.Children.Add(ctl.m_TbSuffix);
            return stackpanel;
        }

        /// <summary>
        /// Sets the attached Grid row and column properties before adding the element, so it lands
        /// in the right cell.
        /// </summary>
        void AddControlToGrid(Grid grid, FrameworkElement element, int row, int column)
        {
            element.SetValue(Grid.RowProperty, row);
            element.SetValue(Grid.ColumnProperty, column);
            grid.Children.Add(element);
        }

        /// <summary>
        /// Makes a horizontal panel placed at column 1 and spanning four columns, which reaches the
        /// star column. It is used for rows that do not follow the label/input/suffix pattern.
        /// </summary>
        StackPanel GetStackPanel(int row)
        {
            StackPanel m_ContentPanel = new StackPanel()
            {
                Orientation = Orientation.Horizontal
            };
            m_ContentPanel.SetValue(Grid.RowProperty, row);
            m_ContentPanel.SetValue(Grid.ColumnProperty, 1);
            m_ContentPanel.SetValue(Grid.ColumnSpanProperty, 4);
            return m_ContentPanel;
        }

        /// <summary>
        /// Builds the layout once. In both branches the sync-clock checkbox is kept outside
        /// m_SamplFreqPanel, so when InitClockMode disables that panel for synced clock mode, the
        /// clock checkbox stays usable to switch back.
        /// </summary>
        void FillPanel(bool isHorizon)
        {
            if (isHorizon)
            {
                StackPanel m_StackPanel = new StackPanel()
                {
                    Orientation = Orientation.Horizontal
                };

                // m_SamplFreqPanel holds everything except the sync clock; InitClockMode toggles
                // its IsEnabled.
                m_SamplFreqPanel = m_StackPanel;
                m_Panel = new StackPanel() { Orientation = Orientation.Horizontal };

                //高速采样
                m_StackPanel.Children.Add(m_HighSpeedCheckBox);

                //低频
                StackPanel tempPanel = GetPannel(m_LowFreq);

                tempPanel.Margin = new Thickness(10, 0, 0, 0);
                m_StackPanel.Children.Add(tempPanel);
                //高频
                tempPanel = GetPannel(m_HighFreq);
                tempPanel.Margin = new Thickness(10, 0, 0, 0);
                m_StackPanel.Children.Add(tempPanel);

                m_StackPanel.Children.Add(m_RadiobtnSampleFreqInt);
                m_StackPanel.Children.Add(m_RadiobtnAnalysisFreqInt);
                m_StackPanel.Children.Add(m_TipHZ);

                //采装延时
                tempPanel = GetPanel(m_DelayTimeControl);
                tempPanel.Margin = new Thickness(10, 0, 0, 0);
                m_StackPanel.Children.Add(tempPanel);

                //采样时长
                tempPanel = GetPanel(m_SampleTimeControl);
                tempPanel.Margin = new Thickness(10, 0, 0, 0);
                m_StackPanel.Children.Add(tempPanel);

                //触发时间
                tempPanel = GetPanel(m_TrigTimeControl);
                tempPanel.Margin = new Thickness(10, 0, 0, 0);
                m_StackPanel.Children.Add(tempPanel);
                //采样时间间隔
                tempPanel = GetPanel(m_SampleTimeSpace);
                tempPanel.Margin = new Thickness(10, 0, 0, 0);
                m_StackPanel.Children.Add(tempPanel);

                m_StackPanel.Children.Add(m_IsSapleWave);

                m_Panel.Children.Add(m_StackPanel);
                m_Panel.Children.Add(m_SyncClock);
            }
            else
            {
                // The vertical layout uses a grid of ten auto-height rows, from 0 to 9, with one
                // element group per row.
                m_Panel = new StackPanel();
                Grid grid = new Grid();
                m_SamplFreqPanel = grid;

                for (int i = 0; i < 10; i++)
                {
                    grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                }

                // The columns are a fixed 10-pixel indent, then three auto columns for label,
                // input and suffix, then a star column that takes the remaining width.
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(10, GridUnitType.Pixel) });
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

                AddControlToGrid(grid, m_HighSpeedCheckBox, 0, 1);

                AddControlToGrid(grid, m_LowFreq.m_TbSampleFreq, 1, 1);
                AddControlToGrid(grid, m_LowFreq.m_CmbRate, 1, 2);
                AddControlToGrid(grid, m_LowFreq.m_TbHZ, 1, 3);

                AddControlToGrid(grid, m_HighFreq.m_TbSampleFreq, 2, 1);
                AddControlToGrid(grid, m_HighFreq.m_CmbRate, 2, 2);
                AddControlToGrid(grid, m_HighFreq.m_TbHZ, 2, 3);

                StackPanel tempPanel = GetStackPanel(3);
                tempPanel.Children.Add(m_RadiobtnSampleFreqInt);
                tempPanel.Children.Add(m_RadiobtnAnalysisFreqInt);
                grid.Children.Add(tempPanel);

                tempPanel = GetStackPanel(4);
                tempPanel.Children.Add(m_TipHZ);
                grid.Children.Add(tempPanel);

                AddControlToGrid(grid, m_DelayTimeControl.m_TbHeader, 5, 1);
                AddControlToGrid(grid, m_DelayTimeControl.m_txtBox, 5, 2);
                AddControlToGrid(grid, m_DelayTimeControl.m_TbSuffix, 5, 3);

                AddControlToGrid(grid, m_SampleTimeControl.m_TbHeader, 6, 1);
                AddControlToGrid(grid, m_SampleTimeControl.m_txtBox, 6, 2);
                AddControlToGrid(grid, m_SampleTimeControl.m_TbSuffix, 6, 3);

                AddControlToGrid(grid, m_TrigTimeControl.m_TbHeader, 7, 1);
                AddControlToGrid(grid, m_TrigTimeControl.m_txtBox, 7, 2);
                AddControlToGrid(grid, m_TrigTimeControl.m_TbSuffix, 7, 3);

                AddControlToGrid(grid, m_SampleTimeSpace.m_TbHeader, 8, 1);
                AddControlToGrid(grid, m_SampleTimeSpace.m_txtBox, 8, 2);
                AddControlToGrid(grid, m_SampleTimeSpace.m_TbSuffix, 8, 3);

                tempPanel = GetStackPanel(9);
                tempPanel.Children.Add(m_IsSapleWave);
                grid.Children.Add(tempPanel);


                m_Panel.Children.Add(grid);

                // The sync clock sits in its own indented panel below the grid, outside the part
                // that InitClockMode disables.
                tempPanel = new StackPanel()
                {
                    Margin = new Thickness(10, 2, 0, 0)
                };
                tempPanel.Children.Add(m_SyncClock);
                m_Panel.Children.Add(tempPanel);
            }
        }


        /// <summary>
        /// isHorizon takes effect only on the first call. Later calls return the panel already
        /// built, whatever layout they request.
        /// </summary>
        public StackPanel GetPanel(bool isHorizon)
        {
            if (m_Panel == null)
            {
                FillPanel(isHorizon);
            }
            return m_Panel;
        }

        /// <summary>
        /// Must be called before the panel is used. It stores the controller, the hardware
        /// interface and the team-id callback, builds the rate configuration from the controller's
        /// query object, and then fills every control through InitUI.
        /// </summary>
        public void SetParam(IMainController maincontroller, GetCurrentTeamIdDelegate m_GetCurrentTeamId)
        {
            m_Maincontroller = maincontroller;
            m_HardWareCtrl = maincontroller.GetHardWareCtrl();
            GetCurrentTeamId = m_GetCurrentTeamId;

            //高低频使用的采样率来自同一个表
            m_SampleFreqConfig = new SampleFreqConfig(maincontroller.GetQuery());
            InitUI();
        }

        void InitClockMode()
        {
            // Mode 0 leaves the box unchecked; any other value checks it and disables the sampling
            // panel.
            int clockMode = m_HardWareCtrl.GetClockMode();
            bool isCheck = false;
            if (clockMode == 0)
            {
                isCheck = false;
            }
            else
            {
                isCheck = true;
            }
            m_SyncClock.IsChecked = isCheck;

            // The checkbox is hidden entirely when the hardware cannot switch clock modes, but its
            // checked state is still synced above.
            m_SyncClock.Visibility = m_HardWareCtrl.IsSupportSwitchClockMode() ? Visibility.Visible : Visibility.Collapsed;

            // m_SamplFreqPanel is null until GetPanel has run, so InitUI can run before layout
            // without failing here.
            if (m_SamplFreqPanel != null)
            {
                m_SamplFreqPanel.IsEnabled = !isCheck;
            }
        }

        /// <summary>
        /// Reloads every control from the current SampleParam and the hardware. The order matters:
        /// SetVisibility reads the high-speed checkbox that is set above, and DispalyText reads the
        /// high-rate row visibility that SetVisibility has just set. InitListRate can itself change
        /// the rate on the hardware and re-enter InitUI through ModifySampleFreq.
        /// </summary>
        public void InitUI()
        {
            // Skips the refresh while a handler is between StopSample and ScopSample; the handler
            // calls InitUI itself once the flag is cleared.
            if (m_IsInternalStartOrStopSample)
            {
                return;
            }

            SampleParam Param = GetCurrentSampleParam.Clone();

            //快速采样
            m_HighSpeedCheckBox.IsChecked = Param.m_IsUseHighSampleFreq;
            //采装延时
            m_DelayTimeControl.SetText(Param.m_HighDelayTime.ToString());
            //采样时长
            m_SampleTimeControl.SetText(Param.m_HighTime.ToString());
            //触发时间
            m_TrigTimeControl.SetText(Param.m_TrigTime.ToString());
            //采样时间间隔 
            m_SampleTimeSpace.SetText(Param.m_nSampleInterval.ToString());
            //是否保存测试信号
            m_IsSapleWave.IsChecked = Param.m_bSampleWaveData;

            SetSampleMode();
            InitListRate();
            InitFreqTipInfo();

            InitClockMode();
            SetVisibility();

            DispalyText();
        }

        /// <summary>
        /// Returns true only when sampling is running and it is not scope sampling.
        /// </summary>
        bool IsStoreData()
        {
            bool isStore = false;
            //采样中,示波中不在存储态
            if (m_Maincontroller.IsSampling() && !m_Maincontroller.IsScopeSample())
            {
                isStore = true;
            }
            return isStore;
        }

        /// <summary>
        /// Derives row visibility from instrument capabilities. needShow is true when the device
        /// supports snapshot or high/low sampling and neither instrument type 159 nor 160 is
        /// present. For example, a device with snapshot support and no such type, with high speed
        /// checked, shows the high-rate, delay and duration rows.
        /// </summary>
        void SetVisibility()
        {
            bool isContentnioussSample = false;
            if (m_Maincontroller.IsExistDefInstrumentType(159) || m_Maincontroller.IsExistDefInstrumentType(160))
            {
                isContentnioussSample = true;
            }

            bool isHighSampleModel = m_Maincontroller.IsSupportSnapShot() || m_Maincontroller.IsSupportHLSample();

            bool needShow = isHighSampleModel && !isContentnioussSample;

            bool isUseHighSpeed = m_HighSpeedCheckBox.IsChecked.Value;

            //三行
            m_HighSpeedCheckBox.Visibility = GetVisibility(needShow); //第一行
            m_HighFreq.SetVisible(needShow && isUseHighSpeed);
            m_DelayTimeControl.SetVisible(needShow && isUseHighSpeed);
            m_SampleTimeControl.SetVisible(needShow && isUseHighSpeed);



            // The ini file is read again on each call; the trigger-time row appears only when this
            // key reads non-zero, with 0 as the fallback argument.
            CommonIniFile ini = new CommonIniFile(ValteRio.HardWareCfgPath);

            bool showTrigTime = ini.ReadInt("SystemParameter", "IsBetonProject", 0) != 0;
            m_TrigTimeControl.SetVisible(needShow && isUseHighSpeed && showTrigTime);

            // The interval and save-wave controls appear only when one of those instrument types
            // is present, which is exactly when the high-speed rows are hidden.
            m_SampleTimeSpace.SetVisible(isContentnioussSample);
            m_IsSapleWave.Visibility = GetVisibility(isContentnioussSample);

            // In that continuous case the low-rate row is also hidden.
            if (isContentnioussSample)
            {
                m_LowFreq.SetVisible(false);
            }
        }

        /// <summary>
        /// Chooses between two header texts for the low-rate row depending on whether the high-rate
        /// row is showing; it relies on SetVisibility having run first.
        /// </summary>
        void DispalyText()
        {
            bool isHighFreqVisible = m_HighFreq.IsVisible();
            int textID = 0;
            if (isHighFreqVisible)
            {
                textID = 1959;
            }
            else
            {
                textID = 154;
            }
            m_LowFreq.SetHeaderText(textID);
        }

        Visibility GetVisibility(bool isVisible)
        {
            if (isVisible == false)
            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        /// <summary>
        /// Reads the frequency mode and the allowed-mode value from the team when the callback
        /// reports one, otherwise from the global settings. Mode 0 checks the first radio button
        /// and any other value checks the second.
        /// </summary>
        void SetSampleMode()
        {
            int frequencyMode = -1;
            int allowFreqMode = -1;
            bool isGroupProject = false;

            int teamId = 0;

            if (m_HardWareCtrl.IsUseGrouping() && GetCurrentTeamId != null)
            {
                isGroupProject = GetCurrentTeamId(out teamId);
            }

            if (isGroupProject)
            {
                frequencyMode = m_HardWareCtrl.GetTeamFrequencyMode(teamId);
                allowFreqMode = m_HardWareCtrl.GetTeamAllowFreqMode(teamId);
            }
            else
            {
                frequencyMode = m_HardWareCtrl.GetFrequencyMode();
                allowFreqMode = m_HardWareCtrl.GetAllowFreqMode();
            }

            m_RadiobtnSampleFreqInt.IsChecked = (frequencyMode == 0);
            m_RadiobtnAnalysisFreqInt.IsChecked = frequencyMode != 0;

            // When the allowed-mode value is 1 or 2, both radio buttons are hidden, so the user
            // can switch modes only when it is some other value.
            if (allowFreqMode == 1 || allowFreqMode == 2)
            {
                m_RadiobtnSampleFreqInt.Visibility = Visibility.Collapsed;
                m_RadiobtnAnalysisFreqInt.Visibility = Visibility.Collapsed;
            }
            else
            {
                m_RadiobtnSampleFreqInt.Visibility = Visibility.Visible;
                m_RadiobtnAnalysisFreqInt.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Fills both rate combo boxes. The low row uses the team or global rate list and current
        /// rate. The high row always uses the global list together with m_HighSampleFreq from the
        /// SampleParam.
        /// </summary>
        void InitListRate()
        {
            float curSampleFreq;

            float[] sampleFreqs;
            int teamId = 0;

            bool isGroupProject = false;

            if (m_HardWareCtrl.IsUseGrouping() && GetCurrentTeamId != null)
            {
                isGroupProject = GetCurrentTeamId(out teamId);
            }

            if (isGroupProject)
            {
                sampleFreqs = m_HardWareCtrl.GetTeamSampleFreqList(teamId);
                curSampleFreq = m_HardWareCtrl.GetTeamSampleFreq(teamId);
            }
            else
            {
                sampleFreqs = m_HardWareCtrl.GetSampleFreqList();
                curSampleFreq = m_HardWareCtrl.GetSampleFreq();
            }

            // This call can clamp the low rate and push it to hardware, which re-enters InitUI
            // before the high row is filled.
            FillSampleFreq(false, curSampleFreq, sampleFreqs, m_LowFreq);

            SampleParam Param = GetCurrentSampleParam.Clone();
            FillSampleFreq(true, Param.m_HighSampleFreq, m_HardWareCtrl.GetSampleFreqList(), m_HighFreq);

            if (RefreshFreqListEvent != null)
            {
                RefreshFreqListEvent();
            }
        }

        /// <summary>
        /// Filters the list and possibly adjusts the current rate before binding both to the combo
        /// box, so the box never lists rates that CheckSampleFreqList excluded.
        /// </summary>
        void FillSampleFreq(bool isCheckHigh, float currentSampleFreq, float[] lstSampleFreq, SampleFreqControl sampleFreqControl)
        {
            float[] valueArr = CheckSampleFreqList(isCheckHigh, lstSampleFreq, ref currentSampleFreq);

            InitSampleFreqComboBox(sampleFreqControl, currentSampleFreq, valueArr);
        }

        //返回有效的采样序列,并刷新当前值频率
        float[] CheckSampleFreqList(bool isCheckHigh, float[] lstSampleFreq, ref float currentSampleFreq)
        {
            // No filtering happens unless the configuration limits rates, high-speed sampling is
            // on and the list is non-empty; in all other cases the list and current rate pass
            // through unchanged.
            if (m_SampleFreqConfig.IsLimitSampleFreq == false)
            {
                return lstSampleFreq;
            }
            SampleParam Param = GetCurrentSampleParam.Clone();
            if (Param.m_IsUseHighSampleFreq == false)
            {
                return lstSampleFreq;
            }
            if (lstSampleFreq.Length == 0)
            {
                return lstSampleFreq;
            }
            bool isModify = false;

            List<float> lstSampleFreqEffect = new List<float>();
            // The high row keeps rates at or above MinFreqOfHigh and raises the current rate to
            // the first kept entry if it is lower. For example, with {100, 1000, 10000, 50000} and
            // a minimum of 10000, the list becomes {10000, 50000} and a current rate of 1000
            // becomes 10000.
            if (isCheckHigh)
            {
                for (int i = 0; i < lstSampleFreq.Length; i++)
                {
                    float val = lstSampleFreq[i];
                    if (val >= m_SampleFreqConfig.MinFreqOfHigh)
                    {
                        lstSampleFreqEffect.Add(val);
                    }
                }
                // If nothing survives the filter, the current rate is kept as it is and an empty
                // list is returned.
                float minVal = lstSampleFreqEffect.Count > 0 ? lstSampleFreqEffect[0] : currentSampleFreq;
                if (currentSampleFreq < minVal)
                {
                    currentSampleFreq = minVal;
                    isModify = true;
                }
            }
            else
            {
                // The low row keeps rates at or below MaxFreqOfLow and lowers the current rate to
                // the last kept entry if it is higher.
                for (int i = 0; i < lstSampleFreq.Length; i++)
                {
                    float val = lstSampleFreq[i];
                    if (val <= m_SampleFreqConfig.MaxFreqOfLow)
                    {
                        lstSampleFreqEffect.Add(val);
                    }
                }
                float maxVal = lstSampleFreqEffect.Count > 0 ? lstSampleFreqEffect[lstSampleFreqEffect.Count - 1] : currentSampleFreq;
                if (currentSampleFreq > maxVal)
                {
                    currentSampleFreq = maxVal;
                    isModify = true;
                }
            }

            //刷新频率到采集器
            if (isModify)
            {
                // A clamped rate is written to hardware with a null combo box, so no tip is shown.
                // The InitUI this triggers re-runs this check, and recursion continues only while
                // the rate read back still needs clamping.
                ModifySampleFreq(currentSampleFreq, isCheckHigh, null);
            }
            return lstSampleFreqEffect.ToArray();
        }

        /// <summary>
        /// Stores the current rate and the numeric list on the control, so cbRate_SelectionChanged
        /// can map a selected index back to a value.
        /// </summary>
        void InitSampleFreqComboBox(SampleFreqControl control, float currentFreq, float[] lstSampleFreqValue)
        {
            control.m_CurrentSampleFreq = currentFreq;
            control.FillListSampleFreqValue(lstSampleFreqValue);

            List<string> lstSampleFreqString = new List<string>();
            foreach (float sampleFreq in lstSampleFreqValue)
            {
                float val = (float)sampleFreq;
                lstSampleFreqString.Add(ObdeVio.ExtFun.FreqFormat(val));
            }
            control.FillListSampleFreqString(lstSampleFreqString);

            ComboBox cmbSampleFreq = control.m_CmbRate;
            //!不能随时购除,否则会造成冲频采和应变分析仪相关字段频率自动修改.
            cmbSampleFreq.SelectionChanged -= new SelectionChangedEventHandler(cbRate_SelectionChanged);
            cmbSampleFreq.Items.Clear();

            cmbSampleFreq.Items.AddRange(lstSampleFreqString);
            // Selects the first entry exactly equal to the current rate; if none matches, no index
            // is set here.
            for (int i = 0; i < lstSampleFreqValue.Length; i++)
            {
                if (lstSampleFreqValue[i] == currentFreq)
                {
                    cmbSampleFreq.SelectedIndex = i;
                    break;
                }
            }

            cmbSampleFreq.SelectionChanged += new SelectionChangedEventHandler(cbRate_SelectionChanged);
        }

        //采样频率选择
        void cbRate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An index of -1 occurs while the list is cleared or nothing is selected, and it is
            // ignored.
            ComboBox combox = sender as ComboBox;
            int selectIndex = combox.SelectedIndex;
            if (selectIndex == -1)
            {
                return;
            }
            // Relies on the combo box's Tag holding its owning SampleFreqControl; the selected
            // index is looked up in that control's numeric list.
            SampleFreqControl control = combox.Tag as SampleFreqControl;

            float selectFreq = control.m_ListSampleFreqValue[selectIndex];

            //高频通道区分
            bool isHigh = control == m_HighFreq;
            float curSampleFreq = control.m_CurrentSampleFreq;
            // Selecting the rate that is already current does nothing, so there is no restart.
            if (selectFreq != curSampleFreq)
            {
                ModifySampleFreq(selectFreq, isHigh, combox);
            }
        }

        //设置采样频率.并显示TIP信息
        void ModifySampleFreq(float selectFreq, bool isHighFreq, ComboBox cmbSampleFreq)
        {
            m_IsInternalStartOrStopSample = true;
            m_Maincontroller.StopSample(false);
            List<int> resList;
            if (isHighFreq)
            {
                SampleParam sampleParam = GetCurrentSampleParam.Clone();
                sampleParam.m_HighSampleFreq = selectFreq;
                resList = m_HardWareCtrl.ChangeSampleparam(sampleParam);
            }
            else
            {
                bool isGroupProject = false;
                int teamId = 0;

                if (m_HardWareCtrl.IsUseGrouping() && GetCurrentTeamId != null)
                {
                    isGroupProject = GetCurrentTeamId(out teamId);
                }

                if (isGroupProject)
                {
                    resList = m_HardWareCtrl.ChangeTeamSampleFreq(teamId, selectFreq);
                }
                else
                {
                    resList = m_HardWareCtrl.ChangeSampleFreq(selectFreq);
                }
            }

            var maincontroller = m_Maincontroller;

            // When the system parameter m_bUseChangeHighSpeed is off and the hardware is currently
            // in a supported high-speed mode that also supports normal sampling, high-speed
            // sampling is switched off. The value 20 and then that call's codes are appended to
            // the result list.
            if (!maincontroller.GetSystemParam().m_bUseChangeHighSpeed
                && m_HardWareCtrl.IsSupportHighSpeedSample()
                && m_HardWareCtrl.IsHighSpeedSample()
                && m_HardWareCtrl.IsSupportNormalSample())
            {
                List<int> hresList = m_HardWareCtrl.ChangeHighSpeedSample(false);
                resList.Add(20);
                resList.AddRange(hresList);
            }

            // The tip appears only for user selections, which pass their combo box. It is built
            // from the hardware rate read after the change and from the collected codes.
            if (cmbSampleFreq != null)
            {
                var softSampleParam = maincontroller.GetOnLineGroupChannelManage().m_SoftSampleParam;
                List<string> lstShowInfo = softSampleParam.GetShowInfo(m_HardWareCtrl.GetSampleFreq(), resList);
                cmbSampleFreq.ShowTip(lstShowInfo, 10);
            }
            // Restarts sampling and clears the flag before InitUI, so the refresh shows the rate
            // the hardware actually accepted.
            m_Maincontroller.ScopSample();
            m_IsInternalStartOrStopSample = false;
            InitUI();
            if (SampleFreqChangedEvent != null)
            {
                SampleFreqChangedEvent();
            }
        }

        //频率查询模式
        void FreqQueryChange(object sender, RoutedEventArgs e)
        {
            // The clicked button's TabIndex is the mode written to hardware: 0 for the first radio
            // button and 1 for the second.
            RadioButton RadiobtnFreqQuery = sender as RadioButton;
            m_IsInternalStartOrStopSample = true;
            m_Maincontroller.StopSample(false);
            bool isGroupProject = false;
            int teamId = 0;

            if (m_HardWareCtrl.IsUseGrouping() && GetCurrentTeamId != null)
            {
                isGroupProject = GetCurrentTeamId(out teamId);
            }

            if (isGroupProject)
            {
                m_HardWareCtrl.SetTeamFrequencyMode(teamId, RadiobtnFreqQuery.TabIndex);
            }
            else
            {
                m_HardWareCtrl.SetFrequencyMode(RadiobtnFreqQuery.TabIndex);
            }

            m_Maincontroller.ScopSample();
            m_IsInternalStartOrStopSample = false;
            InitUI();
        }

        /// <summary>
        /// Builds the total-sample-time hint and shows it only when GetSampleTime succeeds and the
        /// first channel group uses continuous sampling. The text is set even when the hint stays
        /// hidden.
        /// </summary>
        void InitFreqTipInfo()
        {
            Visibility tipVisibility = Visibility.Collapsed;
            string tipInfo = "";
            if (m_Maincontroller != null)
            {
                int totalTime;
                bool isSuceess = m_Maincontroller.GetSampleTime(out totalTime);
                if (isSuceess)
                {
                    string tipFixedInfo = MultiLanguage.GetText(7019);
                    TimeSpan ts = TimeSpan.FromSeconds(totalTime);
                    tipInfo = tipFixedInfo + GetTimeStr(ts);
                }
                //需要连续采样且未开始采样
                if (isSuceess)
                {
                    List<ChannelGroup> lstChannelGroup = m_Maincontroller.GetOnLineGroupChannelManage().GetAllChannelGroup();
                    if (lstChannelGroup != null && lstChannelGroup.Count > 0)
                    {
                        // Only the first group is checked, on the basis that all groups share the
                        // continuous-sampling setting used here.
                        ChannelGroup channelGroup = lstChannelGroup[0];
                        SampleParam sampleParams = channelGroup.GetSampleParam();
                        bool isContinueSample = sampleParams.IsContinueSample();
                        if (isContinueSample)
                        {
                            tipVisibility = Visibility.Visible;
                        }
                    }
                }
            }
            m_TipHZ.Visibility = tipVisibility;
            m_TipHZ.Text = tipInfo;
        }

        /// <summary>
        /// Formats the time as whole days, then the remainder. For example, 90061 seconds is one
        /// day plus 3661 seconds, which gives "1", the day text, a space and then "01:01:01" from
        /// TimeSpan.ToString.
        /// </summary>
        private string GetTimeStr(TimeSpan timeSpan)
        {
            string timeStr = "";
            int days = timeSpan.Days;
            if (days >= 1)
            {
                timeStr = days.ToString() + MultiLanguage.GetText(379) + " ";
                // Subtracting the days leaves a span under one day, so ToString prints only hours,
                // minutes and seconds.
                timeSpan -= TimeSpan.FromDays(days);
            }

            timeStr += timeSpan.ToString();
            return timeStr;
        }
    }
}
