/*
 * User control that shows one signal: its name, a colour swatch, a store toggle and a live
 * waveform. Init ties it to a Signal, wires the swatch and store clicks and subscribes to
 * EventDataChanged; Unloaded removes the store handlers and the data subscription. Each data event
 * reads the newest buffered block, scales the values and offsets into pathView's pixel area on the
 * UI thread and replaces the path geometry. The store button colour follows the signal's store
 * flag and its status together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 波形Item
    /// </summary>
    public partial class WaveItem : UserControl
    {
        /// <summary>
        /// Null until Init succeeds. The click handlers and SignalStatus dereference it, so Init
        /// must run before they are used.
        /// </summary>
        private Signal currentSignal;
        private double width, height;

        //选中色
        Brush activeBackBrush;

        public WaveItem()
        {
            InitializeComponent();

            this.activeBackBrush = FenbeVel.ElriTix.GetColorBrush(System.Drawing.Color.FromArgb(255, 0, 108, 183));

            this.Unloaded += (e, aa) => {
                if (currentSignal != null)
                {
                    currentSignal.EventDataChanged -= UpdataSource;

                    txtSave.MouseLeftButtonDown -= rectSave_MouseLeftButtonDown;
                    rectSave.MouseLeftButtonDown -= rectSave_MouseLeftButtonDown;
                }
            };
        }

        #region Line Color
        private void rectColor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            int source = 0;
            // The ref argument receives the chosen colour code, which is passed on to the signal.
            // A null brush leaves both the swatch and the signal unchanged.
            var result = FenbeVel.ElriTix.GetColorBrush(ref source, null);
            if (result != null)
            {
                rectColor.Fill = result;
                currentSignal.SetColor(source);
            }
        }
        #endregion

        #region 保存数据
        private void rectSave_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The toggle flips the signal's own store flag, not what is displayed.
            SetStoreStatus(!currentSignal.IsStoreData());
        }
        #endregion

        #region 数据更新推送处理

        public void UpdataSource(object sender, DataChangedEventArgs e)
        {
            // Draws the signal carried in the event arguments. ShowData moves the drawing onto the
            // dispatcher, so this method can run on another thread.
            ShowData(e.datachangesignal);
        }

        public void Init(Signal signal, string showSignalName = null)
        {
            // 初始化可以显示波形
            this.Init(signal, true, showSignalName);
        }

        private void Init(Signal signal, bool showWave, string showSignalName = null)
        {
            if (signal == null)
                return;

            this.currentSignal = signal;

            // An empty or null display name falls back to the signal's own name.
            this.txtSingalName.Text = string.IsNullOrEmpty(showSignalName) ? signal.GetName() : showSignalName;

            #region 线颜色处理
            rectColor.MouseLeftButtonDown += rectColor_MouseLeftButtonDown;
            rectColor.Fill = FenbeVel.ElriTix.GetColorBrush(signal.GetColor());
            #endregion

            #region 信号保存数据处理
            this.txtSave.Text = MultiLanguage.GetText(6002);
            txtSave.MouseLeftButtonDown += rectSave_MouseLeftButtonDown;
            rectSave.MouseLeftButtonDown += rectSave_MouseLeftButtonDown;
            
            SetStoreColor(signal.IsStoreData() && currentSignal.IsSignalStatusON());
            #endregion

            #region 绘制波形模块
            if (showWave)
            {
                this.rectFill.Fill = Brushes.Black;

                // Only the waveform subscribes to data events, so Init with showWave false leaves
                // the path idle.
                signal.EventDataChanged += UpdataSource;
            }
            #endregion
        }
        internal void SetStoreStatus(bool isStore)
        {
            currentSignal.SetStoreData(isStore);
            // The signal always gets isStore, but the button lights only for status 0 or 1.
            SetStoreColor(SignalStatus == 0 || SignalStatus == 1 ? isStore : false);
        }
        private void SetStoreColor(bool isStore)
        {
            if (isStore)
            {
                txtSave.Foreground = Brushes.White;
                rectSave.Fill = activeBackBrush;
            }
            else
            {
                txtSave.Foreground = Brushes.Black;
                rectSave.Fill = Brushes.LightGray;
            }
        }

        /// <summary>
        /// 信号状态
        /// </summary>
        internal int SignalStatus
        {
            get { return currentSignal.GetSignalStatus(); }
            // Setting the status repaints the button, which is lit only for status 0 or 1 with
            // storing on. Status 2 leaves it grey even while the signal stores data.
            set
            {
                currentSignal.SetSignalStatus(value);
                SetStoreColor((value == 0 || value == 1) && currentSignal.IsStoreData());
            }
        }
        #endregion

        #region 绘制波形

        private void ShowData(Signal signal)
        {
            float[] values = null;
            float[] offsets = null;

            // A negative index means no block is buffered, and nothing is drawn.
            int index = signal.GetBufferMaxBlockIndex();
            if (index >= 0)
            {
                int maxCount = 0;

                // Data type 1 reads one whole block. Other types read statistics over the last 1
                // time unit, clamped at 0, and keep the first returned series as the values; for
                // example, an end time of 0.4 reads 0 to 0.4.
                if (signal.GetDataType() == 1)
                {
                    maxCount = signal.GetBlockBufferBlockSize();
                    signal.ReadBlockDataFromBuffer(index, 0, maxCount, ref values, ref offsets);
                }
                else
                {
                    maxCount = 1;

                    float endTime = (float)signal.GetStatBufferMaxTime();
                    var listValues = new List<float[]>();
                    signal.ReadStatDataFromBuffer(index, endTime - maxCount < 0 ? 0 : endTime - maxCount, endTime, out values, out offsets, out listValues);
                    
                    if (listValues.Count > 0)
                    {
                        values = listValues[0];
                    }
                    else
                    {
                        values = new float[0];
                    }
                }

                int maxScreenSize = signal.GetMaxScreenSize();

                // Drawing needs exactly GetMaxScreenSize points in both arrays. Any other length,
                // including the empty array above, skips this update.
                if (values.Length != maxScreenSize || offsets.Length != maxScreenSize)
                {
                    return;
                }

                // Copies are taken and min and max are computed before dispatching, so the drawing
                // works from fixed arrays.
                var dataValues = new float[maxScreenSize];
                var dataOffsets = new float[maxScreenSize];

                Array.Copy(values, dataValues, maxScreenSize);
                Array.Copy(offsets, dataOffsets, maxScreenSize);

                float maxValue = dataValues.Max();
                float minValue = dataValues.Min();
                float maxOffset = dataOffsets.Max();

                // Invoke blocks the caller until the path has been rebuilt on the UI thread.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // Measured again whenever the size has changed since the last draw. The 6 and 2
                    // match the path's 3,1,3,1 margin.
                    if (width != this.pathView.ActualWidth - 6 || height != this.pathView.ActualHeight - 2)
                    {
                        width = this.pathView.ActualWidth - 6;
                        height = this.pathView.ActualHeight - 2;
                    }

                    // 绘制一段
                    var segment = new PathSegmentCollection();
                    // Y maps maxValue to the top and minValue to the bottom. With min 2, max 6 and
                    // height 100, the value 5 lands at (4 - 3) / 4 * 100 = 25. A flat signal gets
                    // vertical 1 and lies along the bottom.
                    float vertical = (maxValue - minValue);
                    if (vertical == 0)
                        vertical = 1;
                    // X is the offset's share of the largest offset times width, so the point with
                    // the largest offset sits at the right edge.
                    var p1 = new Point(dataOffsets[0] / maxOffset * width, (vertical - (dataValues[0] - minValue)) / vertical * height);
                    segment.Add(new LineSegment { Point = p1 }); 
                    
                    // An interior point is kept only when it lies at least 1 pixel to the right of
                    // the last kept point and more than 0.001 away in Y, which thins dense data.
                    // The loop stops before the final index, which is added below.
                    for (int i = 1; i < maxScreenSize - 1; i++)
                    {
                        var p2 = new Point(dataOffsets[i] / maxOffset * width, (vertical - (dataValues[i] - minValue)) / vertical * height);
                        // 如果X坐标不一致，才计算Y坐标，解决数据点重叠问题
                        if (p1.X < p2.X - 1)
                        {
                            // 如果Y坐标不一致，才绘制，解决数据点重叠问题
                            if (p1.Y < p2.Y - 0.001 || p1.Y > p2.Y + 0.001)
                            {
                                segment.Add(new LineSegment { Point = p2 });
                                p1 = p2;
                            }
                        }

                    }

                    // 最后一个点总是绘制
                    p1 = new Point((dataOffsets[maxScreenSize - 1] / maxOffset) * width, (vertical - (dataValues[maxScreenSize - 1] - minValue)) / vertical * height);
                    segment.Add(new LineSegment { Point = p1 });

                    //绘制图形
                    var pg = new PathGeometry();
                    // The figure starts at the first point, so the first segment has zero length
                    // and the line begins there.
                    pg.Figures.Add(new PathFigure { StartPoint = ((LineSegment)segment[0]).Point, Segments = segment });
                    this.pathView.Data = pg;
                }));
            }
        }
        #endregion
    }
}
