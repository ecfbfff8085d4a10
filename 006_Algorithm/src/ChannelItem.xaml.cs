/*
 * A WPF control shows one signal: its name in a text box that can be edited, its colour in a
 * rectangle, and a save toggle. Assigning CurrentSignal subscribes the control to the signal's
 * data-changed event and fills the parts of the control from the signal. The subscription is
 * dropped when another signal is assigned and when the control unloads. Name edits go back to the
 * signal when the text box loses focus. The save toggle keeps the signal's store flag and the
 * toggle's colours in step.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FenbeVel;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// ChannelItem.xaml 的交互逻辑
    /// </summary>
    public partial class ChannelItem : UserControl
    {
        /// <summary>
        /// The signal on show; null until CurrentSignal is set. SetStoreStatus, SetOnOff and the
        /// click handlers call into it without a null check, so a signal must be assigned before
        /// they run.
        /// </summary>
        private Signal currentSignal = null;
        /// <summary>
        /// Text id passed to MultiLanguage.GetText for the save label.
        /// </summary>
        private readonly int ShowSave = 6002;
        /// <summary>
        /// Fill of the save rectangle while storing is on; the off state uses light grey.
        /// </summary>
        private readonly Brush activeBackBrush = ElriTix.GetColorBrush(System.Drawing.Color.FromArgb(255, 0, 108, 183));
        /// <summary>
        /// 新建声学分析MMI输出信号项
        /// </summary>
        public ChannelItem()
        {
            InitializeComponent();
            // The signal's event would otherwise keep calling a control that is gone from the
            // view.
            this.Unloaded += new RoutedEventHandler(ChannelItem_Unloaded);
        }
        /// <summary>
        /// 当前信号项
        /// </summary>
        public Signal CurrentSignal
        {
            set
            {
                // Detach from the previous signal first, so it no longer calls this control after
                // the switch.
                if (null != this.currentSignal)
                {
                    this.currentSignal.EventDataChanged -= UpdataSource;
                }

                this.currentSignal = value;
                if (null != value)
                {
                    // Removing before adding keeps a single subscription when the same signal is
                    // assigned again.
                    currentSignal.EventDataChanged -= UpdataSource;
                    currentSignal.EventDataChanged += UpdataSource;
                    // InitChannel removes the mouse handlers before adding them, so each click
                    // fires once however many assignments are made.
                    this.InitChannel();
                }
            }
        }
        /// <summary>
        /// 当前信号的绘图区
        /// </summary>
        public Canvas CurrentCanvas
        {
            get
            {
                return this.canvasView;
            }
        }
        private void InitChannel()
        {
            this.tbSignalName.Text = currentSignal.GetName();
            this.rectColor.MouseLeftButtonDown -= new MouseButtonEventHandler(rectColor_MouseLeftButtonDown);
            this.rectColor.MouseLeftButtonDown += new MouseButtonEventHandler(rectColor_MouseLeftButtonDown);
            this.rectColor.Fill = ElriTix.GetColorBrush(currentSignal.GetColor());
            this.txtSave.Text = MultiLanguage.GetText(ShowSave);
            this.txtSave.MouseLeftButtonDown -= new MouseButtonEventHandler(rectSave_MouseLeftButtonDown);
            this.txtSave.MouseLeftButtonDown += new MouseButtonEventHandler(rectSave_MouseLeftButtonDown);
            this.rectSave.MouseLeftButtonDown -= new MouseButtonEventHandler(rectSave_MouseLeftButtonDown);
            this.rectSave.MouseLeftButtonDown += new MouseButtonEventHandler(rectSave_MouseLeftButtonDown);
            // The toggle shows as on only when the signal both stores data and is switched on. A
            // storing signal that is off shows as off. Only the look is set here; the signal's
            // store flag is not written.
            this.SetStoreColor(currentSignal.IsStoreData() && currentSignal.IsSignalStatusON());
        }
        void rectColor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            int color = 0;
            // GetColorBrush takes the current fill, returns the new brush and writes the chosen
            // colour into color. A null brush leaves the signal's colour untouched.
            System.Windows.Media.SolidColorBrush newBrush = ElriTix.GetColorBrush(ref color, this.rectColor.Fill);
            if (null != newBrush)
            {
                // The rectangle shows the colour the signal holds after SetColor.
                this.currentSignal.SetColor(color);
                this.rectColor.Fill = ElriTix.GetColorBrush(this.currentSignal.GetColor());
            }
        }
        private void rectSave_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The text block's IsHyphenationEnabled holds the toggle's state, as set by
            // SetStoreColor, so a click flips it. For example, false becomes SetStoreData(true)
            // and the active fill.
            this.SetStoreStatus(!this.txtSave.IsHyphenationEnabled);
        }
        /// <summary>
        /// Subscribed to the signal's EventDataChanged, but the body is empty, so data changes
        /// leave the control as it is.
        /// </summary>
        public void UpdataSource(object sender, DataChangedEventArgs e)
        {

        }

        void ChannelItem_Unloaded(object sender, RoutedEventArgs e)
        {
            if (null != currentSignal)
            {
                this.currentSignal.EventDataChanged -= UpdataSource;
            }
        }

        void tbSignalName_LostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving the box locks it again and restores the look it had before editing. The
            // trimmed text becomes the signal name, so "  Mic 1 " is stored as "Mic 1".
            this.tbSignalName.IsReadOnly = true;
            this.tbSignalName.Background = Brushes.Transparent;
            this.tbSignalName.BorderBrush = Brushes.Transparent;
            this.rectSignalName.Fill = Brushes.Gray;
            if (null != this.currentSignal)
            {
                currentSignal.ChangeSignalName(tbSignalName.Text.Trim());
            }
        }

        private void tbSignalName_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focus turns the name box into an editable white field and marks its frame sky blue.
            this.tbSignalName.Background = Brushes.White;
            this.tbSignalName.BorderBrush = Brushes.White;
            this.tbSignalName.IsReadOnly = false;
            this.rectSignalName.Fill = Brushes.SkyBlue;
        }
        internal void SetStoreStatus(bool isStore)
        {
            // The signal is written first, then the toggle is repainted to match.
            this.currentSignal.SetStoreData(isStore);
            this.SetStoreColor(isStore);
        }
        internal void SetOnOff(bool isOn)
        {
            // Only the signal's status changes here; the save toggle is not repainted. Its on/off
            // look follows this status only when InitChannel runs again on the next assignment.
            this.currentSignal.SetSignalStatus(isOn ? SIGNAL_STATUS.SIGNAL_ON : SIGNAL_STATUS.SIGNAL_OFF);
        }
        private void SetStoreColor(bool isStore)
        {
            // This flag doubles as the stored toggle state that rectSave_MouseLeftButtonDown reads
            // back.
            this.txtSave.IsHyphenationEnabled = isStore;
            if (isStore)
            {
                this.txtSave.Foreground = Brushes.White;
                this.rectSave.Fill = this.activeBackBrush;
            }
            else
            {
                this.txtSave.Foreground = Brushes.Black;
                this.rectSave.Fill = Brushes.LightGray;
            }
        }
    }
}
