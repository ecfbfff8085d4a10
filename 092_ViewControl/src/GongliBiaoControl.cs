/*
 * Draws a scrollable four-row chart of a railway route (stations, slopes, curves and DQS marks)
 * above a kilometre ruler, and tracks a train's position along it from live sampling, a demo
 * thread or playback lookups. All horizontal layout comes from one scale, WIDTH_PER_HEKTOMETER
 * pixels per 100 m: the chart width, the scroll range, the cursor positions and the x of every
 * mark. CalcWidthPerHektoMeter and ScrollBarStatus therefore have to run again whenever the size,
 * the visible length or the route length changes. The two user cursors are kept in document
 * pixels, offset by the 90 px title column, and are converted to kilometres for lookups through
 * m_RunGongliData. Background threads only write speed and mileage into m_RunGongliData;
 * one-second timers read those values, move the view and repaint. When nLineType is 1, every shown
 * kilometre is mirrored as route length minus position.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Timers;
using System.Threading;
using Algorithm;
using RunGongliLine;
using CursorFiles = ViewControl.Source.CursorFiles;
using ObdeVio;
using FenbeVel;
using Display;

namespace ViewControl
{
    public partial class GongliBiaoControl : BaseControl
    {
        /// <summary>
        /// Tolerance for floating-point tests. A value further than this from its rounded value is
        /// printed with three decimals, otherwise with none. Gradients and radii smaller than this
        /// count as zero.
        /// </summary>
        private const double DOUBLE_EPSILON = 0.00000001;
        /// <summary>
        /// Number of chart rows: row 0 stations, row 1 slopes, row 2 curves, row 3 DQS marks. Grid
        /// code draws WAY_GRAPH_COUNT + 1 horizontal lines to bound them.
        /// </summary>
        private const int WAY_GRAPH_COUNT = 4;
        /// <summary>
        /// Bounds that ScrollBarStatus applies to m_BlockHeight, so rows stay readable in a small
        /// control and stop growing in a large one.
        /// </summary>
        private const int MIN_BLOCK_HEIGHT = 40;
        private const int MAX_BLOCK_HEIGHT = 240;
        /// <summary>
        /// Every document x is shifted by this plus m_nMargeLeft, so document x 90 is kilometre 0
        /// of the route.
        /// </summary>
        private const int WIDTH_BLOCK_NAME = 80;             //画轨道图左边标号区域宽度

        /// <summary>
        /// State carried between successive DrawCurve calls so that consecutive straight segments
        /// alternate their length label above and below the line.
        /// </summary>
        enum CurveType
        {
            Unknown = 0,
            UpBulgy,     //凸转弯
            DownConcave, //凹转弯
            OnlyLine,    //过渡直线
            ShiftLine,   //偏移的过渡直线
        };

        /// <summary>
        /// Row titles come from one comma-separated localized string. DrawTitle indexes it 0 to 3,
        /// so it must split into at least WAY_GRAPH_COUNT parts.
        /// </summary>
        private string[] m_strBlock = ObdeVio.MultiLanguage.GetText(3622).Split(new char[] { ',' });
        
        private const int m_MaxHeight = 1000;            //控件最大高度
        /// <summary>
        /// The vertical scroll range uses this value, not the row count: the content counts as
        /// m_MinHeight plus a 50 px title band plus one scroll bar height.
        /// </summary>
        private const int m_MinHeight = 180;             //控件最小高度
        private const int m_nMargeLeft = 10;             //左边空白大小
        private const int m_nMargeTop = 10;              //上边空白大小
        private const int m_nMargeRight = 10;            //右边空白大小
        /// <summary>
        /// Space below the rows for the kilometre ruler and its labels. Cursor and mileage lines
        /// stop this far above the chart bottom.
        /// </summary>
        private const int m_nMargeBottom = 40;           //显示里程的区域高度
        private const int m_nScrollSize = 20;            //滚动条宽度，高度

        /// <summary>
        /// Horizontal scale in pixels per 100 m. One kilometre is 10 times this and one metre is
        /// this divided by 100. CalcWidthPerHektoMeter recomputes it; for example, 500 usable
        /// pixels with 5 km in view gives 10.
        /// </summary>
        private double WIDTH_PER_HEKTOMETER = 20;        //每100米的宽度：像素 = 20pixel
        /// <summary>
        /// Route length in km, end minus start kilometre of the loaded route. 10 is used when
        /// nothing is loaded. Marks past this length are clipped or skipped.
        /// </summary>
        private double m_dbTotalMillage = 10;            //线路总距离，单位：公里

        private GongliInfo m_GongliInfo = new GongliInfo();
        /// <summary>
        /// Shared with the sampling and demo threads, which write m_dbRunSpeed and m_dbRunMileage.
        /// The position on the route is m_dbRunMileage plus m_dbInitMileage, in km.
        /// </summary>
        private LineData m_RunGongliData = new LineData();
        /// <summary>
        /// Cached next station ahead. DrawMillage replaces it only once the position passes its
        /// place. Reset is called on it when sampling starts or the direction changes.
        /// </summary>
        private RailwayStation m_nextStation = new RailwayStation();
        /// <summary>
        /// Cached curve near the position. DrawMillage fetches a new one only after the position
        /// passes its end point.
        /// </summary>
        private CurveInfo m_CurveInfo = new CurveInfo();
        /// <summary>
        /// Chart rectangle of the last paint in client coordinates, written by OnPaint.
        /// </summary>
        private Rectangle m_rtGongliArea = new Rectangle();

        public Signal m_SelSignal = null;
        public string m_RunSerialNum;

        /// <summary>
        /// Set once route data has been loaded from history or by LoadGongLiBiaoInfo. While false,
        /// only the empty grid is painted, and mouse, key, demo and cursor actions return early.
        /// </summary>
        private bool m_bLoadGongliBiao = false;              //是否已经包含线路info文件数据
        /// <summary>
        /// Full chart width in document pixels: total km × 10 × WIDTH_PER_HEKTOMETER. For example,
        /// 10 km at 20 px per 100 m gives 2000.
        /// </summary>
        private double m_dbGongliBiaoWidth = 0.0;            //整个线路图的线路宽度
        /// <summary>
        /// Set by ScrollBarStatus. Every row y is the top margin plus a multiple of this.
        /// </summary>
        private int m_BlockHeight = 0;                       //每个轨道图高度
        /// <summary>
        /// Horizontal scroll offset in document pixels. Document x minus this gives client x, so
        /// the chart starts at 90 minus this offset.
        /// </summary>
        private double m_dbPixelLeft = 0;                    //文档的左边像素位置相对于m_dbGongliBiaoWidth的起始位置
        private double m_dbPixelTop = 0;                     //文档的上边像素位置
        /// <summary>
        /// True while the user drags a scroll thumb. SetHorzSrcollPos and PlaybackGongliBiao then
        /// leave the offset alone, so auto-follow does not move the view during the drag.
        /// </summary>
        private bool m_bThumbTracking = false;

        /// <summary>
        /// Source of buffered samples that RefreshChat pulls for the selected signal. PrepareSample
        /// resets it.
        /// </summary>
        public ProcessData m_ProcessData = new ProcessData();
        System.Timers.Timer timer = null;
        private Thread sampleThread = null;

        /// <summary>
        /// Client rectangles of the two cursor labels as last drawn. Mouse handlers hit-test them
        /// to open the value box or to change the pointer.
        /// </summary>
        private Rectangle[] m_rtCursorValue = null;          //标尺的位置及数值
        private Color m_clrCursor1 = Color.Blue;
        private Color m_clrCursor2 = Color.Green;

        /// <summary>
        /// Index, 0 or 1, of the cursor that clicks, drags and arrow keys move.
        /// </summary>
        private int m_nActiveCursor = 0;
        /// <summary>
        /// The two cursor positions in document pixels, not client pixels. (pos - 90) /
        /// WIDTH_PER_HEKTOMETER / 10 gives kilometres.
        /// </summary>
        private double[] m_dbCursorPos = null;

        /// <summary>
        /// Set by a left press inside the chart and cleared on release. MouseMove drags a cursor
        /// only while it is set.
        /// </summary>
        private bool m_bMouseLeftDown = false;
        /// <summary>
        /// Set after GetDataPostionSec pushes a preview range. The next SetAnchorPoint call clears
        /// it and returns without a lookup.
        /// </summary>
        private bool m_bSetYellowPos = false;

        /// <summary>
        /// Time in seconds of the last data handed to the mileage calculation.
        /// StatSignal_EventDataChanged fills only the gap after it.
        /// </summary>
        protected double m_dbLastStatPos = 0;

        /// <summary>
        /// Demo speed in km/h. While the demo runs, the Up and Down keys change it in steps of 10
        /// within 10 to 1000.
        /// </summary>
        private double m_dbDemoSpeed = 100;
        private bool m_bDemoRun = false;
        private System.Timers.Timer demoTimer = null;
        private Thread demoThread = null;

        private GongliBiaoView gongliBiaoView = null;

        private IProject m_DHProject = null;

        public event System.EventHandler<System.EventArgs> DemoCompleted;

        public GongliBiaoControl(GongliBiaoView gongliView)
        {
            gongliBiaoView = gongliView;
            InitializeComponent();

            m_dbCursorPos = new double[2];
            m_rtCursorValue = new Rectangle[2];
            // ClientRectangle.Left is 0 for a control, so both cursors start at document x 90,
            // which is kilometre 0 at the left edge of the chart.
            for (int i = 0; i < 2; i++)
                this.m_dbCursorPos[i] = ClientRectangle.Left + WIDTH_BLOCK_NAME + 10;
        }

        /// <summary>
        /// 工况参数初始化
        /// </summary>
        public void SetGongLiLineParam()
        {
            // Hands the analysis flag and the controller to both data objects, then reads the
            // saved parameters and pushes them to the view. In analysis mode, editing is disabled
            // and the start mileage is zero.
            this.m_GongliInfo.SetParam(m_IsAnalysis, this.m_MainController);
            this.m_RunGongliData.SetParam(m_IsAnalysis, m_MainController);
            //控件参数
            this.m_GongliInfo.m_GongliParam = this.m_GongliInfo.ReadGongliParam();
            gongliBiaoView.SetGongliParam(this.m_GongliInfo.m_GongliParam);
            gongliBiaoView.SetLookupSignal(m_OnlineSignalQuery, m_IsAnalysis);
            if (m_IsAnalysis)
            {
                gongliBiaoView.SetGongliEnable(false);
                this.m_RunGongliData.SetInitMileage(0);
            }
        }

        /// <summary>
        /// 样式参数初始化
        /// </summary>
        /// <param name="sp"></param>
        private bool isFirst = true;
        public void SetSytleParam(StyleParamter sp)
        {
            // Only the first call configures the speed and mileage box; isFirst makes later style
            // changes no-ops.
            if (isFirst)
            {
                m_SpeedMileageWnd.SetParam(sp, this, m_IsAnalysis);
                isFirst = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region  重载和回调函数

        private void GongliBiao_Load(object sender, EventArgs e)
        {
            // The scale must be computed first, because the chart widths below are multiplied by
            // it.
            CalcWidthPerHektoMeter();
            // Route data is read only once. Later calls, such as the one from PrepareSample, only
            // redo the scale and the scroll bars.
            if (!m_bLoadGongliBiao)
            {
                // Without stored route data, a placeholder grid of 100 steps of 100 m is drawn
                // (2000 px at 20 px). m_bLoadGongliBiao stays false, so only the grid is drawn.
                if (!m_GongliInfo.LoadHistoryGongliInfo(m_GongliInfo.m_GongliParam.nLineType))
                {
                    m_dbGongliBiaoWidth = WIDTH_PER_HEKTOMETER * 100;
                    m_dbTotalMillage = 10;
                }
                else
                {
                    m_bLoadGongliBiao = true;
                    m_dbTotalMillage = m_GongliInfo.m_KilometreEnd - m_GongliInfo.m_KilometreStart;
                    m_dbGongliBiaoWidth = m_dbTotalMillage * 10 * WIDTH_PER_HEKTOMETER;
                }
            }
            // Recomputes row height and scroll ranges from the new width, so it has to follow the
            // width update.
            ScrollBarStatus();

            //获取键盘焦点
            Focus();
        }

        public int LoadGongLiBiaoInfo(int nType)
        {
            // A return of 1 means the route loaded. Any other value hides the controller's tip and
            // is returned unchanged, with the chart state untouched.
            int nRet = m_GongliInfo.GetGongliLineInfo(m_MainController, nType);
            if (nRet != 1)
            {
                m_MainController.HideTip();
                return nRet;
            }

            m_bLoadGongliBiao = true;

            m_dbTotalMillage = m_GongliInfo.m_KilometreEnd - m_GongliInfo.m_KilometreStart;
            // Width follows route length. For example, start 0 and end 25 at 20 px gives 25 × 10 ×
            // 20 = 5000 px.
            m_dbGongliBiaoWidth = m_dbTotalMillage * 10 * WIDTH_PER_HEKTOMETER;
            ScrollBarStatus();
            Invalidate();

            return nRet;
        }

        public void CalcWidthPerHektoMeter()
        {
            // Usable width excludes the title column and both margins; a 600 px client gives 500.
            int nTempWidth = this.ClientRectangle.Width - WIDTH_BLOCK_NAME - m_nMargeLeft - m_nMargeRight;
            // The scale changes only if each 100 m would get at least one pixel; otherwise the
            // previous scale stays. With 500 px and 5 km in view: 500 / 5 / 10 = 10 px per 100 m.
            if (nTempWidth >= m_GongliInfo.m_GongliParam.dbShowKilometre * 10)
            {
                WIDTH_PER_HEKTOMETER = nTempWidth / m_GongliInfo.m_GongliParam.dbShowKilometre / 10;
            }
            // Chart width always follows the current scale, even when the scale was not changed.
            m_dbGongliBiaoWidth = m_dbTotalMillage * 10 * WIDTH_PER_HEKTOMETER;
        }

        #region 线程
        /// <summary>
        /// Reads the name and run path of the active run. The path is cut to its directory, which
        /// must exist, and given a trailing backslash so a file name can be appended. Returns
        /// false, with empty or partial outputs, when any step fails.
        /// </summary>
        private bool GetRunProjectPathName(out string strPath, out string strName)
        {
            strPath = "";
            strName = "";

            if (this.m_MainController == null)
            {
                return false;
            }

            RunInfo runInfo = this.m_MainController.GetIProject().GetActiveRunInfo();
            strName = runInfo.Name;
            if (strName == null || strName == string.Empty)
            {
                return false;
            }
            strPath = runInfo.RunPath;
            if (strPath == null || strPath == string.Empty)
            {
                return false;
            }
            strPath = Path.GetDirectoryName(strPath);
            if (!Directory.Exists(strPath))
            {
                return false;
            }
            if (!strPath.EndsWith("\\"))
            {
                strPath = strPath + "\\";
            }
            return true;
        }

        /// <summary>
        /// 实现CommonControl的方法
        /// </summary>
        /// <param name="sampleinfo"></param>
        /// <returns></returns>
        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            // Switching from demo to sampling notifies the listeners and restarts run mileage at
            // zero. m_bDemoRun itself is not cleared here.
            if (m_bDemoRun)
            {
                //从demo到复演也要触发事件
                if(DemoCompleted != null)
                {
                    this.DemoCompleted(this, new EventArgs());
                }

                m_RunGongliData.m_dbRunMileage = 0;
            }
            m_ProcessData.Reset();

            string strID = this.m_MainController.GetIProject().GetActiveRunInfo().RunSerialNumber;
            // The run's sample rate is used, unless a signal is selected; then that signal's own
            // rate wins.
            float nFrequency = this.m_MainController.GetIProject().GetSampleFreq(strID);
            if (m_SelSignal != null)
            {
                nFrequency = m_SelSignal.GetSampleFreq();
            }
            // Converts the saved sample count to seconds; 5000 samples at 100 Hz give 50 s.
            // StatSignal_EventDataChanged and RefreshChat continue from this time.
            m_dbLastStatPos = sampleinfo.m_LastSaveCount / nFrequency;

            if (m_SelSignal != null)
            {
                m_RunGongliData.m_strSpeedUnit = m_SelSignal.GetUnit();
            }

            m_nextStation.Reset();
            // Reloads the scale and the route so that sampling starts from a current layout.
            GongliBiao_Load(null, null);

            // Live sampling starts only with route data and outside analysis mode.
            if (m_bLoadGongliBiao && !m_IsAnalysis)
            {
                StartSample(sampleinfo.m_IsKeepSample, sampleinfo.m_IsScopeSample);
            }

            // The view's attribute and demo controls are disabled while sampling; EndSample
            // enables them again.
            if (gongliBiaoView != null)
            {
                gongliBiaoView.SetGongliBiaoAttribute(false);
                gongliBiaoView.SetGongliBiaoDemo(false);
            }

            return base.PrepareSample(sampleinfo);
        }

        public override bool EndSample()
        {
            // StopSample is skipped without route data, since StartSample never runs in that case.
            if( m_bLoadGongliBiao)
            {
                StopSample();
            }
            if (gongliBiaoView != null)
            {
                // The view is updated through its Dispatcher because EndSample is also called from
                // timer_Elapsed on a timer thread.
                gongliBiaoView.Dispatcher.Invoke(() => {
                    gongliBiaoView.SetGongliBiaoAttribute(true);

                    gongliBiaoView.SetGongliBiaoDemo(true);
                });
            }

            return base.EndSample();
        }

        public bool IsThreadRun()
        {
            // Counts either the demo thread or the sampling thread. Starting sampling or the demo,
            // cursor data lookups and direction changes all test this.
            return (m_bDemoRun || m_RunGongliData.m_bThreadRun);
        }

        //计算瞬时线程
        public void StartSample(bool bKeepSample, bool bScopeSample)
        {
            //模拟线程或者实时采样线程在运行
            if (IsThreadRun())
            {
                return;
            }

            // Saves the route file and parameters next to the run. It also applies the wheel
            // diameter, so CalcSpeedCoef runs with it before sampling begins.
            SetProjectLineInfo();

            //设置瞬时的数据
            string strID = this.m_MainController.GetIProject().GetActiveRunInfo().RunSerialNumber;
            float nFrequency = this.m_MainController.GetIProject().GetSampleFreq(strID);
            if (this.m_SelSignal != null)
            {
                nFrequency = this.m_SelSignal.GetSampleFreq();
            }
            // The per-second sample count is passed as a rounded integer; 99.6 Hz becomes 100.
            int nTempFreq = Convert.ToInt32(nFrequency);
            this.m_RunGongliData.SetRealTimeCountPerSec(nTempFreq);

            sampleThread = new Thread(new ParameterizedThreadStart(LineData.CalsVtoDThread));
            // The flag is set before Start, so IsThreadRun reports true at once and StopSample has
            // a flag to clear.
            this.m_RunGongliData.m_bThreadRun = true;

            string strFilePath, strProjName;
            if (this.GetRunProjectPathName(out strFilePath, out strProjName))
            {
                this.m_RunGongliData.SetMileagePathName(strFilePath, strProjName);
                // Scope sampling opens no mileage file. Otherwise the file is opened with the
                // third argument true when samples are not kept.
                if (!bScopeSample)
                {
                    this.m_RunGongliData.OpenMillageFile(strFilePath, strProjName, !bKeepSample);
                }
            }

            sampleThread.Start(this.m_RunGongliData);

            // A System.Timers.Timer raises Elapsed on a pool thread once a second. timer_Elapsed
            // reads the values that the sampling thread writes.
            timer = new System.Timers.Timer();
            timer.Interval = 1000;      //every second
            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            timer.Start();
        }

        //停止瞬时线程
        public void StopSample()
        {
            if (!this.m_RunGongliData.m_bThreadRun)
            {
                return;
            }
            // The flag is cleared first, then Join waits for the sampling thread to return. Only
            // after that does the timer stop and the mileage file close.
            this.m_RunGongliData.m_bThreadRun = false;

            sampleThread.Join();
            timer.Stop();

            this.m_RunGongliData.CloseFile();
            Invalidate();
        }

        protected void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs es)
        {
            // The box may be null after SpeedMillageClose.
            if(this.m_SpeedMileageWnd != null)
            this.m_SpeedMileageWnd.SetDisplayValue(this.m_RunGongliData.m_dbRunSpeed, this.m_RunGongliData.m_dbRunMileage);

            // Position on the route in km: distance run plus the start offset.
            double dbDataTotalMillage = this.m_RunGongliData.m_dbRunMileage + this.m_RunGongliData.m_dbInitMileage;
            SetHorzSrcollPos(dbDataTotalMillage);

            // Reaching the route end stops sampling from inside this timer callback.
            if (dbDataTotalMillage >= this.m_dbTotalMillage)
            {
                EndSample();
            }

            Invalidate();
        }

        //保存工程的线路信息及参数
        private void SetProjectLineInfo()
        {
            // Returns without saving when the run has no name. Otherwise the route file goes into
            // the run's directory.
            RunInfo runInfo = this.m_MainController.GetIProject().GetActiveRunInfo();
            string strName = runInfo.Name;
            if (strName == null || strName == string.Empty)
            {
                return;
            }
            string strPath = runInfo.RunPath;
            strPath = Path.GetDirectoryName(strPath);
            this.m_GongliInfo.SaveProjectLineInfoFile(strPath);

            SaveGongliBiaoParam();
            SetWheelDiameter(this.m_GongliInfo.m_GongliParam.dbWheelDiameter);
        }

        public void SaveGongliBiaoParam()
        {
            GongliParam param;
            gongliBiaoView.GetGongliParam(out param);
            this.m_GongliInfo.SaveGongliParam(this.m_GongliInfo.m_GongliParam);
        }
        #endregion 线程

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Painting order: clear, chart, title column over it, then cursors. Marks scrolled
            // left therefore slide under the title column, and the cursors stay on top.
            e.Graphics.FillRectangle(Brushes.White, this.ClientRectangle);

            int nTitleHeight = 50;

            //工况线路图整体绘制区域
            int nHeight = Convert.ToInt32(m_BlockHeight * WAY_GRAPH_COUNT + nTitleHeight);                        
            int nWidth = Convert.ToInt32(m_dbGongliBiaoWidth + m_nMargeRight);               

            // Scroll offsets become a negative origin. The chart left is 90 minus the offset, for
            // example 90 - 410 = -320.
            int nPixelTop = Convert.ToInt32(ClientRectangle.Top - m_dbPixelTop);
            int nPixelLeft = Convert.ToInt32(WIDTH_BLOCK_NAME + m_nMargeLeft - m_dbPixelLeft);

            Rectangle rtGongli = new Rectangle(nPixelLeft, nPixelTop, nWidth, nHeight);

            // Keeps the chart rectangle for use outside painting.
            this.m_rtGongliArea = rtGongli;
            DrawBackGround(e.Graphics, rtGongli);
            if (this.m_bLoadGongliBiao)
            {
                DrawGongliBiao(e.Graphics, rtGongli);
                DrawMillage(e.Graphics, rtGongli);
            }           

            //工况线路图标题绘制区域
            Rectangle rtGongliTitle = new Rectangle(this.ClientRectangle.Left,
                                                    nPixelTop,
                                                    WIDTH_BLOCK_NAME + m_nMargeLeft,
                                                    nHeight - m_nMargeBottom + 2);

            // The title column is 90 px wide and as tall as the chart minus the ruler band. It is
            // drawn after the chart so it covers anything left of the chart area.
            DrawTitle(e.Graphics, rtGongliTitle);
            if (this.m_bLoadGongliBiao)
            {
                // Cursors are drawn only with route data, and last, so they overlay all marks.
                DrawUserCursor(e.Graphics, rtGongli, 0, this.m_dbCursorPos[0], m_clrCursor1, ref this.m_rtCursorValue[0]);
                DrawUserCursor(e.Graphics, rtGongli, 1, this.m_dbCursorPos[1], m_clrCursor2, ref this.m_rtCursorValue[1]);
            }
        }

        private void DrawTitle(Graphics graph, Rectangle rcClient)
        {
            // Paints each row title centred in its block between gray row lines, with a vertical
            // line on each side of the column.
            graph.FillRectangle(Brushes.White, rcClient);

            int posX1 = rcClient.Left + m_nMargeLeft;
            int posX2 = posX1 + WIDTH_BLOCK_NAME;

            Pen objPen = new Pen(Color.Gray);
            Font font = new Font("Microsoft YaHei", 10);

            for (int i = 0; i <= WAY_GRAPH_COUNT; i++)
            {
                int posY = rcClient.Top + m_nMargeTop + i * m_BlockHeight;
                graph.DrawLine(objPen, posX1, posY, posX2, posY);//标题的横线条
                if (i != WAY_GRAPH_COUNT)
                {
                    SizeF titleSize = graph.MeasureString(m_strBlock[i], font);
                    // Centres the title horizontally in the 80 px column and vertically in its
                    // row.
                    PointF titlePt = new PointF(posX1 + (WIDTH_BLOCK_NAME - titleSize.Width) / 2,
                                               posY + (m_BlockHeight - titleSize.Height) / 2);
                    graph.DrawString(m_strBlock[i], font, Brushes.Black, titlePt);//标题的文本
                }
            }

            int posTitleY1 = rcClient.Top + m_nMargeTop;
            int posTitleY2 = rcClient.Top + m_nMargeTop + WAY_GRAPH_COUNT * m_BlockHeight;
            graph.DrawLine(objPen, posX1, posTitleY1, posX1, posTitleY2);
            graph.DrawLine(objPen, posX2, posTitleY1, posX2, posTitleY2);     //标题的竖线条
        }

        private void DrawBackGround(Graphics graph, Rectangle rcClient)
        {
            // Draws the row grid across the whole chart and the ruler below it: one tick per 100
            // m, long ticks every 500 m, and a DK label under each full kilometre.
            graph.FillRectangle(Brushes.White, rcClient);

            Pen objPen = new Pen(Color.Gray);
            for (int i = 0; i <= WAY_GRAPH_COUNT; i++)
            {
                int PosY = rcClient.Top + m_nMargeTop + i * m_BlockHeight;
                graph.DrawLine(objPen, rcClient.Left, PosY, rcClient.Right - m_nMargeRight, PosY);  //绘制水平线
            }

            graph.DrawLine(objPen, rcClient.Right - m_nMargeRight, rcClient.Top + m_nMargeTop, rcClient.Right - m_nMargeRight, rcClient.Top + m_nMargeTop + WAY_GRAPH_COUNT * m_BlockHeight);

            int nBottomPosY = rcClient.Top + m_nMargeTop + WAY_GRAPH_COUNT * m_BlockHeight;
            // Number of 100 m steps; 2000 px / 20 = 100 for 10 km.
            int sectionCount = Convert.ToInt32(m_dbGongliBiaoWidth / WIDTH_PER_HEKTOMETER);
            Font font = new Font("Microsoft YaHei", 8);
            Font font2 = new Font("Microsoft YaHei", 5);
            int nRangeTickHeight = 5;
            int nLongTickHeight = 12;
            for (int i = 0; i <= sectionCount; i++)
            {
                int posX = Convert.ToInt32(rcClient.Left + i * WIDTH_PER_HEKTOMETER);
                // Ticks that fall under the title column are skipped, and i = 0 gets no tick.
                if (posX < WIDTH_BLOCK_NAME + m_nMargeLeft)
                {
                    continue;
                }

                if (i == 0)
                    continue;

                // Kilometre tick: the label is i / 10 km, mirrored to total minus that when
                // nLineType is 1. On a 10 km route, i = 30 gives DK3, or DK7 when mirrored.
                if (i % 10 == 0)
                {
                    graph.DrawLine(objPen, posX, nBottomPosY, posX, nBottomPosY + nLongTickHeight);
                    if(i > 0)
                    {
                        //绘制DK字样                    
                        string showString = "";

                        int nKStone = i / 10;
                        if (m_GongliInfo.m_GongliParam.nLineType == 1)
                        {
                            showString = String.Format("DK{0}", m_dbTotalMillage - nKStone);
                        }
                        else
                        {
                            showString = String.Format("DK{0}", nKStone);
                        }

                        SizeF size = graph.MeasureString(showString, font);
                        graph.DrawString(showString, font, Brushes.Black, new PointF(posX - size.Width / 2, nBottomPosY + nLongTickHeight + 2));
                    }
                }
                else if(i % 5 == 0)
                {
                    // Half-kilometre ticks are long but carry no label.
                    graph.DrawLine(objPen, posX, nBottomPosY, posX, nBottomPosY + nLongTickHeight);
                }
                else
                {
                    // Other ticks carry the digit i % 10, mirrored to 10 minus it; i = 23 gives 3,
                    // or 7 when mirrored.
                    graph.DrawLine(objPen, posX, nBottomPosY, posX, nBottomPosY + nRangeTickHeight);
                    if (i % 10 != 0)
                    {
                        string showString = "";
                        if (this.m_GongliInfo.m_GongliParam.nLineType == 1)
                        {
                            showString = String.Format("{0}", 10 - (i % 10));
                        }
                        else
                        {
                            showString = String.Format("{0}", (i % 10));
                        }
                        SizeF size2 = graph.MeasureString(showString, font2);
                        graph.DrawString(showString, font2, Brushes.Black, new PointF(posX - size2.Width / 2, nBottomPosY + nRangeTickHeight + 2));
                    }
                }
            }
        }

        #region 绘制工况图
        //绘制工况线路图
        private void DrawGongliBiao(Graphics graph, Rectangle rcClient)
        {
            //绘制站点信息
            if (m_GongliInfo.lstRailwayStation.Count > 0)
            {
                // Each list is drawn into its own row; the Count checks skip empty lists.
                foreach (RailwayStation station in m_GongliInfo.lstRailwayStation)
                {
                    DrawRailWayStation(station, graph, rcClient);
                }
            }

            //绘制坡道信息
            if (m_GongliInfo.lstSlopeInfo.Count > 0)
            {
                foreach (SlopeInfo info in m_GongliInfo.lstSlopeInfo)
                {
                    DrawSlope(info, graph, rcClient);
                }
            }


            //绘制弯道信息 
            if (m_GongliInfo.lstCurveInfo.Count > 0)
            {
                // lastCurveType starts Unknown on every paint, so straight-segment labels
                // alternate the same way each time.
                GongliBiaoControl.CurveType lastCurveType = GongliBiaoControl.CurveType.Unknown;
                foreach (CurveInfo info in m_GongliInfo.lstCurveInfo)
                {

                    DrawCurve(info, graph, rcClient, ref lastCurveType);
                }
            }


            //绘制电气时刻信息
            if (m_GongliInfo.lstDQSInfo.Count > 0)
            {
                foreach (DQSInfo info in m_GongliInfo.lstDQSInfo)
                {
                    DrawDQS(info, graph, rcClient);
                }
            }
        }

        private void DrawRailWayStation(RailwayStation station, Graphics graph, Rectangle rcClient)
        {
            // Stations beyond the route length, compared in metres, are not drawn.
            if (station.dbPlace > this.m_dbTotalMillage * 1000)
            {
                return;
            }

            // Metres to pixels: place × W / 100. For example, 12345 m at 20 px gives 2469.
            int nKiloPixelCount = Convert.ToInt32((WIDTH_PER_HEKTOMETER / 100) * station.dbPlace);

            int nPosY = rcClient.Top + m_nMargeTop + this.m_BlockHeight / 2;
            int nPosX = rcClient.Left + nKiloPixelCount;
            Pen objPen = new Pen(Color.Black);

            // The circle radius is a quarter block. The centre sits half a radius below the middle
            // of row 0, which leaves room for the name above.
            int nRadius = this.m_BlockHeight / 4;
            nPosY += nRadius / 2;


            //绘制车站
            graph.DrawEllipse(objPen, nPosX - nRadius, nPosY - nRadius, nRadius * 2, nRadius * 2);

            Font font = new Font("Microsoft YaHei", 9);
            string destLb = "";

            double dbShowPlace = station.dbPlace;
            // Reverse routes show the distance from the far end; 12345.5 m on a 20 km route shows
            // 7654.5.
            if (m_GongliInfo.m_GongliParam.nLineType == 1)
            {
                dbShowPlace = m_dbTotalMillage * 1000 - station.dbPlace;
            }

            // Splits the value into km and metres: 7654.5 gives DK7+654.500, and whole metres drop
            // the decimals, as in DK7+654.
            int nKilometre = Convert.ToInt32(Math.Floor(dbShowPlace / 1000));
            double meter = dbShowPlace - nKilometre * 1000;
            if (Math.Abs(meter - Math.Round(meter)) > DOUBLE_EPSILON)
            {
                destLb = String.Format("DK{0}+{1:F3}", nKilometre, meter);
            }
            else
            {
                destLb = String.Format("DK{0}+{1:F0}", nKilometre, meter);
            }

            SizeF size = graph.MeasureString(destLb, font);
            string stationName = station.strStationName;
            SizeF size2 = graph.MeasureString(stationName, font);
            // Name goes above the circle, the DK mark to its right.
            graph.DrawString(stationName, font, Brushes.Black, new PointF(nPosX - size2.Width / 2, nPosY - nRadius - size2.Height + 2));
            graph.DrawString(destLb, font, Brushes.Black, new PointF(nPosX + nRadius + 2, nPosY - size.Height / 2));
        }

        private void DrawSlope(SlopeInfo slope, Graphics graph, Rectangle rcClient)
        {
            //坡度起点与终点的有效性判断
            if (slope.dbStartPoint < 0 || slope.dbEndPoint <= slope.dbStartPoint)
            {
                return;
            }
            // Slopes with a negative start or no length were skipped above. Those starting at or
            // past the route end are skipped, and those ending past it are clipped.
            double dbStartPos = slope.dbStartPoint;
            if (dbStartPos >= m_dbTotalMillage * 1000)
            {
                return;
            }
            double dbEndPos = slope.dbEndPoint;
            if (dbEndPos > m_dbTotalMillage * 1000)
            {
                dbEndPos = m_dbTotalMillage * 1000;
            }

            // y2 is the top of row 1; a sloped line spans the full row height from x1 to x2.
            int y2 = rcClient.Top + m_nMargeTop + this.m_BlockHeight;
            int x1 = rcClient.Left + Convert.ToInt32(WIDTH_PER_HEKTOMETER / 100 * dbStartPos);
            int x2 = rcClient.Left + Convert.ToInt32(WIDTH_PER_HEKTOMETER / 100 * dbEndPos);

            Font font = new Font("Microsoft YaHei", 8);

            // The label shows the clipped length in metres.
            double dbMeter = dbEndPos - dbStartPos;
            String destLb = "";
            if (Math.Abs(dbMeter - Math.Round(dbMeter)) > DOUBLE_EPSILON)
            {
                destLb = String.Format("{0:F3}", dbMeter);
            }
            else
            {
                destLb = String.Format("{0:F0}", dbMeter);
            }

            SizeF size = graph.MeasureString(destLb, font);

            int nMidX = x1 + (x2 - x1) / 2;
            // Text beside sloped lines is pushed a sixth of the span to either side of centre, so
            // gradient and length sit on opposite sides of the line. A 120 px span shifts them by
            // 20 px.
            int nOffset = (x2 - x1) / 6;

            string strShowText = "";
            if (Math.Abs(slope.dbGradient - Math.Round(slope.dbGradient)) > DOUBLE_EPSILON)
            {
                strShowText = String.Format("{0:F3}", slope.dbGradient);
            }
            else
            {
                strShowText = String.Format("{0:F0}", slope.dbGradient);
            }      
            SizeF size2 = graph.MeasureString(strShowText, font);

            Pen objPen = new Pen(Color.Black);
            // Zero gradient: a level line at mid-row, with the gradient above and the length
            // below.
            if (Math.Abs(slope.dbGradient) < DOUBLE_EPSILON)    //平坡
            {
                graph.DrawLine(objPen, x1, y2 + (m_BlockHeight / 2), x2, y2 + (m_BlockHeight / 2));

                graph.DrawString(strShowText, font, Brushes.Black, new PointF(nMidX - size2.Width / 2, y2 + m_BlockHeight / 2 - size2.Height));
                graph.DrawString(destLb, font, Brushes.Black, new PointF(nMidX - size.Width / 2, y2 + m_BlockHeight / 2));
            }
            else if (slope.dbGradient > 0)            //上坡
            {
                // Positive gradient rises from bottom-left to top-right; the gradient label goes
                // left of centre and the length right.
                graph.DrawLine(objPen, x1, y2 + (m_BlockHeight), x2, y2 );

                graph.DrawString(strShowText, font, Brushes.Black, new PointF(nMidX - nOffset - size2.Width / 2, y2 + m_BlockHeight / 2 - size2.Height));
                graph.DrawString(destLb, font, Brushes.Black, new PointF(nMidX + nOffset - size.Width / 2, y2 + m_BlockHeight / 2));

            }
            else if (slope.dbGradient < 0)            //下坡
            {
                // Negative gradient falls from top-left to bottom-right, and the two labels swap
                // sides.
                graph.DrawLine(objPen, x1, y2, x2, y2 + (m_BlockHeight));

                graph.DrawString(strShowText, font, Brushes.Black, new PointF(nMidX + nOffset - size2.Width / 2, y2 + m_BlockHeight / 2 - size2.Height));
                graph.DrawString(destLb, font, Brushes.Black, new PointF(nMidX - nOffset - size.Width / 2, y2 + m_BlockHeight / 2));

            }
            // A vertical line closes each slope at its end.
            graph.DrawLine(objPen, x2, y2, x2, y2 + (m_BlockHeight));
        }

        private void DrawDQS(DQSInfo dqs, Graphics graph, Rectangle rcClient)
        {
            //车站起点的有效性判断
            double dbStartPos = dqs.dbStartPoint;
            // Only the start is tested: sections starting at or past the route end are skipped,
            // and the end is clipped to the route end.
            if (dbStartPos >= m_dbTotalMillage * 1000)
            {
                return;
            }
            double dbEndPos = dqs.dbEndPoint;
            if (dbEndPos > m_dbTotalMillage * 1000)
            {
                dbEndPos = m_dbTotalMillage * 1000;
            }

            // Row 3 holds these marks.
            int y = rcClient.Top + m_nMargeTop + 3 * m_BlockHeight;
            int x1 = rcClient.Left + Convert.ToInt32(WIDTH_PER_HEKTOMETER / 100 * dbStartPos);

            Pen objPen = new Pen(Color.Black);
            Font font = new Font("Microsoft YaHei", 8);

            //定位标记
            string destLb = "";
            // DK label for the start, mirrored on reverse routes as for stations.
            double dbShowPos = dbStartPos;
            if (m_GongliInfo.m_GongliParam.nLineType == 1)
            {
                dbShowPos = m_dbTotalMillage * 1000 - dbStartPos;
            }

            int nKilometre = Convert.ToInt32(Math.Floor(dbShowPos / 1000));
            double meter = dbShowPos - nKilometre * 1000;
            if (Math.Abs(meter - Math.Round(meter)) > DOUBLE_EPSILON)
            {
                destLb = String.Format("DK{0}+{1:F3}", nKilometre, meter);
            }
            else
            {
                destLb = String.Format("DK{0}+{1:F0}", nKilometre, meter);
            }

            SizeF size = graph.MeasureString(destLb, font);
            // nType 0 marks a single point: a 60 px base line with a stroke rising 25 px to the
            // right. The end point is not used.
            if (dqs.nType == 0)
            {
                graph.DrawLine(objPen, x1 - 30, y + m_BlockHeight / 2 + 5, x1 + 30, y + m_BlockHeight / 2 + 5);
                graph.DrawLine(objPen, x1, y + m_BlockHeight / 2 + 5, x1 + 25, y + m_BlockHeight / 2 - 20);

                graph.DrawString(destLb, font, Brushes.Black, new PointF(x1 - size.Width / 2, y + m_BlockHeight / 2 + 11));
            }
            else
            {
                int x2 = rcClient.Left + Convert.ToInt32(WIDTH_PER_HEKTOMETER / 100 * dbEndPos);
                // Length label in whole metres; 1234.6 m gives L:1235.
                int lengthLb = Convert.ToInt32(dbEndPos - dbStartPos);
                string CircsLb = String.Format(" L:{0} ", lengthLb);

                int nHorBarY = y + m_BlockHeight / 2;
                int nMidX = x1 + (x2 - x1) / 2;

                // nType 1: two parallel bars 12 px apart over the span, with flared ends. The
                // start label sits left of the middle, the length right.
                if (dqs.nType == 1)
                {
                    int nBarYTop = nHorBarY - 6;
                    int nBarYBottom = nHorBarY + 6;
                    graph.DrawLine(objPen, x1, nBarYTop, x2, nBarYTop);
                    graph.DrawLine(objPen, x1, nBarYBottom, x2, nBarYBottom);
                    graph.DrawLine(objPen, x1, nBarYTop, x1 - 5, nBarYTop - 5);
                    graph.DrawLine(objPen, x2, nBarYTop, x2 + 5, nBarYTop - 5);
                    graph.DrawLine(objPen, x1, nBarYBottom, x1 - 5, nBarYBottom + 5);
                    graph.DrawLine(objPen, x2, nBarYBottom, x2 + 5, nBarYBottom + 5);

                    graph.DrawString(destLb, font, Brushes.Black, new PointF(nMidX - size.Width - 2, nBarYBottom + 5));
                    graph.DrawString(CircsLb, font, Brushes.Black, new PointF(nMidX + 2, nBarYBottom + 5));
                }

                else if (dqs.nType == 2)
                {
                    // nType 2: an arched post symbol at each end, a solid line above, and solid
                    // and dashed lines below. Labels are placed as in type 1.
                    int nBarYTop = nHorBarY - 6;
                    int nBarYBottom = nHorBarY + 6;
                    graph.DrawLine(objPen, x1 - 6, nBarYTop, x1 - 6, nBarYBottom + 4);
                    graph.DrawLine(objPen, x1 + 6, nBarYTop, x1 + 6, nBarYBottom);
                    graph.DrawArc(objPen, x1 - 6, nBarYTop - 6, 12, 12, -180, 180);
                    graph.DrawRectangle(objPen, x1 - 6 + 2, nHorBarY - 5, 8, 10);


                    graph.DrawLine(objPen, x2 - 6, nBarYTop, x2 - 6, nBarYBottom + 4);
                    graph.DrawLine(objPen, x2 + 6, nBarYTop, x2 + 6, nBarYBottom);
                    graph.DrawArc(objPen, x2 - 6, nBarYTop - 6, 12, 12, -180, 180);
                    graph.DrawRectangle(objPen, x2 - 6 + 2, nHorBarY - 5, 8, 10);

                    graph.DrawLine(objPen, x1, nBarYTop - 6, x2, nBarYTop - 6);

                    Pen penTemp = new Pen(Color.Black);
                    penTemp.DashStyle = DashStyle.Dash;
                    graph.DrawLine(objPen, x1 - 6, nBarYBottom + 4, x2 - 6, nBarYBottom + 4);
                    graph.DrawLine(penTemp, x1 + 6, nBarYBottom, x2 + 6, nBarYBottom);

                    graph.DrawLine(penTemp, x1 - 6, nBarYBottom + 4, x1 + 6, nBarYBottom);
                    graph.DrawLine(objPen, x2 - 6, nBarYBottom + 4, x2 + 6, nBarYBottom);

                    graph.DrawString(destLb, font, Brushes.Black, new PointF(nMidX - size.Width - 2, nBarYBottom + 5));
                    graph.DrawString(CircsLb, font, Brushes.Black, new PointF(nMidX + 2, nBarYBottom + 5));
                }
            }
        }

        private void DrawCurve(CurveInfo curve, Graphics graph, Rectangle rcClient, ref GongliBiaoControl.CurveType lastCurveType)
        {
            //弯道起点与终点的有效性判断
            if (curve.dbStartPoint < 0 || curve.dbEndPoint <= curve.dbStartPoint)
            {
                return;
            }
            // Same validity rules as slopes: bad ranges and starts past the route end are skipped,
            // and ends past it are clipped.
            double dbStartPos = curve.dbStartPoint;
            if (dbStartPos >= m_dbTotalMillage * 1000)
            {
                return;
            }
            double dbEndPos = curve.dbEndPoint;
            if (dbEndPos > m_dbTotalMillage * 1000)
            {
                dbEndPos = m_dbTotalMillage * 1000;
            }

            // Curves use row 2, with their base line at its middle.
            int y2 = rcClient.Top + m_nMargeTop + 2 * m_BlockHeight; 
            int x1 = rcClient.Left + Convert.ToInt32(WIDTH_PER_HEKTOMETER / 100 * dbStartPos);
            int x2 = rcClient.Left + Convert.ToInt32(WIDTH_PER_HEKTOMETER / 100 * dbEndPos);
            // Transition length dbAbate in pixels. The raised or lowered part starts nDistance
            // after x1 and ends nDistance before x2.
            int nDistance = Convert.ToInt32(WIDTH_PER_HEKTOMETER / 100 * curve.dbAbate);

            Font font = new Font("Microsoft YaHei", 8);

            double dbMeter = dbEndPos - dbStartPos;
            String destLb = "";
            if (Math.Abs(dbMeter - Math.Round(dbMeter)) > DOUBLE_EPSILON)
            {
                destLb = String.Format("L:{0:F3}", dbMeter);
            }
            else
            {
                destLb = String.Format("L:{0:F0}", dbMeter);
            }
            SizeF size = graph.MeasureString(destLb, font);

            int g_BAR_Y = y2 + m_BlockHeight/2;
            int nMidX = x1 + (x2 - x1) / 2;
            Pen objPen = new Pen(Color.Black);

            // Zero radius draws a straight segment. After an OnlyLine segment the label goes above
            // (ShiftLine), otherwise below (OnlyLine), so three straights in a row go below,
            // above, below.
            if (Math.Abs(curve.dbRadius) < DOUBLE_EPSILON)          //直线
            {
                graph.DrawLine(objPen, x1, g_BAR_Y, x2, g_BAR_Y);

                if (lastCurveType == GongliBiaoControl.CurveType.OnlyLine)
                {
                    graph.DrawString(destLb, font, Brushes.Black, new PointF(nMidX - size.Width / 2, g_BAR_Y - size.Height));
                    lastCurveType = GongliBiaoControl.CurveType.ShiftLine;
                }
                else
                {
                    graph.DrawString(destLb, font, Brushes.Black, new PointF(nMidX - size.Width / 2, g_BAR_Y));
                    lastCurveType = GongliBiaoControl.CurveType.OnlyLine;
                }
            }
            else if (curve.dbRadius > 0)                            //凸转弯
            {
                int nHeight = m_BlockHeight / 6;
                graph.DrawLine(objPen, x1, g_BAR_Y, x1 + nDistance, g_BAR_Y - nHeight);
                graph.DrawLine(objPen, x1 + nDistance, g_BAR_Y - nHeight, x2 - nDistance, g_BAR_Y - nHeight);
                graph.DrawLine(objPen, x2 - nDistance, g_BAR_Y - nHeight, x2, g_BAR_Y);


                graph.DrawString(destLb, font, Brushes.Black, new PointF(nMidX - size.Width / 2, g_BAR_Y - nHeight - size.Height));

                string strShowStr = "";
                // The radius label uses the absolute value; the sign only picks the direction.
                double dbShow = Math.Abs(curve.dbRadius);
                if (Math.Abs(dbShow - Math.Round(dbShow)) > DOUBLE_EPSILON)
                {
                    strShowStr = String.Format("R:{0:F3}", dbShow);
                }
                else
                {
                    strShowStr = String.Format("R:{0:F0}", dbShow);
                }

                string curveMeterStr = "";
                if (Math.Abs(curve.dbAbate - Math.Round(curve.dbAbate)) > DOUBLE_EPSILON)
                {
                    curveMeterStr = String.Format("I:{0:F3}", curve.dbAbate);
                }
                else
                {
                    curveMeterStr = String.Format("I:{0:F0}", curve.dbAbate);
                }
                string curveStr = strShowStr + " " + curveMeterStr;
                SizeF sizeCurve = graph.MeasureString(curveStr, font);
                graph.DrawString(curveStr, font, Brushes.Black, new PointF(nMidX - sizeCurve.Width / 2, g_BAR_Y - nHeight));

                lastCurveType = GongliBiaoControl.CurveType.UpBulgy;
            }
            else if (curve.dbRadius < 0)                           //凹转弯
            {
                // Negative radius mirrors the shape below the base line, with the labels swapped
                // vertically.
                int nHeight = m_BlockHeight / 6;
                graph.DrawLine(objPen, x1, g_BAR_Y, x1 + nDistance, g_BAR_Y + nHeight);
                graph.DrawLine(objPen, x1 + nDistance, g_BAR_Y + nHeight, x2 - nDistance, g_BAR_Y + nHeight);
                graph.DrawLine(objPen, x2 - nDistance, g_BAR_Y + nHeight, x2, g_BAR_Y);

                graph.DrawString(destLb, font, Brushes.Black, new PointF(nMidX - size.Width / 2, g_BAR_Y + nHeight));

                string strShowStr = "";
                double dbShow = Math.Abs(curve.dbRadius);
                if (Math.Abs(dbShow - Math.Round(dbShow)) > DOUBLE_EPSILON)
                {
                    strShowStr = String.Format("R:{0:F3}", dbShow);
                }
                else
                {
                    strShowStr = String.Format("R:{0:F0}", dbShow);
                }
                string curveMeterStr = "";
                if (Math.Abs(curve.dbAbate - Math.Round(curve.dbAbate)) > DOUBLE_EPSILON)
                {
                    curveMeterStr = String.Format("I:{0:F3}", curve.dbAbate);
                }
                else
                {
                    curveMeterStr = String.Format("I:{0:F0}", curve.dbAbate);
                }
                string curveStr = strShowStr + " " + curveMeterStr;
                SizeF sizeCurve = graph.MeasureString(curveStr, font);
                graph.DrawString(curveStr, font, Brushes.Black, new PointF(nMidX - sizeCurve.Width / 2, g_BAR_Y + nHeight - sizeCurve.Height));

                lastCurveType = GongliBiaoControl.CurveType.DownConcave;
            }
        }

        private void DrawUserCursor(Graphics graph, Rectangle rcClient, int nActiveCursor, double dbCursorPos, Color color, ref Rectangle rtCursorValue)
        {
            // A cursor at or left of the scroll offset is not drawn, and rtCursorValue is left as
            // it was.
            if (dbCursorPos - this.m_dbPixelLeft <= 0)             //左边超出范围
                return;

            int cxvs = m_nScrollSize;
            // Visible range in document pixels: from the title column's right edge to the vertical
            // scroll bar, both shifted by the scroll offset.
            double gongliLeft = this.m_dbPixelLeft + WIDTH_BLOCK_NAME + m_nMargeLeft;
            double gongliRight = this.m_dbPixelLeft + this.ClientRectangle.Width - cxvs;

            //编辑光标
            double dbMillage = (dbCursorPos - WIDTH_BLOCK_NAME - m_nMargeLeft) / WIDTH_PER_HEKTOMETER / 10;

            // dbMillage is in km; document x 590 at 20 px gives (590 - 90) / 20 / 10 = 2.5.
            if (dbCursorPos >= gongliLeft && dbCursorPos <= gongliRight)       //有数据位置信息            
            {
                Pen tickPen = new Pen(color);
                Brush brush = new SolidBrush(color);
                int curPosX = Convert.ToInt32((dbCursorPos - this.m_dbPixelLeft));
                int curPosY = rcClient.Top + m_nMargeTop;

                // Only the active cursor gets a small red block at its top end.
                if (nActiveCursor == this.m_nActiveCursor)
                {
                    Brush brushRed = new SolidBrush(Color.Red);
                    GraphicsPath g2 = new GraphicsPath();
                    g2.AddPolygon(new Point[] { new Point(curPosX - 4, curPosY - 4), new Point(curPosX + 5, curPosY - 4),
                        new Point(curPosX + 5, curPosY), new Point(curPosX - 4, curPosY) }); 

                    //如果是选中，则鼠标处画一个红色标记
                    graph.FillPath(brushRed, g2);
                }

                // The line runs from the top of row 0 down to the ruler band.
                graph.DrawLine(tickPen, curPosX, curPosY, curPosX, rcClient.Bottom - m_nMargeBottom);

                double dbTempMeter = dbMillage;
                if (m_GongliInfo.m_GongliParam.nLineType == 1)
                {
                    dbTempMeter = m_dbTotalMillage - dbMillage;
                }

                // The label splits into km and metres, and zero metres prints DKn alone. 2.5 km
                // gives DK2+500; 3 km gives DK3.
                int nKilometre = Convert.ToInt32(Math.Floor(dbTempMeter));
                double meter = (dbTempMeter - nKilometre) * 1000;
                string destLb = "";
                if (Math.Abs(meter - Math.Round(meter)) > DOUBLE_EPSILON)
                {
                    if (meter <= DOUBLE_EPSILON)
                    {
                        destLb = String.Format("DK{0}", nKilometre);
                    }
                    else
                    { 
                        destLb = String.Format("DK{0}+{1:F3}", nKilometre, meter);
                    }
                }
                else
                {
                    if (meter <= DOUBLE_EPSILON)
                    {
                        destLb = String.Format("DK{0}", nKilometre);
                    }
                    else
                    {
                        destLb = String.Format("DK{0}+{1:F0}", nKilometre, meter);
                    }
                }

                //显示位置信息
                Font font = new Font("Microsoft YaHei", 8);
                SizeF size = graph.MeasureString(destLb, font);
                float x11 = Convert.ToSingle(dbCursorPos - this.m_dbPixelLeft - size.Width);
                float x22 = Convert.ToSingle(dbCursorPos - this.m_dbPixelLeft + size.Width);
                int nPosY = rcClient.Top + m_nMargeTop + this.m_BlockHeight / 2;
                // The label goes right of the line unless its right side would pass the scroll
                // bar; then it moves one label width left. The drawn rectangle is stored for hit
                // tests.
                if (dbCursorPos > (WIDTH_BLOCK_NAME + m_nMargeLeft))
                {
                    if (x22 < this.ClientRectangle.Width - cxvs)       //右边不超出范围
                    {
                        graph.DrawString(destLb, font, brush, new PointF(Convert.ToSingle(dbCursorPos - this.m_dbPixelLeft), nPosY - size.Height / 2));
                        rtCursorValue = new Rectangle(Convert.ToInt32(dbCursorPos - this.m_dbPixelLeft), Convert.ToInt32(nPosY - size.Height / 2), Convert.ToInt32(size.Width), Convert.ToInt32(size.Height));
                    }
                    else                //右边有超出
                    {
                        graph.DrawString(destLb, font, brush, new PointF(x11, nPosY - size.Height / 2));
                        rtCursorValue = new Rectangle(Convert.ToInt32(x11), Convert.ToInt32(nPosY - size.Height / 2), Convert.ToInt32(size.Width), Convert.ToInt32(size.Height));
                    }
                }
            }
        }

        private void DrawMillage(Graphics graph, Rectangle rcClient)
        {
            // Current position, capped at the route end so the marker stays on the chart.
            double dbTotalMillage = m_RunGongliData.m_dbRunMileage + m_RunGongliData.m_dbInitMileage;
            if (dbTotalMillage > m_dbTotalMillage)
            {
                dbTotalMillage = m_dbTotalMillage;
            }
            // km to pixels: km × 10 × W. At 20 px, 3 km lies 600 px from the chart left.
            int nPosX = rcClient.Left + Convert.ToInt32(WIDTH_PER_HEKTOMETER * 10 * dbTotalMillage);
            // The marker is hidden while it lies under the title column.
            if (nPosX >= (WIDTH_BLOCK_NAME + m_nMargeLeft))
            {
                Pen objTickPen = new Pen(Color.Brown);
                graph.DrawLine(objTickPen, nPosX, rcClient.Top + m_nMargeTop, nPosX, rcClient.Bottom - m_nMargeBottom + 2);

                graph.FillRectangle(new SolidBrush(Color.Brown), 
                     new Rectangle(nPosX - 2, rcClient.Bottom - m_nMargeBottom + 2, 5, 4));
            }

            // Next-station and curve texts appear only while a thread runs and the control is
            // wider than 500 px.
            if (IsThreadRun())
            {
                Rectangle rtClient = this.ClientRectangle;
                if (rtClient.Width <= 500)
                {
                    return;
                }

                double dbMilemeter = dbTotalMillage * 1000;
                // Lookups run only when the position passes the cached station or curve end, not
                // on every paint.
                if (dbMilemeter > this.m_nextStation.dbPlace)          //需要计算下一站点的坐标及名称
                {
                    this.m_nextStation = this.m_GongliInfo.GetNextStationInfo(dbTotalMillage);
                }
                if (dbMilemeter > m_CurveInfo.dbEndPoint)              //需要计算下一个弯道的半径及距离
                {
                    this.m_CurveInfo = this.m_GongliInfo.GetCurveInfo(dbTotalMillage);
                }

                string destLb = this.m_nextStation.strStationName;
                Font font = new Font("Microsoft YaHei", 10);
                // Station text is shown while that station is still ahead and has a name.
                if (dbMilemeter <= this.m_nextStation.dbPlace && destLb != string.Empty)
                {
                    string string1 = "";
                    double dbShowPos = this.m_nextStation.dbPlace;
                    if (m_GongliInfo.m_GongliParam.nLineType == 1)   //逆序线路
                    {
                        dbShowPos = m_dbTotalMillage * 1000 - this.m_nextStation.dbPlace;
                    }
                    int remainKilometreInt = Convert.ToInt32(Math.Floor(dbShowPos / 1000));
                    double remainMeter = dbShowPos - remainKilometreInt * 1000;
                    if(Math.Abs(remainMeter - Math.Round(remainMeter)) > DOUBLE_EPSILON)
                    {
                        string1 = String.Format("DK{0}+{1:F3}", remainKilometreInt, remainMeter);
                    }
                    else
                    {
                        string1 = String.Format("DK{0}+{1:F0}", remainKilometreInt, remainMeter);
                    }
                    
                    SizeF size1 = graph.MeasureString(string1, font);

                    String string2 = String.Format(ObdeVio.MultiLanguage.GetText(3623), destLb, string1);
                    SizeF size2 = graph.MeasureString(string2, font);
                    graph.DrawString(string2, font, Brushes.Brown, new PointF(this.ClientRectangle.Left + m_nMargeLeft, rcClient.Bottom - size2.Height));

                }
                // Curve text is shown once the position reaches a curve with non-zero radius,
                // until the next curve lookup.
                if (dbMilemeter >= m_CurveInfo.dbStartPoint && Math.Abs(m_CurveInfo.dbRadius) > DOUBLE_EPSILON)
                {

                    String circleRadio1 = "";
                    double dbShowPos = m_CurveInfo.dbStartPoint;
                    if (m_GongliInfo.m_GongliParam.nLineType == 1)   //逆序线路
                    {
                        dbShowPos = m_dbTotalMillage * 1000 - m_CurveInfo.dbStartPoint;
                    }
                    int remainKilometreInt = Convert.ToInt32(Math.Floor(dbShowPos / 1000));
                    double remainMeter = dbShowPos - remainKilometreInt * 1000;

                    if (Math.Abs(remainMeter - Math.Round(remainMeter)) > DOUBLE_EPSILON)
                    {
                        circleRadio1 = String.Format(ObdeVio.MultiLanguage.GetText(3624), remainKilometreInt, ObdeVio.ExtFun.ToString(remainMeter, 3, "f"));
                    }
                    else
                    {
                        circleRadio1 = String.Format(ObdeVio.MultiLanguage.GetText(3624), remainKilometreInt, ObdeVio.ExtFun.ToString(remainMeter, 0, "f"));
                    }

                    String circleRadio2 = "";
                    double dbShow = Math.Abs(m_CurveInfo.dbRadius);
                    if (Math.Abs(dbShow - Math.Round(dbShow)) > DOUBLE_EPSILON)
                    {
                        circleRadio2 = String.Format(ObdeVio.MultiLanguage.GetText(3625), ObdeVio.ExtFun.ToString(dbShow, 3, "f"));
                    }
                    else
                    {
                        circleRadio2 = String.Format(ObdeVio.MultiLanguage.GetText(3625), ObdeVio.ExtFun.ToString(dbShow, 0, "f"));
                    }
                    String circleRadio = circleRadio1 + " " + circleRadio2;
                    
                    SizeF size1 = graph.MeasureString(circleRadio, font);
                    graph.DrawString(circleRadio, font, Brushes.Brown, new PointF(this.ClientRectangle.Right - m_nMargeLeft - size1.Width, rcClient.Bottom - size1.Height));
                }
            }
        }

        #endregion

        #region 滚动条
        /// <summary>
        /// Used with Invoke so the scroll bar value is set on the control's thread.
        /// </summary>
        private delegate void HorzSrcollValueChange();
        private void SetHorzSrcollValue()
        {
            HorzScrollBar.Value = Convert.ToInt32(this.m_dbPixelLeft);
        }

        private void ScrollBarStatus()
        {
            // Shows or hides both bars and sets the row height and both scroll ranges from the
            // current size and chart width.
            int cxvs = m_nScrollSize;
            double dbWidth = m_dbGongliBiaoWidth + WIDTH_BLOCK_NAME + cxvs;

            // The horizontal bar is needed when chart plus title column plus bar width exceed the
            // client width.
            if (Convert.ToInt32(dbWidth) <= this.ClientRectangle.Width)
                this.HorzScrollBar.Hide();
            else
                this.HorzScrollBar.Show();

            int titleHieght = 50;
            // The vertical bar shows when the client is at most 230 px tall (180 + 50).
            if (m_MinHeight + titleHieght >= this.ClientRectangle.Height)
                this.VertScrollBar.Show();
            else
                this.VertScrollBar.Hide();

            // Four rows share the height minus the title band and the bar. 500 px gives (500 - 70)
            // / 4 = 107; 200 px gives 32, raised to 40.
            this.m_BlockHeight = (this.ClientRectangle.Height - titleHieght - m_nScrollSize) / 4;
            if (this.m_BlockHeight < MIN_BLOCK_HEIGHT)
                this.m_BlockHeight = MIN_BLOCK_HEIGHT;
            else if (this.m_BlockHeight > MAX_BLOCK_HEIGHT)
                this.m_BlockHeight = MAX_BLOCK_HEIGHT;


            // Charts narrower than 100 m keep the previous ranges.
            if (this.m_dbGongliBiaoWidth < this.WIDTH_PER_HEKTOMETER)
            {
                return;
            }
            HorzScrollBar.Minimum = 0;
            // The maximum is the overflow width: 2000 + 80 + 10 + 20 + 10 - 500 = 1620 for a 2000
            // px chart in a 500 px control. The large step is 1 km, the small step 100 m.
            HorzScrollBar.Maximum = Convert.ToInt32(this.m_dbGongliBiaoWidth + WIDTH_BLOCK_NAME + m_nMargeLeft + cxvs + m_nMargeRight - this.ClientRectangle.Width);
            HorzScrollBar.LargeChange = Convert.ToInt32(this.WIDTH_PER_HEKTOMETER * 10);
            HorzScrollBar.SmallChange = Convert.ToInt32(this.WIDTH_PER_HEKTOMETER);
            VertScrollBar.Minimum = 0;
            // The vertical range uses m_MinHeight as content height, so it is zero or negative
            // when the control is tall enough.
            VertScrollBar.Maximum = m_MinHeight + titleHieght + m_nScrollSize - this.ClientRectangle.Height;
            VertScrollBar.SmallChange = 2;
            VertScrollBar.LargeChange = m_nScrollSize;
        }

        protected void SetHorzSrcollPos(double dbMileage)
        {
            // Keeps the given mileage in view: when its pixel leaves the visible window, the view
            // is recentred on it and clamped to the chart.
            int cxvs = m_nScrollSize;
            // Visible chart width; 500 - 20 - 20 - 80 = 380.
            int nTempWidth = this.ClientRectangle.Width - cxvs - m_nScrollSize - WIDTH_BLOCK_NAME;

            int nPixelPosX = Convert.ToInt32(WIDTH_PER_HEKTOMETER * 10 * dbMileage);
            if (nPixelPosX <= this.m_dbPixelLeft || nPixelPosX >= this.m_dbPixelLeft + nTempWidth)
            {
                if (!this.m_bThumbTracking)
                {
                    // Recentring example: 3 km at 20 px is 600, so the offset becomes 600 - 190 =
                    // 410, then clamped to 0 and to chart width minus window.
                    this.m_dbPixelLeft = nPixelPosX - nTempWidth / 2;
                    if (m_dbPixelLeft <= 0)
                    {
                        this.m_dbPixelLeft = 0;
                    }
                    else if (m_dbPixelLeft >= this.m_dbGongliBiaoWidth - nTempWidth)
                    {
                        this.m_dbPixelLeft = this.m_dbGongliBiaoWidth - nTempWidth;
                    }

                    // The scroll bar is set through Invoke because this runs from timer callbacks;
                    // Invoke needs a created handle.
                    if (this.IsHandleCreated)
                    {
                        Invoke(new HorzSrcollValueChange(SetHorzSrcollValue));
                    }
                }
            }
        }

        private void HorzScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            // Moves the offset by scroll type; results within one kilometre of either end snap to
            // that end.
            double dbOldPos = m_dbPixelLeft;
            int cxvs = m_nScrollSize;
            int nMaxPixel = Convert.ToInt32(this.m_dbGongliBiaoWidth + WIDTH_BLOCK_NAME + m_nMargeLeft + cxvs + m_nMargeRight - this.ClientRectangle.Width);
            // Local step sizes: WIDTH_PER_KILOMETER holds one 100 m step and WIDTH_PER_10KILOMETRE
            // one 1 km step, in pixels.
            int WIDTH_PER_KILOMETER = Convert.ToInt32(this.WIDTH_PER_HEKTOMETER);
            int WIDTH_PER_10KILOMETRE = Convert.ToInt32(this.WIDTH_PER_HEKTOMETER * 10);

            switch (e.Type)
            {
                case ScrollEventType.SmallDecrement:      //左移     
                    this.m_dbPixelLeft -= WIDTH_PER_KILOMETER;
                    // Below one large step the offset snaps to 0; 150 px with 200 px steps becomes
                    // 0.
                    if (m_dbPixelLeft < WIDTH_PER_10KILOMETRE)
                    {
                        this.m_dbPixelLeft = 0;
                    }
                    break;

                case ScrollEventType.SmallIncrement:      //右移
                    this.m_dbPixelLeft += WIDTH_PER_KILOMETER;
                    // Small steps snap to nMaxPixel once within a large step of it.
                    if (this.m_dbPixelLeft >= nMaxPixel - WIDTH_PER_10KILOMETRE)
                    {
                        this.m_dbPixelLeft = nMaxPixel;
                    }
                    break;

                case ScrollEventType.LargeDecrement:
                    this.m_dbPixelLeft -= WIDTH_PER_10KILOMETRE;
                    if (m_dbPixelLeft < WIDTH_PER_10KILOMETRE)
                    {
                        m_dbPixelLeft = 0;
                    }
                    break;

                case ScrollEventType.LargeIncrement:
                    this.m_dbPixelLeft += WIDTH_PER_10KILOMETRE;
                    if (this.m_dbPixelLeft >= nMaxPixel)
                    {
                        this.m_dbPixelLeft = nMaxPixel;
                    }
                    break;

                // Thumb release ends tracking, so auto-follow resumes.
                case ScrollEventType.ThumbPosition:        //鼠标操作；鼠标抬起
                    this.m_dbPixelLeft = e.NewValue;
                    if (this.m_dbPixelLeft < WIDTH_PER_10KILOMETRE)
                        this.m_dbPixelLeft = 0;
                    else if (this.m_dbPixelLeft >= nMaxPixel - WIDTH_PER_10KILOMETRE)
                        this.m_dbPixelLeft = nMaxPixel;
                    this.m_bThumbTracking = false;
                    break;

                case ScrollEventType.ThumbTrack:           //鼠标操作；拖动
                    // While dragging, tracking is set and a repaint is requested once the offset
                    // actually moves.
                    this.m_dbPixelLeft = e.NewValue;
                    if (this.m_dbPixelLeft < WIDTH_PER_10KILOMETRE)
                        this.m_dbPixelLeft = 0;
                    else if (this.m_dbPixelLeft >= nMaxPixel - WIDTH_PER_10KILOMETRE)
                        this.m_dbPixelLeft = nMaxPixel;

                    if (Math.Abs(dbOldPos - m_dbPixelLeft) > DOUBLE_EPSILON)
                    {
                        this.m_bThumbTracking = true;
                        Invalidate();
                    }
                    break;
            }

            // Repaints only on a real change.
            if (Math.Abs(dbOldPos - m_dbPixelLeft) > DOUBLE_EPSILON)
            {
                Invalidate();
            }
        }

        private void VertScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            // Same scheme vertically: 2 px small steps, 20 px large steps, snapping within 20 px
            // of either end.
            double dbOldPos = m_dbPixelTop;

            int titleHieght = 50;
            // Equals the vertical bar's Maximum from ScrollBarStatus.
            int nMaxPixel = m_MinHeight + titleHieght  + m_nScrollSize - this.ClientRectangle.Height;

            int BLOCK_GRAPH_HEIGHT = 2;
            int cyhs = m_nScrollSize;

            switch (e.Type)
            {
                case ScrollEventType.SmallDecrement:      //上移
                    this.m_dbPixelTop -= BLOCK_GRAPH_HEIGHT;
                    if (this.m_dbPixelTop < cyhs)
                    {
                        m_dbPixelTop = 0;
                    }
                    break;

                case ScrollEventType.SmallIncrement:      //下移
                    this.m_dbPixelTop += BLOCK_GRAPH_HEIGHT;
                    if (this.m_dbPixelTop >= nMaxPixel - cyhs)
                    {
                        this.m_dbPixelTop = nMaxPixel;
                    }
                    break;

                case ScrollEventType.LargeDecrement:
                    this.m_dbPixelTop -= cyhs;
                    if (this.m_dbPixelTop < cyhs)
                    {
                        this.m_dbPixelTop = 0;
                    }
                    break;

                case ScrollEventType.LargeIncrement:
                    this.m_dbPixelTop += cyhs;
                    if (this.m_dbPixelTop >= nMaxPixel - cyhs)
                    {
                        this.m_dbPixelTop = nMaxPixel;
                    }
                    break;

                case ScrollEventType.ThumbPosition:        //鼠标操作；鼠标抬起
                    this.m_dbPixelTop = e.NewValue;
                    if (this.m_dbPixelTop < cyhs)
                        this.m_dbPixelTop = 0;
                    else if (this.m_dbPixelTop >= nMaxPixel - cyhs)
                        this.m_dbPixelTop = nMaxPixel;
                    this.m_bThumbTracking = false;
                    break;

                case ScrollEventType.ThumbTrack:           //鼠标操作；拖动
                    this.m_dbPixelTop = e.NewValue;
                    if (this.m_dbPixelTop < cyhs)
                        this.m_dbPixelTop = 0;
                    else if (this.m_dbPixelTop >= nMaxPixel - cyhs)
                        this.m_dbPixelTop = nMaxPixel;

                    if (Math.Abs(dbOldPos - m_dbPixelTop) > DOUBLE_EPSILON)
                    {
                        this.m_bThumbTracking = true;
                        Invalidate();
                    }
                    break;
            }

            if (Math.Abs(dbOldPos - m_dbPixelTop) > DOUBLE_EPSILON)
            {
                Invalidate();
            }
        }

        #endregion

        private void GongliBiao_Resize(object sender, EventArgs e)
        {
            // Skipped until a chart width exists. Otherwise recomputes scale and bars, then
            // re-clamps both offsets.
            if (m_dbGongliBiaoWidth < DOUBLE_EPSILON)
            {
                return;
            }
            CalcWidthPerHektoMeter();
            ScrollBarStatus();

            //check top
            int nTitleHeight = 50;
            int nMaxPixelTop = m_MinHeight + nTitleHeight + m_nScrollSize - this.ClientRectangle.Height;

            // A vertical offset within 2 px of the new maximum is pinned to it; with no overflow
            // it resets to 0.
            if (nMaxPixelTop > 0 && this.m_dbPixelTop >= nMaxPixelTop - 2)
            {
                this.m_dbPixelTop = nMaxPixelTop;
            }
            else if (nMaxPixelTop <= 0)
            {
                this.m_dbPixelTop = 0;
            }

            //check left
            int cxvs = m_nScrollSize;
            int nMaxPixelLeft = Convert.ToInt32(m_dbGongliBiaoWidth + WIDTH_BLOCK_NAME + m_nMargeLeft + cxvs + m_nMargeRight - this.ClientRectangle.Width);

            // A horizontal offset within 100 m of the new maximum is pinned to it; with no
            // overflow it resets to 0.
            if (nMaxPixelLeft > 0 && this.m_dbPixelLeft >= nMaxPixelLeft - WIDTH_PER_HEKTOMETER)
            {
                this.m_dbPixelLeft = nMaxPixelLeft;
            }
            else if (nMaxPixelLeft <= 0)
            {
                this.m_dbPixelLeft = 0;
            }

            Invalidate();
        }

        public void SetViewKilometre(double dbKilometre)
        {
            // The visible length must lie between 1 km and the route length. It changes the scale;
            // 500 px with 2 km in view gives 25 px per 100 m.
            if (dbKilometre < 1 || dbKilometre > m_dbTotalMillage)
            {
                return;
            }
            this.m_GongliInfo.m_GongliParam.dbShowKilometre = dbKilometre;
            CalcWidthPerHektoMeter();
            ScrollBarStatus();
            Invalidate();
        }

        public void SetWheelDiameter(double dbWheelDiameter)
        {
            //轮径确认，每次解析
            this.m_RunGongliData.m_dbWheelDiameter = dbWheelDiameter;
            // The speed coefficient is recalculated at once with the new diameter, which is also
            // kept in the parameters that get saved.
            this.m_RunGongliData.CalcSpeedCoef();

            //解析的运行参数
            this.m_GongliInfo.m_GongliParam.dbWheelDiameter = dbWheelDiameter;
        }

        private void GongliBiao_MouseClick(object sender, MouseEventArgs e)
        {
           
        }

        void SetCursorAction(Point pt, int nActCursor)
        {
            // Opens a value box under a cursor label and moves that cursor to the entered position
            // in metres.
            Rectangle rtcursor = this.m_rtCursorValue[nActCursor];
            // Uses the label's x, and a y two label heights below the active cursor's label.
            Point ptValue = new Point(rtcursor.Left, this.m_rtCursorValue[this.m_nActiveCursor].Top + rtcursor.Height * 2);
            Point ptScreen = this.PointToScreen(ptValue);

            //显示
            double dbMillage = (this.m_dbCursorPos[nActCursor] - WIDTH_BLOCK_NAME - m_nMargeLeft) / this.WIDTH_PER_HEKTOMETER / 10;
            // The shown value is in metres, mirrored on reverse routes. Document x 590 at 20 px is
            // 2.5 km, so 2500 m, or 7500 on a 10 km reverse route.
            if (this.m_GongliInfo.m_GongliParam.nLineType == 1)
            {
                dbMillage = this.m_dbTotalMillage - dbMillage;
            }
            dbMillage = dbMillage * 1000;

            string strShowText = "";
            if (Math.Abs(dbMillage - Math.Round(dbMillage)) > DOUBLE_EPSILON)
            {
                strShowText = String.Format("{0:F3}", dbMillage);
            }
            else
            {
                strShowText = String.Format("{0:F0}", dbMillage);
            }

            DoubleBox dbox = new DoubleBox(ptScreen, strShowText, null);
            dbox.ShowDialog();

            double dbPosition = dbox.Value;
            // The entry is mirrored back, then clamped to 0 up to the route length in metres.
            if (this.m_GongliInfo.m_GongliParam.nLineType == 1)
            {
                dbPosition = this.m_dbTotalMillage * 1000 - dbox.Value;
            }

            if (dbPosition < 0)
            {
                dbPosition = 0;
            }
            if (dbPosition > this.m_dbTotalMillage * 1000)
            {
                dbPosition = this.m_dbTotalMillage * 1000;
            }

            // The cursor moves only when the entry differs from the shown value. 2500 m at 20 px
            // gives 2.5 × 10 × 20 + 90 = 590.
            if (dbox.Value != dbMillage)
            {
                this.m_dbCursorPos[nActCursor] = dbPosition / 1000 * 10 * this.WIDTH_PER_HEKTOMETER + WIDTH_BLOCK_NAME + m_nMargeLeft;

                //把标尺移动到当前位置的时候进行文件查找
                if (!IsThreadRun())
                {
                    // Data lookup runs only when no thread is running.
                    double dbHektoStone = dbPosition / 1000;
                    GetDataPostionSec(dbHektoStone);
                }

                this.Invalidate();
            }

            // The dialog is disposed after use.
            dbox.Dispose();
            dbox = null;
        }

        private void GongliBiao_MouseDown(object sender, MouseEventArgs e)
        {
            // Left presses count only when route data is loaded.
            if (e.Button == MouseButtons.Left && m_bLoadGongliBiao)      //鼠标左键
            {
                //check是否需要移动标尺
                int nTop = 50;
                int cxvs = m_nScrollSize;

                // Hit area: the chart up to the vertical bar, and above the bar and the 50 px
                // band. Presses outside it are ignored.
                Rectangle rt = new Rectangle(this.ClientRectangle.Left + WIDTH_BLOCK_NAME + m_nMargeLeft, this.ClientRectangle.Top + m_nMargeTop,
                    this.ClientRectangle.Width - WIDTH_BLOCK_NAME - cxvs - m_nScrollSize,
                    this.ClientRectangle.Height - m_nScrollSize - nTop);

                if (!rt.Contains(e.Location))
                    return;

                //移动标尺，在范围内
                if (!m_IsDesigner)
                {
                    // 4 px wide strips around each cursor line, converted to client x with the
                    // scroll offset. A hit selects that cursor.
                    Rectangle rtCursor0 = new Rectangle((int)(this.m_dbCursorPos[0] - this.m_dbPixelLeft - 2), this.ClientRectangle.Top, 4, this.ClientRectangle.Bottom - m_nMargeBottom);
                    Rectangle rtCursor1 = new Rectangle((int)(this.m_dbCursorPos[1] - this.m_dbPixelLeft - 2), this.ClientRectangle.Top, 4, this.ClientRectangle.Bottom - m_nMargeBottom);

                    if (rtCursor0.Contains(e.Location))
                    {
                        this.m_nActiveCursor = 0;
                        Invalidate();
                    }
                    else if (rtCursor1.Contains(e.Location))
                    {
                        this.m_nActiveCursor = 1;
                        Invalidate();
                    }
                    else if (this.m_rtCursorValue[0].Contains(e.Location))
                    {
                        // A click on a cursor label opens the value box.
                        this.SetCursorAction(e.Location, 0);
                    }
                    else if (this.m_rtCursorValue[1].Contains(e.Location))
                    {
                        this.SetCursorAction(e.Location, 1);
                    }
                    else
                    {
                        // Otherwise the active cursor jumps to the press; client x plus offset
                        // gives document x.
                        this.m_dbCursorPos[this.m_nActiveCursor] = this.m_dbPixelLeft + e.X - this.ClientRectangle.Left;
                        Invalidate();
                    }
                }
                else
                {
                    //设置界面标尺移动
                    this.m_dbCursorPos[this.m_nActiveCursor] = this.m_dbPixelLeft + e.X - this.ClientRectangle.Left;

                    Invalidate();
                }
                // Set even when the press only selected a cursor, so a following drag moves it.
                this.m_bMouseLeftDown = true;
            }
        }

        //游标自主位置定位
        private void GongliBiao_MouseMove(object sender, MouseEventArgs e)
        {
            // Dragging moves the active cursor while the pointer stays in the hit area. The data
            // lookup waits for MouseUp.
            if (e.Button == MouseButtons.Left && this.m_bLoadGongliBiao && this.m_bMouseLeftDown)
            {
                //鼠标移动过程中显示位置---判定是否在有效范围内
                int nTop = 50;
                int cxvs = m_nScrollSize;
                Rectangle rt = new Rectangle(this.ClientRectangle.Left + WIDTH_BLOCK_NAME + m_nMargeLeft, this.ClientRectangle.Top + m_nMargeTop,
                                             this.ClientRectangle.Width - WIDTH_BLOCK_NAME - cxvs - m_nScrollSize,
                                             this.ClientRectangle.Height - m_nScrollSize - nTop);

                if (rt.Contains(e.Location))
                {
                    this.m_dbCursorPos[this.m_nActiveCursor] = this.m_dbPixelLeft + e.X - this.ClientRectangle.Left;
                    this.Invalidate();
                }
            }
            else if (!m_IsDesigner)
            {
                //修改光标形状，如果不是编辑模式下
                Rectangle rtCursor0 = new Rectangle((int)(this.m_dbCursorPos[0] - this.m_dbPixelLeft - 2), this.ClientRectangle.Top, 4, this.ClientRectangle.Bottom - m_nMargeBottom);
                Rectangle rtCursor1 = new Rectangle((int)(this.m_dbCursorPos[1] - this.m_dbPixelLeft - 2), this.ClientRectangle.Top, 4, this.ClientRectangle.Bottom - m_nMargeBottom);

                // Label hit boxes are grown by 5 px on each side for hovering.
                Rectangle rt = Rectangle.Inflate(this.m_rtCursorValue[0], 5, 5);
                Rectangle rt2 = Rectangle.Inflate(this.m_rtCursorValue[1], 5, 5);

                //改变光标的形状
                if (rtCursor0.Contains(e.Location))
                {
                    // Resize-arrow pointer over either cursor line.
                    this.Cursor = Cursors.SizeWE;
                }
                else if (rtCursor1.Contains(e.Location))
                {
                    this.Cursor = Cursors.SizeWE;
                }
                //点中的是游标数据
                else if (rt.Contains(e.Location))
                {
                    SetCursorShape(e.Location, 0);
                }
                else if (rt2.Contains(e.Location))
                {
                    SetCursorShape(e.Location, 1);
                }
                else
                {
                    // Other positions repaint, which removes any red label frame drawn by
                    // SetCursorShape.
                    this.Invalidate();
                }
            }
        }

        void SetCursorShape(Point pt, int nActCursor)        //鼠标移动过程中显示
        {
            // Over the exact label, draws a red frame straight onto the window and sets the
            // pointer to the embedded pen cursor; the next repaint removes the frame. The Graphics
            // object is disposed at the end.
            Graphics graph = Graphics.FromHwnd(this.Handle);
            Rectangle rt = this.m_rtCursorValue[nActCursor];

            if (rt.Contains(pt) && graph != null)
            {
                graph.DrawRectangle(new Pen(Color.Red), rt);
                this.Cursor = new Cursor(new MemoryStream(ViewControl.Source.CursorFiles.Resource.PenCursor));
            }
            else
            {
                this.Invalidate();
            }

            if (graph != null)
            {
                graph.Dispose();
                graph = null;
            }
        }

        private void GongliBiao_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && this.m_bLoadGongliBiao)
            {
                int nTop = 50;
                int cxvs = m_nScrollSize;
                Rectangle rt = new Rectangle(this.ClientRectangle.Left + WIDTH_BLOCK_NAME + m_nMargeLeft, this.ClientRectangle.Top + m_nMargeTop,
                                             this.ClientRectangle.Width - WIDTH_BLOCK_NAME - cxvs - m_nScrollSize,
                                             this.ClientRectangle.Height - m_nScrollSize - nTop);
                //rt是总的线路图矩形区域
                if (rt.Contains(e.Location) && !IsThreadRun())                      //在有效范围内
                {
                    // On release inside the chart with no thread running, looks up the data
                    // position for the cursors; x 590 is 2.5 km.
                    double dbTemp = this.m_dbCursorPos[this.m_nActiveCursor];
                    double dbMillage = (dbTemp - WIDTH_BLOCK_NAME - m_nMargeLeft) / this.WIDTH_PER_HEKTOMETER / 10;     //总公里数
                    this.GetDataPostionSec(dbMillage);

                    this.Invalidate();
                }
            }

            // Cleared for any button.
            m_bMouseLeftDown = false;
        }

        public void GongliBiaoControlKey(Keys keyData)
        {
            // Up and Down change demo speed only while the demo runs. Left and Right move the
            // active cursor one pixel, clamped to the chart, and look up data when no thread runs.
            if (!m_bLoadGongliBiao)
            {
                return;
            }

            switch (keyData)
            {
                case Keys.Up:     //demo状态下有效
                    if (this.m_bDemoRun)
                    {
                        if (this.m_dbDemoSpeed < 1000)
                        {
                            // Steps of 10 starting from 100 reach exactly 1000 at the top and 10
                            // at the bottom.
                            this.m_dbDemoSpeed += 10;
                        }
                        return;
                    }
                    break;

                case Keys.Down:
                    if (this.m_bDemoRun)
                    {
                        if (this.m_dbDemoSpeed > 10)
                        {
                            this.m_dbDemoSpeed -= 10;
                        }
                        return;
                    }
                    break;

                case Keys.Left:
                    // Left stops at document x 90, kilometre 0.
                    if (this.m_dbCursorPos[m_nActiveCursor] <= (WIDTH_BLOCK_NAME + m_nMargeLeft))
                    {
                        this.m_dbCursorPos[m_nActiveCursor] = WIDTH_BLOCK_NAME + m_nMargeLeft;
                    }
                    else
                    {
                        this.m_dbCursorPos[m_nActiveCursor] -= 1;
                    }
                    //判定游标位置的数据文件信息，设置相关的参数
                    if (!IsThreadRun())
                    {
                        double dbMillage = (this.m_dbCursorPos[m_nActiveCursor] - (WIDTH_BLOCK_NAME + m_nMargeLeft)) / this.WIDTH_PER_HEKTOMETER / 10;   //总公里数
                        GetDataPostionSec(dbMillage);
                    }

                    Invalidate();
                    break;

                case Keys.Right:
                    // Right stops at the chart end, 90 plus the chart width.
                    if (this.m_dbCursorPos[m_nActiveCursor] >= (WIDTH_BLOCK_NAME + m_nMargeLeft) + this.m_dbGongliBiaoWidth)
                    {
                        this.m_dbCursorPos[m_nActiveCursor] = (WIDTH_BLOCK_NAME + m_nMargeLeft) + this.m_dbGongliBiaoWidth;
                    }
                    else
                    {
                        this.m_dbCursorPos[m_nActiveCursor] += 1;
                    }

                    if (!IsThreadRun())
                    {
                        double dbMillage = (this.m_dbCursorPos[m_nActiveCursor] - (WIDTH_BLOCK_NAME + m_nMargeLeft)) / this.WIDTH_PER_HEKTOMETER / 10;  //总公里数
                        GetDataPostionSec(dbMillage);
                    }

                    Invalidate();
                    break;
            }
        }

        protected override void OnUpDownKeyClick(Keys keyData)
        {
            // Arrow keys reaching the base class are forwarded here.
            GongliBiaoControlKey(keyData);
        }

        //停止demo
        public bool GongliBiaoStopDemo()
        {
            if (!m_bLoadGongliBiao)
            {
                return false;
            }
            if (!m_bDemoRun)
            {
                return false;
            }
            // Clearing m_bDemoRun ends the demo loop. Join waits for it, which can take up to one
            // sleep of about a second.
            m_bDemoRun = false;

            demoThread.Join();
            demoTimer.Stop();

            Invalidate();

            return true;
        }

        //demo 函数
        public bool GongliBiaoStartDemo()
        {
            if (!m_bLoadGongliBiao)
            {
                return false;
            }
            // The demo cannot start while sampling or another demo runs.
            if (IsThreadRun())
            {
                return false;
            }
            demoThread = new Thread(new ParameterizedThreadStart(GongliBiaoDemoThread));
            // The flag is set before Start so the loop in GongliBiaoDemoThread does not exit at
            // once.
            this.m_bDemoRun = true;
            demoThread.Start(this);

            demoTimer = new System.Timers.Timer();
            demoTimer.Interval = 1000;      //every second
            demoTimer.Elapsed += new ElapsedEventHandler(timer_DemoElapsed);
            demoTimer.Start();

            return true;
        }

        public static void GongliBiaoDemoThread(object obj)
        {
            GongliBiaoControl gongliBiao = obj as GongliBiaoControl;
            // Adds distance to the mileage held at demo start: each second adds speed / 3.6 / 1000
            // km, so 100 km/h adds about 0.0278 km per second, 1.667 km per minute.
            double oldMilel = gongliBiao.m_RunGongliData.m_dbRunMileage;

            double dbDistance = 0.0;
            while (gongliBiao.m_bDemoRun)
            {
                // Speed is read on every pass, so arrow-key changes apply from the next second.
                double nSpeedPara = gongliBiao.m_dbDemoSpeed;
                dbDistance += nSpeedPara / 3.6 / 1000;

                gongliBiao.m_RunGongliData.m_dbRunSpeed = nSpeedPara;
                gongliBiao.m_RunGongliData.m_dbRunMileage = oldMilel + dbDistance;
                Thread.Sleep(1000);
            }
        }

        protected void timer_DemoElapsed(object sender, ElapsedEventArgs es)
        {
            if (this.m_SpeedMileageWnd != null)
                this.m_SpeedMileageWnd.SetDisplayValue(this.m_RunGongliData.m_dbRunSpeed, this.m_RunGongliData.m_dbRunMileage);

            double dbDataTotalMillage = this.m_RunGongliData.m_dbRunMileage + this.m_RunGongliData.m_dbInitMileage;
            SetHorzSrcollPos(dbDataTotalMillage);

            // DemoCompleted fires on every tick once the end is reached; this method does not stop
            // the demo.
            if (dbDataTotalMillage >= this.m_dbTotalMillage && DemoCompleted != null)
            {
                DemoCompleted(this, new EventArgs());
            }
            Invalidate();
        }

        //设置是否显示速度和里程对话框
        private void ShowSpeedMileage()
        {
            if (this.m_SpeedMileageWnd != null)
            {
                this.m_SpeedMileageWnd.SetDisplayValue(this.m_RunGongliData.m_dbRunSpeed, this.m_RunGongliData.m_dbRunMileage);
            }
        }
        
        //速度清单关闭
        public void SpeedMillageClose(object sender, FormClosedEventArgs e)
        {
            // A null reference makes the timer callbacks and ShowSpeedMileage skip the box.
            this.m_SpeedMileageWnd = null;
        }
        
        //暂时不适用
        public void SpeedMileageWnd()
        {
        }


        #region 实现基类函数

        private void AddActiveRunChangeEvent()
        {
            if (this.m_DHProject != null)
                this.m_DHProject.ActiveRunChanged += new System.EventHandler<EventActiveRunArgs>(m_Project_ActiveRunChanged);
        }

        private void RemvoeActiveRunChangeEvent()
        {
            if (this.m_DHProject != null)
                this.m_DHProject.ActiveRunChanged -= new System.EventHandler<EventActiveRunArgs>(m_Project_ActiveRunChanged);
        }

        public void RegisterActiveRunChangeEvent()
        {
            if (this.m_MainController == null)
                return;

            this.m_DHProject = this.m_MainController.GetIProject();
            // Removing before adding leaves at most one subscription from this control, since
            // removal matches the same target and method.
            RemvoeActiveRunChangeEvent();
            AddActiveRunChangeEvent();
        }
        private void m_Project_ActiveRunChanged(object sender, EventActiveRunArgs e)
        {
            // Only analysis mode reloads: the loaded flag is cleared so GongliBiao_Load reads
            // history route data for the new run.
            if (m_IsAnalysis)
            {
                this.m_bLoadGongliBiao = false;
                this.SetGongLiLineParam();
                GongliBiao_Load(null, null);
                this.Invalidate();
            }
        }

        private void RemoveAlarmDataChangeEvent()
        {
            if (gongliBiaoView == null)
                return;

            gongliBiaoView.RemoveAlarmDataChangeEvent();
        }

        #region 实现不切换操作的方法
        public override string[] GetSelectSignal()
        {
            // Returns an empty array when there is no chart or no selected signal.
            if (this.m_Chat == null || this.m_SelSignal == null)
                return new string[0];

            m_SelSignalSerial = new string[1];
            m_SelSignalSerial[0] = this.m_SelSignal.GetSerialNumber();

            return m_SelSignalSerial;
        }

        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            if (this.m_SignalQuery == null)
                return;

            Signal signal = this.m_SignalQuery.FindSignal(signainfo.RunSerialNumber, signainfo.SignalType, signainfo.SerialNumber);
            if (signal == null)
                return;

            // Unsubscribes the old signal before replacing it, so it stops feeding data.
            DeleteStatDataEvent();
            m_SelSignal = signal;
            this.m_RunSerialNum = signainfo.RunSerialNumber;

            // The GPS flag and unit are set from the signal type before CalcSpeedCoef recomputes
            // the coefficient.
            this.m_RunGongliData.m_bIsGpsSpeed = false;
            if (m_SelSignal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_GPS)
            {
                this.m_RunGongliData.m_bIsGpsSpeed = true;
                this.m_RunGongliData.m_strSpeedUnit = this.m_SelSignal.GetUnit();
            }

            this.m_RunGongliData.CalcSpeedCoef();        //里程的更新

            // Statistic signals push data through this event; other signals are polled in
            // RefreshChat.
            if (m_SelSignal.IsStatSerial())
                m_SelSignal.EventDataChanged += new System.EventHandler<DataChangedEventArgs>(StatSignal_EventDataChanged);
        }

        public void DeleteStatDataEvent()
        {
            if (m_SelSignal != null &&
                         m_SelSignal.IsStatSerial())
            {
                m_SelSignal.EventDataChanged -= new System.EventHandler<DataChangedEventArgs>(StatSignal_EventDataChanged);
            }
        }

        //处理状态的数据信息
        private void StatSignal_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            STATDATA statBuffer = m_SelSignal.GetLastStatBuffer();

            // Fills only the time since the last handled point, repeating the latest statistic
            // value at the signal's rate. Time 12.5 s after 12.0 s at 100 Hz gives 50 samples.
            double TimeMore = statBuffer.time - m_dbLastStatPos;

            // Nothing new, or time going back: ignored.
            if (TimeMore <= 0)
                return;

            //计算得到瞬时值
            int nLength = Convert.ToInt32(TimeMore * m_SelSignal.GetSampleFreq());
            double[] fBuffer = new double[nLength];
            for (int i = 0; i < nLength; i++)
            {
                fBuffer[i] = statBuffer.statValue;
            }

            this.m_RunGongliData.SetRealTimeData(fBuffer);
            m_dbLastStatPos = statBuffer.time;
        }

        public override void CloseChat()
        {
            // Detaches signal, project and view events before the base cleanup.
            DeleteStatDataEvent();
            RemvoeActiveRunChangeEvent();
          
            RemoveAlarmDataChangeEvent();

            base.CloseChat();
        }

        public override void RefreshChat()
        {
            // Polls only while the sampling thread runs.
            if (!this.m_RunGongliData.m_bThreadRun)
                return;

            int nChannelNo;
            List<DATAPOS> dataPosList;
            float[] datafBuffer = null;
            bool bComplete;
            bool bgetData = this.m_ProcessData.GetProcessData(m_SelSignal, ref datafBuffer, 0, out nChannelNo, out dataPosList, out bComplete, false);

            if (!bgetData)
                return;

            // End position is the last block's position plus its count. It is recorded so the next
            // call continues after it.
            long nEndPos = dataPosList[dataPosList.Count - 1].nTotalDataPos + dataPosList[dataPosList.Count - 1].nPerDataCount;
            this.m_ProcessData.SetPosCount(nChannelNo, nEndPos);

            //计算得到瞬时值
            if (m_SelSignal.IsStatSerial() == false)
            {
                // Each block is copied into its own buffer and passed on in order; Array.Copy
                // widens float to double.
                int startPos = 0;
                for (int i = 0; i < dataPosList.Count; i++)
                {
                    double[] dbBuffer = new double[dataPosList[i].nPerDataCount];
                    Array.Copy(datafBuffer, startPos, dbBuffer, 0, dataPosList[i].nPerDataCount);
                    startPos += (int)dataPosList[i].nPerDataCount;

                    this.m_RunGongliData.SetRealTimeData(dbBuffer);
                }
            }
            // The last block's total position divided by the sample rate gives the time in
            // seconds.
            m_dbLastStatPos = dataPosList[dataPosList.Count - 1].nTotalDataPos / m_SelSignal.GetSampleFreq();
        }

        public void SetMileageInitPos()
        {
            // Works only when idle and after confirmation. The active cursor's km becomes the
            // start offset and run mileage restarts at 0, so the position equals the cursor.
            if (IsThreadRun() || !this.m_bLoadGongliBiao)
                return;

            if (!DHMsgBox.Show(3615, DHMsgBoxIcon.Warning, null, false, (int)EnumTaskTipWnd.TaskTipWndGongliBiao))
                return;

            double dbMillage = (this.m_dbCursorPos[m_nActiveCursor] - (WIDTH_BLOCK_NAME + m_nMargeLeft)) / this.WIDTH_PER_HEKTOMETER / 10;   //总公里数

            m_RunGongliData.m_dbInitMileage = dbMillage;
            m_RunGongliData.m_dbRunMileage = 0;
            this.m_dbCursorPos[m_nActiveCursor] = 0;

            Invalidate();
        }

        public void SetMileageCorrectPos()
        {
            if (IsThreadRun() || !this.m_bLoadGongliBiao)
                return;

            if (!FenbeVel.DHMsgBox.Show(3616, DHMsgBoxIcon.Warning, null, false, (int)EnumTaskTipWnd.TaskTipWndGongliBiao))
            {
                return;
            }

            double dbMillage = (m_dbCursorPos[m_nActiveCursor] - (WIDTH_BLOCK_NAME + m_nMargeLeft)) / this.WIDTH_PER_HEKTOMETER / 10;    //总公里数
            // Run mileage is set so that run plus start equals the cursor; cursor 5 km with start
            // 2 gives run 3.
            m_RunGongliData.m_dbRunMileage = dbMillage - m_RunGongliData.m_dbInitMileage;
            this.m_dbCursorPos[m_nActiveCursor] = 0;

            Invalidate();
        }
        #endregion 实现不切换操作的方法

        #endregion 实现基类函数

        #region temp--
        //获取数据位置信息
        private void GetTotalMileagePos(double dbTotalDataSec)
        {
            string strPath = "";
            string strProjName = "";

            // Hands the project path to the data object and asks for mileage at the given data
            // time. Does nothing without a usable run path.
            if (!GetRunProjectPathName(out strPath, out strProjName))
            {
                return;
            }

            this.m_RunGongliData.SetMileagePathName(strPath, strProjName);
            this.m_RunGongliData.GetMileageData(dbTotalDataSec);
        }
        private void GetDataPostionSec(double dbTotalMileage)
        {
            string strPath = "";
            string strProjName = "";

            if (!GetRunProjectPathName(out strPath, out strProjName))            //工程不存在的时候返回false
            {
                return; 
            }
            this.m_RunGongliData.SetMileagePathName(strPath, strProjName);


            // The cursors are ordered so the range runs from the smaller km to the larger,
            // whichever cursor is which.
            double dbCursorTemp1 = Math.Min(this.m_dbCursorPos[0], this.m_dbCursorPos[1]);
            double dbCursorTemp2 = Math.Max(this.m_dbCursorPos[0], this.m_dbCursorPos[1]);

            double dbMillage1 = (dbCursorTemp1 - (WIDTH_BLOCK_NAME + m_nMargeLeft)) / this.WIDTH_PER_HEKTOMETER / 10;
            int nBack1 = this.m_RunGongliData.GetDataPostionSec(dbMillage1);

            double dbMillage2 = (dbCursorTemp2 - (WIDTH_BLOCK_NAME + m_nMargeLeft)) / this.WIDTH_PER_HEKTOMETER / 10;
            int nBack2 = this.m_RunGongliData.GetDataPostionSec(dbMillage2);

            // Makes the next SetAnchorPoint call return once, without a lookup.
            this.m_bSetYellowPos = true;

            double dbLine = nBack1;
            // The start and the yellow line use the earlier position; the end is the later
            // position plus one.
            double dbZoomMax = (double)nBack2 + 1;

            PreviewInfo pInfo = new PreviewInfo();
            pInfo.StartTime = dbLine;
            pInfo.EndTime = dbZoomMax;
            pInfo.YellowLinePos = dbLine;
            base.SetPreViewMaxMin(this, new ChatMaxMinEventArgs(pInfo));
            ShowSpeedMileage();
        }

        //回放时根据里程调整水平滚动位置
        private void PlaybackGongliBiao()
        {
            // Same recentring as SetHorzSrcollPos, but dividing by 2.0 keeps the fraction of the
            // half window.
            double dbDataTotalMillage = this.m_RunGongliData.m_dbRunMileage + this.m_RunGongliData.m_dbInitMileage;
            int cxvs = m_nScrollSize;
            int nTempWidth = this.ClientRectangle.Width - cxvs - m_nScrollSize - WIDTH_BLOCK_NAME;

            int nPixelPosX = Convert.ToInt32(WIDTH_PER_HEKTOMETER * 10 * dbDataTotalMillage);
            if (nPixelPosX <= this.m_dbPixelLeft || nPixelPosX >= this.m_dbPixelLeft + nTempWidth)
            {
                if (!this.m_bThumbTracking)
                {
                    this.m_dbPixelLeft = nPixelPosX - nTempWidth / 2.0;
                    if (m_dbPixelLeft <= 0)
                    {
                        this.m_dbPixelLeft = 0;
                    }
                    else if (m_dbPixelLeft >= this.m_dbGongliBiaoWidth - nTempWidth)
                    {
                        this.m_dbPixelLeft = this.m_dbGongliBiaoWidth - nTempWidth;
                    }

                    if (this.IsHandleCreated)
                    {
                        Invoke(new HorzSrcollValueChange(SetHorzSrcollValue));
                    }
                }
            }
        }

        public override void SetAnchorPoint(int nIntantIndex, double dbPoint)
        {
            // Ignored without route data or during live sampling.
            if (!this.m_bLoadGongliBiao || this.m_RunGongliData.m_bThreadRun)
            {
                return;
            }

            if (this.m_bSetYellowPos)
            {
                this.m_bSetYellowPos = false;
                return;
            }

            // Otherwise the data time is used to look up mileage, update the box and scroll to
            // follow.
            GetTotalMileagePos(dbPoint);
            ShowSpeedMileage();
            PlaybackGongliBiao();
            Invalidate();
        }

        //切换线路运行方向
        public void ChangeRunType(int nType)
        {
            // Refused while a thread runs or when the type is unchanged.
            if (IsThreadRun() || nType == this.m_GongliInfo.m_GongliParam.nLineType)
            {
                return;
            }

            this.m_GongliInfo.m_GongliParam.nLineType = nType;
            m_nextStation.Reset();

            if (this.m_bLoadGongliBiao)
            {
                // Route data is reloaded for the new direction, and both scroll offsets reset.
                this.m_GongliInfo.LoadHistoryGongliInfo(nType);
                this.m_dbPixelLeft = 0;
                this.m_dbPixelTop = 0;

                if (!m_IsAnalysis)
                {
                    // Outside analysis, the current position is mirrored so the same spot is kept.
                    // On a 20 km route, run 3 plus start 2 becomes start 15 and run 0, and the
                    // active cursor moves there.
                    double dbMillage = this.m_dbTotalMillage - (this.m_RunGongliData.m_dbRunMileage + this.m_RunGongliData.m_dbInitMileage);
                    if (dbMillage < 0)
                    {
                        dbMillage = 0;
                    }
                    this.m_RunGongliData.m_dbInitMileage = dbMillage;
                    this.m_RunGongliData.m_dbRunMileage = 0;
                    this.m_dbCursorPos[m_nActiveCursor] = this.m_RunGongliData.m_dbInitMileage * 10 * this.WIDTH_PER_HEKTOMETER + WIDTH_BLOCK_NAME + m_nMargeLeft;
                    SetHorzSrcollPos(dbMillage);
                }

                Invalidate();
            }
        }

        #endregion

        #endregion

    }   //GongliBiao控件
}
