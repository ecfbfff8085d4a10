/*
 * A WPF control that shows the resampling, order spectrum and Bode outputs of an order algorithm,
 * with one storage on/off switch and a settings button. DisplayInit passes each output signal to
 * the display matching its type and sets the switch from the first signal's status. Clicking the
 * switch rectangle or its text flips storage on all three displays, and the settings button raises
 * SetUp.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using ObdeVio;
using System.Windows.Media;
using System.Reflection.Emit;

namespace Algorithm
{
    /// <summary>
    /// OutputItem.xaml 的交互逻辑
    /// </summary>
    public partial class OutputItem : UserControl
    {
        public delegate void SetUpHandler(OutputItem item, RoutedEventArgs e);
        /// <summary>
        /// Raised by the settings button with this control as the item; nothing happens if no
        /// handler is attached.
        /// </summary>
        public event SetUpHandler SetUp;

        Brush activeBackBrush;
        public OutputItem()
        {
            InitializeComponent();
            activeBackBrush = FenbeVel.ElriTix.GetColorBrush(System.Drawing.Color.FromArgb(255, 0, 108, 183));
            // Handlers are attached on Loaded and removed on Unloaded, so a control that is loaded
            // again ends up with one subscription each.
            this.Loaded += (object e, RoutedEventArgs o) =>
            {
                btnSetting.Content = ObdeVio.MultiLanguage.GetText(6003);
                rectAllSave.MouseLeftButtonDown += rectAllSave_MouseLeftButtonDown;
                txtSwitch.MouseLeftButtonDown += rectAllSave_MouseLeftButtonDown;
                btnSetting.Click += btnSetting_Click;
            };
            this.Unloaded += (object e, RoutedEventArgs o) =>
            {
                rectAllSave.MouseLeftButtonDown -= rectAllSave_MouseLeftButtonDown;
                txtSwitch.MouseLeftButtonDown -= rectAllSave_MouseLeftButtonDown;
                btnSetting.Click -= btnSetting_Click;
            };
        }
        void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            if (SetUp != null)
                SetUp(this, e);
        }
        void rectAllSave_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Uses a reference comparison: a LightGray fill means storage is off, so a click turns
            // it on, and any other fill turns it off.
            SetStoreStauts(rectAllSave.Fill == Brushes.LightGray);
        }
        internal void DisplayInit(OrderAlgorithm orderAlg)
        {
            if (orderAlg.DesSignals != null)
            {
                // An empty list leaves the switch and displays unchanged.
                if (orderAlg.DesSignals.Count == 0)
                    return;
                for (int i = 0; i < orderAlg.DesSignals.Count; i++)
                {
                    if (orderAlg.DesSignals[i] is OrderResamplingSignal)
                        waveRes.Init(orderAlg.DesSignals[i], null);
                    else if (orderAlg.DesSignals[i] is OrderSpectrumSignal)
                        waveOrder.Init(orderAlg.DesSignals[i], null);
                    else if (orderAlg.DesSignals[i] is OrderBodeSignal)
                        waveBode.Init(orderAlg.DesSignals[i], null);
                }
                // Only the first signal decides the switch: status 0 shows ON, 1 shows OFFLine,
                // and any other value shows OFF.
                rectAllSave.Fill = orderAlg.DesSignals[0].IsSignalStatusON() ? activeBackBrush : Brushes.LightGray;
                txtSwitch.Text = orderAlg.DesSignals[0].GetSignalStatus() == 0 ? "ON" : (orderAlg.DesSignals[0].GetSignalStatus() == 1 ? "OFFLine" : "OFF");
            }
        }

        void SetStoreStauts(bool isStore)
        {
            // An offline Bode display (status 1) blocks the toggle; otherwise all three displays
            // get 0 for on or 2 for off.
            if (waveBode.SignalStatus == 1)
                return;
            rectAllSave.Fill = isStore ? activeBackBrush : Brushes.LightGray;
            txtSwitch.Text = isStore ? "ON" : "OFF";
            waveBode.SignalStatus = isStore ? 0 : 2;
            waveOrder.SignalStatus = isStore ? 0 : 2;
            waveRes.SignalStatus = isStore ? 0 : 2;
        }
    }
}
