/*
 * A WPF dialog lets the user pick a sub-range of one data block with two vertical lines, red for
 * the start and blue for the end, and keeps that range as start and end fractions of the block in
 * windowParam. SetParam must be called first: it stores the signals and calls Init, which places
 * the lines, fills the text fields, reads the newest block and subscribes the handlers. Mouse
 * drags, the width box and the zoom buttons all update the same pixel positions, sample indices
 * and fractions, then call Paint, which copies the selected samples and draws them on the UI
 * thread. Submit writes the range and zoom state back to SignalMsg, and cancel closes without
 * writing.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using roadDl = ZalneBex;
using System.ComponentModel;
using roadFenbeVel = FenbeVel;
using roadDhAlgo = ZalneBex;
using roadObdeVio = ObdeVio;
using System.Windows.Controls;
using System.Linq;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// DHWinWidth.xaml 的交互逻辑
    /// </summary>
    public partial class DHWinWidth : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Hover tolerance in pixels: MouseMove offers a line for dragging only while the pointer
        /// is less than 2 px to either side of it.
        /// </summary>
        private const double CoorInter = 2;
        /// <summary>
        /// The top and bottom handle rectangles are placed this many pixels left of their line's X.
        /// </summary>
        private const double LineRectanglePos = 4;
        private const int rate = 2;

        //浮点数运算误差值
        private const float WuChaValue = 0.4f;
        private const float YinCangWuCha = 1.0f;
        /// <summary>
        /// The largest absolute sample in a drawn slice is scaled to 75% of the half height, so the
        /// curve never touches the canvas edges.
        /// </summary>
        private const float YPOSRATE = 0.75f;
        /// <summary>
        /// Zoom factor: doubled by btnBlowUp and halved by btnReduce. Init treats a value of 1 or
        /// more as zoomed in when choosing the Paint flags.
        /// </summary>
        private float xBlowUp;
        //拖动线
        double oldRedX = 0;
        /// <summary>
        /// During a drag, the old value is the pointer X at the last applied step and the new value
        /// is the current pointer X, so each step moves the line by their difference. The zoom
        /// buttons reuse the old values to hold the line's last computed pixel position.
        /// </summary>
        double newRedX = 0;
        double oldBlueX = 0;
        double newBlueX = 0;

        //是否按下标志位
        bool isMoveRed = false;
        /// <summary>
        /// Hover flags set by MouseMove and read by MouseDown decide which line a press grabs. The
        /// move flags say which line is being dragged. Blue starts as grabbable.
        /// </summary>
        bool isMoveBlue = false;
        bool isRedCanDown = false;
        bool isBlueCanDown = true;
        /// <summary>
        /// True while the pointer is over the red line; it stops MouseMove from testing the blue
        /// line, so red wins when both lines are within reach.
        /// </summary>
        bool tryToControlRed = false;

        //定义信号
        private roadDl.TrigTimeSignal trigSignal;
        /// <summary>
        /// Edited while the dialog is open and passed to SignalMsg only by btnSubmit_Click; cancel
        /// leaves SignalMsg untouched.
        /// </summary>
        WindowParam windowParam;
        /// <summary>
        /// Also carries zoom state between openings: XBlowUp, NowStartData and NowDataCount are
        /// read in Init and written on submit.
        /// </summary>
        private roadDhAlgo.SpectrumSignal SignalMsg;

        private float[] yValues;
        /// <summary>
        /// One block of samples filled by GetData. Paint draws only when both arrays exist and are
        /// exactly blockSize long.
        /// </summary>
        private float[] xValues;

        //数据块大小
        private int blockSize;

        //单位像素间距
        private float m_fltRatioX;
        //当前显示数据个数
        private int m_nNowDataCount;
        //当前数据显示起始点
        private int m_nNowStartData;
        ///红蓝线所在数据点
        private int dataRedPos;
        /// <summary>
        /// Block indices under the red and blue lines; GetCursorDataPos snaps them to whole
        /// samples.
        /// </summary>
        private int dataBluePos;
        ///红蓝线所在位置
        double curRedPos;
        /// <summary>
        /// Pixel positions snapped to a sample, filled by reference through GetCursorDataPos.
        /// </summary>
        double curBluePos;

        float CoordinateXiWidth;
        /// <summary>
        /// Canvas width and half its height; the half height is the zero line for drawn values.
        /// </summary>
        float CoordinateXiHeight;
        private bool m_bAnalysis;
        /// <summary>
        /// Lock object taken by PaintState.PaintWithLock around each redraw.
        /// </summary>
        private object obj;
        //公共控件
        LineControler commmonControler;
        /// <summary>
        /// The common controller draws the signal in blue; the exp controller draws the
        /// exponential-window overlay in red.
        /// </summary>
        LineControler expControler;
        WIN_TYPE m_WIN_TYPE;

        #region 属性
        /// <summary>
        /// Each of these text properties keeps its old value when given text that does not parse as
        /// a double, and raises PropertyChanged only for accepted text.
        /// </summary>
        public string SpanTimeText
        {
            get { return _SpanTimeText; }
            set
            {
                double x;
                if (!double.TryParse(value, out x))
                {
                    return;
                }
                _SpanTimeText = value;
                OnPropertyChanged("SpanTimeText");
            }
        }


        public string WidthRatioText
        {
            get { return _WidthRatioText; }
            set
            {
                double y;
                if (!double.TryParse(value, out y))
                {
                    return;
                }
                _WidthRatioText = value;
                OnPropertyChanged("WidthRatioText");
            }
        }
        public string RedValueText
        {
            get { return _RedValueText; }
            set
            {
                double y;
                if (!double.TryParse(value, out y))
                {
                    return;
                }
                _RedValueText = value;
                OnPropertyChanged("RedValueText");
            }
        }
        public string BlueValueText
        {
            get { return _BlueValueText; }
            set
            {
                double y;
                if (!double.TryParse(value, out y))
                {
                    return;
                }
                _BlueValueText = value;
                OnPropertyChanged("BlueValueText");
            }
        }
        private string _SpanTimeText;
        private string _WidthRatioText;
        private string _RedValueText;
        private string _BlueValueText;
        #endregion
        //接口函数
        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// Raises PropertyChanged for the given name when any handler is attached.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Detaches the handlers that AddEvent subscribed once the window has closed.
        /// </summary>
        private void DHWinWidth_Closed(object sender, EventArgs e)
        {
            RemoveEvent();
        }

        /// <summary>
        /// Entry point after construction. Stores the spectrum message and trigger signal, notes
        /// analysis mode when the signal is not real-time, takes the trigger's window parameters
        /// and calls Init, which depends on all of these being set.
        /// </summary>
        public void SetParam(roadDhAlgo.SpectrumSignal signalMsg,
            roadDl.TrigTimeSignal signal, WIN_TYPE winType)
        {
            SignalMsg = signalMsg;
            trigSignal = signal;

            m_bAnalysis = !signal.IsRealTime();
            windowParam = trigSignal.GetTrigTimeAttri().m_WindowParam.Clone();
            m_WIN_TYPE = winType;
            roadFenbeVel.WpfExtFun.ValidateBinding(nbWidthValue,
                             "WindowWidth");
            Init();
        }
        #region 自定义属性
        //红线X坐标值
        double RedLineX
        {
            // Setting X moves both ends of the vertical line and both handles together. Positions
            // below 0 or more than 1 px past the canvas width hide the line and its handles
            // instead of drawing them off the plot.
            get { return RedLine.X1; }
            set
            {
                RedLine.X1 = value;
                RedLine.X2 = value;
                TopRedRect.SetValue(Canvas.LeftProperty, RedLine.X1 - LineRectanglePos);
                BottomRedRect.SetValue(Canvas.LeftProperty, RedLine.X1 - LineRectanglePos);
                if (RedLine.X1 > CoordinateXiWidth + 1 || RedLine.X1 < 0)
                {
                    RedLine.Visibility = Visibility.Collapsed;
                    TopRedRect.Visibility = Visibility.Collapsed;
                    BottomRedRect.Visibility = Visibility.Collapsed;
                }
                else
                {
                    RedLine.Visibility = Visibility.Visible;
                    TopRedRect.Visibility = Visibility.Visible;
                    BottomRedRect.Visibility = Visibility.Visible;
                }
            }

        }

        //蓝线X坐标值
        private double BlueLineX
        {
            // Same layout and visibility rule as RedLineX, for the blue line.
            get { return BlueLine.X1; }
            set
            {
                BlueLine.X1 = value;
                BlueLine.X2 = value;
                TopBlueRect.SetValue(Canvas.LeftProperty, BlueLine.X1 - LineRectanglePos);
                BottomBlueRect.SetValue(Canvas.LeftProperty, BlueLine.X1 - LineRectanglePos);
                if (BlueLine.X1 > CoordinateXiWidth + 1 || BlueLine.X1 < 0)
                {
                    BlueLine.Visibility = Visibility.Collapsed;
                    TopBlueRect.Visibility = Visibility.Collapsed;
                    BottomBlueRect.Visibility = Visibility.Collapsed;
                }
                else
                {
                    BlueLine.Visibility = Visibility.Visible;
                    TopBlueRect.Visibility = Visibility.Visible;
                    BottomBlueRect.Visibility = Visibility.Visible;
                }
            }

        }


        #endregion
        #region Init
        /// <summary>
        /// Builds all view state from windowParam and SignalMsg. RemoveEvent runs first so a second
        /// Init does not subscribe every handler twice.
        /// </summary>
        void Init()
        {
            RemoveEvent();
            // Clamp the stored range to the 0..1 fractions of the block.
            if (windowParam.m_fltStartWinWidth < 0)
            {
                windowParam.m_fltStartWinWidth = 0;
            }
            if (windowParam.m_fltEndWinWidth > 1)
            {
                windowParam.m_fltEndWinWidth = 1;
            }

            CoordinateXiWidth = (float)CoordinateXi.Width;
            CoordinateXiHeight = (float)(CoordinateXi.Height / 2);

            // Falls back to 1024 samples when the signal reports no usable block size.
            blockSize = trigSignal.GetBlockBufferBlockSize();
            if (blockSize <= 0)
            {
                blockSize = 1024;
            }
            m_nNowDataCount = blockSize;
            m_nNowStartData = 0;
            dataRedPos = (int)(windowParam.m_fltStartWinWidth * blockSize);
            dataBluePos = (int)(windowParam.m_fltEndWinWidth * blockSize);
            xBlowUp = SignalMsg.XBlowUp;

            // Restores a saved zoom only when its sample count lies between 2 and blockSize;
            // otherwise the whole block is shown.
            if (SignalMsg.NowDataCount > blockSize || SignalMsg.NowDataCount <= 1)
            {
                m_nNowDataCount = blockSize;
            }
            else
            {
                m_nNowDataCount = SignalMsg.NowDataCount;

            }
            // Needs at least 2 samples in view, which the check above ensures. Example: 800 px and
            // 512 samples gives about 1.566 px per sample.
            m_fltRatioX = CoordinateXiWidth / (m_nNowDataCount - 1);
            m_nNowStartData = SignalMsg.NowStartData;
            // A saved start is dropped when it is not positive or the view would reach the block
            // end. Example: blockSize 1024, 512 samples and start 600 give 1112, so the view
            // resets to 0.
            if (m_nNowStartData <= 0 || m_nNowStartData + m_nNowDataCount >= blockSize)
            {
                m_nNowStartData = 0;
            }

            // Line pixels come from the fractions. Example: start 0.25 of 1024 is sample 256,
            // which GetLinePos turns into 256 * ratio with no zoom.
            oldRedX = GetLinePos((int)(windowParam.m_fltStartWinWidth * blockSize));
            RedLineX = oldRedX;
            oldBlueX = GetLinePos((int)(windowParam.m_fltEndWinWidth * blockSize));
            BlueLineX = oldBlueX;
            chnName.Text = trigSignal.GetName();
            nbYanchiPoints.Value = (int)(windowParam.m_fltStartWinWidth * blockSize);

            // A width within 0.4 percent of 100 is treated as the full view. Example: 0 to 0.997
            // gives 99.7 + 0.4 ≥ 100, so SetOnehundred runs.
            float widthPercent = Math.Abs(windowParam.m_fltEndWinWidth - windowParam.m_fltStartWinWidth) * 100f;
            if (widthPercent + WuChaValue >= 100)
            {//自定义的方法有小误差
                SetOnehundred();
            }
            else
            {
                nbWidthValue.Value = roadObdeVio.ExtFun.ToDouble(widthPercent);
            }
            WidthRatioText = roadObdeVio.ExtFun.ToString(windowParam.m_fltEndWinWidth - windowParam.m_fltStartWinWidth, 4, "f");
            // Span time is (blue - red + 1) samples divided by the sample rate. Example: 256 to
            // 767 at 1000 Hz gives 0.512.
            SpanTimeText = (Math.Abs(dataBluePos - dataRedPos + 1) / trigSignal.GetSampleFreq()).ToString();

            // The block must be read before the value texts below can index into it.
            GetData(trigSignal);

            // Each value text is shown only when the block is long enough to hold that line's
            // sample.
            if (yValues != null && yValues.Length >= dataRedPos + 1)
            {
                RedValueText = System.Convert.ToString(yValues[dataRedPos]);
            }
            if (yValues != null && yValues.Length >= dataBluePos + 1)
            {
                BlueValueText = System.Convert.ToString(yValues[dataBluePos]);
            }

            commmonControler.SetParam(Colors.Blue, CoordinateXi, blockSize);
            expControler.SetParam(Colors.Red, CoordinateXi, blockSize);

            bool isBlowUp = xBlowUp >= 1;
            int startPos = (int)(windowParam.m_fltStartWinWidth * blockSize);
            int endPos = (int)(windowParam.m_fltEndWinWidth * blockSize);
            // The first draw passes the zoom-in flag when xBlowUp ≥ 1 and the zoom-out flag
            // otherwise.
            Paint(startPos, endPos, false, isBlowUp, !isBlowUp);
            AddEvent();
        }


        #endregion
        /// <summary>
        /// When new data arrives, rereads the newest block from the signal in the event and redraws
        /// the current range.
        /// </summary>
        void trigSignal_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            Signal signal = e.datachangesignal;
            GetData(signal);
            bool isBlowUp = xBlowUp >= 1;
            Paint((int)(windowParam.m_fltStartWinWidth * blockSize), (int)(windowParam.m_fltEndWinWidth * blockSize), false, isBlowUp, !isBlowUp);
        }

        /// <summary>
        /// Reads a whole block, samples 0..blockSize, at the signal's highest block index: from the
        /// live buffer when the trigger signal is real-time, otherwise from file.
        /// </summary>
        private void GetData(Signal signal)
        {
            int currentBlockIndex = signal.GetBufferMaxBlockIndex();//获取当前缓存块的索引
            if (trigSignal.IsRealTime())
            {
                signal.ReadBlockDataFromBuffer(currentBlockIndex, 0, blockSize, ref yValues, ref xValues);
                return;
            }
            signal.ReadBlockDataFromFile(currentBlockIndex, 0, blockSize, ref yValues, ref xValues);
        }
        #region AddEvent
        /// <summary>
        /// Subscribes the data, button and mouse handlers. RemoveEvent detaches the same set.
        /// </summary>
        private void AddEvent()
        {

            trigSignal.EventDataChanged += new EventHandler<DataChangedEventArgs>(trigSignal_EventDataChanged);

            btnRight.Click += new RoutedEventHandler(btnRight_Click);
            btnBlowUp.Click += new RoutedEventHandler(btnBlowUp_Click);
            btnReduce.Click += new RoutedEventHandler(btnReduce_Click);
            btnSubmit.Click += new RoutedEventHandler(btnSubmit_Click);
            btnCancel.Click += new RoutedEventHandler(btnCancel_Click);

            this.MouseDown += new MouseButtonEventHandler(DHWinWidth_MouseDown);
            this.MouseUp += new MouseButtonEventHandler(DHWinWidth_MouseUp);

            this.MouseMove += new MouseEventHandler(DHWinWidth_MouseMove);
            this.MouseLeave += new MouseEventHandler(DHWinWidth_MouseLeave);
        }

        #endregion
        #region RemoveEvent
        /// <summary>
        /// Detaching a newly created delegate removes the earlier one for the same method, so this
        /// undoes AddEvent and does nothing when nothing is subscribed.
        /// </summary>
        private void RemoveEvent()
        {
            trigSignal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(trigSignal_EventDataChanged);
            btnRight.Click -= new RoutedEventHandler(btnRight_Click);
            btnBlowUp.Click -= new RoutedEventHandler(btnBlowUp_Click);
            btnReduce.Click -= new RoutedEventHandler(btnReduce_Click);
            btnSubmit.Click -= new RoutedEventHandler(btnSubmit_Click);
            btnCancel.Click -= new RoutedEventHandler(btnCancel_Click);
            this.MouseDown -= new MouseButtonEventHandler(DHWinWidth_MouseDown);
            this.MouseUp -= new MouseButtonEventHandler(DHWinWidth_MouseUp);
            this.MouseMove -= new MouseEventHandler(DHWinWidth_MouseMove);
            this.MouseLeave -= new MouseEventHandler(DHWinWidth_MouseLeave);

        }
        #endregion

        #region 按钮点击
        #region btnRight_Click
        /// <summary>
        /// Applies the width typed in the percent box by keeping the red line fixed and moving the
        /// blue line.
        /// </summary>
        private void btnRight_Click(object sender, RoutedEventArgs e)
        {
            if (System.Windows.Controls.Validation.GetErrors(nbWidthValue).Count > 0)
            {//验证未通过
                return;
            }

            float offsetX = (float)nbWidthValue.Value / 100f;
            // Ignores the click when the typed width differs from the current one by at most
            // 0.001.
            if (Math.Abs(windowParam.m_fltEndWinWidth - windowParam.m_fltStartWinWidth - offsetX) <= 1e-3)
            {
                return;
            }
            // A width of 100 percent selects the whole visible view through SetOnehundred instead
            // of placing the blue line.
            if (Math.Abs(offsetX - 1) <= 1e-5)
            {
                SetOnehundred();
                Paint((int)(windowParam.m_fltStartWinWidth * blockSize),
                    (int)(windowParam.m_fltEndWinWidth * blockSize), true);
                return;
            }
            // The end may not pass the block end. Example: start 0.7 with 50 percent typed is cut
            // to 0.3, and the box is set to 30.
            if (windowParam.m_fltStartWinWidth + offsetX > 1)
            {
                offsetX = 1 - windowParam.m_fltStartWinWidth;
                nbWidthValue.Value = (double)(offsetX * 100);
            }
            if (RedLineX > BlueLineX)
            {
                return;
            }

            windowParam.m_fltEndWinWidth = windowParam.m_fltStartWinWidth + offsetX;
            WidthRatioText = roadObdeVio.ExtFun.ToString(offsetX, 4, "f");
            // The blue line's pixel is the red pixel plus the pixel distance between the start and
            // end samples.
            newBlueX = RedLineX + Math.Abs(GetLinePos((int)(windowParam.m_fltEndWinWidth * blockSize)) - GetLinePos((int)(windowParam.m_fltStartWinWidth * blockSize)));
            BlueLineX = BlueLineX + newBlueX - oldBlueX;
            oldBlueX = newBlueX;


            curRedPos = RedLineX;
            curBluePos = BlueLineX;
            dataRedPos = (int)(windowParam.m_fltStartWinWidth * blockSize);
            dataBluePos = (int)(windowParam.m_fltEndWinWidth * blockSize);
            // Refresh the indices, span time and blue value text for the new end before redrawing.
            SpanTimeText = (Math.Abs(dataBluePos - dataRedPos + 1) / trigSignal.GetSampleFreq()).ToString();
            if (yValues != null && yValues.Length >= dataBluePos + 1)
            {
                BlueValueText = yValues[dataBluePos].ToString();
            }
            Paint((int)(windowParam.m_fltStartWinWidth * blockSize),
                (int)(windowParam.m_fltEndWinWidth * blockSize), true);
        }
        #endregion
        #region btnBlowUp_Click
        /// <summary>
        /// Zooms in 2x around the red line. The old view state is saved first so an out-of-range
        /// result can be undone.
        /// </summary>
        private void btnBlowUp_Click(object sender, RoutedEventArgs e)
        {
            if (RedLineX == BlueLineX)
            {
                return;
            }
            float oldXBlowUp = xBlowUp;
            int oldNowDataCount = m_nNowDataCount;
            float oldRatioX = m_fltRatioX;
            int oldNowStartData = m_nNowStartData;
            // Halve the sample count and move the start halfway toward the red sample. Example:
            // start 0, red at 300, 1024 samples give start 150 with 512 samples, so 150..661 is
            // shown.
            xBlowUp *= 2;
            //每次固定放大倍数
            m_nNowDataCount /= 2;
            m_fltRatioX = CoordinateXiWidth / (m_nNowDataCount - 1);
            //把数据移动到中间
            m_nNowStartData = (dataRedPos + m_nNowStartData) / 2;

            // Undo the zoom if fewer than 2 samples remain, the view would leave the block, or the
            // blue line would go more than 1 px past the canvas.
            if (m_nNowDataCount < 2 || m_nNowStartData < 0 || m_nNowStartData + m_nNowDataCount >= blockSize
                || BlueLineX + GetLinePos(dataBluePos) - oldBlueX > CoordinateXiWidth + 1)
            {
                //数据超出界限，还原状态
                xBlowUp = oldXBlowUp;
                m_nNowDataCount = oldNowDataCount;
                m_fltRatioX = oldRatioX;
                m_nNowStartData = oldNowStartData;
                return;
            }
            // Move each line by the change in its computed pixel so it stays on the same sample at
            // the new scale.
            newRedX = GetLinePos(dataRedPos);
            RedLineX += newRedX - oldRedX;
            oldRedX = newRedX;
            newBlueX = GetLinePos(dataBluePos);
            BlueLineX += newBlueX - oldBlueX;
            oldBlueX = newBlueX;
            curRedPos = RedLineX;
            curBluePos = BlueLineX;

            // Paint gets the two indices in ascending order.
            int startPos = dataRedPos < dataBluePos ? dataRedPos : dataBluePos;
            int endPos = dataRedPos > dataBluePos ? dataRedPos : dataBluePos;
            Paint(startPos, endPos, false, true);
        }
        #endregion
        #region btnReduce_Click
        /// <summary>
        /// Zooms out 2x, the inverse of btnBlowUp. It keeps the red sample where it is on screen by
        /// taking start = 2 * start - red.
        /// </summary>
        private void btnReduce_Click(object sender, RoutedEventArgs e)
        {
            float oldXBlowUp = xBlowUp;
            int oldNowDataCount = m_nNowDataCount;
            float oldRatioX = m_fltRatioX;
            int oldNowStartData = m_nNowStartData;
            if (RedLineX == BlueLineX)
            {
                return;
            }
            xBlowUp /= 2;
            m_nNowDataCount *= 2;
            m_fltRatioX = CoordinateXiWidth / (m_nNowDataCount - 1);
            m_nNowStartData = 2 * m_nNowStartData - dataRedPos;

            //判断是否移出
            if (m_nNowStartData < 0 || m_nNowStartData + m_nNowDataCount > blockSize)
            {
                if (m_nNowDataCount != blockSize)
                {
                    //数据超出界限，还原状态
                    xBlowUp = oldXBlowUp;
                    m_nNowDataCount = oldNowDataCount;
                    m_fltRatioX = oldRatioX;
                    m_nNowStartData = oldNowStartData;
                    return;
                }
                m_nNowStartData = 0;
            }

            newRedX = GetLinePos(dataRedPos);
            RedLineX += newRedX - oldRedX;
            oldRedX = newRedX;
            newBlueX = GetLinePos(dataBluePos);
            BlueLineX += newBlueX - oldBlueX;
            oldBlueX = newBlueX;
            curRedPos = RedLineX;
            curBluePos = BlueLineX;

            int startPos = dataRedPos < dataBluePos ? dataRedPos : dataBluePos;
            int endPos = dataRedPos > dataBluePos ? dataRedPos : dataBluePos;
            Paint(startPos, endPos, false, false, true);
        }
        #endregion

        #region btnSubmit_Click
        /// <summary>
        /// Writes the range, width text and zoom state to SignalMsg, drops the sample arrays and
        /// closes; closing also detaches the handlers.
        /// </summary>
        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            SignalMsg.WinParam = windowParam;
            SignalMsg.WinWidth = WidthRatioText;
            SignalMsg.XBlowUp = xBlowUp;
            SignalMsg.NowStartData = m_nNowStartData;
            SignalMsg.NowDataCount = m_nNowDataCount;
            //脱离信号，处于停止状态
            xValues = null;
            yValues = null;
            this.Close();
        }
        #endregion

        #region btnCancel_Click
        /// <summary>
        /// Closes without writing anything back, so the edited range is discarded.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            xValues = null;
            yValues = null;
            this.Close();
        }
        #endregion
        #endregion

        #region 鼠标操作
        #region DHWinWidth_MouseDown
        /// <summary>
        /// Grabs a line only if MouseMove last marked it grabbable, and records the press X as the
        /// drag anchor. When both flags are set, the blue branch runs last and wins.
        /// </summary>
        private void DHWinWidth_MouseDown(Object sender, MouseButtonEventArgs e)
        {
            Point p;
            if (isRedCanDown)
            {//如果红线按下标志位有效
                p = e.GetPosition(CoordinateXi);
                oldRedX = p.X;
                newRedX = p.X;
                isMoveRed = true; isMoveBlue = false;
            }
            else
            {
                isMoveRed = false;
            }
            if (isBlueCanDown)
            {//如果蓝线按下标志位有效
                p = e.GetPosition(CoordinateXi);
                oldBlueX = p.X; newBlueX = p.X;
                isMoveBlue = true;
                isMoveRed = false;
            }
            else
            {
                isMoveBlue = false;
            }
        }
        #endregion

        #region DHWinWidth_MouseLeave
        /// <summary>
        /// Leaving the window ends any drag and clears both grab flags.
        /// </summary>
        private void DHWinWidth_MouseLeave(object sender, MouseEventArgs e)
        {
            isMoveRed = false;
            isMoveBlue = false;
            isRedCanDown = false;
            isBlueCanDown = false;
        }
        #endregion

        #region DHWinWidth_MouseUp
        /// <summary>
        /// Releasing the button ends a drag; the range stays as it was last set by MouseMove.
        /// </summary>
        private void DHWinWidth_MouseUp(Object sender, MouseButtonEventArgs e)
        {
            if (isMoveRed == true)
            {
                isMoveRed = false;

            }
            if (isMoveBlue == true)
            {
                isMoveBlue = false;
            }
        }
        #endregion

        #region DHWinWidth_MouseMove
        private void DHWinWidth_MouseMove(object sender, MouseEventArgs e)
        {
            // Pointer position relative to the plot canvas, the same frame as the line X values.
            Point p = e.GetPosition(CoordinateXi);

            // A line can be grabbed only within 2 px of it and strictly inside the canvas height.
            // Red is tested first.
            if (Math.Abs(p.X - RedLineX) < CoorInter && p.Y > 0 && p.Y < CoordinateXi.Height)
            {//判断是否可以移动红线
                this.Cursor = Cursors.ScrollWE;
                tryToControlRed = true;
                isRedCanDown = true;
            }
            else
            {
                this.Cursor = Cursors.Arrow;
                tryToControlRed = false;
                isRedCanDown = false;
            }

            if (!tryToControlRed)
            {
                if (Math.Abs(p.X - BlueLineX) < CoorInter && p.Y > 0 && p.Y < CoordinateXi.Height)
                {//判断是否可以移动蓝线
                    this.Cursor = Cursors.ScrollWE;
                    isBlueCanDown = true;
                }
                else
                {
                    this.Cursor = Cursors.Arrow;
                    isBlueCanDown = false;
                }
            }

            // Dragging red: each step adds the pointer movement since the last applied step.
            if (isMoveRed)
            {//移动标志位有效
                double lastRedX = newRedX;
                newRedX = p.X;
                if (!(Math.Abs(newRedX - oldRedX) > 0))
                {
                    return;
                }
                // Moves that would leave 0..width are ignored and oldRedX is kept, so the next
                // step is measured from the same anchor.
                if (RedLineX + newRedX - oldRedX > CoordinateXiWidth || RedLineX + newRedX - oldRedX < 0)
                {
                    return;
                }
                // Red may not pass blue. The drag hands over to the blue line, anchored at the
                // current pointer X.
                if (RedLineX + newRedX - oldRedX > BlueLineX)
                {//红线越过蓝线时改为拖动蓝线
                    newRedX = lastRedX;
                    isRedCanDown = false;
                    isBlueCanDown = true;
                    tryToControlRed = false;
                    oldBlueX = p.X;
                    newBlueX = p.X;
                    isMoveBlue = true;
                    isMoveRed = false;
                    return;
                }
                RedLineX += newRedX - oldRedX;
                oldRedX = newRedX;
                curRedPos = RedLineX;
                curBluePos = BlueLineX;

                // Snap both lines to sample indices. The stored fractions are the smaller and
                // larger index divided by blockSize, so start never exceeds end.
                dataRedPos = GetCursorDataPos(ref curRedPos);
                nbYanchiPoints.Value = dataRedPos;
                dataBluePos = GetCursorDataPos(ref curBluePos);

                windowParam.m_fltStartWinWidth = (float)(dataRedPos < dataBluePos ? dataRedPos : dataBluePos) / blockSize;
                windowParam.m_fltEndWinWidth = (float)(dataBluePos > dataRedPos ? dataBluePos : dataRedPos) / blockSize;
                float widthPercent = Math.Abs(windowParam.m_fltEndWinWidth - windowParam.m_fltStartWinWidth) * 100f;
                // Width ratio is the index distance over blockSize. Example: 256 to 768 of 1024
                // gives 0.5.
                WidthRatioText = ((float)Math.Abs(dataBluePos - dataRedPos) / blockSize).ToString();
                //要解决最边界拖动值改变问题
                if (widthPercent + WuChaValue >= 100)
                {//自定义的方法有小误差
                    SetOnehundred();
                }
                else
                {
                    nbWidthValue.Value = roadObdeVio.ExtFun.ToDouble(widthPercent);
                }

                SpanTimeText = (Math.Abs(dataBluePos - dataRedPos + 1) / trigSignal.GetSampleFreq()).ToString();

                // A negative index skips the value text and the redraw.
                if (dataRedPos < 0)
                {
                    return;
                }
                if (yValues != null && yValues.Length >= dataRedPos + 1)
                {
                    RedValueText = yValues[dataRedPos].ToString();
                }
                Paint((int)(windowParam.m_fltStartWinWidth * blockSize),
                    (int)(windowParam.m_fltEndWinWidth * blockSize), true);
            }
            else if (isMoveBlue)
            {
                // Dragging blue mirrors the red branch but leaves the delay box unchanged.
                double lastBlueX = newBlueX;
                newBlueX = p.X;
                if (!(Math.Abs(newBlueX - oldBlueX) > 0))
                {
                    return;
                }
                if (BlueLineX + newBlueX - oldBlueX > CoordinateXiWidth || BlueLineX + newBlueX - oldBlueX < 0)
                {
                    return;
                }
                // Blue may not pass red. The drag hands over to the red line, anchored at the
                // current pointer X.
                if (BlueLineX + newBlueX - oldBlueX < RedLineX)
                {//蓝线越过红线时改为拖动红线
                    newBlueX = lastBlueX;
                    isRedCanDown = true;
                    isBlueCanDown = false;
                    tryToControlRed = true;
                    oldRedX = p.X;
                    newRedX = p.X;
                    isMoveRed = true;
                    isMoveBlue = false;
                    return;
                }
                BlueLineX += newBlueX - oldBlueX;
                oldBlueX = newBlueX;
                curRedPos = RedLineX;
                curBluePos = BlueLineX;

                dataRedPos = GetCursorDataPos(ref curRedPos);
                dataBluePos = GetCursorDataPos(ref curBluePos);

                windowParam.m_fltStartWinWidth = (float)(dataRedPos < dataBluePos ? dataRedPos : dataBluePos) / blockSize;
                windowParam.m_fltEndWinWidth = (float)(dataBluePos > dataRedPos ? dataBluePos : dataRedPos) / blockSize;
                WidthRatioText = ((float)Math.Abs(dataBluePos - dataRedPos) / blockSize).ToString();
                float widthPercent = Math.Abs(windowParam.m_fltEndWinWidth - windowParam.m_fltStartWinWidth) * 100f;
                //要解决最边界拖动值改变问题
                if (widthPercent + WuChaValue >= 100)
                {//自定义的方法有小误差
                    SetOnehundred();
                }
                else
                {
                    nbWidthValue.Value = roadObdeVio.ExtFun.ToDouble(widthPercent);
                }
                SpanTimeText = (Math.Abs(dataBluePos - dataRedPos + 1) / trigSignal.GetSampleFreq()).ToString();

                if (dataBluePos < 0)
                {
                    return;
                }
                if (yValues != null && yValues.Length >= dataBluePos + 1)
                {
                    BlueValueText = yValues[dataBluePos].ToString();
                }
                Paint((int)(windowParam.m_fltStartWinWidth * blockSize),
                    (int)(windowParam.m_fltEndWinWidth * blockSize), true);
            }
        }
        #endregion

        #region SetOnehundred
        /// <summary>
        /// 把框选中的内容填满，在点击下一步的时候，框内的内容刚好填满窗口。
        /// </summary>
        void SetOnehundred()
        {
            // Puts the lines at the canvas edges, so the range covers the visible view only.
            // Example: no zoom with 1024 samples gives samples 0 and 1023, an end of about 0.999,
            // shown as 100.
            RedLineX = 0;
            BlueLineX = CoordinateXiWidth;
            curRedPos = RedLineX;
            curBluePos = BlueLineX;
            dataRedPos = GetCursorDataPos(ref curRedPos);
            nbYanchiPoints.Value = dataRedPos;
            dataBluePos = GetCursorDataPos(ref curBluePos);

            windowParam.m_fltStartWinWidth = (float)(dataRedPos < dataBluePos ? dataRedPos : dataBluePos) / blockSize;
            windowParam.m_fltEndWinWidth = (float)(dataBluePos > dataRedPos ? dataBluePos : dataRedPos) / blockSize;
            nbWidthValue.Value = 100;
        }
        #endregion

        #region GetCursorDataPos
        /// <summary>
        /// 获取当前鼠标位置的数据点
        /// </summary>
        /// <param name="nCursorPos"></param>
        /// <returns></returns>
        int GetCursorDataPos(ref double nCursorPos)
        {
            int retPos = 0;

            if (nCursorPos >= CoordinateXiWidth)
            {
                nCursorPos = CoordinateXiWidth;
            }
            else if (nCursorPos <= 0)
            {
                nCursorPos = 0;
            }

            retPos = (int)(nCursorPos / m_fltRatioX);
            nCursorPos = (int)(retPos * m_fltRatioX);

            retPos = retPos + m_nNowStartData;

            return retPos;
        }
        #endregion

        #region GetLinePos
        /// <summary>
        /// 通过数据点获取显示横坐标位置
        /// </summary>
        /// <param name="dataPos"></param>
        /// <returns></returns>
        double GetLinePos(int dataPos)
        {
            if (dataPos > blockSize)
            {
                return 0;
            }
            dataPos -= m_nNowStartData;
            if (dataPos < 0)
            {
                dataPos = 0;
            }
            return dataPos * m_fltRatioX;
        }
        #endregion
        #region Paint
        /// <summary>
        /// 绘制剩余数据函数
        /// </summary>
        /// <param name="startPos">起始点</param>
        /// <param name="endPos">终止点</param>
        /// <param name="isMove">是否按照当前数据移动，默认当前数据</param>
        private void Paint(int startPos, int endPos, bool isMove = false, bool isBlowUp = false, bool isReduce = false)
        {
            PaintState paintState = new PaintState();
            paintState.startPos = startPos;
            paintState.endPos = endPos;
            paintState.owner = this;
            if (xValues == null)
            {
                return;
            }
            if (yValues == null)
            {
                return;
            }
            if (xValues.Length == 0 || yValues.Length == 0)
            {
                return;
            }
            if (xValues.Length != yValues.Length)
            {
                return;
            }
            if (xValues.Length != blockSize)
            {
                return;
            }
            paintState.count = paintState.endPos - paintState.startPos;
            if (paintState.count < 2)
            {
                return;
            }
            float[] xTemp = new float[paintState.count];
            paintState.yTemp = new float[paintState.count];

            Array.Copy(xValues, paintState.startPos, xTemp, 0, paintState.count);
            // The copied values are handed to the UI thread; Invoke waits until drawing is done.
            Array.Copy(yValues, paintState.startPos, paintState.yTemp, 0, paintState.count);
            this.Dispatcher.Invoke(new Action(paintState.PaintWithLock), new object[0]);
        }

        /// <summary>
        /// Spreads count points evenly from the left line to the right line. Example: lines at 100
        /// and 300 with 5 points give 100, 150, 200, 250, 300.
        /// </summary>
        private float[] GetXCoordinates(int count)
        {

            float[] temp = new float[count];
            float interval = (float)(Math.Abs(BlueLineX - RedLineX) / (count - 1));
            float ax = (float)(RedLineX < BlueLineX ? RedLineX : BlueLineX);

            for (int i = 0; i < count; i++)
            {
                temp[i] = ax + i * interval;
            }
            return temp;
        }

        /// <summary>
        /// Scales by the largest absolute value and flips the sign, since canvas Y grows downward.
        /// Example: half height 100 and peak 2 give ratio 37.5, so 2 maps to 25 and -2 to 175. An
        /// all-zero slice is returned unscaled.
        /// </summary>
        private float[] GetYCoordinates(float[] yTemp)
        {
            int length = yTemp.Length;
            float[] retTemp = new float[length];
            Array.Copy(yTemp, 0, retTemp, 0, length);
            float max = yTemp.Max();
            float min = yTemp.Min();
            float tagValue = Math.Abs(max) > Math.Abs(min) ? Math.Abs(max) : Math.Abs(min);
            if (tagValue == 0)
            {
                return retTemp;
            }
            float ratio = YPOSRATE * CoordinateXiHeight / tagValue;
            for (int i = 0; i < length; i++)
            {
                retTemp[i] *= ratio;
                retTemp[i] = CoordinateXiHeight - retTemp[i];
            }

            return retTemp;
        }

        /// <summary>
        /// Carries one slice of samples and its index range onto the UI thread for drawing.
        /// </summary>
        private sealed class PaintState
        {
            public int count;
            public float[] yTemp;
            public DHWinWidth owner;
            public int startPos;
            public int endPos;

            /// <summary>
            /// Holds the owner's lock while drawing, so two draws do not overlap. The signal curve
            /// is always drawn; the overlay follows only when the checks below pass.
            /// </summary>
            public void PaintWithLock()
            {
                lock (owner.obj)
                {
                    float[] xCoordinates = owner.GetXCoordinates(count);
                    float[] yCoordinates = owner.GetYCoordinates(yTemp);
                    owner.commmonControler.Paint(xCoordinates, yCoordinates, startPos, endPos);

                    // The exponential-window overlay is drawn only for WIN_TYPE.WIN_TYPE_EXPONENT.
                    if (owner.m_WIN_TYPE != WIN_TYPE.WIN_TYPE_EXPONENT)
                    {
                        return;
                    }
                    if (xCoordinates == null || xCoordinates.Length <= 0)
                    {
                        return;
                    }
                    if (yTemp == null || yTemp.Length <= 0)
                    {
                        return;
                    }
                    if (xCoordinates.Length != yTemp.Length)
                    {
                        return;
                    }
                    float sampleFreq = owner.trigSignal.GetSampleFreq();
                    // The overlay is computed from the same samples and the sample rate, then
                    // scaled on its own by its own peak.
                    float[] expWinData = Arithmetic.GetDrawExpWinData(yTemp, sampleFreq);
                    float[] expCoordinates = owner.GetYCoordinates(expWinData);
                    owner.expControler.Paint(xCoordinates, expCoordinates, startPos, endPos);
                }
            }
        }
        #endregion
        #endregion
    }
}
