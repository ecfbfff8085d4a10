/*
 * Shows a one- or two-channel balance check: Measure binds each channel's signal to its resampling
 * and order charts, and each signal update feeds FillData, which writes speed, amplitude, phase
 * and percent change into the shared CurrentData that the view binds to through DataContext. The
 * radio buttons switch which channel's charts are visible. Stop freezes the charts, detaches the
 * handlers and saves the order chart images into CurrentData.
 */
using System.Windows;
using System.Windows.Controls;
using Display;
using FenbeVel;

namespace ViewControl.Views
{
    /// <summary>
    /// BalanceVerify.xaml 的交互逻辑
    /// </summary>
    public partial class BalanceVerify : UserControl, BalancerInterface
    {
        /// <summary>
        /// 通道1相关的数据，包括AMP,PHASE,RATIO及信号相关属性
        /// </summary>
        public BalanceData balanceData;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="balancer">平衡数据</param>
        public BalanceVerify(BalanceData balancer)
        {
            InitializeComponent();
            this.Background = null;
            balanceData = balancer;
            // The visibility of tb2Face set here is what Measure later checks to decide whether
            // channel two is bound, so only a BalanceCount of exactly 2 binds it.
            if (balanceData.FirstSetup.BalanceCount != 2)
                tb2Face.Visibility = System.Windows.Visibility.Collapsed;
            else
                tb2Face.Visibility = System.Windows.Visibility.Visible;

            // Bindings read CurrentData, the same object FillData writes to, so values computed
            // there reach the view without further calls.
            this.DataContext = balanceData.CurrentData;
            
            // Both radio buttons share one handler, which reads radio1's state rather than the
            // sender to choose the channel.
            radio1.Checked += new RoutedEventHandler(CheckedChange);
            radio2.Checked += new RoutedEventHandler(CheckedChange);
            ctlResampling2.GetChat().m_strTitle = string.Format(ObdeVio.MultiLanguage.GetText(3282), "2");
            ctlOrder2.GetChat().m_strTitle = string.Format(ObdeVio.MultiLanguage.GetText(3283), "2");
            // With two channels the titles get a "1" or "2" suffix; with one channel the suffix is
            // empty.
            ctlResampling1.GetChat().m_strTitle = string.Format(ObdeVio.MultiLanguage.GetText(3282), balanceData.FirstSetup.BalanceCount == 2 ? "1" : "");
            ctlOrder1.GetChat().m_strTitle = string.Format(ObdeVio.MultiLanguage.GetText(3283), balanceData.FirstSetup.BalanceCount == 2 ? "1" : "");
        }

        /// <summary>
        /// 单选按钮选择改变事件
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Instance containing the event data</param>
        void CheckedChange(object sender, RoutedEventArgs e)
        {
            // Exactly one channel's resampling and order hosts are shown at a time; the other pair
            // is hidden.
            if (radio1.IsChecked == true)
            {
                //增加显示第一通道的信号
                FenbeVel.CtrlExtFun.SetControlVisible(true, hostResampling1, hostOrder1);
                FenbeVel.CtrlExtFun.SetControlVisible(false, hostResampling2, hostOrder2);
            }
            else
            {
                //增加显示第二通道的信号
                FenbeVel.CtrlExtFun.SetControlVisible(false, hostResampling1, hostOrder1);
                FenbeVel.CtrlExtFun.SetControlVisible(true, hostResampling2, hostOrder2);
            }
        }

        /// <summary>
        /// 信号数据改变，用于第一通道
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Instance containing the event data</param>
        void SignalFirst_EventDataChanged(object sender, Algorithm.DataChangedEventArgs e)
        {
            FillData(e.datachangesignal, true);
        }

        /// <summary>
        /// 信号数据改变，用于第二通道
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Instance containing the event data</param>
        void SignalSecond_EventDataChanged(object sender, Algorithm.DataChangedEventArgs e)
        {
            FillData(e.datachangesignal, false);
        }

        /// <summary>
        /// 设置数据显示的样式
        /// </summary>
        /// <param name="Param">参数集</param>
        public void SetStyleParam(StyleParamter Param)
        {
            ctlOrder1.GetChat().SetStyleParam(Param);
            ctlResampling1.GetChat().SetStyleParam(Param);

            // The second channel's charts get the style only when more than one channel is
            // configured.
            if (balanceData.FirstSetup.BalanceCount > 1)
            {
                ctlResampling2.GetChat().SetStyleParam(Param);
                ctlOrder2.GetChat().SetStyleParam(Param);
            }
        }

