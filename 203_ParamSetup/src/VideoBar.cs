/*
 * Shows one signal as a row of name, description, character, switch and save cells, and lets
 * clicks on the switch and save cells change that signal's state. SetSignal must run first: it
 * stores the signal and paints every cell, and until then the click handlers and SetSwitch do
 * nothing. Each change is written to the signal and the cell is then repainted from the signal's
 * own getters, so the display follows the object rather than a local copy. Active cells are drawn
 * as white text on blue, inactive ones as black text on white.
 */
using ObdeVio;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ParamSetup
{
    using System.Windows.Controls;
    using Algorithm;
    using ObdeVio;
    using WelviRex;

    /// <summary>
    /// Interaction logic for VideoBar.xaml
    /// </summary>
    public partial class VideoBar : UserControl
    {
        /// <summary>
        /// Null until SetSignal; every handler checks it before touching the signal.
        /// </summary>
        Signal sourceSignal;

        /// <summary>
        /// 构造
        /// </summary>
        public VideoBar()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 设置信号源针
        /// </summary>
        /// <param name="signal">信号源针</param>
        public void SetSignal(Signal signal)
        {
            // The display step reads VideoCharacter through an as-cast, so the signal must be a
            // VideoSignal, and a null signal throws there as well.
            sourceSignal = signal;
            //显示
            SetChar(signal);
        }
        /// <summary>
        /// 设置Switch属性
        /// </summary>
        public void SetSwitch()
        {
            //先将状态放在缓存对象里
            if (sourceSignal != null)
            {
                // Forces the status to 0 and repaints, whatever the current status was.
                sourceSignal.SetSignalStatus(0);
                SetSwitch(sourceSignal);
            }
        }
        /// <summary>
        /// 单击Switch列
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Switch_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sourceSignal == null)
            {
                return;
            }

            // Toggles between 0 and 2: a status of 0 becomes 2, and any other value, such as 2 or
            // 1, becomes 0.
            sourceSignal.SetSignalStatus((sourceSignal.GetSignalStatus() == 0) ? 2 : 0);
            SetSwitch(sourceSignal);
        }
        /// <summary>
        /// 单击Save列
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Save_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sourceSignal == null)
            {
                return;
            }
            // Flips the store flag; the Save label text stays the same and only its colors show
            // the new state.
            sourceSignal.SetStoreData(!sourceSignal.IsStoreData());
            SetSave(sourceSignal);
        }
        /// <summary>
        /// 设置点击属性
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Setup_Click(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// 设置信号源
        /// </summary>
        /// <param name="signal">信号源</param>
        private void SetChar(Signal signal)
        {
            //Description
            txtDesc.Text = signal.GetSignalDetail();
            //Character
            txtCharacter.Text = (signal as VideoSignal).VideoCharacter;
            //Sigal Name
            txtName.Text = signal.GetName();
            //Sotre
            SetSave(signal);
            //Switch
            SetSwitch(signal);
        }
        /// <summary>
        /// 设置Switch显示状态
        /// </summary>
        /// <param name="signal"></param>
        private void SetSwitch(Signal signal)
        {
            //Switch
            txtSwitch.Text = (signal.IsSignalStatusON() ? "ON" : "OFF");
            //对比度
            txtSwitch.Foreground = signal.IsSignalStatusON() ? Brushes.White : Brushes.Black;
            //显示状态
            rectSwitch.Fill = signal.IsSignalStatusON() ? Brushes.Blue : Brushes.White;
        }
        /// <summary>
        /// 设置保存属性
        /// </summary>
        /// <param name="signal"></param>
        private void SetSave(Signal signal)
        {
            //Store
            this.txtSave.Text = ObdeVio.MultiLanguage.GetText(VideoDefines.Save);
            //对比度
            this.txtSave.Foreground = signal.IsStoreData() ? Brushes.White : Brushes.Black;
            //显示状态
            this.rectSave.Fill = signal.IsStoreData() ? Brushes.Blue : Brushes.White;
        }
    }
}
