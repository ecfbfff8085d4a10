/*
 * A WPF user control that shows one order algorithm's outputs in four wave views (resampling,
 * order spectrum, Bode and cycle FFT) and offers a settings button and an on/off switch drawn as a
 * rectangle with a text label. DisplayInit binds each destination signal to the view of matching
 * type and sets the switch from the first signal's status. Clicking the switch sets the same
 * status on all four views. The rectangle's fill is the only record of the switch state, so the
 * click handler reads it back to decide which way to toggle.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZalneBex;

namespace Algorithm
{
    /// <summary>
    /// OutputItem.xaml 的交互逻辑
    /// </summary>
    public partial class OutputItem : UserControl
    {
        /// <summary>
        /// Handlers are attached on Loaded and removed on Unloaded, so repeated load cycles do not
        /// stack them. Removing a new delegate instance works because delegates compare equal by
        /// target and method.
        /// </summary>
        public OutputItem()
        {
            InitializeComponent();
            activeBackBrush = FenbeVel.ElriTix.GetColorBrush(System.Drawing.Color.FromArgb(255, 0, 108, 183));
            Loaded += (e, aa) =>
            {
                btnSetting.Content = ObdeVio.MultiLanguage.GetText(6003);//"设置";
                btnSetting.Click += new RoutedEventHandler(btnSetting_Click);

                rectAllSave.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(rectAllSave_MouseLeftButtonDown);
                // The rectangle and its label share one handler, so a click on either toggles the
                // switch.
                txtSwitch.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(rectAllSave_MouseLeftButtonDown);
            };
            Unloaded += (e, aa) =>
            {
                btnSetting.Click -= new RoutedEventHandler(btnSetting_Click);
                rectAllSave.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(rectAllSave_MouseLeftButtonDown);
                txtSwitch.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(rectAllSave_MouseLeftButtonDown);
            };
        }
        public delegate void SetUpHandler(OutputItem item, RoutedEventArgs e);
        /// <summary>
        /// Raised by the settings button with this control as the item, so a subscriber can tell
        /// which output item asked for settings.
        /// </summary>
        public event SetUpHandler SetUp;
        private System.Windows.Media.Brush activeBackBrush;
        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            if (SetUp != null)
            {
                SetUp(this, e);
            }
        }
        private void rectAllSave_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The fill holds the switch state: LightGray means off, so a click on a gray switch
            // requests on, and any other fill requests off.
            this.SetStoreStauts(rectAllSave.Fill == System.Windows.Media.Brushes.LightGray);
        }
        /// <summary>
        /// Does nothing when there are no destination signals, which leaves the switch untouched.
        /// Signals of any other type are skipped.
        /// </summary>
        internal void DisplayInit(OrderAlgorithm orderAlg)
        {
            if ((orderAlg.DesSignals == null) || (orderAlg.DesSignals.Count == 0))
                return;

            for (int i = 0; i < orderAlg.DesSignals.Count; i++)
            {
                if (orderAlg.DesSignals[i] is OrderResamplingSignal)
                {
                    waveRes.Init(orderAlg.DesSignals[i], null);
                }
                else if (orderAlg.DesSignals[i] is OrderSpectrumSignal)
                {
                    waveOrder.Init(orderAlg.DesSignals[i], null);
                }
                else if (orderAlg.DesSignals[i] is OrderBodeSignal)
                {
                    waveBode.Init(orderAlg.DesSignals[i], null);
                }
                else if (orderAlg.DesSignals[i] is OrderCycleFFTSignal)
                {
                    waveCycleFFT.Init(orderAlg.DesSignals[i], null);
                }
            }
            // Only the first destination signal decides the switch. Status 0 shows "ON", 1 shows
            // "OFFLine", and any other value shows "OFF".
            rectAllSave.Fill = orderAlg.DesSignals[0].IsSignalStatusON() ? activeBackBrush : System.Windows.Media.Brushes.LightGray;
            txtSwitch.Text = orderAlg.DesSignals[0].GetSignalStatus() == 0 ? "ON" : orderAlg.DesSignals[0].GetSignalStatus() == 1 ? "OFFLine" : "OFF";
        }
        void SetStoreStauts(bool isStore)
        {
            if (waveBode.SignalStatus == 1)
                return;//Bode算法在线计算，不支持切换分析开关；

            //设置开关件的颜色
            rectAllSave.Fill = isStore ? activeBackBrush : System.Windows.Media.Brushes.LightGray;
            txtSwitch.Text = isStore ? "ON" : "OFF";

            // All four views get the same status: 0 when switched on and 2 when switched off.
            // Status 1 is never set here.
            waveBode.SignalStatus = isStore ? 0 : 2;
            waveOrder.SignalStatus = isStore ? 0 : 2;
            waveRes.SignalStatus = isStore ? 0 : 2;
            waveCycleFFT.SignalStatus = isStore ? 0 : 2;
        }
    }
}
