/*
 * WPF dialog that edits an FFT analysis group: its window function, its analysis line count, and
 * which source signals get an FFT algorithm. Init must run before the dialog is used. It stores
 * the group, passes add/remove/lookup callbacks to signalView1, and loads the current settings
 * into the combo boxes. Selection handlers are detached while those boxes are filled and attached
 * afterwards, so loading values never writes them back to the group. Every later selection is
 * applied to the group at once, so both buttons only close the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Algorithm
{
    /// <summary>
    /// FFTView.xaml 的交互逻辑
    /// </summary>
    public partial class FFTView : Window, System.IDisposable
    {
        /// <summary>
        /// Both fields stay null until Init assigns them, and every handler reads them.
        /// </summary>
        FFTDemoGroup m_FFTGroup;
        ILookupSignal m_ILookupSignal;

        public FFTView()
        {
            InitializeComponent();

            // The position of each entry is cast straight to WIN_TYPE in
            // comBoWindow_SelectionChanged and back in InitUI, so the order of these seven names
            // must match the enum's values.
            comBoWindow.Items.Clear();
            comBoWindow.Items.Add("矩形窗");
            comBoWindow.Items.Add("汉窗");
            comBoWindow.Items.Add("哈明窗");
            comBoWindow.Items.Add("平顶窗");
            comBoWindow.Items.Add("三角窗");
            comBoWindow.Items.Add("布莱克曼窗");
            comBoWindow.Items.Add("指数窗");

            this.MouseLeftButtonDown += new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
        }

        /// <summary>
        /// 根据Group和Signal更新界面内容
        /// </summary>
        /// <param name="_Group"></param>
        /// <param name="_ilookupSignal"></param>
        internal void Init(FFTDemoGroup _Group, ILookupSignal _ilookupSignal)
        {
            // Removing the handlers first means repeated Init calls do not stack duplicate
            // subscriptions. It also keeps InitUI's assignments from firing SelectionChanged.
            RemoveEvent();

            m_FFTGroup = _Group;
            m_ILookupSignal = _ilookupSignal;

            InitSignal();
            InitUI();

            AddEvent();
        }

        void InitSignal()
        {
            // signalView1 reports user actions through these callbacks. Adding a signal creates an
            // algorithm, removing one deletes it, and the lookup returns its output.
            SignalDelegate SigDele = new SignalDelegate();
            SigDele.AddSignal += AddSignal;
            SigDele.RemoveSignal += RemoveSignal;
            SigDele.GetDesSiganl += GetDesSignal;
            signalView1.InitSignals(m_FFTGroup, m_ILookupSignal, SigDele);
        }

        void InitUI()
        {
            this.comBoWindow.SelectedIndex = (int)m_FFTGroup.GetWindowType();
            // The line count is shown as block size × 100 / 256 with integer division; a block
            // size of 1024 shows as 400.
            this.comBoLineCount.Text = (m_FFTGroup.GetAnalysisBlockSize() * 100 / 256).ToString();
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        void RemoveEvent()
        {
            comBoWindow.SelectionChanged -= new SelectionChangedEventHandler(comBoWindow_SelectionChanged);
            comBoLineCount.SelectionChanged -= new SelectionChangedEventHandler(comBoLineCount_SelectionChanged);
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        void AddEvent()
        {
            comBoWindow.SelectionChanged += new SelectionChangedEventHandler(comBoWindow_SelectionChanged);
            comBoLineCount.SelectionChanged += new SelectionChangedEventHandler(comBoLineCount_SelectionChanged);
        }

        /// <summary>
        /// 添加要分析的信号
        /// </summary>
        /// <param name="signal"></param>
        void AddSignal(Signal signal)
        {
            // Each added signal gets its own new FFT algorithm in the group, linked to that signal
            // as its source.
            FFTDemoAlgorithm fft = m_FFTGroup.CreateFFTAlogrithm();
            fft.LinkSourceSignal(signal);
        }

        /// <summary>
        /// 移除分析的信号
        /// </summary>
        /// <param name="signal"></param>
        void RemoveSignal(Signal signal)
        {
            DHAlgorithm algorithm = m_FFTGroup.FindAlgBaseSourceSignal(signal);
            m_FFTGroup.DeleteAlgorithm(algorithm);
        }

        /// <summary>
        /// 获取分析所得的信号
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        Signal GetDesSignal(Signal signal)
        {
            Signal desSignal = null;
            // Returns the first output signal of the algorithm fed by this source. It returns null
            // when no algorithm exists or it has no outputs yet.
            DHAlgorithm algorithm = m_FFTGroup.FindAlgBaseSourceSignal(signal);
            if (algorithm != null)
            {
                if (algorithm.DesSignals != null
                    && algorithm.DesSignals.Count > 0)
                {
                    desSignal = algorithm.DesSignals[0];
                }
            }
            return desSignal;
        }

        /// <summary>
        /// 设置FFT计算的输入序列长度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void comBoLineCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index -1 means nothing is selected, for example while the item list is being
            // changed, so there is nothing to apply.
            if (comBoLineCount.SelectedIndex == -1)
            {
                return;
            }
            // Converts the selected line count back to a block size, reversing the 100/256
            // scaling used when displaying it in InitUI.
            int nBlockSize = (comBoLineCount.SelectedItem.ToString()).ToInt() * 256 / 100;
            m_FFTGroup.SetAnalysisBlockSize(nBlockSize);
        }

        /// <summary>
        /// 设置FFT计算的窗函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void comBoWindow_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (comBoWindow.SelectedIndex == -1)
            {
                return;
            }
            WIN_TYPE winType = (WIN_TYPE)comBoWindow.SelectedIndex;
            m_FFTGroup.SetWindowType(winType);
        }

        /// <summary>
        /// 取消按钮（关闭窗口）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancle(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 确认按钮（关闭窗口）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSure(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 允许窗口拖拽
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FallWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging starts only when the click falls in the top 20-pixel strip of the window,
            // which acts as its title bar.
            var box = new Rect(0, 0, this.Width, 20);
            if (box.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }

        public void Dispose()
        {
            // Only the two combo-box handlers are detached here; the mouse handler added in the
            // constructor stays subscribed.
            RemoveEvent();
        }
    }
}
