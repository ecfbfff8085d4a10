/*
 * Shows one channel's run and signal names and lets the user either pick a different disk signal
 * for the channel or send a recorded signal's raw data down to the hardware in packets. The layout
 * dependency properties copy their new values straight into named elements such as margins,
 * widths, orientation and label text. SetParam must be called before either button handler runs,
 * because both handlers use the controller, signal-source helper and hardware controller it
 * stores. Each handler first raises HideAllControlTextboxBesideItesSelf, then reads a
 * SignalSourceParam from DataContext and returns quietly if there is none. Each path that stops
 * sampling later calls a scope-sample method again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Common;
using ObdeVio;
using FenbeVel;
using Channel;
using Algorithm;

namespace ParamCommonControl
{
    /// <summary>
    /// ChannelItemDisk.xaml 的交互逻辑
    /// </summary>
    public partial class ChannelItemDisk : UserControl,IHide
    {
        private IMainController m_IMainController = null;
        private SignalSourceHelper m_SignalSourceHelper = null;
        private IHardWareCtrl m_HardWareCtrl = null;
        /// <summary>
        /// Maximum number of values requested from the signal file in one read. 524288 divides into
        /// exactly 256 packets of 2048.
        /// </summary>
        private const int DataCount = 524288;
        public ChannelItemDisk()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the references without checking them. The click handlers dereference the helper
        /// and the hardware controller directly, so this call must come first. ShowPercent and
        /// ClosePercent tolerate a null main controller.
        /// </summary>
        public void SetParam(IMainController _IMainController, SignalSourceHelper _SignalSourceHelper, IHardWareCtrl _HardWareCtrl)
        {
            this.m_IMainController = _IMainController;
            this.m_SignalSourceHelper = _SignalSourceHelper;
            this.m_HardWareCtrl = _HardWareCtrl;
        }

        #region SignalNameThickness
        /// <summary>
        /// The default zero margin is not pushed by the callback, because WPF only calls it when
        /// the value changes. The XAML margin on tbSignalName stays until a value is set.
        /// </summary>
        public static readonly DependencyProperty SignalNameThicknessProperty = DependencyProperty.Register("SignalNameThickness",
            typeof(Thickness), typeof(ChannelItemDisk), new FrameworkPropertyMetadata(new Thickness(0, 0, 0, 0), new PropertyChangedCallback(SignalNameThicknessChanged)));
        private static void SignalNameThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ChannelItemDisk control = d as ChannelItemDisk;
            control.tbSignalName.Margin = (Thickness)e.NewValue;
        }
        /// <summary>
        /// 信号名称到通道名称的距离
        /// </summary>
        public Thickness SignalNameThickness
        {
            get { return (Thickness)GetValue(SignalNameThicknessProperty); }
            set { SetValue(SignalNameThicknessProperty, value); }
        }
        #endregion

        #region 运行名称和信号名称的边距
        /// <summary>
        /// The default is a 5-pixel left margin. The callback copies each new value into
        /// tbRunAndSignalName.Margin.
        /// </summary>
        public static readonly DependencyProperty RunAndSignalNameThicknessProperty = DependencyProperty.Register("RunAndSignalName",
            typeof(Thickness), typeof(ChannelItemDisk), new FrameworkPropertyMetadata(new Thickness(5, 0, 0, 0), new PropertyChangedCallback(RunAndSignalNameThicknessChanged)));
        private static void RunAndSignalNameThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ChannelItemDisk control = d as ChannelItemDisk;
            control.tbRunAndSignalName.Margin = (Thickness)e.NewValue;
        }
        /// <summary>
        /// 运行名称 到信号名称的距离
        /// </summary>
        public Thickness RunAndSignalNameThickness
        {
            get { return (Thickness)GetValue(RunAndSignalNameThicknessProperty); }
            set { SetValue(RunAndSignalNameThicknessProperty, value); }
        }
        #endregion

        /// <summary>
        /// 排列方式
        /// </summary>
        #region Orientation
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation",
           typeof(Orientation), typeof(ChannelItemDisk), new FrameworkPropertyMetadata(Orientation.Horizontal, new PropertyChangedCallback(OrientationChanged)));
        /// <summary>
        /// Both this callback and ButtonPanelThicknessChanged write grid2.Margin, so whichever
        /// property changed last wins. In vertical layout the button panel gets a 5-pixel top gap.
        /// In horizontal layout the gap is removed.
        /// </summary>
        private static void OrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ChannelItemDisk control = d as ChannelItemDisk;
            Orientation ori = (Orientation)e.NewValue;
            control.sp1.Orientation = ori;
            if (ori == Orientation.Horizontal)
            {
                control.grid2.Margin = new Thickness(0, 0, 0, 0);
            }
            else
            {
                control.grid2.Margin = new Thickness(0, 5, 0, 0);
            }
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }
        #endregion

        #region IsHaveDot
        public static readonly DependencyProperty IsHaveDotProperty = DependencyProperty.Register("IsHaveDot",
           typeof(bool), typeof(ChannelItemDisk), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(IsHaveDotChanged)));
        /// <summary>
        /// Reads the localized signal label each time the property changes and appends a full-width
        /// colon when it is true. Because the callback only runs on change, leaving the property at
        /// its default false never writes this text.
        /// </summary>
        private static void IsHaveDotChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            string signalName = ObdeVio.MultiLanguage.GetText((int)IDs.Id_Signal);
            ChannelItemDisk control = d as ChannelItemDisk;
            bool isHaveDot = (bool)e.NewValue;
            if (isHaveDot)
            {
                control.tbSignalName.Text = signalName + "：";
            }
            else
            {
                control.tbSignalName.Text = signalName;
            }
        }
        /// <summary>
        /// 是否需要加冒号
        /// </summary>
        public bool IsHaveDot
        {
            get { return (bool)GetValue(IsHaveDotProperty); }
            set { SetValue(IsHaveDotProperty, value); }
        }
        #endregion

        #region DisplayStrWidth
        public static readonly DependencyProperty DisplayStrWidthProperty = DependencyProperty.Register("DisplayStrWidth",
          typeof(double), typeof(ChannelItemDisk), new FrameworkPropertyMetadata(100.0, new PropertyChangedCallback(DisplayStrWidthChanged)));
        /// <summary>
        /// Fixes the width of the combined run-and-signal-name text block.
        /// </summary>
        private static void DisplayStrWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ChannelItemDisk control = d as ChannelItemDisk;
            control.tbRunAndSignalName.Width = (double)e.NewValue;
        }
        /// <summary>
        /// 运行名称和信号名称的显示宽度
        /// </summary>
        public double DisplayStrWidth
        {
            get { return (double)GetValue(DisplayStrWidthProperty); }
            set { SetValue(DisplayStrWidthProperty, value); }
        }
        #endregion
        #region ButtonPanelThickness
        public static readonly DependencyProperty ButtonPanelThicknessProperty = DependencyProperty.Register("ButtonPanelThickness",
          typeof(Thickness), typeof(ChannelItemDisk), new FrameworkPropertyMetadata(new Thickness(0, 0, 0, 0), new PropertyChangedCallback(ButtonPanelThicknessChanged)));
        /// <summary>
        /// Overwrites whatever margin OrientationChanged last put on grid2.
        /// </summary>
        private static void ButtonPanelThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ChannelItemDisk control = d as ChannelItemDisk;
            control.grid2.Margin = (Thickness)e.NewValue;
        }
        /// <summary>
        /// 按钮面板距离顶部的值
        /// </summary>
        public Thickness ButtonPanelThickness
        {
            get { return (Thickness)GetValue(ButtonPanelThicknessProperty); }
            set { SetValue(ButtonPanelThicknessProperty, value); }
        }
        #endregion

        //通知界面修改文本框状态
        private Action<Object> m_HideAllHandler;
        /// <summary>
        /// Custom accessors over a private delegate. HideAll passes this control as the argument,
        /// so subscribers can tell which item asked the others to hide their text boxes.
        /// </summary>
        public event Action<Object> HideAllControlTextboxBesideItesSelf
        {
            add { m_HideAllHandler += value; }
            remove { m_HideAllHandler -= value; }
        }
        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        public void HideAll()
        {
            if (m_HideAllHandler != null)
            {
                m_HideAllHandler(this);
            }
        }

        /// <summary>
        /// Opens the modal signal picker, preselected with the current run and signal serials. If
        /// the user confirmed a choice, the handler writes the new selection into the param and the
        /// signal-source helper.
        /// </summary>
        private void SignalSelectClick(object sender, RoutedEventArgs e)
        {
            HideAll();
            SignalSourceParam param = this.DataContext as SignalSourceParam;
            if (param == null)
            {
                return;
            }
            SignalSelect signalSelect = new SignalSelect();
            signalSelect.Owner = Application.Current.MainWindow;
            signalSelect.SetParam(m_IMainController, param);
            signalSelect.SetSelect(param.RunSerialNum, param.SignalSerialNum);
            signalSelect.ShowDialog();
            RunInfo runInfo = null;
            Signal newSignal = null;
            // A false result means no choice was confirmed, so nothing changes.
            bool r = signalSelect.GetInfo(out runInfo, out newSignal);
            if (!r)
            {
                return;
            }
            string newRunSerialNum = "";
            string newRunName = "";
            string newSignalSerialNum = "";
            string newSignalName = "";
            float newStartFrequency = 0;
            // A confirmed result with no signal clears the channel. All serials and names become
            // empty and the frequency becomes 0.
            if (newSignal != null)
            {
                newRunSerialNum = runInfo.RunSerialNumber;
                newRunName = runInfo.Name;
                newSignalSerialNum = newSignal.GetSerialNumber();
                newSignalName = newSignal.GetName();
                // The chosen signal's sample frequency becomes the channel's start frequency.
                newStartFrequency = newSignal.GetSampleFreq();
            }
            else
            {
                newRunSerialNum = "";
                newRunName = "";
                newSignalSerialNum = "";
                newSignalName = "";
                newStartFrequency = 0;
            }
            // Display names are updated before the comparison, so they refresh even when nothing
            // else changed.
            param.RunName = newRunName;
            param.SignalName = newSignalName;
            // If run serial, signal serial and frequency all match the current values exactly
            // (float equality for the frequency), the handler returns without touching sampling.
            if (newRunSerialNum == param.RunSerialNum && newSignalSerialNum == param.SignalSerialNum && newStartFrequency == param.StartFrequency)
            {
                return;
            }
            int isHandle = 0;
            this.m_HardWareCtrl.IsSignalSourceHandle(out isHandle);
            // The hardware's handle state is passed as a boolean (1 means true) to StopSample.
            m_SignalSourceHelper.StopSample(isHandle == 1);
            // The helper receives frequency first, then signal, then run, and only then recomputes
            // the measure type and restarts scope sampling.
            m_SignalSourceHelper.ModifyParamEx(param, SignalSourceHelper.ModifyType.ChannelFrequency, newStartFrequency.ToString(), false);
            m_SignalSourceHelper.ModifyParamEx(param, SignalSourceHelper.ModifyType.Signal, newSignalSerialNum, false);
            m_SignalSourceHelper.ModifyParamEx(param, SignalSourceHelper.ModifyType.Run, newRunSerialNum, false);
            m_SignalSourceHelper.ChangeMeasureType();
            m_SignalSourceHelper.ScopeSample();
            // The param's serials and frequency are written only after the helper calls, so during
            // ModifyParamEx the param still holds the old values.
            param.RunSerialNum = newRunSerialNum;
            param.SignalSerialNum = newSignalSerialNum;
            param.StartFrequency = newStartFrequency;
        }

        /// <summary>
        /// Reads the selected signal's raw data from file and downloads it to this param's hardware
        /// channel. If either serial is empty or the signal cannot be found, it returns before
        /// sampling is stopped.
        /// </summary>
        private void ParamSaveClick(object sender, RoutedEventArgs e)
        {
            HideAll();
            SignalSourceParam param = this.DataContext as SignalSourceParam;
            if (param == null)
            {
                return;
            }
            string runSerialNum = param.RunSerialNum;
            string signalserialNum = param.SignalSerialNum;
            if (string.IsNullOrEmpty(runSerialNum) || string.IsNullOrEmpty(signalserialNum))
            {
                return;
            }
            Signal signal = m_SignalSourceHelper.GetSignal(runSerialNum, signalserialNum);
            if (signal == null)
            {
                return;
            }
            float[] pRawBuff = null;
            float[] pEuBuff = null;
            int isHandle = 0;
            this.m_HardWareCtrl.IsSignalSourceHandle(out isHandle);
            m_SignalSourceHelper.StopSample(isHandle == 1);
            // The ADValue flag is switched on only around this read and switched off again
            // straight after.
            signal.SetParamValue("ADValue", true);
            // Requests up to DataCount values starting at offset 0 into the raw and EU buffers.
            // Only the raw buffer is sent to the hardware.
            long lDataCount = signal.ReadSerialDataFromFile(0, 0, DataCount, ref pRawBuff, ref pEuBuff, false);
            signal.SetParamValue("ADValue", false);
            // Nothing was read, so the handler restarts sampling through the main controller and
            // shows an information message.
            if (lDataCount == 0)
            {
                this.m_IMainController.ScopSample();
                DHMsgBox.Show((int)IDs.Id_ChannelItemDisk_ReadDataEmpty, DHMsgBoxIcon.Information, null, false, 9);
                return;
            }
            // The key value carries the hardware channel and, in m_bStatus, the total sample count
            // for PrePareDownSignalData. A return of 0 is treated as failure.
            Channel_Key_Value keyValue = new Channel_Key_Value(param.m_HardChannel);
            keyValue.m_bStatus = (int)lDataCount;
            int ret = m_HardWareCtrl.PrePareDownSignalData(keyValue);
            if (ret == 0)
            {
                m_SignalSourceHelper.ScopeSample();
                DHMsgBox.Show((int)IDs.Id_ChannelItemDisk_DownLoadSignalDataFailed, DHMsgBoxIcon.Information, null, false, 9);
                return;
            }
            int packDataCount = 2048;

            // Worked example for 5000 samples. allCount is 2 and each step is 100/3 ≈ 33.33.
            // Packets 0–2047 and 2048–4095 show 33.33% and 66.67%, then the remaining 904 samples
            // show 100%. For an exact multiple such as 4096 there is no remainder, so 100% is
            // never shown before the tip closes.
            int allCount = (int)lDataCount / packDataCount;
            double percent = 100 / ((double)allCount + 1);
            float[] tmpData = null;
            // With fewer than 2048 samples allCount is 0, the 0% tip is skipped, and only the
            // remainder branch runs.
            if (allCount >= 1)
            {
                ShowPercent(0);
                for (int i = 0; i < allCount; i++)
                {
                    // A fresh 2048-value array is allocated for each packet, and the packet's
                    // slice of the raw buffer is copied into it.
                    tmpData = new float[packDataCount];
                    Array.Copy(pRawBuff, i * packDataCount, tmpData, 0, packDataCount);
                    m_HardWareCtrl.DownSignalData(keyValue, tmpData);
                    ShowPercent((i + 1) * percent);
                }
            }
            tmpData = null;
            int remain = (int)lDataCount - allCount * packDataCount;
            if (remain > 0)
            {
                tmpData = new float[remain];
                Array.Copy(pRawBuff, allCount * packDataCount, tmpData, 0, remain);
                m_HardWareCtrl.DownSignalData(keyValue, tmpData);
                ShowPercent(100);
                tmpData = null;
            }
            // Hides the progress tip and resumes scope sampling after the last packet.
            ClosePercent();
            m_SignalSourceHelper.ScopeSample();
        }
        /// <summary>
        /// Rounds to two decimals with ExtFun.Round and shows the value with a percent sign as the
        /// controller's tip. Nothing is shown if no controller was set.
        /// </summary>
        private void ShowPercent(double percent)
        {
            percent = ExtFun.Round(percent, 2);
            if (m_IMainController != null)
            {
                m_IMainController.ShowTip(percent.ToString() + "%", false);
            }
        }
        private void ClosePercent()
        {
            if (m_IMainController != null)
            {
                m_IMainController.HideTip();
            }
        }
    }
}