        /// <summary>
        /// 填充数据
        /// </summary>
        /// <param name="signal">信号来源</param>
        /// <param name="isFirstFace">是否是第一通道</param>
        private void FillData(Algorithm.Signal signal, bool isFirstFace)
        {
            // Only the latest statistics buffer is used; a missing or empty buffer leaves every
            // CurrentData value unchanged.
            Algorithm.STATDATA Datapp = signal.GetLastStatBuffer();
            if (Datapp.zData == null) return;
            if (Datapp.zData.Length == 0) return;

            float sampleFreq = signal.GetSampleFreq();
            BalanceEntity dataContext = balanceData.CurrentData;

            if (isFirstFace)
            {
                dataContext.CanSpeed1 = Datapp.statValue;
                // statValue is treated as a per-minute speed, converted to per second and
                // multiplied by 64. Example: 3000 gives 3000*64/60 = 3200, so a sample rate of
                // 2560 sets the message, while 4096 clears it. Only channel one sets this message.
                if (sampleFreq < dataContext.CanSpeed1 * 64 / 60f)
                {
                    dataContext.CanMessage = ObdeVio.MultiLanguage.GetText(3316);
                }
                else
                {
                    dataContext.CanMessage = "";
                }
                // Elements 8 and 9 of zData form the pair from which amplitude and phase are both
                // derived.
                dataContext.Amp1 = ObdeVio.Utility.CalAmp(Datapp.zData[8], Datapp.zData[9]);
                dataContext.Phase1 = ObdeVio.Utility.CalPhaseToAngle(Datapp.zData[8], Datapp.zData[9]);
                // Change rate is the percent difference from the initial amplitude, so an initial
                // 2.0 and a current 2.5 give 25 before BalanceHelper.Validate processes it.
                dataContext.ChangeRate1 = BalanceHelper.Validate(new float[] { (dataContext.Amp1 - balanceData.InitData.Amp1) / balanceData.InitData.Amp1 * 100f })[0];
            }
            else
            {
                // Channel two repeats the channel-one amplitude, phase and change-rate steps
                // against InitData.Amp2, but does not touch CanMessage.
                dataContext.CanSpeed2 = Datapp.statValue;
                dataContext.Amp2 = ObdeVio.Utility.CalAmp(Datapp.zData[8], Datapp.zData[9]);
                dataContext.Phase2 = ObdeVio.Utility.CalPhaseToAngle(Datapp.zData[8], Datapp.zData[9]);
                dataContext.ChangeRate2 = BalanceHelper.Validate(new float[] { (dataContext.Amp2 - balanceData.InitData.Amp2) / balanceData.InitData.Amp2 * 100f })[0];
            }
        }

        public System.Windows.Controls.UserControl GetControl()
        {
            return this;
        }

        public void Measure()
        {
            // With no balancer group nothing is bound, and the charts keep whatever they showed
            // before.
            if (BalanceHelper.BalancerGroup == null)
                return;

            if (tb2Face.Visibility == System.Windows.Visibility.Visible)
            {
                BalanceHelper.BindSignalToPage(ctlResampling2, ctlOrder2, SignalSecond_EventDataChanged, balanceData.AlgName, 1);
            }

            // Channel two (index 1) is bound before channel one (index 0); each index gets its own
            // handler, and Stop removes that same pairing.
            BalanceHelper.BindSignalToPage(ctlResampling1, ctlOrder1, SignalFirst_EventDataChanged, balanceData.AlgName, 0);
        }

        public void Stop()
        {
            Algorithm.BalancerGroup group = BalanceHelper.BalancerGroup;

            // All four charts are frozen, including channel two's when it is unused.
            ctlOrder1.isFreez = true;
            ctlResampling1.isFreez = true;
            ctlOrder2.isFreez = true;
            ctlResampling2.isFreez = true;

            // If the group is null, the loop never runs and no handler is detached. Index 0 maps
            // to the first handler and every higher index to the second.
            for (int i = 0; group != null && i < balanceData.FirstSetup.BalanceCount; i++)
            {
                Algorithm.Signal sig = group.GetBodeSignal(balanceData.AlgName, i);

                if (sig != null)
                {
                    if (i == 0)
                    {
                        sig.EventDataChanged -= SignalFirst_EventDataChanged;
                    }
                    else
                    {
                        sig.EventDataChanged -= SignalSecond_EventDataChanged;
                    }
                }
            }

            balanceData.CurrentData.Order1Bitmap = ctlOrder1.GetCurrentBitmap();

            // ctlOrder2 is given ctlOrder1's size before its bitmap is taken, so both saved images
            // have the same dimensions.
            ctlOrder2.Width = ctlOrder1.Width;
            ctlOrder2.Height = ctlOrder1.Height;

            balanceData.CurrentData.Order2Bitmap = ctlOrder2.GetCurrentBitmap();
        }

        /// <summary>
        /// Always reports false regardless of the measured data.
        /// </summary>
        public bool Validate()
        {
            return false;
        }
    }
}
