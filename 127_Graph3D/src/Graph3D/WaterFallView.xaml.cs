/*
 * Hosts a WPF waterfall (3D) view made of three WinForms charts: the waterfall itself, a vertical
 * slice chart to its left and a preview chart below that shows the horizontal slice. SetData sorts
 * and filters incoming FFTData lines and hands them to the waterfall. When the user selects a
 * line, the waterfall raises two events: SelectXAxisChanged draws the vertical slice, and
 * DrawLineDataChange writes the selected line into m_FFTSignal, a clone of m_SourceSignal that the
 * preview chart displays. The chart style object inside the waterfall is the shared state behind
 * most properties. Many members use the controls and both signals without null checks, so
 * InitChart must have run and both signals must be assigned first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Media3D;
using Display;
using System.Windows.Forms.Integration;
using ThreeDGraph;
using Algorithm;
using Common;
using ObdeVio;
using System.Windows.Forms;
using PreviewControl;
using PortraitSlice;

namespace BRARENIA
{
    /// <summary>
    /// WaterFallView.xaml 的交互逻辑
    /// 3D图-瀑布图
    /// </summary>
    public partial class WaterFallView : System.Windows.Controls.UserControl, I3DView
    {
        #region 变量

        #region 控件
        /// <summary>
        /// Placed into m_WaterFallHost by InitChart. Its selection events drive both slice charts,
        /// and its chart style stores most of the view's settings.
        /// </summary>
        WaterFallControl m_WaterFallControl;//波形图控件
        /// <summary>
        /// Receives the selected line's points in m_WaterFallControl_SelectXAxisChanged. Its width
        /// is also the x offset used for waterfall mouse coordinates and for the composed bitmap.
        /// </summary>
        ThreeDGraph.SliceControl m_VerticalSliceControl;//垂直切片控件
        /// <summary>
        /// Added to m_HorizonPanel. Settings reach it as numbered commands through
        /// ViewControl.ExtFun.SendCmd on its GetChat(). Dispose sets it to null, so setters that
        /// check it for null then skip it.
        /// </summary>
        CommonPreview m_CommonPreview;//预览控件
        #endregion
        ThreeDGraph.ChartStyle chs; //3D图属性
        /// <summary>
        /// Replaced by ReCreateSignal with a fresh clone of m_SourceSignal.
        /// m_WaterFallControl_DrawLineDataChange overwrites its buffer with the currently selected
        /// line.
        /// </summary>
        Signal m_FFTSignal;//用于显示的信号（可能不是真正的FFT信号）
        /// <summary>
        /// Its signal type decides how SetData, the slice handler and GetData treat the data. Its
        /// parameters are also compared against the clone's to decide when to rebuild.
        /// </summary>
        Signal m_SourceSignal;//源信号
        /// <summary>
        /// Set by SetDesigner. Waterfall mouse-move events are forwarded only while this is true.
        /// </summary>
        private bool m_IsDesign = false;
        /// <summary>
        /// Raised by the block-size-changed handler and cleared by CheckSignalInfoChanged, so each
        /// change causes exactly one rebuild of m_FFTSignal.
        /// </summary>
        private bool m_IsAnalysisBlockSizeChanged = false;
        /// <summary>
        /// Holds the registry key that ImageSavePath opened most recently.
        /// </summary>
        Microsoft.Win32.RegistryKey folders;
        #endregion
        #region 属性

        #region 3D功能属性
        private int _XDigits;
        private int _YDigits;
        private int _ZDigits;
        private int _XDataCount;
        private bool _IsHorizonSlice;
        /// <summary>
        /// The setter calls ShowControl, so the grid layout updates as soon as the flag changes.
        /// </summary>
        public bool IsHorizonSlice
        {
            get { return _IsHorizonSlice; }
            set { _IsHorizonSlice = value;ShowControl();}
        }
        private bool _IsVerticalSlice;
        /// <summary>
        /// Like IsHorizonSlice, the setter re-runs ShowControl immediately.
        /// </summary>
        public bool IsVerticalSlice
        {
            get { return _IsVerticalSlice; }
            set { _IsVerticalSlice = value; ShowControl(); }
        }
        private AXIS_Y_TYPE _Linear;
        /// <summary>
        /// Applies one scale mode to all three charts: the slice X axis, the waterfall Z axis and
        /// the preview, which gets 0, 1 or 2 under command 104. Any value other than LIN or LOG is
        /// treated as dB, and the slice axis stays linear in that case. The field is stored last.
        /// The slice handler reads it to decide whether to clamp values for a log axis.
        /// </summary>
        public AXIS_Y_TYPE Linear
        {
            get { return _Linear; }
            set 
            {
                if (value == AXIS_Y_TYPE.AXIS_YTYPE_LIN)
                {
                    m_VerticalSliceControl.GetGraphPane().XAxis.Type = ThreeDGraph.AxisType.Linear;
                    m_WaterFallControl.GetChartStyle().AxisZType = AXIS_Z_TYPE.AXIS_ZTYPE_LIN;
                    m_WaterFallControl.Invalidate();
                    ViewControl.ExtFun.SendCmd(m_CommonPreview.GetChat(), 104, 0, null);
                }
                else if (value == AXIS_Y_TYPE.AXIS_YTYPE_LOG)
                {
                    m_VerticalSliceControl.GetGraphPane().XAxis.Type = ThreeDGraph.AxisType.Log;
                    m_WaterFallControl.GetChartStyle().AxisZType = AXIS_Z_TYPE.AXIS_ZTYPE_LOG;
                    m_WaterFallControl.Invalidate();
                    ViewControl.ExtFun.SendCmd(m_CommonPreview.GetChat(), 104, 1, null);
                }
                else
                {
                    m_VerticalSliceControl.GetGraphPane().XAxis.Type = ThreeDGraph.AxisType.Linear;
                    m_WaterFallControl.GetChartStyle().AxisZType = AXIS_Z_TYPE.AXIS_ZTYPE_DB;
                    m_WaterFallControl.Invalidate();
                    ViewControl.ExtFun.SendCmd(m_CommonPreview.GetChat(), 104, 2, null);
                }
                _Linear = value;
            }
        }
        private double _MaxZ;
        public double MaxZ
        {
            get { return _MaxZ; }
            set { _MaxZ = value; }
        }
        private double _MinZ;
        public double MinZ
        {
            get { return _MinZ; }
            set { _MinZ = value; }
        }
        /// <summary>
        /// 3D框架图标注标题
        /// </summary>
        private string _ChartTitle;
        public string ChartTitle
        {
            get { return _ChartTitle; }
            set { _ChartTitle = value; }
        }
        /// <summary>
        /// 图3D框架图垂直方向标注
        /// </summary>
        public string ZAxisTitle
        {
            get
            {
                if (m_WaterFallControl == null)
                    return "";
                return m_WaterFallControl.GetChartStyle().ZUnit;
            }
            set
            {
                if (m_WaterFallControl != null)
                {
                    m_WaterFallControl.GetChartStyle().ZUnit = value;
                    m_WaterFallControl.Invalidate();
                }
            }
        }
        /// <summary>
        /// 3D框架图横坐标方向标注
        /// </summary>
        public string YAxisTitle
        {
            get
            {
                if (m_WaterFallControl == null)
                    return "";
                return m_WaterFallControl.GetChartStyle().XUnit;
            }
            set
            {
                if (m_WaterFallControl != null)
                {
                    m_WaterFallControl.GetChartStyle().XUnit = value;
                    ViewControl.ExtFun.SendCmd(m_CommonPreview.GetChat(), 409, value, null);
                }
            }
        }
        /// <summary>
        /// 图3D框架图深度方向标注
        /// </summary>
        public string XAxisTitle
        {
            get
            {
                if (m_WaterFallControl == null)
                    return "";
                return m_WaterFallControl.GetChartStyle().YUnit;
            }
            set
            {
                if (m_WaterFallControl != null)
                    m_WaterFallControl.GetChartStyle().YUnit = value;
                if (m_VerticalSliceControl != null)
                    m_VerticalSliceControl.GetGraphPane().YAxis.Title.Unit = value;
            }
        }
        /// <summary>
        /// 数据框信息显示(可以格式化输出)
        /// </summary>
        public string InfoFormat
        {
            get
            {
                if (m_WaterFallControl != null)
                    return m_WaterFallControl.InfoFormat;
                return "";
            }
            set
            {
                if (m_WaterFallControl != null)
                    m_WaterFallControl.InfoFormat = value;
            }
        }
        private System.Windows.Media.Brush _ChartBackground;
        /// <summary>
        /// 图表背景色
        /// </summary>
        public System.Windows.Media.Brush ChartBackground
        {
            get { return _ChartBackground; }
            set { _ChartBackground = value; }
        }
        private System.Windows.Media.Brush _ChartLineground;
        /// <summary>
        /// 图表线背景色（现废弃）
        /// </summary>
        public System.Windows.Media.Brush ChartLineground
        {
            get { return _ChartLineground; }
            set { _ChartLineground = value; }
        }
        private ObdeVio.AxisStyle _ViewType;
        /// <summary>
        /// 视角
        /// </summary>
        public ObdeVio.AxisStyle ViewType
        {
            get { return _ViewType; }
            set { this._ViewType = value; }
        }
        /// <summary>
        /// X坐标的数值小数显示位数
        /// </summary>
        public int XDigits
        {
            get { return _XDigits; }
            set 
            {
                _XDigits = value;
                if (m_CommonPreview!=null)
                    ViewControl.ExtFun.SendCmd(m_CommonPreview.GetChat(), 142, value, null);
                if (m_WaterFallControl != null)
                {
                    m_WaterFallControl.GetChartStyle().XDigital = value;
                    m_WaterFallControl.Invalidate();
                }
            }
        }
        /// <summary>
        /// Y坐标的数值小数显示位数
        /// </summary>
        public int YDigits
        {
            get { return _YDigits; }
            set 
            {
                _YDigits = value;
                if (m_WaterFallControl != null)
                {
                    m_WaterFallControl.GetChartStyle().YDigital = value;
                    m_WaterFallControl.Invalidate();
                }
            }
        }
        /// <summary>
        /// Z坐标的数值小数显示位数
        /// </summary>
        public int ZDigits 
        {
            get { return _ZDigits; }
            set 
            {
                _ZDigits = value;
                if (m_CommonPreview != null)
                {
                    ViewControl.ExtFun.SendCmd(m_CommonPreview.GetChat(), 143, value, null);
                }
                if (m_WaterFallControl != null)
                {
                    m_WaterFallControl.GetChartStyle().ZDigital = value;
                    m_WaterFallControl.Invalidate();
                }
            }
        }
        private List<System.Windows.Media.Color> _Pigments;
        /// <summary>
        /// 调色板
        /// </summary>
        public List<System.Windows.Media.Color> Pigments
        {
            get { return _Pigments; }
            set { _Pigments = value; }
        }
        /// <summary>
        /// 获得暂停状态时，一次展现的数据条数
        /// </summary>
        public int XDataCount
        {
            get { return _XDataCount; }
            set { _XDataCount = value; }
        }
        /// <summary>
        /// 允许设置的最大线条数
        /// </summary>
        public int MaxXCount
        {
            get 
            {
                if (m_SourceSignal != null)
                {
                    int blockSamples = m_SourceSignal.GetMaxScreenSize();
                    int maxCount = 262144 / blockSamples;
                    int xCount = 2;
                    // Stops at the first power of two that is at least maxCount. The halving step
                    // below then steps back when that power overshoots.
                    while (xCount < maxCount)
                    {
                        xCount *= 2;
                    }
                    if (xCount > maxCount)
                        xCount = xCount / 2;
                    if (xCount < 2)
                        xCount = 2;
                    return xCount;
                }
                else
                    return 256; 
            }
        }
        #endregion
        #endregion
        #region 方法
        /// <summary>
        /// 重置数据
        /// </summary>
        public void Reset()
        {
            // Passing null clears the waterfall's data.
            SetData(null);
        }
        /// <summary>
        /// 设置数据
        /// </summary>
        /// <param name="datalist"></param>
        public void SetData(List<FFTData> datalist)
        {
            if (datalist != null)
            {
                int count;
                if (datalist.Count < _XDataCount)
                    count = datalist.Count;
                else
                    count = _XDataCount;
                List<FFTData> showList = datalist;
                if (m_WaterFallControl != null)
                {
                    if (m_SourceSignal.GetSignalType() == 39 || m_SourceSignal.GetSignalType() == 184)
                    {
                        if (datalist.Count > 0)
                        {
                            // Captured before sorting, so the consecutive numbering starts at the
                            // first element's original RealIndex. Example: a first RealIndex of 10
                            // with three items gives RealIndex 10, 11, 12 and LineIndex 0, 1, 2.
                            int realIndex = datalist[0].RealIndex;
                            datalist.Sort(Sort);
                            for (int i = 0; i < datalist.Count; i++)
                            {
                                datalist[i].RealIndex = realIndex;
                                datalist[i].LineIndex = i;
                                realIndex++;
                            }
                        }
                        object val = null;
                        m_SourceSignal.GetParamValue("ORDER_ENDCANV", null, out val);
                        // The unboxing cast requires each parameter to be stored as a boxed int;
                        // any other boxed type throws InvalidCastException.
                        YDefaultMax = (int)val;
                        m_SourceSignal.GetParamValue("ORDER_STARTCANV", null, out val);
                        YDefaultMin = (int)val;
                        showList = new List<FFTData>();
                        for (int i = 0; i < datalist.Count; i++)
                        {
                            // Both comparisons are strict, so a line whose YData equals either
                            // bound is left out. Example: with a range of 0 to 100, lines at 0 and
                            // 100 are dropped and a line at 50 is kept.
                            if (datalist[i].YData > YDefaultMin && datalist[i].YData < YDefaultMax)
                                showList.Add(datalist[i]);
                        }
                    }
                    else
                    {
                        // The YDefaultMax setter truncates to int, so the Y range becomes 0 to the
                        // shown line count.
                        YDefaultMax = count;
                        YDefaultMin = 0f;
                    }
                }
                // For types 39 and 184 this is the filtered copy; otherwise it is the caller's
                // list itself.
                m_WaterFallControl.SetOrginalData(showList);
                return;
            }
            m_WaterFallControl.SetOrginalData(null);
        }
        /// <summary>
        /// Ignores the point data and always returns false.
        /// </summary>
        public bool UpdateView(List<List<Point3D>> data)
        {
            return false;
        }
        /// <summary>
        /// 获取该用户控件
        /// </summary>
        /// <returns></returns>
        public System.Windows.Controls.UserControl GetUserControl()
        {
            return this;
        }
        /// <summary>
        /// 释放对象资源
        /// </summary>
        public void Dispose()
        {
            if (m_SourceSignal != null)
            {
                // Removal with a new delegate instance works because C# delegates compare equal
                // when they have the same target and method.
                m_SourceSignal.EventAnalysisBlockSizeChanged -= new EventHandler<SignalEventArgs>(sourceSignal_EventAnalysisBlockSizeChanged);
            }
            m_VerticalSliceHost.Child = null;
            m_VerticalSliceHost.Dispose();
            m_WaterFallControl.Dispose();
            m_WaterFallHost.Child = null;
            m_WaterFallHost.Dispose();
            m_HorizonPanel.Controls.Clear();
            m_HorizonSliceHost.Child = null;
            m_HorizonSliceHost.Dispose();
            if (m_CommonPreview != null)
            {
                m_CommonPreview.CloseChat();
                m_CommonPreview = null;
            }
            if(m_FFTSignal!=null)
                m_FFTSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(m_FFTSignal_EventBaseChanged);
        }
        /// <summary>
        /// 设置水平切片参数
        /// </summary>
        /// <param name="m_HorizonSliceXMin"></param>
        /// <param name="m_HorizonSliceXMax"></param>
        /// <param name="m_HorizonSliceYMin"></param>
        /// <param name="m_HorizonSliceYmax"></param>
        /// <param name="m_HorizonSliceCursorPos"></param>
        /// <param name="m_StatInfo"></param>
        public void SetHorizonSliceParam(double m_HorizonSliceXMin, double m_HorizonSliceXMax, double m_HorizonSliceYMin,
                                  double m_HorizonSliceYmax, Display.CURSOR m_HorizonSliceCursorPos, string m_StatInfo)
        {
            List<string> statList = m_StatInfo.Split(new char[] { ',' }).ToList();
            ViewControl.ExtFun.SendCmd(m_CommonPreview.GetChat(), 118, m_HorizonSliceXMin, m_HorizonSliceXMax);
            ViewControl.ExtFun.SendCmd(m_CommonPreview.GetChat(), 137, m_HorizonSliceYMin, m_HorizonSliceYmax);
            ViewControl.ExtFun.SendCmd(m_CommonPreview.GetChat(), 171, m_HorizonSliceCursorPos, null);
            for (int i = 0; i < statList.Count - 1; i++)
            {
                if (ExtFun.ToBool(statList[i]))
                {
                    ViewControl.ExtFun.SendCmd(m_CommonPreview.GetChat(), 129, i, true);
                }
            }
        }
        /// <summary>
        /// 获取水平切片参数
        /// </summary>
        public void GetHorizonSliceParam(ref double m_HorizonSliceXMin, ref double m_HorizonSliceXMax, ref double m_HorizonSliceYMin,
                                 ref double m_HorizonSliceYmax, ref Display.CURSOR m_HorizonSliceCursorPos, ref string m_StatInfo)
        {
            QueryCommand qc = new QueryCommand(47);
            if (m_CommonPreview.GetChat().Query(qc))
            {
                m_HorizonSliceXMin = (double)qc.m_wParam;
                m_HorizonSliceXMax = (double)qc.m_lParam;
            }
            qc = new QueryCommand(46);
            if (m_CommonPreview.GetChat().Query(qc))
            {
                m_HorizonSliceYMin = (double)qc.m_wParam;
                m_HorizonSliceYmax = (double)qc.m_lParam;
            }
            qc = new QueryCommand(19);
            if (m_CommonPreview.GetChat().Query(qc))
                m_HorizonSliceCursorPos = (Display.CURSOR)qc.m_wParam;
            StringBuilder sbStat = new StringBuilder();
            qc = new QueryCommand(4);
            if (m_CommonPreview.GetChat().Query(qc))
            {
                bool[] selects = (bool[])qc.m_wParam;
                sbStat.Length = 0;
                // bool.ToString gives "True" or "False". Each entry is followed by a comma, for
                // example "True,False,", which is the format SetHorizonSliceParam expects.
                for (int i = 0; i < selects.Length; i++)
                    sbStat.Append(selects[i].ToString() + ",");
                m_StatInfo = sbStat.ToString();
            }
        }
        #endregion
        #region 事件
        /// <summary>
        ///源数据改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_FFTSignal_EventBaseChanged(object sender, SignalEventArgs e)
        {

            Signal datatempsignal = e.datachangesignal;
            //恢复显示的状态
            System.Drawing.Color guiColor = System.Drawing.Color.FromArgb(datatempsignal.GetColor());
            m_WaterFallControl.GetChartStyle().SignalColor = guiColor;
            m_VerticalSliceControl.GetSignalColor = guiColor;
            m_WaterFallControl.Invalidate();
            m_VerticalSliceControl.Invalidate();
        }
        /// <summary>
        /// Only sets a flag. The rebuild happens lazily, on the next selected-line update, through
        /// CheckSignalInfoChanged.
        /// </summary>
        void sourceSignal_EventAnalysisBlockSizeChanged(object sender, SignalEventArgs e)
        {
            m_IsAnalysisBlockSizeChanged = true;
        }
        /// <summary>
        /// Creates the waterfall with a linear Z axis and wires its selection, line-data, mouse,
        /// key, copy and save events before hosting it. It then builds the slice chart with a
        /// localized X unit and mouse forwarding, and the preview chart with the default style
        /// docked in the panel. SetHorizonChartSignal runs last, so m_FFTSignal must already be
        /// set.
        /// </summary>
        private void InitChart()
        {
            //波形图控件
            m_WaterFallControl = WaterFallControl.CreateCommonChart();
            m_WaterFallControl.GetChartStyle().AxisZType = ThreeDGraph.AXIS_Z_TYPE.AXIS_ZTYPE_LIN;
            m_WaterFallControl.SelectXAxisChanged += new Action<Point3[]>(m_WaterFallControl_SelectXAxisChanged);
            m_WaterFallControl.DrawLineDataChange += new Action<FFTData>(m_WaterFallControl_DrawLineDataChange);
            m_WaterFallControl.Dock = DockStyle.Fill;
            m_WaterFallControl.MouseDown += new MouseEventHandler(m_WaterFallControl_MouseDown);
            m_WaterFallControl.MouseMove += new MouseEventHandler(m_WaterFallControl_MouseMove);
            m_WaterFallControl.MouseUp += new MouseEventHandler(m_WaterFallControl_MouseUp);
            m_WaterFallControl.KeyDown += new KeyEventHandler(m_WaterFallControl_KeyDown);
            m_WaterFallControl.Copy_Click += new EventHandler(m_WaterFallControl_Copy_Click);
            m_WaterFallControl.SaveImage_Click += new EventHandler(m_WaterFallControl_SaveImage_Click);
            m_WaterFallHost.Child = m_WaterFallControl;
            //垂直切片控件
            m_VerticalSliceControl = new ThreeDGraph.SliceControl();
            m_VerticalSliceControl.GetGraphPane().XAxis.Title.Unit = MultiLanguage.GetText(2496);
            m_VerticalSliceControl.MouseDown += new MouseEventHandler(m_VerticalSliceControl_MouseDown);
            m_VerticalSliceControl.MouseMove += new MouseEventHandler(m_VerticalSliceControl_MouseMove);
            m_VerticalSliceControl.MouseUp += new MouseEventHandler(m_VerticalSliceControl_MouseUp);
            m_VerticalSliceHost.Child = m_VerticalSliceControl;
            m_CommonPreview = new CommonPreview();
            m_CommonPreview.InitChat(null);
            Common.ChartStyleParamSet cpsSet = new Common.ChartStyleParamSet();
            cpsSet.SetStyle(Display.CHART_STYLE.DEFAULT, true);
            m_CommonPreview.GetChat().SetStyleParam(cpsSet.GetStyle());
            m_HorizonPanel.Controls.Add(m_CommonPreview);
            m_CommonPreview.Dock = DockStyle.Fill;
            this.SetHorizonChartSignal();
        }
        /// <summary>
        /// DrawBitMap places the composed image on the clipboard itself. The returned bitmap is not
        /// used here.
        /// </summary>
        void m_WaterFallControl_Copy_Click(object sender, EventArgs e)
        {
            DrawBitMap();
        }
        /// <summary>
        /// The bitmap is composed, and copied to the clipboard, before the dialog opens. An empty
        /// path from a cancelled dialog ends the method without saving.
        /// </summary>
        void m_WaterFallControl_SaveImage_Click(object sender, EventArgs e)
        {
            System.Drawing.Bitmap bmp = DrawBitMap();
            string filePath = ImageSavePath();
            if (string.IsNullOrEmpty(filePath))
                return;
            bmp.Save(filePath);
        }
        /// <summary>
        /// Composes one image: the slice chart at the top left, the waterfall to its right, and the
        /// preview below the waterfall starting at x = 0. Example: a 200x400 slice, a 600x400
        /// waterfall and an 800x150 preview give an 800x550 bitmap with the waterfall at (200,0)
        /// and the preview at (0,400). Hidden parts with zero width or height are skipped.
        /// </summary>
        public System.Drawing.Bitmap DrawBitMap()
        {
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(m_VerticalSliceControl.Width + m_WaterFallControl.Width, m_WaterFallControl.Height + m_CommonPreview.Height);
            System.Drawing.Rectangle rect1 = new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), m_VerticalSliceControl.Size);
            System.Drawing.Rectangle rect2 = new System.Drawing.Rectangle(new System.Drawing.Point(m_VerticalSliceControl.Width, 0), m_WaterFallControl.Size);
            System.Drawing.Rectangle rect3 = new System.Drawing.Rectangle(new System.Drawing.Point(0, m_WaterFallControl.Height), m_CommonPreview.Size);
            if (m_VerticalSliceControl.Width > 0)
                m_VerticalSliceControl.DrawToBitmap(bitmap, rect1);
            m_WaterFallControl.DrawToBitmap(bitmap, rect2);
            if (m_CommonPreview.Height > 0)
                m_CommonPreview.DrawToBitmap(bitmap, rect3);
            System.Windows.Forms.Clipboard.SetImage(bitmap);
            return bitmap;
        }
        /// <summary>
        /// Opens the current user's Shell Folders key, uses its Desktop value as the dialog's
        /// initial folder, and offers five image formats. Returns an empty string unless the user
        /// confirms with OK.
        /// </summary>
        public string ImageSavePath()
        {
            string folder;
            string filePath;
            folders = OpenRegistryPath(Microsoft.Win32.Registry.CurrentUser,
                 "/Software/Microsoft/Windows/CurrentVersion/Explorer/Shell Folders");
            folder = folders.GetValue("Desktop").ToString();
            SaveFileDialog savefile = new System.Windows.Forms.SaveFileDialog();
            savefile.InitialDirectory = folder;
            savefile.Filter = "PNG文件(*.png)|*.png|JPG文件(*.jpg)|*.jpg|BMP文件(*.bmp)|*.bmp|GIF文件(*.gif)|*.gif|TIF文件(*.tif)|*.tif";
            if (savefile.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return "";
            filePath = savefile.FileName;
            return filePath;
        }
        /// <summary>
        /// Walks a slash-separated path one subkey at a time. The first character is dropped
        /// without checking, so the path must start with a separator. Example:
        /// "/Software/Microsoft" becomes "Software/Microsoft/"; the first pass opens Software and
        /// leaves "Microsoft/", and the second opens Microsoft and leaves an empty string, ending
        /// the loop. OpenSubKey returns null for a missing key, and the next step then throws.
        /// </summary>
        private Microsoft.Win32.RegistryKey OpenRegistryPath(Microsoft.Win32.RegistryKey root, string s)
        {
            s = s.Remove(0, 1) + "/";
            while (s.IndexOf("/") != -1)
            {
                root = root.OpenSubKey(s.Substring(0, s.IndexOf("/")));
                s = s.Remove(0, s.IndexOf("/") + 1);
            }
            return root;
        }
    /// <summary>
    /// Makes the preview chart select the current m_FFTSignal and sends commands 178 (false) and
    /// 111 (automatic scale). ReCreateSignal calls this again after every clone, so the preview
    /// always shows the current clone.
    /// </summary>
    private void SetHorizonChartSignal()
    {
        m_CommonPreview.ChangeSelectLine(m_FFTSignal, true);
        ViewControl.ExtFun.SendCmd(m_CommonPreview.GetChat(), 178, false, null);
        ViewControl.ExtFun.SendCmd(m_CommonPreview.GetChat(), 111, Display.SCALE_TYPE.SCALE_TYPE_AUTO, null);
    }
    /// <summary>
    /// Slice chart coordinates are forwarded unchanged because the slice sits at the left edge of
    /// the shared coordinate frame.
    /// </summary>
    private void m_VerticalSliceControl_MouseUp(object sender, MouseEventArgs e)
    {
        if (MouseUpEvent != null)
            MouseUpEvent(e);
    }
    private void m_VerticalSliceControl_MouseMove(object sender, MouseEventArgs e)
    {
        if (MouseMoveEvent != null)
            MouseMoveEvent(e);
    }
    private void m_VerticalSliceControl_MouseDown(object sender, MouseEventArgs e)
    {
        if (MouseDownEvent != null)
            MouseDownEvent(e);
    }
    /// <summary>
    /// Moves a waterfall point into the frame whose origin is the slice chart's left edge, the same
    /// layout DrawBitMap uses. Example: with a slice width of 200, a click at (30,40) becomes
    /// (230,40).
    /// </summary>
    private System.Drawing.Point GetWaterFallPoint(System.Drawing.Point point)
    {
        return new System.Drawing.Point(m_VerticalSliceControl.Width + point.X, point.Y);
    }
    /// <summary>
    /// A new MouseEventArgs is built with the shifted point, one click and zero wheel delta.
    /// </summary>
    private void m_WaterFallControl_MouseUp(object sender, MouseEventArgs e)
    {
        System.Drawing.Point point = GetWaterFallPoint(e.Location);
        if (MouseUpEvent != null)
            MouseUpEvent(new MouseEventArgs(e.Button, 1, point.X, point.Y, 0));
    }
    /// <summary>
    /// Unlike down and up events, moves are forwarded only in design mode.
    /// </summary>
    private void m_WaterFallControl_MouseMove(object sender, MouseEventArgs e)
    {
        if (!m_IsDesign)
            return;
        System.Drawing.Point point = GetWaterFallPoint(e.Location);
        if (MouseMoveEvent != null)
            MouseMoveEvent(new MouseEventArgs(e.Button, 1, point.X, point.Y, 0));
    }
    private void m_WaterFallControl_MouseDown(object sender, MouseEventArgs e)
    {
        System.Drawing.Point point = GetWaterFallPoint(e.Location);
        if (MouseDownEvent != null)
            MouseDownEvent(new MouseEventArgs(e.Button, 1, point.X, point.Y, 0));
    }
    /// <summary>
    /// Forwards a new KeyEventArgs built from the same KeyData.
    /// </summary>
    private void m_WaterFallControl_KeyDown(object sender, KeyEventArgs e)
    {
        if (KeyDownEvent != null)
            KeyDownEvent(new KeyEventArgs(e.KeyData));
    }
    /// <summary>
    /// This property and those that follow read and write the waterfall's chart style directly.
    /// Getters never check for null, so they need InitChart to have run.
    /// </summary>
    public float OrderUpLimit
    {
        get { return m_WaterFallControl.GetChartStyle().XJieCiMax; }
        set { m_WaterFallControl.GetChartStyle().XJieCiMax = value; }
    }
    public double OrderOffset
    {
        get { return m_WaterFallControl.GetChartStyle().JieCiOffset; }
        set { m_WaterFallControl.GetChartStyle().JieCiOffset = value; }
    }
    public double DefaultZMax
    {
        get { return m_WaterFallControl.GetChartStyle().DefaultZMax; }
        set { m_WaterFallControl.GetChartStyle().DefaultZMax = value; }
    }
    public double DefaultZMin
    {
        get { return m_WaterFallControl.GetChartStyle().DefaultZMin; }
        set { m_WaterFallControl.GetChartStyle().DefaultZMin = value; }
    }
    /// <summary>
    /// The setter stores the value first and then reads it back through the getter to send command
    /// 147 to the preview, so both charts get the same reference.
    /// </summary>
    public double dBreference
    {
        get { return m_WaterFallControl.GetChartStyle().dBReference; }
        set
        {
            m_WaterFallControl.GetChartStyle().dBReference = value;
            ViewControl.ExtFun.SendCmd(m_CommonPreview.GetChat(), 147, dBreference, null);
            m_WaterFallControl.Invalidate();
        }
    }
    public int? m_SpectrumType
    {
        get { return m_WaterFallControl.GetChartStyle().SpectrumType; }
        set { m_WaterFallControl.GetChartStyle().SpectrumType = value; }
    }
    public bool IsAnalysis
    {
        get { return m_WaterFallControl.GetChartStyle().IsAnalysis; }
        set { m_WaterFallControl.GetChartStyle().IsAnalysis = value; }
    }
    /// <summary>
    /// The setter is skipped when the waterfall is absent, but the getter dereferences it without a
    /// check. The same holds for the properties below.
    /// </summary>
    public bool IsAutoZAxis
    {
        get { return m_WaterFallControl.IsAutoZAxis; }
        set
        {
            if (m_WaterFallControl != null)
                m_WaterFallControl.IsAutoZAxis = value;
        }
    }
    public bool IsInputZ
    {
        get { return m_WaterFallControl.IsInputZ; }
        set
        {
            if (m_WaterFallControl != null)
                m_WaterFallControl.IsInputZ = value;
        }
    }
    public int XSelectIndex
    {
        get { return m_WaterFallControl.XSelectIndex; }
        set
        {
            if (m_WaterFallControl != null)
                m_WaterFallControl.XSelectIndex = value;
        }
    }
    public int YSelectIndex
    {
        get { return m_WaterFallControl.YSelectIndex; }
        set
        {
            if (m_WaterFallControl != null)
                m_WaterFallControl.YSelectIndex = value;
        }
    }
    public float ManualMinX
    {
        get { return m_WaterFallControl.GetChartStyle().SetXMin; }
        set
        {
            if (m_WaterFallControl != null)
                m_WaterFallControl.GetChartStyle().SetXMin = value;
        }
    }
    public float ManualMaxX
    {
        set
        {
            if (m_WaterFallControl != null)
                m_WaterFallControl.GetChartStyle().SetXMax = value;
        }
        get { return m_WaterFallControl.GetChartStyle().SetXMax; }

    }
    public float ManualMinZ
    {
        get { return m_WaterFallControl.GetChartStyle().SetZMin; }
        set
        {
            if (m_WaterFallControl != null)
                m_WaterFallControl.GetChartStyle().SetZMin = value;
        }
    }
    public float ManualMaxZ
    {
        get { return m_WaterFallControl.GetChartStyle().SetZMax; }
        set
        {
            if (m_WaterFallControl != null)
                m_WaterFallControl.GetChartStyle().SetZMax = value;
        }
    }
    public float ManualMinY
    {
        get { return m_WaterFallControl.GetChartStyle().SetYMin; }
        set
        {
            if (m_WaterFallControl != null)
                m_WaterFallControl.GetChartStyle().SetYMin = value;
        }
    }
    public float ManualMaxY
    {
        get { return m_WaterFallControl.GetChartStyle().SetYMax; }
        set
        {
            if (m_WaterFallControl != null)
                m_WaterFallControl.GetChartStyle().SetYMax = value;
        }
    }
    /// <summary>
    /// Writes the chart style's YMin and repaints. SetData and the slice handler use this as the
    /// lower Y bound.
    /// </summary>
    public float YDefaultMin
    {
        get { return m_WaterFallControl.GetChartStyle().YMin; }
        set
        {
            if (m_WaterFallControl != null)
            {
                m_WaterFallControl.GetChartStyle().YMin = value;
                m_WaterFallControl.Invalidate();
            }
        }
    }
    /// <summary>
    /// The setter casts to int before storing. Example: 99.7 is stored as 99.
    /// </summary>
    public float YDefaultMax
    {
        get { return m_WaterFallControl.GetChartStyle().YMax; }
        set
        {
            if (m_WaterFallControl != null)
            {
                m_WaterFallControl.GetChartStyle().YMax = (int)value;
                m_WaterFallControl.Invalidate();
            }
        }
    }
    Display.StyleParamter m_StyleParam;
    /// <summary>
    /// Maps ClrChartPanel to both backgrounds, ClrXAxis to the labels and to all slice axis title
    /// and scale fonts, ClrGrid to the grids, and ClrAxis to the waterfall axis lines. The preview
    /// always gets the style and ReSetStyleParam, and the waterfall is always repainted; those last
    /// steps are outside the null checks.
    /// </summary>
    public Display.StyleParamter StyleParam
    {
        set
        {
            m_StyleParam = value;
            if (m_WaterFallControl != null)
            {
                this.m_WaterFallControl.BackColor = m_StyleParam.ClrChartPanel;
                this.m_WaterFallControl.GetChartStyle().LabelColor = m_StyleParam.ClrXAxis;
                this.m_WaterFallControl.GetChartStyle().GridStyle.LineColor = m_StyleParam.ClrGrid;
                this.m_WaterFallControl.GetChartStyle().AxisStyle.LineColor = m_StyleParam.ClrAxis;
            }
            if (m_VerticalSliceControl != null)
            {
                this.m_VerticalSliceControl.GetBackColor = m_StyleParam.ClrChartPanel;
                this.m_VerticalSliceControl.GetLabelColor = m_StyleParam.ClrXAxis;
                this.m_VerticalSliceControl.GetGridColor = m_StyleParam.ClrGrid;
                m_VerticalSliceControl.GetGraphPane().XAxis.Title.FontSpec.FontColor = m_StyleParam.ClrXAxis;
                this.m_VerticalSliceControl.GetGraphPane().XAxis.Scale.FontSpec.FontColor = m_StyleParam.ClrXAxis;
                m_VerticalSliceControl.GetGraphPane().YAxis.Title.FontSpec.FontColor = m_StyleParam.ClrXAxis;
                this.m_VerticalSliceControl.Invalidate();
            }
            this.m_CommonPreview.GetChat().SetStyleParam(m_StyleParam);
            this.m_CommonPreview.GetChat().ReSetStyleParam();
            this.m_WaterFallControl.Invalidate();
        }
        get
        {
            return m_StyleParam;
        }
    }
    /// <summary>
    /// The setter stores the type before calling ReCreateSignal, because CreateBlockSignal reads
    /// XAxisType to decide whether to add the rpm name and unit. The getter returns 0 while the
    /// waterfall is absent.
    /// </summary>
    public int XAxisType
    {
        get
        {
            if (m_WaterFallControl == null)
                return 0;
            return m_WaterFallControl.GetChartStyle().XAxisType;
        }
        set
        {
            if (m_WaterFallControl != null)
            {
                m_WaterFallControl.GetChartStyle().XAxisType = value;
                ReCreateSignal();
                m_WaterFallControl.Invalidate();
            }
        }
    }
    /// <summary>
    /// Keeps the waterfall style and the slice chart on the same signal type. Each one is checked
    /// for null separately.
    /// </summary>
    public int SelectSignalType
    {
        get { return m_WaterFallControl.GetChartStyle().SignalType; }
        set
        {
            if (m_WaterFallControl != null)
            {
                m_WaterFallControl.GetChartStyle().SignalType = value;
            }
            if (m_VerticalSliceControl != null)
            {
                m_VerticalSliceControl.CurrentSignalType = value;
            }
        }
    }

    public void SetSourceSignal(Signal signal)
    {

    }
    /// <summary>
    /// A null selection clears the slice chart. Each Point3 becomes a pair with X = Z, Y = Y and Z
    /// = W, so the slice plots amplitude against line position. For types 39 and 184 the slice Y
    /// axis takes the waterfall's Y range and the points are sorted by Y. Otherwise the Y maximum
    /// becomes the last index when there is more than one point; a single point leaves the scale as
    /// it was.
    /// </summary>
    private void m_WaterFallControl_SelectXAxisChanged(Point3[] selectxpoints)
    {
        if (selectxpoints == null)
        {
            m_VerticalSliceControl.DrawLine(null);
            return;
        }
        PointPairList pointList = new PointPairList();
        for (int i = 0; i < selectxpoints.Length; i++)
        {
            double y = selectxpoints[i].Y;
            double x = selectxpoints[i].Z;
            if (Linear == AXIS_Y_TYPE.AXIS_YTYPE_LOG)
            {
                // Keeps values positive on a log axis. Example: 0 and 5e-9 both become 1e-6, while
                // 1e-7 is kept.
                if (x < 0.00000001)
                    x = 0.000001;
            }
            double z = selectxpoints[i].W;
            pointList.Add(x, y, z);
        }
        if (m_SourceSignal.GetSignalType() == 39 || m_SourceSignal.GetSignalType() == 184)
        {
            m_VerticalSliceControl.GetGraphPane().YAxis.Scale.Max = YDefaultMax;
            m_VerticalSliceControl.GetGraphPane().YAxis.Scale.Min = (double)YDefaultMin;
            pointList.Sort(Sort);
        }
        else if (pointList.Count > 1)
        {
            m_VerticalSliceControl.GetGraphPane().YAxis.Scale.Max = pointList.Count - 1;
        }
        m_VerticalSliceControl.GetGraphPane().YAxisDigital = this.YDigits;
        m_VerticalSliceControl.GetGraphPane().XAxisDigital = this.ZDigits;
        m_VerticalSliceControl.DrawLine(pointList);
    }

    /// <summary>
    /// Ascending comparer on Y with ties returning 0. It is picked for PointPairList.Sort, while
    /// the FFTData overload below is picked for List&lt;FFTData&gt;.Sort.
    /// </summary>
    private int Sort(PointPair p1, PointPair p2)
    {
        if (p1.Y > p2.Y)
        {
            return 1;
        }
        else if (p1.Y < p2.Y)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }
    /// <summary>
    /// Ascending comparer on YData, used by SetData to order lines for types 39 and 184.
    /// </summary>
    private int Sort(FFTData p1, FFTData p2)
    {
        if (p1.YData > p2.YData)
        {
            return 1;
        }
        else if (p1.YData < p2.YData)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }
    /// <summary>
    /// The buffer is cleared first, so an empty line still fires a change event that blanks the
    /// preview. Next it may rebuild the clone, and it flags type 39 as order data and type 11 with
    /// a "Type" parameter of 5 as complex. If GetData yields nothing, it returns without firing.
    /// For order data the preview's X range is set from the line's minimum and maximum X.
    /// </summary>
    private void m_WaterFallControl_DrawLineDataChange(FFTData fftData)
    {
        float[] dts;
        float[] dtx;
        int Count;
        m_FFTSignal.ResetBuffer();
        if (fftData.XData == null || fftData.XData.Length == 0)
        {
            m_FFTSignal.FireDataChangedEvent(false);
            return;
        }

        CheckSignalInfoChanged();
        bool isOrderFFTSiganl = m_SourceSignal.GetSignalType() == 39;
        bool isFFTComplex = false;
        if (m_SourceSignal.GetSignalType() == 11)
        {
            object objChannel = null;
            m_SourceSignal.GetParamValue("Type", null, out objChannel);
            if (objChannel != null && ExtFun.ToInt(objChannel.ToString()) == 5)
                isFFTComplex = true;
        }

        GetData(isOrderFFTSiganl, isFFTComplex, fftData.XData, fftData.ZData, out dtx, out dts, out Count);
        if (Count == 0)
            return;
        m_FFTSignal.SaveBlockDataToBuffer(0, Count, dts, dtx, false, false);
        m_FFTSignal.FireDataChangedEvent(false);
        if (isOrderFFTSiganl)
        {
            double minX = Enumerable.Min<float>(fftData.XData);
            double maxX = Enumerable.Max<float>(fftData.XData);
            ViewControl.ExtFun.SendCmd(m_CommonPreview.GetChat(), 118, minX, maxX);
        }
    }
    /// <summary>
    /// Order data reads the newest block, from the buffer when real-time and from file otherwise.
    /// It then finds the line's first and last X values in the orders by exact float equality; the
    /// last match wins. Slots minIndex to maxIndex of the interleaved value array are overwritten
    /// with the line's values, each followed by 0. Example: indexes 3 to 5 write yData[6], [8] and
    /// [10], and zero [7], [9] and [11]. The returned arrays are the ones that were read.
    /// </summary>
    private void GetData(bool isOrderFFTSiganl, bool isFFTComplex, float[] xTempData, float[] yTempData, out float[] xData, out float[] yData, out int blockCount)
    {
        if (isOrderFFTSiganl)
        {
            int maxBlockIndex = m_SourceSignal.GetBufferMaxBlockIndex();
            float[] orders = null;
            float[] values = null;
            int count = 0;
            if (m_SourceSignal.IsRealTime())
                count = m_SourceSignal.ReadBlockDataFromBuffer(maxBlockIndex, 0, m_SourceSignal.GetMaxScreenSize(), ref values, ref orders);
            else
                count = m_SourceSignal.ReadBlockDataFromFile(maxBlockIndex, 0, m_SourceSignal.GetMaxScreenSize(), ref values, ref orders);
            if (count <= 0)
            {
                blockCount = 0;
                xData = null;
                yData = null;
                return;
            }
            int minIndex = -1;
            int maxIndex = -1;
            float minOrder = xTempData[0];
            float maxOrder = xTempData[xTempData.Length - 1];
            for (int orderindex = 0; orderindex < orders.Length; orderindex++)
            {
                if (orders[orderindex] == minOrder)
                    minIndex = orderindex;
                if (orders[orderindex] == maxOrder)
                    maxIndex = orderindex;
            }
            // If either end of the line is missing from the block's orders, the method returns a
            // zero count and the caller skips the save.
            if (minIndex == -1 || maxIndex == -1)
            {
                blockCount = 0;
                xData = null;
                yData = null;
                return;
            }
            blockCount = count;
            xData = orders;
            yData = values;
            int j = 0;
            for (int i = minIndex; i <= maxIndex; i++)
            {
                yData[2 * i] = yTempData[j];
                yData[2 * i + 1] = 0f;
                j++;
            }
        }
        else
        {
            if (isFFTComplex)
            {
                // Complex layout: the array has twice the length, values go in the even slots, and
                // the odd slots keep their default 0. Example: 4 points give 8 slots, with values
                // at 0, 2, 4 and 6.
                blockCount = xTempData.Length;
                xData = new float[blockCount];
                Array.Copy(xTempData, 0, xData, 0, blockCount);
                yData = new float[blockCount * 2];
                for (int i = 0; i < blockCount; i++)
                    yData[2 * i] = yTempData[i];
            }
            else
            {
                // Real data is copied straight across. yTempData must be at least as long as
                // xTempData.
                blockCount = xTempData.Length;
                xData = new float[blockCount];
                Array.Copy(xTempData, 0, xData, 0, blockCount);
                yData = new float[blockCount];
                Array.Copy(yTempData, 0, yData, 0, blockCount);
            }
        }
    }
    /// <summary>
    /// Rebuilds the clone when the block-size flag is set, clearing the flag first. Otherwise, for
    /// clone types 11 and 12, it rebuilds when the SpectrumType parameter of the clone differs from
    /// the source's. The flag path skips the comparison.
    /// </summary>
    private void CheckSignalInfoChanged()
    {
        bool isChanged = false;
        if (this.m_IsAnalysisBlockSizeChanged == true)
        {
            this.m_IsAnalysisBlockSizeChanged = false;
            isChanged = true;
        }
        else if (m_FFTSignal.GetSignalType() == 11 || m_FFTSignal.GetSignalType() == 12)
        {
            object obj = null, val;
            m_FFTSignal.GetParamValue("SpectrumType",null, out obj);
            m_SourceSignal.GetParamValue("SpectrumType",null, out val);
            int fftSpectrumType = ExtFun.ToInt(obj.ToString());
            int sourceSpectrumType = ExtFun.ToInt(val.ToString());
            if (fftSpectrumType != sourceSpectrumType)
                isChanged = true;
        }
        if (isChanged == true)
        {
            ReCreateSignal();
        }
    }
    /// <summary>
    /// Clones the source signal. When XAxisType is above 0 it adds "_rpm" to the name and sets the
    /// X unit to rpm. The clone always starts red.
    /// </summary>
    private Signal CreateBlockSignal(Signal sourceSignal)
    {
        Signal blockSignal = sourceSignal.Clone(null);
        if (XAxisType > 0)
        {
            blockSignal.ChangeSignalName(blockSignal.GetName() + "_rpm");
            blockSignal.SetXUnit("rpm");
        }
        blockSignal.SetColor(System.Drawing.Color.Red.ToArgb());
        return blockSignal;
    }
    /// <summary>
    /// The old clone is unhooked before it is replaced, so it stops updating colours.
    /// SetHorizonChartSignal runs after the swap, so the preview selects the new clone.
    /// </summary>
    private void ReCreateSignal()
    {
        m_FFTSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(m_FFTSignal_EventBaseChanged);
        m_FFTSignal = CreateBlockSignal(m_SourceSignal);
        m_FFTSignal.EventBaseChanged += new EventHandler<SignalEventArgs>(m_FFTSignal_EventBaseChanged);
        this.SetHorizonChartSignal();
    }
    /// <summary>
    /// Returns true when ORDER_UPLIMIT or ORDER_RESOLUTION differs between the clone and the
    /// source.
    /// </summary>
    private bool CheckIsNeedReCloneSignal()
    {
        int fftUpLimit, fftCycleCount, sourceUpLimit, sourceCycleCount;
        GetOrderUpLimitAndCycleCount(m_FFTSignal, out fftUpLimit, out fftCycleCount);
        GetOrderUpLimitAndCycleCount(m_SourceSignal, out sourceUpLimit, out sourceCycleCount);
        if (fftUpLimit != sourceUpLimit || fftCycleCount != sourceCycleCount)
        {
            return true;
        }
        return false;
    }
    /// <param name="signal"></param>
    /// <param name="OrderUpLimit"></param>
    /// <param name="OrderCycleCount"></param>
    private void GetOrderUpLimitAndCycleCount(Signal signal, out int OrderUpLimit, out int OrderCycleCount)
    {
        object val = null;
        signal.GetParamValue("ORDER_UPLIMIT",null, out val);
        OrderUpLimit = ExtFun.ToInt(val.ToString());
        object valValue = null;
        signal.GetParamValue("ORDER_RESOLUTION",null, out valValue);
        OrderCycleCount = ExtFun.ToInt(valValue.ToString());
    }
    /// <summary>
    /// Stored as the chart style's XYAngle, followed by a repaint.
    /// </summary>
    public float XYScale
    {
        get {return m_WaterFallControl.GetChartStyle().XYAngle; }
        set
        {
            m_WaterFallControl.GetChartStyle().XYAngle = value;
            m_WaterFallControl.Invalidate();
        }
    }

    /// <summary>
    /// Raised by both charts' handlers. Waterfall coordinates are shifted by the slice width first.
    /// </summary>
    public event Action<MouseEventArgs> MouseMoveEvent;

    public event Action<MouseEventArgs> MouseDownEvent;

    public event Action<MouseEventArgs> MouseUpEvent;

    public event Action<KeyEventArgs> KeyDownEvent;

    public event RoutedEventHandler AllowMaxCountChanged;



    /// <summary>
    /// The flag gates mouse-move forwarding. It is passed on to the preview, and design mode turns
    /// off the waterfall's own mouse and keyboard operations.
    /// </summary>
    public void SetDesigner(bool bDesign)
    {
        this.m_IsDesign = bDesign;
        if (m_CommonPreview != null)
        {
            m_CommonPreview.SetDesigner(bDesign);
        }
        if (m_WaterFallControl != null)
        {
            m_WaterFallControl.GetChartStyle().IsMouseAndKeyOperate = !bDesign;
        }
    }
    #endregion

    /// <summary>
    /// Sizes a three-by-three grid. The first column and its 5-pixel neighbour get width only when
    /// the vertical slice is on; the third row and the 5-pixel second row get height only when the
    /// horizontal slice is on. Hidden tracks get 0 pixels. Example: with both slices on, the third
    /// column gets 0.8 and the first row 0.75 of the space left after the two 5-pixel tracks.
    /// </summary>
    private void ShowControl()
    {
        if (_IsHorizonSlice)
        {
            if (_IsVerticalSlice)
            {
                firstRow.Height = new System.Windows.GridLength(0.75, System.Windows.GridUnitType.Star);
                firstColumn.Width = new GridLength(0.2, GridUnitType.Star);
                secondRow.Height = new System.Windows.GridLength(5, GridUnitType.Pixel);
                secondColumn.Width = new GridLength(5, GridUnitType.Pixel);
                thirdRow.Height = new System.Windows.GridLength(0.25, GridUnitType.Star);
                thirdColumn.Width = new GridLength(0.8, GridUnitType.Star);
            }
            else
            {
                firstRow.Height = new System.Windows.GridLength(0.75, System.Windows.GridUnitType.Star);
                secondRow.Height = new System.Windows.GridLength(5, GridUnitType.Pixel);
                thirdRow.Height = new System.Windows.GridLength(0.25, GridUnitType.Star);
                firstColumn.Width = new GridLength(0, GridUnitType.Pixel);
                secondColumn.Width = new GridLength(0, GridUnitType.Pixel);
                thirdColumn.Width = new GridLength(1, GridUnitType.Star);
            }
        }
        else
        {
            if (_IsVerticalSlice)
            {
                firstRow.Height = new System.Windows.GridLength(1, GridUnitType.Star);
                secondRow.Height = new System.Windows.GridLength(0, GridUnitType.Pixel);
                thirdRow.Height = new System.Windows.GridLength(0, GridUnitType.Pixel);
                firstColumn.Width = new GridLength(0.2, GridUnitType.Star);
                secondColumn.Width = new GridLength(5, GridUnitType.Pixel);
                thirdColumn.Width = new GridLength(0.8, GridUnitType.Star);
            }
            else
            {
                firstRow.Height = new System.Windows.GridLength(1, GridUnitType.Star);
                secondRow.Height = new System.Windows.GridLength(0, GridUnitType.Pixel);
                thirdRow.Height = new System.Windows.GridLength(0, GridUnitType.Pixel);
                firstColumn.Width = new GridLength(0, GridUnitType.Pixel);
                secondColumn.Width = new GridLength(0, GridUnitType.Pixel);
                thirdColumn.Width = new GridLength(1, GridUnitType.Star);
            }
        }
    }
}
}
