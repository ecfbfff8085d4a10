using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace FenbeVel
{
    /// <summary>
    /// ON/OFFButton.xaml 的互動邏輯
    /// </summary>
    public partial class ONOFFButton : UserControl
    {
        #region Constant ---------------------------------------------------------------
        /// <summary>
        /// 代表為ON 的常數值
        /// </summary>
        public const int SIGNAL_STATUS_ON = 1;

        /// <summary>
        /// 代表為OFF 的常數值
        /// </summary>
        public const int SIGNAL_STATUS_OFF = 0;

        #endregion

        #region Properties ------------------------------------------------------------

        /// <summary>
        /// 按鈕顯示的狀態
        /// </summary>
        public static DependencyProperty SignalStatusProperty = DependencyProperty.Register("SignalStatus", typeof(int), typeof(ONOFFButton), new PropertyMetadata(-1, new PropertyChangedCallback(OnSignalStatusChange)));

        /// <summary>
        /// 最後狀態的值
        /// </summary>
        public int SignalStatus
        {
            get { return (int)GetValue(SignalStatusProperty); }
            set { SetValue(SignalStatusProperty, value); }
        }



        #endregion


        #region Static Functions ------------------------------------------------------
        /// <summary>
        /// Whenever the property SignalStatus is changed, the panel will be updated.
        /// 只要 SignalStatus 改變, 就會將對應的內容更新
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnSignalStatusChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Any value other than SIGNAL_STATUS_ON, including the -1 default, shows the OFF
            // button.
            int status = (int)e.NewValue;

            ONOFFButton app = (ONOFFButton)d;

            // Only one of the two stacked buttons is visible at a time. The visible button is what
            // the user double-clicks next.
            if (status == SIGNAL_STATUS_ON)
            {
                app.btnON.Visibility = Visibility.Visible;
                // The ON button is kept checked so it keeps its pressed look.
                app.btnON.IsChecked = true;
                app.btnOFF.Visibility = Visibility.Collapsed;
            }
            else
            {
                // It is unchecked before being hidden, so it does not appear already pressed the
                // next time it is shown.
                app.btnON.IsChecked = false;
                app.btnON.Visibility = Visibility.Collapsed;
                app.btnOFF.Visibility = Visibility.Visible;
            }
        }
        #endregion

        #region Constructors -----------------------------------------------------------
        /// <summary>
        /// Constructor
        /// </summary>
        public ONOFFButton()
        {
            InitializeComponent();
        }
        #endregion

        #region Control Events  -------------------------------------------------------
        /// <summary>
        /// ON 按鈕被按下時保持為按下的外觀
        /// </summary>
        /// <param name="sender">Not Used</param>
        /// <param name="e">Not Used</param>
        private void btnON_Click(object sender, RoutedEventArgs e)
        {
            // A single click would toggle IsChecked off, so it is forced back on to keep ON
            // looking pressed.
            btnON.IsChecked = true;
        }
        /// <summary>
        /// OFF 按鈕上發生鼠標雙擊事件時 更新SignalStatus
        /// </summary>
        /// <param name="sender">Not Used</param>
        /// <param name="e">Not Used</param>
        private void btnOFF_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Double-clicking the visible OFF button switches the state to ON. The property
            // callback then swaps the visible button.
            SignalStatus = SIGNAL_STATUS_ON;
        }
        /// <summary>
        /// ON 按鈕上發生鼠標雙擊事件時 更新SignalStatus
        /// </summary>
        /// <param name="sender">Not Used</param>
        /// <param name="e">Not Used</param>
        private void btnON_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Double-clicking the visible ON button switches the state to OFF. The callback fires
            // only when the value actually changes.
            SignalStatus = SIGNAL_STATUS_OFF;
        }
        #endregion
    }
}
