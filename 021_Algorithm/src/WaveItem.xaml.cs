/*
 * Shows one signal as a small WPF strip with a colour swatch, its name, a store toggle and a line
 * drawing of its latest buffered data. Init binds the control to a Signal, and every handler and
 * SignalStatus need that to have happened first. Each EventDataChanged goes through UpdataSource
 * to ShowData, which reads the newest data, scales it and sets pathView's geometry on the UI
 * thread. The store flag and status live on the signal; the control only mirrors them in the
 * button colours.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using FenbeVel;
using AnalysisInterface;

namespace Algorithm {
    /// <summary>
    /// WaveItem
    /// </summary>
    public partial class WaveItem : System.Windows.Controls.UserControl {

        public WaveItem() {
            this.InitializeComponent();
            // Unloading detaches the data-change and store-click handlers so an unloaded item
            // stops redrawing; the null check skips this when Init never got a signal.
            Unloaded += delegate
            {
                if (currentSignal != null)
                {
                    currentSignal.EventDataChanged -= UpdataSource;
                    txtSave.MouseLeftButtonDown -= rectSave_MouseLeftButtonDown;
                    rectSave.MouseLeftButtonDown -= rectSave_MouseLeftButtonDown;
                }
            };
            this.activeBackBrush = ElriTix.GetColorBrush(System.Drawing.Color.FromArgb(255, 0, 108, 183));
        }

        /// <summary>
        /// Set only by Init with a non-null signal; handlers and SignalStatus dereference it
        /// without checking.
        /// </summary>
        private Signal currentSignal;

        private double width;
        private double height;

        private System.Windows.Media.Brush activeBackBrush;

        private void rectColor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // color is filled through the ref parameter; swatch and signal change only when a
            // brush comes back, so a null result leaves both untouched.
            int color = 0;
            System.Windows.Media.SolidColorBrush solidColorBrush = FenbeVel.ElriTix.GetColorBrush(ref color, null);
            if (solidColorBrush != null)
            {
                this.rectColor.Fill = solidColorBrush;
                currentSignal.SetColor(color);
            }
        }

        private void rectSave_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The signal holds the current store flag, so each click flips the signal's own
            // store flag.
            SetStoreStatus(!currentSignal.IsStoreData());
        }

        public void UpdataSource(object sender, DataChangedEventArgs e)
        {
            ShowData(e.datachangesignal);
        }
         
        /// <summary>
        /// Always writes the flag to the signal, but lights the button only for status 0 or 1, so
        /// other statuses show it off even while the signal stores.
        /// </summary>
        internal void SetStoreStatus(bool isStore)
        {
            currentSignal.SetStoreData(isStore);
            if (SignalStatus == 0 || SignalStatus == 1)
            {
                SetStoreColor(isStore);
            }
            else
            {
                SetStoreColor(false);
            }
        }

        /// <summary>
        /// Sets the button colours for the store state.
        /// </summary>
        private void SetStoreColor(bool isStore)
        {
            if (isStore)
            {
                this.rectSave.Fill = activeBackBrush;
                this.txtSave.Foreground = System.Windows.Media.Brushes.White;
            }
            else
            {
                //非存储
                this.txtSave.Foreground = System.Windows.Media.Brushes.Black;
                this.rectSave.Fill = System.Windows.Media.Brushes.LightGray;
            }
        }

        /// <summary>
        /// Reads and writes go straight to the signal; the setter repaints the store button, lit
        /// only for status 0 or 1 with storing on.
        /// </summary>
        internal int SignalStatus
        {
            get
            {
                return currentSignal.GetSignalStatus(); 
            }
            set
            {
                currentSignal.SetSignalStatus(value);
                SetStoreColor((value == 0 || value == 1) && currentSignal.IsStoreData());
            }
        }

        #region 公开接口

        public void Init(Signal signal,string showSignalName=null)
        {
            Init(signal, true, showSignalName);
        }

        #endregion

        private void Init(Signal signal, bool showWave, string showSignalName=null)
        { 
            if (signal != null)
            {
                this.currentSignal = signal;
                rectColor.Fill = ElriTix.GetColorBrush(signal.GetColor());
                // A null or empty showSignalName falls back to the signal's own name.
                this.txtSingalName.Text = string.IsNullOrEmpty(showSignalName) ? signal.GetName() : showSignalName;
                this.rectColor.MouseLeftButtonDown += rectColor_MouseLeftButtonDown;
                this.txtSave.Text = ObdeVio.MultiLanguage.GetText(6002);
                txtSave.MouseLeftButtonDown += rectSave_MouseLeftButtonDown;
                rectSave.MouseLeftButtonDown += rectSave_MouseLeftButtonDown;
                // The initial button state uses IsSignalStatusON rather than the 0-or-1 test used
                // elsewhere.
                SetStoreColor(signal.IsStoreData()&&currentSignal.IsSignalStatusON());
                if (showWave)
                {
                    rectFill.Fill = Brushes.Black;
                    signal.EventDataChanged += UpdataSource;
                }
            }
        }
        
        private void ShowData(Signal signal)
        {
            float[] values = null;
            float[] offsets = null;
            // A negative index means the buffer holds nothing yet, so nothing is drawn.
            int start = signal.GetBufferMaxBlockIndex();
            if (start < 0)
            {
                return;
            }
            // Data type 1 reads the whole newest block; any other type reads a statistics window.
            if (signal.GetDataType() == 1)
            {
                int blockSize = signal.GetBlockBufferBlockSize();
                signal.ReadBlockDataFromBuffer(start, 0, blockSize, ref values, ref offsets);
            }
            else
            {
                // The window is the last one unit of time up to the max time, clamped at 0: max
                // 0.4 reads 0 to 0.4, max 5 reads 4 to 5; only the first returned series is drawn.
                int blockSize = 1;
                float maxTime = (float)signal.GetStatBufferMaxTime();
                List<float[]> listvalue = new List<float[]>();
                signal.ReadStatDataFromBuffer(start, maxTime - blockSize < 0 ? 0 : maxTime - blockSize, maxTime, out values, out offsets, out listvalue);
                if (listvalue.Count > 0)
                {
                    values = listvalue[0];
                }
                else
                {
                    values = new float[0];
                }
            }
            int maxCount = signal.GetMaxScreenSize();
            // Both arrays must match the screen size, since the drawing below indexes up to
            // maxCount - 1.
            if (values.Length != maxCount || offsets.Length != maxCount)
            {
                return;
            }
            float[] temp = new float[maxCount];
            float[] temp1 = new float[maxCount];
            Array.Copy(values, temp, maxCount);
            Array.Copy(offsets, temp1, maxCount);
            float maxValue = temp.Max();
            float minValue = temp.Min();
            float maxOffset = temp1.Max();
            // Invoke runs the drawing on the dispatcher thread, which owns pathView, and blocks
            // until it ends.
            this.Dispatcher.Invoke(new Action(() => {
                // Size is measured again whenever it has changed since the last draw; the 6 and 2
                // match pathView's 3,1,3,1 margin.
                if (this.width != pathView.ActualWidth - 6 || this.height != pathView.ActualHeight - 2)
                {
                    this.width = pathView.ActualWidth - 6;
                    this.height = pathView.ActualHeight - 2;
                }
                PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();
                float lenValue = maxValue - minValue;
                // A flat signal would divide by zero; with 1 it draws along the bottom edge.
                if (lenValue == 0)
                {
                    lenValue = 1;
                }
                // Y is flipped so the maximum sits at the top: min 2, max 6, height 100 puts value
                // 5 at (4 - 3) / 4 * 100 = 25.
                Point point = new Point(offsets[0] / maxOffset * this.width, (lenValue - (values[0] - minValue)) / lenValue * this.height);
                pathSegmentCollection.Add(new LineSegment { Point = point });
                for (int i = 1; i < maxCount - 1; i++)
                {
                    Point point1 = new Point(offsets[i] / maxOffset * this.width, (lenValue - (values[i] - minValue)) / lenValue * this.height);
                    // A point is kept only if it lies more than one pixel right of the last kept
                    // one and its Y differs by over 0.001, dropping crowded or flat stretches.
                    if (point.X < point1.X - 1 && (point.Y < point1.Y - 0.001 || point.Y > point1.Y + 0.001))
                    {
                        pathSegmentCollection.Add(new LineSegment { Point = point1 });
                        point = point1;
                    }
                }
                // The last sample is always added so the line reaches the right end despite
                // thinning.
                Point lastPoint = new Point(offsets[maxCount - 1] / maxOffset * this.width, (lenValue - (values[maxCount - 1] - minValue)) / lenValue * this.height);
                pathSegmentCollection.Add(new LineSegment { Point = lastPoint });
                PathGeometry pathGeometry = new PathGeometry();
                // The first segment's point doubles as the figure start.
                pathGeometry.Figures.Add(new PathFigure
                {
                    StartPoint = ((LineSegment)pathSegmentCollection[0]).Point,
                    Segments = pathSegmentCollection
                });
                pathView.Data = pathGeometry;
            }));
        }
    }
}
