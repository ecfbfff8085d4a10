/*
 * Holds the state and layout of a single-signal preview strip made of a clickable left panel, a
 * central data panel and a right panel. The designer code builds these panels, and the constructor
 * adds a separate playback timer and a resize handler for the data panel. Accessors expose the
 * signal's time span, the instant index and a user-selected window stored as seconds offset from
 * m_starttime. Playback moves a yellow-line position through that window on each timer tick and
 * reports every step as sample counts through PlayingBack. It stops once the position crosses
 * either edge of the window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Algorithm;
using System.Threading;
using System.Timers;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PreviewControl
{
    public partial class DataPreview : ViewControl.CommonControl, IDataPreview
    {
        /// <summary>
        /// InitializeComponent must run before the Resize subscription, because DataPanel is only
        /// created inside it and would still be null otherwise.
        /// </summary>
        public DataPreview()
        {
            InitializeComponent();
            // This playback timer is separate from the designer's 30 ms m_timer. Its interval is
            // not set here, so it keeps the Timer default until changed elsewhere.
            m_Backtimer = new System.Windows.Forms.Timer();
            m_Backtimer.Tick += new EventHandler(m_Backtimer_Tick);
            DataPanel.Resize += new EventHandler(EventOnDataPanelResize);
        }

        #region Consts
        /// <summary>
        /// Mode values held in m_CurType. ChangeCurTypeToDefault is the only shown code that writes
        /// one of them back.
        /// </summary>
        private const int TRIGGER_DEFAULT = 0;
        private const int TRIGGER_PREVIEW = 1;
        private const int TRIGGER_NEXT = 2;
        private const int TRIG_PREVIEW_NEXT = 3;
        private const int offsetx = 5;
        private const int offsety = 5;
        /// <summary>
        /// Same value as the initial m_dotCount.
        /// </summary>
        protected const int m_maxdotCount = 3000000;
        private const string XML_DATAPREVIEW        = "DataPreView";
        private const string XML_RUNSERIALNUMBER    = "RunSerialNumber";
        private const string XML_SIGNALTYPE         = "SignalType";
        private const string XML_SIGNAL_SERIALNUMBER= "SignalSerialNumber";
        private const string XML_INSTANTINDEX       = "InstantIndex";
        private const string XML_BEGINTIME          = "BeginTime";
        private const string XML_ENDTIME            = "EndTime";
        private const string XML_YELLOWPOS          = "YellowLine";
        private const string XML_SAVEINDEX = "SaveDataIndex";
        private const int intervalLength = 10;
        #endregion
       
        #region Events
        public DataUpdate _dataupdate;
        public DataPosChange _dataPos ;

        public event EventHandler PlayBackFinished;
        public event EventHandler PlayBackBegin;
        /// <summary>
        /// Raised on each playback tick with the instant index, the yellow-line position converted
        /// to a sample number, and the step length in samples.
        /// </summary>
        public event Action<int, long, int> PlayingBack;
        public event Action<string, bool> SignalSelectChanged;
        #endregion

        #region CtrlProperties
        private System.Windows.Forms.Timer m_Backtimer;
        /// <summary>
        /// Seconds added to m_userYellowLine on each playback tick. A negative value moves the line
        /// backwards until it falls below the user begin time.
        /// </summary>
        private double m_playbackinterval;
        private float m_speed;
        private PreViewState m_PreViewState;

        protected bool m_isNull
        { get; set; }
        /// <summary>
        /// Wraps m_maxValue; PMinValue below wraps m_minValue in the same way.
        /// </summary>
        protected double pMaxValue
        {
            get { return m_maxValue; }
            set { m_maxValue = value; }
        }
        protected double PMinValue
        {
            get { return m_minValue; }
            set { m_minValue = value; }
        }

        #endregion

        #region Members
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer m_timer;
        private System.Windows.Forms.Panel RightPanel;
        private System.Windows.Forms.Panel leftpanel;
        private DHUserControl DataPanel;
        private System.Windows.Forms.Panel panel123;
        protected Graphics g            = null;
        protected DateTime m_lastmovedt = DateTime.Now;
        protected double m_lastmessagetime;
        protected Thread m_td           = null;
        protected int m_dotCount        = 3000000;
        protected string m_strRunSerialNumber;
        protected Signal m_signal       = null;
        protected Color m_lineclr       = Color.White;
        protected Pen m_linepen         = new Pen(Color.Red, 2);
        protected Pen m_borderPen       = new Pen(Color.FromArgb(65, 68, 69));
        protected Pen m_selborderPen    = new Pen(Color.FromArgb(237, 68, 69));
        protected Pen m_cgborderPen     = new Pen(Color.FromArgb(0, 68, 69));
        protected Brush m_backbrush = new SolidBrush(Color.FromArgb(20, 20, 20));
        protected Brush m_fontbrush = new SolidBrush(Color.FromArgb(200, 68, 0));
        private int m_nInstantCount     = 0;
        protected int m_nIntantIndex    = 0;
        protected bool m_bIsContinue    = false;
        protected List<DATAPOS> m_lstNoDataInfo;
        public List<DATAPOS> m_lstSaveDataInfo;
        private double m_SignalStartTime,   m_SignalEndTime;
        /// <summary>
        /// m_starttime is the base that GetUserBegin and GetUserEnd add the user offsets to.
        /// </summary>
        public DateTime m_endtime   ,   m_starttime;
        public long m_nStartNoDataCount = 0;
        


        public float m_SampleFreq = 0;

        protected long m_TotalCount;
        private float m_fltXStartValue;
        private PointF[] m_LinePels = new PointF[] { new PointF(0, 0), new PointF(0, 0), new PointF(0, 0), new PointF(0, 0) };
        private PointF[] m_LineData = new PointF[] { new PointF(0, 0), new PointF(0, 0), new PointF(0, 0), new PointF(0, 0) };
        private List<System.Drawing.Rectangle> m_lstNoDataPels = new List<System.Drawing.Rectangle>();
        /// <summary>
        /// The user window's begin and end, held as seconds relative to m_starttime.
        /// </summary>
        private double __usebegintime;
        private double __useendtime;
        /// <summary>
        /// Playback position in the same seconds-from-m_starttime units as the user window. The
        /// tick handler keeps it inside that window.
        /// </summary>
        protected double m_userYellowLine = 0;
        private int m_SaveDataInfoIndex = -1;
        private int m_CurType = TRIGGER_DEFAULT;
        protected bool m_bSignalDataMax = false;
        protected double m_maxValue = 0;
        protected double m_minValue = 0;
        private int MouseDownX;
        private double m_MouseDownLeftMoveStartTime;
        private double m_MouseDownUseSelectTime;
        protected int _x;
        protected bool isSelected;
        private double m_temend;
        protected bool m_isline = false;
        protected bool m_leftmove = false;
        protected bool m_rightmove = false;
        protected bool m_ismove = false;
        private int m_left = 0; 
        private int m_right = 0;
        private bool m_bZoom = false;
        private int m_ZoomLeft = 0;
        private int m_ZoomRight = 0;
        private DrawButton[] m_drawbutton = null;
        public IFindSignal m_FindSignal;
        /// <summary>
        /// Win32 import that moves the mouse cursor to the given screen coordinates.
        /// </summary>
        [DllImport("User32.dll")]
        static extern bool SetCursorPos(int x, int y);

        protected Bitmap m_bmpNav1, m_bmpNav2, m_bmpNav3, m_bmpNav4;
        #endregion

        #region 方法
        /// <summary>
        /// Disposes the designer container, which owns m_timer because it was created with
        /// components, and then defers to the base control.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Code generated by the Windows Form Designer

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_timer = new System.Windows.Forms.Timer(this.components);
            this.RightPanel = new System.Windows.Forms.Panel();
            this.panel123 = new System.Windows.Forms.Panel();
            this.leftpanel = new System.Windows.Forms.Panel();
            this.DataPanel = new DHUserControl();
            this.RightPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_timer
            // 
            this.m_timer.Interval = 30;
            this.m_timer.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // RightPanel
            // 
            this.RightPanel.BackColor = System.Drawing.Color.Black;
            this.RightPanel.Controls.Add(this.panel123);
            this.RightPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.RightPanel.Location = new System.Drawing.Point(655, 0);
            this.RightPanel.Name = "RightPanel";
            this.RightPanel.Size = new System.Drawing.Size(30, 32);
            this.RightPanel.TabIndex = 0;
            this.RightPanel.Text = "123";
            // 
            // panel123
            // 
            this.panel123.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel123.Location = new System.Drawing.Point(0, 0);
            this.panel123.Name = "panel123";
            this.panel123.Size = new System.Drawing.Size(30, 32);
            this.panel123.TabIndex = 0;
            this.panel123.Click += new EventHandler(Right_Click);
            this.panel123.Paint += new PaintEventHandler(panel123_Paint);
            // 
            // leftpanel
            // 
            this.leftpanel.BackColor = System.Drawing.Color.White;
            this.leftpanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.leftpanel.Location = new System.Drawing.Point(0, 0);
            this.leftpanel.Margin = new System.Windows.Forms.Padding(0);
            this.leftpanel.Name = "leftpanel";
            this.leftpanel.Size = new System.Drawing.Size(58, 32);
            this.leftpanel.TabIndex = 1;
            this.leftpanel.Paint += new System.Windows.Forms.PaintEventHandler(this.leftpanel_Paint);
            this.leftpanel.MouseClick += new MouseEventHandler(leftpanel_MouseClick);
            // 
            // DataPanel
            // 
            this.DataPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DataPanel.Location = new System.Drawing.Point(58, 0);
            this.DataPanel.Name = "DataPanel";
            this.DataPanel.Size = new System.Drawing.Size(597, 32);
            this.DataPanel.TabIndex = 2;
            this.DataPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.DataPanel_Paint);
            this.DataPanel.MouseDown += new MouseEventHandler(DataPanel_MouseDown);
            this.DataPanel.MouseMove += new MouseEventHandler(DataPanel_MouseMove);
            this.DataPanel.MouseUp += new MouseEventHandler(DataPanel_MouseUp);
            this.DataPanel.MouseLeave += new EventHandler(DataPanel_MouseLeave);
            // 
            // DataPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ContextMenuStrip = null;
            this.Controls.Add(this.DataPanel);
            this.Controls.Add(this.leftpanel);
            this.Controls.Add(this.RightPanel);
            this.ForeColor = System.Drawing.SystemColors.Control;
            this.Name = "DataPreview";
            this.Size = new System.Drawing.Size(685, 32);
            this.RightPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Common Methods
        #region 信号相关
        /// <summary>
        /// Returns true once a Signal has been assigned to m_signal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsLinkSignal()
        {
            if (m_signal == null) return false;
            else return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetCurType()
        {
            return m_CurType;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetIsSelected(bool isSel)
        {
            this.isSelected = isSel;
            this.DataPanel.Invalidate();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Init()
        {
            // Centres panel123 inside RightPanel using integer division of the leftover width and
            // height.
            this.panel123.Left = (RightPanel.Width - this.panel123.Width) / 2;
            this.panel123.Top = (RightPanel.Height - this.panel123.Height) / 2;
            // Only allocates four slots; every element starts as null until buttons are assigned.
            m_drawbutton = new DrawButton[4];
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsContinueSample()
        {
            return m_bIsContinue;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetSignalStartTime()
        {
            return m_SignalStartTime;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetSignalEndTime()
        {
            return m_SignalEndTime;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetSignalTotalTime()
        {
            // For example, a start of 2.0 and an end of 12.5 give 10.5.
            return m_SignalEndTime - m_SignalStartTime;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetIntantIndex()
        {
            return m_nIntantIndex;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetInstantCount()
        {
            return m_nInstantCount;
        }
        public double UserStartTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return __usebegintime; }
        }
        public double UserEndTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return __useendtime; }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPreViewState(PreViewState _PreViewState)
        {
            m_PreViewState = _PreViewState;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime GetUserBegin()
        {
            // Turns the stored offset into an absolute time, so an offset of 90 gives m_starttime
            // plus 90 seconds. GetUserEnd does the same with the end offset.
            return m_starttime.AddSeconds(__usebegintime);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime GetUserEnd()
        {
            return m_starttime.AddSeconds(__useendtime);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetUserSetTime()
        {
            // Length of the user window in seconds; a begin of 3 and an end of 8 give 5.
            return __useendtime - __usebegintime;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeCurTypeToDefault()
        {
            // The reset only happens when the mode is not already default and continuous sampling
            // is on. The left panel is then invalidated so it is repainted.
            if (GetCurType() != TRIGGER_DEFAULT && m_bIsContinue)
            {
                m_CurType = TRIGGER_DEFAULT;
                leftpanel.Invalidate();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_Backtimer_Tick(object sender, EventArgs e)
        {
            // The line advances before the report, so the event carries the new position. For
            // example, with an interval of 0.1, a rate of 1000 and a position of 5.0, the handler
            // reports sample 5100 and a step of 100, and the casts truncate any fractions.
            m_userYellowLine += m_playbackinterval;
            if (PlayingBack != null)
                PlayingBack(m_nIntantIndex, (long)(m_userYellowLine * m_SampleFreq), (int)(m_playbackinterval * m_SampleFreq));
            // Reaching or passing the end pins the line to the end time, stops the timer and calls
            // PlayOver.
            if (m_userYellowLine >= __useendtime)
            {
                m_userYellowLine = __useendtime;
                m_Backtimer.Stop();
                PlayOver();
            }
            else if (m_userYellowLine < __usebegintime)
            {
                // When the line moves backward below the begin time, it is pinned to the begin
                // time and playback stops in the same way.
                m_userYellowLine = __usebegintime;
                m_Backtimer.Stop();
                PlayOver();
            }
            // The panel is invalidated on every tick, including the last one, so the line is
            // redrawn at its clamped position.
            DataPanel.Invalidate();
            // The position-changed notification is sent after clamping, so listeners never see a
            // value outside the user window.
            FireYellowLinePosChangedEvent();
        }
        #endregion
        #endregion
        #endregion
    }

}
