/*
 * Shows spectrum curves in curvesChart beside a point-selection chart, selectChart, and passes
 * points picked in that chart on to its own Selected subscribers. InitCurvesData must run first:
 * it checks and stores the shared x axis, the flat array holding every curve and the optional sum,
 * and hands the selection list to selectChart. DrawCurves then copies the chosen curves out of
 * that array, adds the sum curve when SUM is set, and draws each curve with the pen for its index.
 * SerialDataEx holds one curve with its extremes and can thin it to a point budget.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Display;
namespace ModalAnalysis
{
    /// <summary>
    /// FreqSelectionView.xaml 的交互逻辑
    /// </summary>
    public partial class FreqSelectionView : UserControl, IFreqSelctionView
    {
        /// <summary>
        /// Selected x positions; this same list instance is passed to selectChart.Init and is
        /// edited in place by InitCurvesData and UnSelect.
        /// </summary>
        private List<int> selectionX = new List<int>();
         
        private System.Action<int> _selected;
        private int curves;
        private double[] xData;//频率
        private double[] yData;//功率谱数组
        private double[] sumData;//总和

        public FreqSelectionView()
        {
            InitializeComponent();
            Clear();
            selectChart.Selected += OnSelected;
        }

        void OnSelected(int index)
        {
            if (_selected != null)
                _selected(index);
        }

        #region IFreqSelctionView 成员
          /// <summary>
          /// 频率随输入选点变化控件频谱图
          /// 设置输入点清单，选择无效返回false
          /// </summary>
          /// <param name="selection"></param>
          /// <returns></returns>
        public bool InitCurvesData(int count, double[] x, double[] y, double[] sum, int[] selection = null)
        {
            // y must hold exactly count curves of x.Length points laid end to end, e.g. 3 curves
            // over 100 frequencies need y.Length 300; any failed check also wipes previously
            // stored data, and sum is not checked at all.
            if (count < 1 || x == null || y == null || y.Length != count * x.Length || (selection != null && selection.Length > x.Length))
            {
                this.Clear();
                return false;
            }

            this.curves = count;
            this.xData = x;
            this.yData = y;
            this.sumData = sum;

            // The entries are copied, so the caller's array is not kept; only this list is shared
            // with selectChart.
            this.selectionX.Clear();
            if (selection != null)
            {
                foreach (int i in selection)
                    this.selectionX.Add(i);
            }

            selectChart.Init(this.curves, this.xData, this.yData, this.selectionX);

            return true;
        }
        //绘制图表
        public bool DrawCurves(int[] drawingItems)
        {
            // With SUM set, one extra slot is kept at the end for the sum curve, e.g. 2 selected
            // curves give 3 series.
            int count = SUM ? drawingItems.Length + 1 : drawingItems.Length ;

            SerialDataEx[] serials = new SerialDataEx[count];
            Pen[] pens = new Pen[count];

            for (int i = 0; i < drawingItems.Length; i++)
            {
                double[] drawingData = new double[xData.Length];
                // Curve k starts at offset k * xData.Length in yData; with 100 frequencies, curve
                // 2 is copied from elements 200..299. This needs a successful InitCurvesData,
                // since xData is null otherwise.
                Array.Copy(this.yData, drawingItems[i] * xData.Length, drawingData, 0, xData.Length);

                serials[i] = new SerialDataEx(this.xData, drawingData);

                // DrawingPens is indexed by curve number, not by position in drawingItems, so a
                // curve keeps its pen whichever subset is drawn; it needs an entry for every index
                // passed.
                pens[i] = DrawingPens[drawingItems[i]];
            }

            if (SUM)
            {
                serials[count - 1] = new SerialDataEx(this.xData, this.sumData);
                pens[count - 1] = new Pen(Brushes.Black, 1);
            }

            this.curvesChart.DrawData(serials, pens);

            // selectChart receives the same curve indices that were drawn.
            selectChart.Show(drawingItems);
            return false;
        }

        /// <summary>
        /// 选点发生变化
        /// </summary>
        public event Action<int> Selected
        {
            // Handlers are stored in _selected, which OnSelected invokes when selectChart raises
            // its own Selected with the picked index.
            add
            {
                this._selected += value;
            }
            remove
            {
                this._selected -= value;
            }
        }

        public void UnSelect(int x)
        {
            // Removing a value that is not in the list changes nothing; the redraw is requested
            // either way.
            this.selectionX.Remove(x);
            selectChart.InvalidateVisual();
        }

        /// <summary>
        /// 功率谱和
        /// </summary>
        public bool SUM { get; set; }
        public Pen[] DrawingPens { get; set; }
        /// <summary>
        /// 清除图表
        /// </summary>
        public void ClearChart()
        {
            Clear();
            this.curvesChart.Clear();
            selectChart.Clear(true);
        }

        public void ParamChange(StyleParamter styleParam)
        {
            // ClrChartPanel carries separate A, R, G and B values, rebuilt here into a WPF colour
            // for this control's background, while both charts receive the original colour values.
            this.Background = new SolidColorBrush(Color.FromArgb(styleParam.ClrChartPanel.A, styleParam.ClrChartPanel.R, styleParam.ClrChartPanel.G, styleParam.ClrChartPanel.B));

            curvesChart.SetGDIColors(styleParam.ClrChartPanel, styleParam.ClrXAxis);
            selectChart.SetGDIColors(styleParam.ClrChartPanel, styleParam.ClrXAxis);
        }

        /// <summary>
        /// Resets only the stored data; the charts keep what they show until ClearChart also clears
        /// them.
        /// </summary>
        private void Clear()
        {
            this.curves = 0;
            this.xData = null;
            this.yData = null;
            this.sumData = null;
            this.selectionX.Clear();
        }

        #endregion
    }

    /// <summary>
    /// One curve kept as private copies of x and y together with their extremes; after construction
    /// it is only read, through GetData, GetMinMax and JumpData.
    /// </summary>
    internal class SerialDataEx
    {
        double[] xData;
        double[] yData;
        double xMin;
        double xMax;
        double yMin;
        double yMax;

        public long Count { get; set; } = 0;

        public SerialDataEx(double[] x, double[] y)
        {
            if (x == null || y == null || x.Length != y.Length)
                throw new ArgumentException();
            this.Count = x.Length;
            xData = new double[Count];
            yData = new double[Count];
            // Extremes start at the opposite ends of the double range so the first point replaces
            // all four; with empty input they stay there, leaving each minimum above its maximum.
            xMin = yMin = double.MaxValue;
            xMax = yMax = double.MinValue;
            for (long i = 0; i < Count; i++)
                SetData(i, x[i], y[i]);

        }

        public void GetData(long index, ref double x, ref double y)
        {
            x = xData[index];
            y = yData[index];
        }

        void SetData(long index, double x, double y)
        {
            xData[index] = x;
            yData[index] = y;

            xMin = (x < xMin) ? x : xMin;
            xMax = (x > xMax) ? x : xMax;
            yMin = (y < yMin) ? y : yMin;
            yMax = (y > yMax) ? y : yMax;
        }

        public void GetMinMax(ref double xMin, ref double xMax, ref double yMin, ref double yMax)
        {
            xMin = this.xMin;
            xMax = this.xMax;
            yMin = this.yMin;
            yMax = this.yMax;
        }

        /// <summary>
        /// 绘图抽点
        /// </summary>
        /// <param name="xJumpData"></param>
        /// <param name="yJumpData"></param>
        /// <param name="drawingCount"></param>
        public int JumpData(out double[] xJumpData, out double[] yJumpData, int drawingCount = 1024)
        {
            // Points are emitted in pairs per section plus the two end points, so an odd budget is
            // lowered by one, e.g. 1025 becomes 1024.
            if (drawingCount % 2 != 0)
            {
                drawingCount--;
            }
            // A curve that already fits is returned as a full copy, and the return value is its
            // own length.
            if (Count <= drawingCount)
            {
                xJumpData = new double[Count];
                yJumpData = new double[Count];
                Array.Copy(xData, xJumpData, Count);
                Array.Copy(yData, yJumpData, Count);

                return Convert.ToInt32(Count);
            }

            xJumpData = new double[drawingCount];
            yJumpData = new double[drawingCount];

            xJumpData[0] = xData[0];
            yJumpData[0] = yData[0];
            xJumpData[drawingCount - 1] = xData[Count - 1]; //曲线首末两点数据必须保留
            yJumpData[drawingCount - 1] = yData[Count - 1];

            // Example with Count 10000 and a budget of 1024: 511 sections and step = 9998 / 511 ≈
            // 19.57, so section 0 covers indices 1..19; because Count exceeds the budget, step is
            // above 2 and every section spans at least two points.
            int jdSectionCount = (drawingCount - 2) / 2; //当jump_count = 1024时，jdSectionCount = 511
            double step = (Count - 2) / Convert.ToDouble(jdSectionCount); //数据分段长度：不需要重新定义数据容器，只需要修改step参数；
            int startDataIndex, endDataIndex;
            int minDataIndex, maxDataIndex;

            for (int i = 0; i < jdSectionCount; i++)
            {
                startDataIndex = Convert.ToInt32(Math.Floor(i * step + 1));
                endDataIndex = Convert.ToInt32(Math.Floor((i + 1) * step + 1));
                minDataIndex = startDataIndex;
                maxDataIndex = startDataIndex;

                double dymin = double.MaxValue;
                double dymax = double.MinValue;
                for (int j = startDataIndex; j < endDataIndex; j++)
                {
                    double dtemp = yData[j];
                    if (dtemp > dymax)
                    {
                        dymax = dtemp;
                        maxDataIndex = j;
                    }

                    if (dtemp < dymin)
                    {
                        dymin = dtemp;
                        minDataIndex = j;
                    }
                }

                // The section's minimum and maximum are written in index order, so the thinned
                // curve still runs left to right in x; slot 1 + 2i gets the earlier of the two.
                int minIndex = (maxDataIndex < minDataIndex) ? maxDataIndex : minDataIndex;
                int maxIndex = (maxDataIndex > minDataIndex) ? maxDataIndex : minDataIndex;

                xJumpData[1 + i * 2] = xData[minIndex];
                yJumpData[1 + i * 2] = yData[minIndex];
                xJumpData[1 + i * 2 + 1] = xData[maxIndex];
                yJumpData[1 + i * 2 + 1] = yData[maxIndex];
            }

            // Slot 0 and the last slot hold the original first and last points, so in this branch
            // the result has exactly drawingCount points.
            return drawingCount;
        }
    }
}

/* SerialDataEx类用于存储由频谱数据生成的功率谱图数据
 * 构造一个长度等于频谱数据行数的数据容器
 * 并将频谱数据同步放入数据容器中，且计算数据最大，最小值
 * 
 * JumpData方法用于采样
 * xJumpData和yJumpData表示采样后得到的数据
 * 当Count <= drawingCount时
 * 频谱数据长度可以直接转变成功率谱图数据
 * 而当Count > drawingCount时，在分段画图时选择线段最高点和最低点两点绘图
*/
