/*
 * Shows one algorithm's output signals as a WPF user control: it builds a CableChannel for each
 * destination signal of the algorithm, listens for their data-changed events, and updates the view
 * from them. For a CableSignal, the handler reads the latest stretch of statistics and stores its
 * max and min on the channel. For a CableAvgFFTSignal, it reads the newest block and draws it as a
 * path on the UI thread. Clicks toggle ON/OFF and store flags, with each TextBlock's
 * IsHyphenationEnabled holding its checked state. The list of channels is shared with the event
 * handler under lock(this), and the constructor must fill the labels and channels before the
 * Loaded and Unloaded hooks use them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using FenbeVel;
using PreviewControl;
using System.Windows.Media.Animation;

namespace Algorithm
{
    /// <summary>
    /// Interaction logic for OuputItem.xaml
    /// </summary>
    public partial class OuputItem : UserControl
    {
        /// <summary>
        /// Its DesSignals are turned into channels, one each, in InitSignalBinding.
        /// </summary>
        private DHAlgorithm _dhAlg;
        /// <summary>
        /// Signature of the SetUp event; item is the control that raised it.
        /// </summary>
        public delegate void SetUpHandler(OuputItem item, RoutedEventArgs e);
        private string[] _strState;
        /// <summary>
        /// Holds one channel per DesSignal, in the same order, and is searched or iterated only
        /// inside lock(this).
        /// </summary>
        private List<CableChannel> _channels;//通道界面元素

        /// <summary>
        /// 一个算法的输出项：界面文字和该算法的输出信号
        /// </summary>
        public OuputItem(string[] partDisplays, DHAlgorithm dhAlg)
        {
            InitializeComponent();
            // _dhAlg and _channels must be set before InitView, because InitSignalBinding reads
            // the first and fills the second.
            _dhAlg = dhAlg;
            _channels = new List<CableChannel>();
            SetDisplay(partDisplays);
            InitView();
        }

        #region 响应事件

        /// <summary>
        /// 颜色设置
        /// </summary>
        private void SelectedColorRect(object sender, MouseButtonEventArgs e)
        {
            Rectangle rect = sender as Rectangle;
            System.Windows.Forms.ColorDialog myColorDialog = new System.Windows.Forms.ColorDialog();
            // The rectangle's current fill is passed to ElriTix.SetColor before the dialog opens.
            ElriTix.SetColor(myColorDialog, rect.Fill);
            if (myColorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Brush back = null;
                System.Drawing.Color color = myColorDialog.Color;
                back = new SolidColorBrush(Color.FromArgb(color.A, myColorDialog.Color.R, myColorDialog.Color.G, myColorDialog.Color.B));
                rect.Fill = back;

                // Only rectFFTColor gets a Signal in its Tag, which InitSignalBinding sets, so
                // other rectangles change only their fill.
                Signal result = rect.Tag as Signal;
                if (result != null)
                {
                    // Saved as a packed ARGB int, the same form that GetColor returns when the
                    // view is bound.
                    result.SetColor(myColorDialog.Color.ToArgb());
                }
            }
        }

        /// <summary>
        /// 控制曲线的显示
        /// </summary>
        private void txtState_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock block = sender as TextBlock;
            // SetChildState keeps the current state in IsHyphenationEnabled, so inverting it gives
            // the new state.
            bool isChecked = !block.IsHyphenationEnabled;
            SetChildState(block, isChecked);
            if (isChecked)
            {
                // The ON label takes one grid column and the OFF label spans two.
                Grid.SetColumnSpan(block, 1);
                block.Text = "ON";
            }
            else
            {
                Grid.SetColumnSpan(block, 2);
                block.Text = "OFF";
            }

            lock (this)
            {
                // Status 0 turns display on and 2 turns it off, the same 2 that InitSignalBinding
                // reads as off; it applies to every channel, not only the clicked one.
                _channels.ForEach(F => F.Target.SetSignalStatus(isChecked ? 0 : 2));
            }
        }

        private void Save_Checked(object sender, MouseButtonEventArgs e)
        {
            TextBlock block = sender as TextBlock;
            bool isChecked = !block.IsHyphenationEnabled;

            Signal signal = block.Tag as Signal;
            // Without a Signal in Tag, neither the flag nor the look of the block changes.
            if (signal != null)
            {
                signal.SetStoreData(isChecked);
                SetChildState(block, isChecked);
            }
        }

        private void btnSetUp_Click(object sender, RoutedEventArgs e)
        {
            OnSetUp(this, e);
        }

        /// <summary>
        /// 双击事件 文本框可编辑
        /// </summary>
        private void TextBox_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            TextBox text = sender as TextBox;
            // Double-click makes the box editable, and TextBox_LostFocus puts back read-only and a
            // transparent background.
            text.IsReadOnly = false;
            text.Background = Brushes.White;
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox text = sender as TextBox;
            text.IsReadOnly = true;
            text.Background = Brushes.Transparent;
        }
        #endregion

        #region UI 显示程序
        /// <summary>
        /// 显示界面的初始化
        /// </summary>
        private void InitView()
        {
            InitSignalBinding();
            #region 卸载事件

            // Removing works with a newly built delegate because .NET delegates compare equal by
            // target and method.
            this.Unloaded += new RoutedEventHandler((c, e) =>
                {
                    foreach (CableChannel cha in _channels)
                        cha.Target.EventDataChanged -= new EventHandler<DataChangedEventArgs>(signal_EventDataChanged);
                });
            this.Loaded += new RoutedEventHandler((c, e) =>
                {
                    foreach (CableChannel cha in _channels)
                    {
                        Signal s = cha.Target;
                        // Removing before adding keeps a single subscription, both on first load
                        // (InitSignalBinding already subscribed) and on reload after Unloaded.
                        s.EventDataChanged -= new EventHandler<DataChangedEventArgs>(signal_EventDataChanged);
                        s.EventDataChanged += new EventHandler<DataChangedEventArgs>(signal_EventDataChanged);
                    }
                });
            #endregion
        }

        /// <summary>
        /// 建立界面数据与Signal的数据绑定关系
        /// </summary>
        private void InitSignalBinding()
        {
            // Every signal gets a subscription and a channel, but only a CableAvgFFTSignal goes on
            // to set up the FFT elements; if several match, the last one's values stay.
            for (int c = 0; c < _dhAlg.DesSignals.Count; ++c)
            {
                Signal signal = _dhAlg.DesSignals[c];

                //设置线程接收事件
                signal.EventDataChanged += new EventHandler<DataChangedEventArgs>(signal_EventDataChanged);

                CableChannel channel = new CableChannel();
                channel.Target = signal;
                channel.ShowName = signal.GetName();
                // The channel's limits are the signal's coordinate max and min cast to float.
                channel.UpperLimit = (float)signal.GetMaxCoordValue();
                channel.LowerLimit = (float)signal.GetMinCoordValue();
                int color = signal.GetColor();
                _channels.Add(channel);

                bool isChildOn = signal.IsStoreData();
                if (!(signal is CableAvgFFTSignal))
                    continue;

                rectFFTColor.Fill = ElriTix.GetColorBrush(color);
                txtFFTSave.Tag = rectFFTColor.Tag = signal;

                SetChildState(txtFFTSave, isChildOn);
                runPointCount.Text = signal.GetAnalysisBlockSize().ToString();
                // Frequency resolution is sample rate over block size, e.g. 1000 / 512 gives
                // "1.953"; float division means a zero block size yields Infinity rather than an
                // exception.
                runFreqResolution.Text = ((float)signal.GetSampleFreq() / signal.GetAnalysisBlockSize()).ToString("0.000");

                txtFFT.DataContext = channel;
                hmFFT.DataContext = channel;

                // Only status 2 counts as off; any other value shows ON.
                bool isOn = channel.Target.GetSignalStatus() != 2;
                SetChildState(txtState, isOn);
                if (isOn)
                {
                    Grid.SetColumnSpan(txtState, 1);
                    txtState.Text = "ON";
                }
                else
                {
                    Grid.SetColumnSpan(txtState, 2);
                    txtState.Text = "OFF";
                }
            }
        }

        /// <summary>
        /// 设置界面标题
        /// </summary>
        /// <param name="partDisplays"></param>
        private void SetDisplay(string[] partDisplays)
        {
            // Reads entries 4, 5, 6 and 10, so partDisplays needs at least 11 elements or an
            // IndexOutOfRangeException is thrown.
            _strState = new string[2];
            _strState[0] = partDisplays[5];
            _strState[1] = partDisplays[6];
            runPoints.Text = partDisplays[10];
            btnSetUp.Content = partDisplays[4];
        }

        private void SetChildState(TextBlock txtb, bool isChecked)
        {
            txtb.IsHyphenationEnabled = isChecked;
            if (isChecked)
            {
                txtb.Foreground = Brushes.White;
                // The checked background is copied from rectChildOn's fill.
                txtb.Background = rectChildOn.Fill;
            }
            else
            {
                txtb.Foreground = Brushes.Black;
                txtb.Background = Brushes.LightGray;
            }
        }

        private Brush GetBrushes(int index)
        {
            // Colors cycle every 7 indices, e.g. 8 gives 1 and Indigo; remainder 0, or a negative
            // one from a negative index, gives Red.
            int count = index % 7;
            switch (count)
            {
                case 1: return Brushes.Indigo;
                case 2: return Brushes.Yellow;
                case 3: return Brushes.Green;
                case 4: return Brushes.Blue;
                case 5: return Brushes.Violet;
                case 6: return Brushes.Orange;
                default: return Brushes.Red;
            }
        }
        #endregion

        #region 信号接收事件
        public void signal_EventDataChanged(object sender, DataChangedEventArgs args)
        {
            #region 
            CableChannel cha = null;
            Signal signal = null;
            float maxF = 0;
            // The lock keeps this lookup from overlapping the ON/OFF handler's pass over
            // _channels.
            lock (this)
            {
                signal = args.datachangesignal;

                cha = _channels.FirstOrDefault(F => F.Target == signal);
                // Events from signals that have no channel here are ignored.
                if (cha == null)
                {
                    return;
                }

                if (signal is CableAvgFFTSignal)
                {
                    ShowAvgFFTData(signal);
                    return;
                }

                if (signal is CableSignal)
                {
                    float[] values = null;
                    float[] dataOffset = null;
                    List<float[]> list;
                    float maxTime = (float)signal.GetStatBufferMaxTime();
                    // The window is the last 100 time units of the buffer, e.g. maxTime 250 reads
                    // 150 to 250, while maxTime 60 is clamped to 0 to 60.
                    maxF = maxTime - 100;
                    if (maxF < 0)
                    {
                        maxF = 0;
                    }

                    // A non-zero return means data was read; flipping IsFresh changes that value
                    // on every successful read, even when max and min stay the same.
                    if (signal.ReadStatDataFromBuffer(0, maxF, maxTime, out values, out dataOffset, out list) != 0)
                    {
                        cha.CurrentMax = values.Max();
                        cha.CurrentMin = values.Min();
                        cha.IsFresh = !cha.IsFresh;
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 接收最新的平均数据
        /// </summary>
        /// <param name="signal"></param>
        private void ShowAvgFFTData(Signal signal)
        {
            float[] values = null;
            float[] offsets = null;
            int index = signal.GetBufferMaxBlockIndex();
            // A negative index means no block is buffered yet, so nothing is drawn.
            if (index < 0)
                return;

            int size = signal.GetBlockBufferBlockSize();
            signal.ReadBlockDataFromBuffer(index, 0, size, ref values, ref offsets);

            int maxCount = signal.GetMaxScreenSize();
            float[] fVal = new float[maxCount];
            float[] fOffset = new float[maxCount];
            // Only the first GetMaxScreenSize points are used, and Array.Copy throws if the block
            // read is shorter than that.
            Array.Copy(values, fVal, maxCount);
            Array.Copy(offsets, fOffset, maxCount);
            float maxValue = fVal.Max();
            // Keeps the vertical scaling from dividing by zero when every value is 0.
            if (maxValue == 0)
                maxValue = 1;
            float maxOffset = fOffset.Max();

            #region 画线
            // Drawing is posted to the UI thread, and the lambda indexes the full read arrays only
            // below maxCount.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                PathSegmentCollection list = new PathSegmentCollection();

                //起始点
                Point middlePoint = new Point(offsets[0] / maxOffset * 400, (maxValue - values[0]) / maxValue * 40);
                list.Add(new LineSegment { Point = middlePoint });
                for (int num = 1; num < maxCount - 1; ++num)
                {
                    Point endPoint = new Point(offsets[num] / maxOffset * 400, (maxValue - values[num]) / maxValue * 40);
                    // A point is added only when it lies more than one unit to the right of the
                    // last added point and its Y differs by over 0.001, which thins dense data.
                    if (middlePoint.X < (endPoint.X - 1))
                    {
                        if (middlePoint.Y < (endPoint.Y - 0.001) || middlePoint.Y > (endPoint.Y + 0.001))
                        {
                            list.Add(new LineSegment { Point = endPoint });
                            middlePoint = endPoint;
                        }
                    }
                }

                // The last point is always added, so the curve reaches the right edge.
                Point finalPoint = new Point(offsets[maxCount - 1] / maxOffset * 400, (maxValue - values[maxCount - 1]) / maxValue * 40);
                list.Add(new LineSegment { Point = finalPoint });

                PathGeometry pgFFT = new PathGeometry();
                // The figure starts at the first segment's point, so that first segment has zero
                // length.
                pgFFT.Figures.Add(new PathFigure { StartPoint = ((LineSegment)list[0]).Point, Segments = list });
                Path path = pathView;
                path.Data = pgFFT;

                runPointCount.Text = signal.GetAnalysisBlockSize().ToString();
                runFreqResolution.Text = ((float)signal.GetSampleFreq() / signal.GetAnalysisBlockSize()).ToString("0.000");
            }));
            #endregion
        }
        #endregion

        #region 属性
        /// <summary>
        /// 设置界面相应按钮点击事件
        /// </summary>
        public event SetUpHandler SetUp;
        #endregion

        #region Event Handle
        protected void OnSetUp(OuputItem item, RoutedEventArgs e)
        {
            // SetUp is raised only when it has subscribers.
            if (this.SetUp != null)
                this.SetUp(item, e);
        }
        #endregion
    }
}
