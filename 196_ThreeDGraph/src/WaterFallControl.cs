/*
 * Draws a 3D waterfall chart of a list of spectrum lines into an off-screen bitmap, and lets the
 * user pick one line and one sample with the mouse or the arrow keys. Each paint runs
 * DrawAllLines, which calls GetOrginalData to clone the caller's lines, optionally convert them to
 * dB, work out the X and Z ranges and turn them into point arrays through ReadAllRealTimeData.
 * DrawChart then projects and draws those points and hands back the projected points that
 * selection uses. Two series are kept: one with Z clamped to the axis range for drawing, and one
 * with raw Z for readouts, plus m_LineMap linking each drawn line back to its source entry and
 * first sample. Axis-label double-clicks and Z-axis clicks only change ChartStyle's Set values or
 * the Z mode flags and then refresh, so every change takes effect through the next paint, which
 * also raises DrawLineDataChange and SelectXAxisChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using PortraitSlice;

namespace ThreeDGraph
{
    public class WaterFallControl : UserControl
    {
        public WaterFallControl()
        {
            // InitializeComponent runs first because it creates the components container and wires
            // the Load, Paint, mouse and size handlers. ChartStyle and DrawChart both receive this
            // control.
            InitializeComponent();
            m_ChartStyle = new ChartStyle(this);
            m_DC = new DrawChart(this);
            m_AllDataList = new List<FFTData>();
            // The menu starts empty; cms_Opening fills it each time it opens.
            m_ViewPopMenu = new ContextMenuStrip();
            m_ViewPopMenu.Opening += cms_Opening;
        }

        /// <summary>
        /// Raised on every paint with the data of the selected line, or with an empty FFTData when
        /// there is nothing to draw.
        /// </summary>
        public event Action<FFTData> DrawLineDataChange;

        /// <summary>
        /// Raised on every paint with the points at the selected X index taken across the lines, or
        /// with null when there is nothing to draw.
        /// </summary>
        public event Action<Point3[]> SelectXAxisChanged;

        /// <summary>
        /// Off-screen buffer that each paint draws into before it is copied to the screen;
        /// CreateBitmap resizes it to the client area.
        /// </summary>
        private Bitmap ControlBitmap;
        private ChartStyle m_ChartStyle; //图表样式
        /// <summary>
        /// Series with raw, unclamped Z values that ReadAllRealTimeData builds next to the drawn
        /// series. Selection, key limits and readouts all read from it.
        /// </summary>
        private DataSeries m_DataSerious;
        private DrawChart m_DC; //画图类
        /// <summary>
        /// Filled by DrawChart.DrawWaterFallChart through a ref argument, with one projected point
        /// array per drawn line, in the same order as m_DataSerious.PointArray.
        /// </summary>
        private List<Point3[]> m_XSPointdatas; //存储所有折线中当前选择的X线的点
        private FFTData m_FFTData; //当前折线数据集
        private FFTData m_FocusFFTData; //当前选择折线数据集
        /// <summary>
        /// Clones of the caller's lines after the minute scaling and the optional dB conversion;
        /// GetOrginalData clears and rebuilds it on every paint.
        /// </summary>
        private List<FFTData> m_AllDataList;
        private List<int[]> m_LineMap = new List<int[]>(); //每条画出的线: 数据索引, 起始点
        /// <summary>
        /// When true and no typed range is active, the Z range comes from the data instead of
        /// ChartStyle's DefaultZMin/DefaultZMax.
        /// </summary>
        private bool isAutoZ = false;
        /// <summary>
        /// When true, the Z range comes from ChartStyle.SetZMin/SetZMax, which were typed in the
        /// Z-axis label dialogs; this wins over IsAutoZAxis.
        /// </summary>
        private bool isInputZ = false;

        /// <summary>
        /// Assigned to ContextMenuStrip only on a right click in analysis mode, so the menu appears
        /// only then.
        /// </summary>
        protected ContextMenuStrip m_ViewPopMenu; //右键菜单

        public event EventHandler Copy_Click;
        public event EventHandler SaveImage_Click;

        /// <summary>
        /// Location of the last left click, passed to ChartStyle.DrawSelectLine to pick the X
        /// index.
        /// </summary>
        private Point point = new Point();

        private System.ComponentModel.IContainer components = null;

        public bool IsAutoZAxis
        {
            get { return isAutoZ; }
            set { this.isAutoZ = value; }
        }

        public bool IsInputZ
        {
            get { return isInputZ; }
            set { this.isInputZ = value; }
        }

        public int XSelectIndex
        {
            get { return this.m_Xselectcount; }
            // A value greater than the point count of the first line resets the selection to 0.
            // The arrow-key handler clamps further, to the last real sample.
            set
            {
                if (m_DataSerious != null && m_DataSerious.PointArray.Count > 0 && value > m_DataSerious.PointArray[0].Length)
                {
                    value = 0;
                }

                this.m_Xselectcount = value;
            }
        }

        public int YSelectIndex
        {
            get { return this.m_Yselectindex; }
            set { this.m_Yselectindex = value; }
        }

        /// <summary>
        /// The caller's list as given to SetOrginalData. It is the source for each rebuild and, in
        /// dB mode, the source of linear Z values for the selected-line readout.
        /// </summary>
        private List<FFTData> m_AllOriginalDataList;
        private int m_Xselectcount;
        private int m_Yselectindex;

        #region 供用户使用

        /// <summary>
        /// Composite format string for the readout in the top-left corner; DrawCurrentData passes
        /// X, Y and Z as arguments 0, 1 and 2.
        /// </summary>
        private string _InfoFormat;

        public string InfoFormat
        {
            get
            {
                return _InfoFormat;
            }

            set
            {
                // Setting the format repaints at once so the new readout shows.
                this._InfoFormat = value;
                this.Refresh();
            }
        }

        public ChartStyle GetChartStyle()
        {
            return m_ChartStyle;
        }

        //快捷创建绘制3D瀑布图
        public static WaterFallControl CreateCommonChart()
        {
            // Turns on double-buffered user painting with redraw on resize. It then fills
            // ChartStyle with a linear Z axis, dashed light-gray grid, axis maxima of 400, 64 and
            // 500, and placeholder unit labels.
            WaterFallControl windowswaterfall = new WaterFallControl();
            windowswaterfall.SetStyle(
               ControlStyles.ResizeRedraw
               | ControlStyles.UserPaint
               | ControlStyles.AllPaintingInWmPaint
               | ControlStyles.DoubleBuffer, true);
            windowswaterfall.BackColor = Color.White;
            windowswaterfall.GetChartStyle().GridStyle.LineColor = Color.LightGray;
            windowswaterfall.GetChartStyle().GridStyle.Pattern = System.Drawing.Drawing2D.DashStyle.Dash;
            windowswaterfall.GetChartStyle().AxisZType = AXIS_Z_TYPE.AXIS_ZTYPE_LIN;
            windowswaterfall.GetChartStyle().XMax = 400;
            windowswaterfall.GetChartStyle().YMax = 64;
            windowswaterfall.GetChartStyle().ZMax = 500;
            windowswaterfall.GetChartStyle().ZMin = 0;
            windowswaterfall.GetChartStyle().XUnit = "x";
            windowswaterfall.GetChartStyle().YUnit = "y";
            windowswaterfall.GetChartStyle().ZUnit = "值";
            return windowswaterfall;
        }

        #region 存储每条线的数据

        public void SetOrginalData(List<FFTData> datalist)
        {
            // Only stores the list reference and repaints; all conversion happens in
            // GetOrginalData during the paint.
            this.m_AllOriginalDataList = datalist;
            this.Refresh();
        }

        public bool ProcessCoordData(ref float[] aCoordData)
        {
            // 检查参考值，不可为零
            double dBReference = m_ChartStyle.dBReference;
            // A reference at or near zero would make the logarithm infinite, so anything below
            // 1e-15 falls back to 1.0.
            if (dBReference < 1e-15)
            {
                dBReference = 1.0;
            }

            // pCoordData refers to the same array as aCoordData, so the caller's array is
            // overwritten.
            float[] pCoordData = aCoordData;

            float minValue = 1e-20f;
            int numberOfFrequencyPoints = aCoordData.Length;

            float multiple = 1; //档位 倍频程，1/3倍频程，1/n倍频， FFT

            if (m_ChartStyle.SpectrumType == 2
                ||
                m_ChartStyle.SpectrumType == 4
                ||
                m_ChartStyle.SpectrumType == 3
                ||
                m_ChartStyle.SpectrumType == 5)
            {
                multiple = 2;
            }

            for (int i = 0; i < numberOfFrequencyPoints; ++i)
            {
                if (pCoordData[i] < minValue)
                {
                    pCoordData[i] = minValue;
                }
                // Always returns true; callers depend only on the values written into the array.
                pCoordData[i] = (float)(20.0 * Math.Log10(pCoordData[i] / dBReference)) / multiple;   // 电流使用2倍系数
            }
            return true;
        }

        public DataSeries GetOrginalData(List<FFTData> datalist, ref DataSeries m_dataSerious)
        {
            // Builds both series for one paint. It clones the lines, scales X, converts to dB,
            // then settles the X, Z and Y limits before building points. It returns the clamped
            // series, and puts the raw series in m_dataSerious; both are null when there is
            // nothing to draw.
            m_dataSerious = new DataSeries();
            m_AllDataList.Clear();
            if (datalist != null)
            {
                for (int i = 0; i < datalist.Count; i++)
                {
                    // The clone, not the caller's item, is what gets scaled, converted and stored
                    // in m_AllDataList.
                    FFTData dt = ChartStyle.Clone(datalist[i]);

                    // For axis type 1 on signals that are not order or third-octave spectra, each
                    // X value is multiplied by 60.
                    if (m_ChartStyle.XAxisType == 1 && !IsOrderSignal(m_ChartStyle.SignalType)) //分钟
                    {
                        for (int j = 0; j < dt.XData.Length; j++)
                        {
                            dt.XData[j] = dt.XData[j] * 60;
                        }
                    }

                    this.m_AllDataList.Add(dt);
                }
            }

            DataSeries m_DataSerious1 = new DataSeries();

            // Drawing needs at least one line whose first entry has two or more Z samples;
            // otherwise both outputs are set to null.
            if (this.m_AllDataList.Count > 0 && this.m_AllDataList[0].ZData.Length > 1) //画图
            {
                if (m_ChartStyle.AxisZType == AXIS_Z_TYPE.AXIS_ZTYPE_DB)
                {
                    // Conversion runs on the clones only, so m_AllOriginalDataList keeps linear
                    // values, which DrawSelectYLine and DrawCurrentData rely on in dB mode.
                    foreach (FFTData dt in m_AllDataList)
                    {
                        ProcessCoordData(ref dt.ZData);
                    }
                }

                float xmin;
                float xmax;

                // Order spectra use ChartStyle's fixed XMin and XJieCiMax, while the other types
                // take the X range of the first line's data.
                if (m_ChartStyle.SignalType == (int)BaseData.SignalType.SpectrumOrder)
                {
                    xmin = m_ChartStyle.XMin;
                    xmax = m_ChartStyle.XJieCiMax;
                }
                else
                {
                    this.AutoXMax(this.m_AllDataList, out xmin, out xmax);
                }

                // A user X limit only narrows the range and is ignored unless it lies strictly
                // inside it. For example, data 0..1000 with SetXMax 500 gives xmax 500, but
                // SetXMax 2000 or -5 leaves 1000.
                if (xmax > m_ChartStyle.SetXMax && m_ChartStyle.SetXMax > xmin)
                {
                    xmax = m_ChartStyle.SetXMax;
                }

                if (xmin < m_ChartStyle.SetXMin && m_ChartStyle.SetXMin < xmax)
                {
                    xmin = m_ChartStyle.SetXMin;
                }

                float zmax;
                float zmin;

                // Typed Z limits are used as they are; otherwise the auto or default range is
                // written back into SetZMin/SetZMax, so the Z-axis dialogs start from the values
                // in use.
                if (IsInputZ)
                {
                    zmax = m_ChartStyle.SetZMax;
                    zmin = m_ChartStyle.SetZMin;
                }
                else
                {
                    if (IsAutoZAxis)
                    {
                        this.AutoListZMinMax(this.m_AllDataList, out zmin, out zmax);
                    }
                    else
                    {
                        zmin = (float)m_ChartStyle.DefaultZMin;
                        zmax = (float)m_ChartStyle.DefaultZMax;
                    }

                    m_ChartStyle.SetZMax = zmax;
                    m_ChartStyle.SetZMin = zmin;
                }

                // For order and third-octave spectra, SetYMin/SetYMax narrow YMin/YMax only when
                // they lie strictly inside the current range; ReadAllRealTimeData then drops lines
                // outside that range.
                if (m_ChartStyle.SignalType == (int)BaseData.SignalType.SpectrumOrder || m_ChartStyle.SignalType == (int)BaseData.SignalType.Spectrum3rdOctave)
                {
                    if (m_ChartStyle.YMax > m_ChartStyle.SetYMax && m_ChartStyle.SetYMax > m_ChartStyle.YMin)
                    {
                        m_ChartStyle.YMax = (int)m_ChartStyle.SetYMax;
                    }

                    if (m_ChartStyle.YMin < m_ChartStyle.SetYMin && m_ChartStyle.SetYMin < m_ChartStyle.YMax)
                    {
                        m_ChartStyle.YMin = m_ChartStyle.SetYMin;
                    }
                }

                DataSeries m_Serious;
                // XMin/XMax are stored first, but ReadAllRealTimeData overwrites them with the X
                // values of the samples it actually cuts at.
                this.GetChartStyle().XMin = xmin;
                this.GetChartStyle().XMax = xmax;
                m_Serious = this.ReadAllRealTimeData(this.m_AllDataList, xmax, xmin, zmax, zmin, ref m_dataSerious);
                return m_Serious;
            }
            else //不画
            {
                m_dataSerious = null;
                m_DataSerious1 = null;
                return m_DataSerious1;
            }
        }

        private void AutoXMax(List<FFTData> datalist, out float xMin, out float xMax)
        {
            // Scans only the first line's X data, starting from 0..10 so that an empty list or
            // empty array still yields a range.
            xMin = 0;
            xMax = 10;
            if (datalist.Count > 0)
            {
                float[] pTemp = datalist[0].XData;
                if (pTemp.Length > 0)
                {
                    xMin = pTemp[0];
                    xMax = pTemp[0];
                    for (int i = 1; i < pTemp.Length; i++)
                    {
                        if (pTemp[i] < xMin)
                        {
                            xMin = pTemp[i];
                        }
                        if (pTemp[i] > xMax)
                        {
                            xMax = pTemp[i];
                        }
                    }
                }
            }
        }

        private void AutoListZMinMax(List<FFTData> pts, out float zMin, out float zMax)
        {
            // Starts from 0..10 and the first Z sample, then widens over every sample of every
            // line. It throws if the first line has no Z data, though GetOrginalData calls it only
            // after checking there are at least two.
            zMin = 0;
            zMax = 10;
            if (pts.Count > 0)
            {
                zMin = pts[0].ZData[0];
                zMax = pts[0].ZData[0];
                foreach (FFTData dt in pts)
                {
                    for (int j = 0; j < dt.ZData.Length; j++)
                    {
                        if (dt.ZData[j] < zMin)
                        {
                            zMin = dt.ZData[j];
                        }
                        if (dt.ZData[j] > zMax)
                        {
                            zMax = dt.ZData[j];
                        }
                    }
                }

                if (m_ChartStyle.AxisZType == AXIS_Z_TYPE.AXIS_ZTYPE_LOG)
                {
                    // On a log axis the minimum is pinned to 1e-6 whenever it is 0 or above 1e-6,
                    // and the maximum is raised to at least 1. So data 3..8 gives 1e-6..8.
                    if (zMin == 0 || zMin > (float)0.000001)
                    {
                        zMin = (float)0.000001;
                    }

                    if (zMax <= 1)
                    {
                        zMax = 1;
                    }
                }
                else
                {
                    // On linear axes the range always includes 0, so data 3..8 gives 0..8 while
                    // data -2..8 stays -2..8.
                    if (zMin > 0)
                    {
                        zMin = 0;
                    }
                }

                // A flat data set would give an empty range, so the maximum is nudged up by
                // 0.0001.
                if (zMax == zMin)
                {
                    zMax = zMin + (float)0.0001;
                }
            }
        }

        //求指定分析线数据的最大值和最小值
        private void AutoZMinMax(List<Point3[]> pts, out float zMin, out float zMax)
        {
            // Works on the built point arrays instead of the source data. The inner loop stops one
            // short of each array's end, so the closing baseline point added by
            // ReadAllRealTimeData is not counted.
            zMin = 0;
            zMax = 10;
            if (pts.Count > 0)
            {
                zMin = pts[0][0].Z;
                zMax = pts[0][0].Z;
                foreach (Point3[] pt in pts)
                {
                    for (int j = 0; j < pt.Length - 1; j++)
                    {
                        if (pt[j].Z < zMin)
                        {
                            zMin = pt[j].Z;
                        }

                        if (pt[j].Z > zMax)
                        {
                            zMax = pt[j].Z;
                        }
                    }
                }

                if (m_ChartStyle.AxisZType == AXIS_Z_TYPE.AXIS_ZTYPE_LOG)
                {
                    // Without typed limits the log range is padded by 10 percent: a maximum of 5
                    // becomes 5.5, while a maximum of 1 or less becomes 1.
                    if (!IsInputZ)
                    {
                        if (zMin == 0 || zMin > 0.000001)
                        {
                            zMin = (float)0.000001;
                        }
                        if (zMax <= 1)
                        {
                            zMax = 1;
                        }
                        else
                        {
                            zMax = zMax * (float)1.1;
                        }
                    }
                    else
                    {
                        // With typed limits each bound is taken only if it stays on the correct
                        // side of the other bound.
                        if (m_ChartStyle.SetZMax > zMin)
                        {
                            zMax = m_ChartStyle.SetZMax;
                        }

                        if (m_ChartStyle.SetZMin < zMax)
                        {
                            zMin = m_ChartStyle.SetZMin;
                        }
                    }
                }
                else
                {
                    if (!IsInputZ)
                    {
                        if (zMin > 0)
                        {
                            zMin = 0;
                        }
                        // Adds 10 percent of the magnitude, so 8 becomes 8.8 and -5 becomes -4.5;
                        // using Abs keeps a negative maximum moving upward.
                        zMax = zMax + Math.Abs(zMax) * (float)0.1;
                    }
                    else
                    {
                        if (m_ChartStyle.SetZMax > zMin)
                        {
                            zMax = m_ChartStyle.SetZMax;
                        }

                        if (m_ChartStyle.SetZMin < zMax)
                        {
                            zMin = m_ChartStyle.SetZMin;
                        }
                    }
                }

                if (zMax == zMin)
                {
                    zMax = zMin + (float)0.0001;
                }
            }
        }

        /*读取所有线的数据， 并将转化为点数组*/
        //根据原始所有线的数据和坐标轴显示的范围计算画各线需要的点数组数据
        private DataSeries ReadAllRealTimeData(List<FFTData> datalist, float xmax, float xmin, float zmax, float zmin, ref DataSeries dataserious)
        {
            // For each line it finds the sample window covering xmin..xmax, copies it into a
            // clamped array and a raw array, and records the line in m_LineMap. It then settles
            // the final Z range and forces each clamped array's closing point onto the Z minimum.
            dataserious = new DataSeries();
            List<Point3[]> m_Real3dPoints = new List<Point3[]>();
            DataSeries m_DataSerious1 = new DataSeries();
            List<Point3[]> m_DemoPointsray = new List<Point3[]>();
            m_LineMap.Clear();
            // Counts every source line, including skipped ones, so m_LineMap[i][0] always indexes
            // m_AllDataList directly.
            int dataIndex = -1;

            foreach (FFTData dt in datalist)
            {
                dataIndex++;
                float y = dt.YData;

                int n = dt.XData.Length - 1;
                int m = 0;
                // Non-order signals always pass; order signals pass only when YData lies within
                // ChartStyle's YMin..YMax, and skipped lines get no entry in any output list.
                if (!IsOrderSignal(GetChartStyle().SignalType) ||
                   !(dt.YData > GetChartStyle().YMax || dt.YData < GetChartStyle().YMin))
                {
                    if (m_ChartStyle.SignalType != (int)BaseData.SignalType.SpectrumOrder)
                    {
                        // m ends up as the last index whose X is at or below xmin, and n as the
                        // first index whose X reaches xmax. For X {0,1,2,3,4,5}, xmin 1 and xmax
                        // 4, that gives m=1 and n=4. ChartStyle's X limits are snapped to those
                        // sample values.
                        for (int i = 0; i < dt.XData.Length; i++)
                        {
                            if (xmin >= dt.XData[i])
                            {
                                m = i;
                                this.GetChartStyle().XMin = dt.XData[m];
                            }
                            if (dt.XData[i] >= xmax)
                            {
                                n = (i);
                                this.GetChartStyle().XMax = dt.XData[n];
                                break;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < dt.XData.Length; i++)
                        {
                            if (xmin >= dt.XData[i])
                            {
                                m = i;
                                this.GetChartStyle().XMin = dt.XData[m];
                            }
                            if (dt.XData[i] >= xmax)
                            {
                                n = (i);
                                // For order spectra, n steps back one sample when the match
                                // overshoots xmax, so the window ends inside the range, and the
                                // displayed maximum adds JieCiOffset.
                                if (dt.XData[i] != xmax)
                                {
                                    n = (i - 1);
                                }
                                this.GetChartStyle().XMax = dt.XData[n] + (float)m_ChartStyle.JieCiOffset;
                                break;
                            }
                        }

                        // When xmax lies past the last sample but within ChartStyle.XMax, the
                        // window runs to the last sample and the axis maximum is set to XJieCiMax.
                        if (xmax > dt.XData[dt.XData.Length - 1] && xmax <= m_ChartStyle.XMax)
                        {
                            n = (dt.XData.Length - 1);
                            this.GetChartStyle().XMax = m_ChartStyle.XJieCiMax;
                        }
                    }

                    int nCout = n - m;

                    // A window with fewer than two intervals ends the whole build with null, even
                    // if other lines would fit; DrawAllLines then clears the chart.
                    if (nCout < 2)
                    {
                        return null;
                    }

                    // Holds the nCout+1 samples from m to n, plus one closing point. With m=1 and
                    // n=4, indices 1..4 fill slots 0..3 and slot 4 gets the closing point.
                    Point3[] realZpoints = new Point3[nCout + 2];
                    Point3[] realXpoints = new Point3[nCout + 2];
                    int m_PointCount = 0;
                    float orderid = dt.LineIndex;
                    // For order signals the integer YData and the LineIndex swap places in the
                    // point, compared with other signals. GetYSelectIndex and DrawSelectYLine read
                    // the points by the same split.
                    if (IsOrderSignal(GetChartStyle().SignalType))
                    {
                        orderid = (int)dt.YData;
                        y = dt.LineIndex;
                    }

                    for (int i = m; i < n + 2; i++)
                    {
                        // The closing point sits at the axis maximum and zmin. The loop breaks
                        // before reading index n+1, so the n+2 bound never indexes past n.
                        if (m_PointCount == nCout + 1)
                        {
                            realZpoints[m_PointCount++] = new Point3(this.GetChartStyle().XMax, orderid, zmin, 0, dt.RealIndex);
                            break;
                        }

                        var x = dt.XData[i];
                        var z_org = dt.ZData[i];
                        float z;

                        // Only the drawn array is clamped to zmin..zmax; the raw array keeps the
                        // original Z for readouts.
                        if (dt.ZData[i] < zmin)
                        {
                            z = zmin;
                        }
                        else
                        {
                            z = dt.ZData[i];
                        }
                        if (z > zmax)
                        {
                            z = zmax;
                        }

                        realZpoints[m_PointCount++] = new Point3(x, orderid, z, y, dt.RealIndex);
                        realXpoints[m_PointCount - 1] = new Point3(x, orderid, z_org, y, dt.RealIndex);
                    }
                    m_Real3dPoints.Add(realZpoints);
                    m_DemoPointsray.Add(realXpoints);
                    m_LineMap.Add(new int[] { dataIndex, m });

                }
            }

            m_DataSerious1.PointArray = m_Real3dPoints;
            dataserious.PointArray = m_DemoPointsray;
            if (m_DataSerious1.PointArray.Count > 0 && m_Real3dPoints.Count > 0)
            {
                //当选定了Z轴自适应  求所有的线的的最大值
                float zMin;
                float zMax;

                // Auto mode recomputes Z from the cut windows with padding, replacing the range
                // GetOrginalData passed in.
                if (this.IsAutoZAxis && !this.IsInputZ)
                {
                    this.AutoZMinMax(m_Real3dPoints, out zMin, out zMax);
                }
                else
                {
                    zMin = zmin;
                    zMax = zmax;
                }

                // Checking the first line is enough because the same value is written to every
                // line's closing point whenever it differs.
                if (m_DataSerious1.PointArray.Count > 0 && m_DataSerious1.PointArray[0][m_DataSerious1.PointArray[0].Length - 1].Z != zMin)
                {
                    foreach (Point3[] p in m_DataSerious1.PointArray)
                    {
                        p[p.Length - 1].Z = zMin;
                    }
                }

                this.GetChartStyle().ZMax = zMax;
                this.GetChartStyle().ZMin = zMin;

                // Writing the final range back keeps the Z-axis dialogs and the next paint in step
                // with what is drawn.
                m_ChartStyle.SetZMin = zMin;
                m_ChartStyle.SetZMax = zMax;
            }
            return m_DataSerious1;
        }

        #endregion

        #endregion

        #region 绘图数据运算，画图

        private void WaterFallControl_Load(object sender, EventArgs e)
        {
            Refresh();
        }

        public void DelAll(Graphics g)
        {
            // Clears to the background colour and has ChartStyle draw the empty axes and grid;
            // used both before drawing lines and as the whole picture when there is no data.
            g.Clear(this.BackColor);
            m_ChartStyle.AddChartStyle(g);
        }

        /*画所有的线*/
        private void DrawAllLines(Graphics g)
        {
            // The first assignment is replaced at once; GetOrginalData supplies the drawn series
            // and, through the ref argument, the raw series in m_DataSerious.
            DataSeries m_DataSerious1 = new DataSeries();
            m_DataSerious1 = GetOrginalData(this.m_AllOriginalDataList, ref m_DataSerious);
            // Any missing or empty series clears the chart, resets both selections to 0 and
            // notifies listeners with empty data.
            if (m_DataSerious == null || m_DataSerious1 == null || m_DataSerious1.PointArray.Count < 1
                 || m_DataSerious.PointArray.Count < 1)
            {
                DelAll(g);
                this.XSelectIndex = 0;
                this.YSelectIndex = 0;

                if (DrawLineDataChange != null)
                {
                    DrawLineDataChange(new FFTData());
                }
                if (SelectXAxisChanged != null)
                {
                    SelectXAxisChanged(null);
                }
                return;
            }

            // m_IsDraw stays true while drawing, so arrow keys and double-clicks skip their own
            // Refresh calls until it is reset below or in CommonPaint's catch.
            m_IsDraw = true;
            DelAll(g);
            // This fills m_XSPointdatas, which the X line, the Y line and later mouse selection
            // all read, so it has to run first.
            m_DC.DrawWaterFallChart(g, m_DataSerious1, this.m_ChartStyle, ref this.m_XSPointdatas);
            m_ChartStyle.DrawXLine(g, XSelectIndex, this.m_XSPointdatas);

            m_FFTData = new FFTData();
            m_FocusFFTData = new FFTData();

            // Clamping must come before DrawSelectYLine, which matches lines against YSelectIndex.
            GetYSelectIndex();
            DrawSelectYLine(m_ChartStyle.IsAnalysis, g, YSelectIndex, m_XSPointdatas, m_DataSerious, ref m_FFTData, ref m_FocusFFTData);
            if (DrawLineDataChange != null)
            {
                DrawLineDataChange(m_FocusFFTData);
            }
            DrawCurrentData(g, XSelectIndex, m_FocusFFTData);

            Point3[] temppoints = m_ChartStyle.SelectXAxisPoint(this.XSelectIndex, m_DataSerious);
            if (SelectXAxisChanged != null)
            {
                SelectXAxisChanged(temppoints);
            }

            m_IsDraw = false;
        }

        private void GetYSelectIndex()
        {
            // Clamps YSelectIndex between the first and last line. In analysis mode it reads W for
            // order signals and Y otherwise; outside analysis mode it reads Index. It assumes
            // m_DataSerious has at least one line, which DrawAllLines has already checked.
            if (m_ChartStyle.IsAnalysis)
            {
                if (IsOrderSignal(m_ChartStyle.SignalType))
                {
                    if (YSelectIndex < m_DataSerious.PointArray[0][0].W)
                    {
                        YSelectIndex = (int)m_DataSerious.PointArray[0][0].W;
                    }

                    if (YSelectIndex > m_DataSerious.PointArray[m_DataSerious.PointArray.Count - 1][0].W)
                    {
                        YSelectIndex = (int)m_DataSerious.PointArray[m_DataSerious.PointArray.Count - 1][0].W;
                    }
                }
                else
                {
                    if (YSelectIndex < m_DataSerious.PointArray[0][0].Y)
                    {
                        YSelectIndex = (int)m_DataSerious.PointArray[0][0].Y;
                    }

                    if (YSelectIndex > m_DataSerious.PointArray[m_DataSerious.PointArray.Count - 1][0].Y)
                    {
                        YSelectIndex = (int)m_DataSerious.PointArray[m_DataSerious.PointArray.Count - 1][0].Y;
                    }
                }
            }
            else
            {
                if (YSelectIndex < m_DataSerious.PointArray[0][0].Index)
                {
                    YSelectIndex = m_DataSerious.PointArray[0][0].Index;
                }
                if (YSelectIndex > m_DataSerious.PointArray[m_DataSerious.PointArray.Count - 1][0].Index)
                {
                    YSelectIndex = m_DataSerious.PointArray[m_DataSerious.PointArray.Count - 1][0].Index;
                }
            }
        }

        /*画Y轴上选定的那条线*/
        private void DrawSelectYLine(bool isanalysis, Graphics g, int index, List<Point3[]> xspoints, DataSeries ds, ref FFTData mfftdata, ref FFTData m_focusdata)
        {
            // Relies on xspoints and ds.PointArray listing lines in the same order; m_LineMap gives
            // each line's entry in m_AllDataList and its first sample.
            List<Point3[]> DemoPoints = ds.PointArray;
            // Copies the projected points of the line whose number equals index into a polyline
            // and fills m_focusdata with its X and Z window from the source data. Outside analysis
            // mode the number is the point's Index; in analysis mode it is the source line's
            // LineIndex. The first line's point count sets every array length, dropping the
            // closing point.
            Pen pen = new Pen(this.m_ChartStyle.LabelColor, 1.6F);
            PointF[] pfs = new PointF[xspoints[0].Length - 1];
            m_focusdata.XData = new float[xspoints[0].Length - 1];
            m_focusdata.ZData = new float[xspoints[0].Length - 1];
            for (int i = 0; i < xspoints.Count; i++)
            {
                int k = m_LineMap[i][0];
                int start = m_LineMap[i][1];
                int yindex = xspoints[i][0].Index;
                if (isanalysis)
                {
                    // Analysis mode compares by the source line's LineIndex, looked up through
                    // m_LineMap, instead of the index stored in the point.
                    yindex = m_AllDataList[k].LineIndex;
                }

                if (yindex == index)
                {
                    for (int j = 0; j < xspoints[0].Length - 1; j++)
                    {
                        pfs[j].X = xspoints[i][j].X;
                        pfs[j].Y = xspoints[i][j].Y;
                        // start + j maps slot j back to the source sample, because each window
                        // begins at m_LineMap[i][1].
                        m_focusdata.XData[j] = m_AllDataList[k].XData[start + j];
                        if (this.m_ChartStyle.AxisZType == AXIS_Z_TYPE.AXIS_ZTYPE_DB)
                        {
                            // In dB mode m_AllDataList holds converted values, so the linear value
                            // is read from the caller's list at the same index and start;
                            // DrawCurrentData converts it again for display.
                            m_focusdata.ZData[j] = this.m_AllOriginalDataList[k].ZData[start + j];
                        }
                        else
                        {
                            m_focusdata.ZData[j] = m_AllDataList[k].ZData[start + j];
                        }
                    }
                    if (IsOrderSignal(m_ChartStyle.SignalType))
                    {
                        m_focusdata.YData = DemoPoints[i][0].Y;
                    }
                    else
                    {
                        m_focusdata.YData = DemoPoints[i][0].W;
                    }
                    // LineIndex here is the position among drawn lines, not the source line's own
                    // LineIndex.
                    m_focusdata.LineIndex = i;
                    mfftdata = m_AllDataList[k];
                }
            }
            // If no line matches, pfs keeps its default points and the polyline is drawn from
            // them.
            g.DrawLines(pen, pfs);
        }

        private void DrawCurrentData(Graphics g, int n, FFTData fftdata)
        {
            Font font = new Font("Arial Narrow", 8, FontStyle.Regular);
            SolidBrush sb = new SolidBrush(m_ChartStyle.LabelColor);
            // An X index past the selected line's data falls back to sample 0.
            if (n >= fftdata.XData.Length || n >= fftdata.ZData.Length)
            {
                n = 0;
            }
            var x = fftdata.XData[n];
            var y = fftdata.YData;
            float z = fftdata.ZData[n];
            // fftdata holds linear Z in dB mode, so the single value is converted through a
            // one-element array to match the drawn axis.
            if (this.m_ChartStyle.AxisZType == AXIS_Z_TYPE.AXIS_ZTYPE_DB)
            {
                var test = new float[] { z };
                ProcessCoordData(ref test);
                z = test[0];
            }
            string str = string.Format(InfoFormat, x, y, z);
            g.DrawString(str, font, sb, new PointF(0, 0));
        }

        #endregion

        #region 鼠标键盘事件

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // When mouse and key operation is on, every dialog key is reported as handled, not
            // just the arrows; otherwise keys pass on to normal handling.
            if (this.m_ChartStyle.IsMouseAndKeyOperate)
            {
                if (keyData == Keys.Up)
                {
                    // Up and Down move YSelectIndex freely; GetYSelectIndex pulls it back into
                    // range on the next paint.
                    this.YSelectIndex += 1;
                    if (!this.m_IsDraw)
                        this.Refresh();
                }
                if (keyData == Keys.Down)
                {
                    this.YSelectIndex -= 1;
                    if (!this.m_IsDraw)
                        this.Refresh();
                }
                if (keyData == Keys.Left)
                {
                    this.XSelectIndex -= 1;
                    if (this.XSelectIndex < 0)
                    {
                        this.XSelectIndex = 0;
                    }
                    if (!this.m_IsDraw)
                        this.Refresh();
                }
                if (keyData == Keys.Right)
                {
                    this.XSelectIndex += 1;
                    // The rightmost allowed index is Length-2, the last real sample before the
                    // closing point.
                    if (m_DataSerious != null && m_DataSerious.PointArray.Count > 0 && this.XSelectIndex > m_DataSerious.PointArray[0].Length - 2)
                    {
                        this.XSelectIndex = m_DataSerious.PointArray[0].Length - 2;
                    }
                    if (!this.m_IsDraw)
                        this.Refresh();
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        private void WaterFallControl_MouseDown(object sender, MouseEventArgs e)
        {
            Point3[] temppoints;
            SizeF sz;
            // TransMethod projects the chart-box corners, so the hit areas follow the current view
            // angle and size.
            TransMethod(out temppoints, out sz);

            // Cleared on every click, so the menu is assigned only for the right click below and
            // does not stay attached.
            this.ContextMenuStrip = null;

            // A vertical strip one label wide to the left of corner 3, running from 1.5 label
            // heights below corner 3 to 1.5 above corner 2, so the ends leave room for the Z
            // min/max labels.
            RectangleF zaxis = new RectangleF(temppoints[3].X - sz.Width, (float)(temppoints[3].Y + 1.5 * sz.Height), sz.Width, temppoints[2].Y - temppoints[3].Y - 3 * sz.Height);

            if (zaxis.Contains(e.X, e.Y)) //当鼠标点在Z轴
            {
                // Right click returns to the default Z range and left click to the auto range;
                // both clear IsInputZ so typed limits stop applying.
                if (e.Button == System.Windows.Forms.MouseButtons.Right) //Z轴值套用全局
                {
                    IsAutoZAxis = false;
                    IsInputZ = false;
                    this.Refresh();
                }
                if (e.Button == System.Windows.Forms.MouseButtons.Left) //Z轴值自适应
                {
                    IsAutoZAxis = true;
                    IsInputZ = false;
                    this.Refresh();
                }
                return;
            }

            if (e.Button == MouseButtons.Right && this.m_ChartStyle.IsAnalysis && this.m_ChartStyle.IsMouseAndKeyOperate)
            {
                this.ContextMenuStrip = this.m_ViewPopMenu;
            }
            if (this.m_ChartStyle.IsMouseAndKeyOperate && e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                point = e.Location;
                // Y is picked before X; both depend on the projected points from the last paint,
                // so clicks before the first successful draw are ignored.
                if (this.m_DataSerious != null && this.m_XSPointdatas != null)
                {
                    this.YSelectIndex = this.m_ChartStyle.SelectYLine(this.m_DataSerious, e.Location, this.m_XSPointdatas);
                    this.XSelectIndex = this.m_ChartStyle.DrawSelectLine(this.point, this.m_XSPointdatas);
                    this.Refresh();
                }
            }
        }

        private void cms_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ToolStripMenuItem tsi;

            // Rebuilt on each opening, so the items pick up the current subscribers of Copy_Click
            // and SaveImage_Click. Tags 0 and 1 tell the two items apart.
            m_ViewPopMenu.Items.Clear();
            tsi = new ToolStripMenuItem("复制");
            tsi.Tag = 0;
            tsi.Click += Copy_Click;

            m_ViewPopMenu.Items.Add(tsi);
            tsi = new ToolStripMenuItem("图片另存");
            tsi.Tag = 1;
            tsi.Click += SaveImage_Click;
            m_ViewPopMenu.Items.Add(tsi);
            // Opening is cancellable; cancel must be false for the menu to show.
            e.Cancel = false; //这里一定要设置false才能显示
        }

        #endregion

        //3D空间图表至2D图表转化，要用到的计算方法
        private void TransMethod(out Point3[] pts, out SizeF s)
        {
            // Gets the chart-box corners and the size of the Z maximum label text, which sets the
            // hit-area sizes. Corners are transformed in place with the log or linear projection
            // to match the Z axis type.
            pts = m_ChartStyle.CoordinatesOfChartBox();
            using (var g = this.CreateGraphics())
            {
                Font font = new Font("Arial Narrow", 8, FontStyle.Regular);
                s = g.MeasureString(pts[3].Z.ToString(), font);

                if (this.GetChartStyle().AxisZType != AXIS_Z_TYPE.AXIS_ZTYPE_LOG)
                {
                    Matrix3 m = Matrix3.SetXYAngle(m_ChartStyle.XYAngle);
                    for (int i = 0; i < pts.Length; i++)
                    {
                        pts[i].Transform(m, this, m_ChartStyle);
                    }
                }
                else
                {
                    Matrix3 m = Matrix3.LogSetXYAngle(m_ChartStyle.XYAngle);
                    for (int i = 0; i < pts.Length; i++)
                    {
                        pts[i].LogTransform(m, this, m_ChartStyle);
                    }
                }
            }
        }

        private void WaterFallControl_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Each double-click area opens a dialog pre-filled with the current limit. The typed
            // value is kept only if it differs and stays on the correct side of the opposite
            // limit, and the new limit takes effect through the next paint.
            if (!this.m_IsDraw)
            {
                Point3[] temppoints;
                SizeF sz;
                TransMethod(out temppoints, out sz);

                // The area under corner 1 edits the X maximum, and the area under corner 2 edits
                // the X minimum.
                RectangleF regionx = new RectangleF(temppoints[1].X - sz.Width / 2, temppoints[1].Y, sz.Width, sz.Height);
                if (regionx.Contains(e.Location.X, e.Location.Y))
                {
                    Point point = this.PointToScreen(e.Location);
                    DoubleBox thefrm = new DoubleBox(point, m_ChartStyle.XMax.ToString(), null);
                    thefrm.ShowDialog();
                    if (thefrm.Value != m_ChartStyle.XMax && thefrm.Value > m_ChartStyle.XMin)
                    {
                        m_ChartStyle.SetXMax = Convert.ToSingle(thefrm.Value);
                        this.XSelectIndex = 0;
                        this.Refresh();
                    }
                    thefrm.Dispose();
                    thefrm = null;
                }

                RectangleF regiony = new RectangleF(temppoints[2].X - sz.Width / 2, temppoints[2].Y, sz.Width, sz.Height);
                if (regiony.Contains(e.Location.X, e.Location.Y))
                {
                    Point point = this.PointToScreen(e.Location);
                    DoubleBox thefrm = new DoubleBox(point, m_ChartStyle.XMin.ToString(), null);
                    thefrm.ShowDialog();
                    if (thefrm.Value != m_ChartStyle.XMin && thefrm.Value < m_ChartStyle.XMax)
                    {
                        m_ChartStyle.SetXMin = Convert.ToSingle(thefrm.Value);
                        this.XSelectIndex = 0;
                        this.Refresh();
                    }
                    thefrm.Dispose();
                    thefrm = null;
                }
                // The areas left of corners 2 and 3 edit the Z minimum and maximum. Either change
                // sets IsInputZ so GetOrginalData uses the typed values.
                RectangleF zaxismin = new RectangleF(temppoints[2].X - sz.Width, temppoints[2].Y - sz.Height / 2, sz.Width, sz.Height);
                if (zaxismin.Contains(e.Location.X, e.Location.Y))
                {
                    Point point = this.PointToScreen(e.Location);
                    DoubleBox thefrm = new DoubleBox(point, m_ChartStyle.ZMin.ToString(), null);
                    thefrm.ShowDialog();
                    if (thefrm.Value != m_ChartStyle.ZMin && thefrm.Value < m_ChartStyle.ZMax)
                    {
                        m_ChartStyle.SetZMin = Convert.ToSingle(thefrm.Value);
                        this.XSelectIndex = 0;
                        this.IsInputZ = true;
                        this.Refresh();
                    }
                    thefrm.Dispose();
                    thefrm = null;
                }
                RectangleF zaxismax = new RectangleF(temppoints[3].X - sz.Width, temppoints[3].Y - sz.Height / 2, sz.Width, sz.Height);
                if (zaxismax.Contains(e.Location.X, e.Location.Y))
                {
                    Point point = this.PointToScreen(e.Location);
                    DoubleBox thefrm = new DoubleBox(point, m_ChartStyle.ZMax.ToString(), null);
                    thefrm.ShowDialog();
                    if (thefrm.Value != m_ChartStyle.ZMax && thefrm.Value > m_ChartStyle.ZMin)
                    {
                        m_ChartStyle.SetZMax = Convert.ToSingle(thefrm.Value);
                        this.IsInputZ = true;
                        this.XSelectIndex = 0;
                        this.Refresh();
                    }
                    thefrm.Dispose();
                    thefrm = null;
                }
                // Y limits can be edited only for order and third-octave spectra, the only types
                // whose lines GetOrginalData filters by Y.
                if (IsOrderSignal(this.GetChartStyle().SignalType))
                {
                    RectangleF regionymax = new RectangleF(temppoints[0].X - sz.Width / 2, temppoints[0].Y, sz.Width, sz.Height);
                    if (regionymax.Contains(e.Location.X, e.Location.Y))
                    {
                        Point point = this.PointToScreen(e.Location);
                        DoubleBox thefrm = new DoubleBox(point, m_ChartStyle.YMax.ToString(), null);
                        thefrm.ShowDialog();
                        if (thefrm.Value != m_ChartStyle.YMax && thefrm.Value > m_ChartStyle.YMin)
                        {
                            m_ChartStyle.SetYMax = Convert.ToSingle(thefrm.Value);
                            this.YSelectIndex = 0;
                            this.Refresh();
                        }
                        thefrm.Dispose();
                        thefrm = null;
                    }

                    RectangleF regionymin = new RectangleF(temppoints[1].X, temppoints[1].Y - sz.Height / 2, sz.Width, sz.Height);
                    if (regionymin.Contains(e.Location.X, e.Location.Y))
                    {
                        Point point = this.PointToScreen(e.Location);
                        DoubleBox thefrm = new DoubleBox(point, m_ChartStyle.YMin.ToString(), null);
                        thefrm.ShowDialog();
                        if (thefrm.Value != m_ChartStyle.YMin && thefrm.Value < m_ChartStyle.YMax)
                        {
                            m_ChartStyle.SetYMin = Convert.ToSingle(thefrm.Value);
                            this.YSelectIndex = 0;
                            this.Refresh();
                        }
                        thefrm.Dispose();
                        thefrm = null;
                    }
                }
            }
        }

        private void WaterFallControl_MouseMove(object sender, MouseEventArgs e)
        {
            Point3[] temppoints;
            SizeF sz;
            TransMethod(out temppoints, out sz);

            // Same strip as the Z-axis hit area in MouseDown, so the resize cursor marks exactly
            // where Z-mode clicks work.
            RectangleF zaxis = new RectangleF(temppoints[3].X - sz.Width, (float)(temppoints[3].Y + 1.5 * sz.Height), sz.Width, temppoints[2].Y - temppoints[3].Y - 3 * sz.Height);

            if (zaxis.Contains(e.X, e.Y))
            {
                this.Cursor = System.Windows.Forms.Cursors.SizeNS;
            }
            else
            {
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        private void WaterFallControl_SizeChanged(object sender, EventArgs e)
        {
            Refresh();
        }

        #region 绘图控件 重绘函数

        protected Graphics CommonPaint(PaintEventArgs e)
        {
            // The bitmap must match the client size before a Graphics is made from it. The
            // returned Graphics is for the caller to dispose.
            CreateBitmap();
            Graphics g = System.Drawing.Graphics.FromImage(ControlBitmap);
            try
            {
                DrawAllLines(g);
            }
            catch
            {
                // A failed draw would leave m_IsDraw stuck at true and block keyboard and
                // double-click refreshes, so it is reset before rethrowing.
                m_IsDraw = false;
                g.Dispose();
                throw;
            }
            return g;
        }

        private void CreateBitmap()
        {
            // A new bitmap is made only when none exists or the client size changed; otherwise the
            // previous one is drawn over. A zero-sized client area makes the Bitmap constructor
            // throw.
            if ((ControlBitmap == null) || (ControlBitmap.Width != this.ClientRectangle.Width
            || ControlBitmap.Height != this.ClientRectangle.Height))
                if (ControlBitmap != null)
                {
                    ControlBitmap.Dispose();
                    ControlBitmap = new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height);
                }
                else
                {
                    ControlBitmap = new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height);
                }
        }

        #endregion

        private bool IsOrderSignal(int type)
        {
            // Order and third-octave spectra get the Y filter, the swapped Y and W values in
            // points, and Y-limit editing.
            if (type == (int)BaseData.SignalType.SpectrumOrder || type == (int)BaseData.SignalType.Spectrum3rdOctave)
            {
                return true;
            }
            return false;
        }

        protected virtual void WaterFallControl_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // The finally block copies the bitmap to the screen even when drawing failed; the
                // outer catch absorbs any error, including one from that copy.
                try
                {
                    Graphics g = CommonPaint(e);
                    if (g != null)
                        g.Dispose();
                }
                finally
                {
                    e.Graphics.DrawImage(ControlBitmap, 0, 0);
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// True only while DrawAllLines is drawing.
        /// </summary>
        private bool m_IsDraw;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "WaterFallControl";
            this.Load += new System.EventHandler(this.WaterFallControl_Load);
            this.SizeChanged += new System.EventHandler(this.WaterFallControl_SizeChanged);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.WaterFallControl_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.WaterFallControl_MouseDown);
            this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.WaterFallControl_MouseDoubleClick);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.WaterFallControl_MouseMove);
            this.ResumeLayout(false);
        }
    }
}
