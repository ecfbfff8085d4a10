/*
 * Hosts a chart renderer (a Chat) inside a WinForms user control: the Chat draws into an
 * off-screen bitmap, and the Paint handler copies that bitmap to the screen, optionally below a
 * 25-pixel title strip with maximize and close buttons. Mouse, keyboard and two-finger touch input
 * is forwarded to the Chat. When the title strip is shown, pointer coordinates are first moved up
 * by the strip height. Commands go out through ExtFun.SendCmd, and queries go through
 * ExtFun.QueryCmd, which leaves its answers in the shared m_QueyCmd object. The owner is told
 * about deletion and selection changes through events. SetChat must run before most forwarding
 * methods, and SetChartParam must run before the chart-type getters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;

using ObdeVio;
using Display;
using Common;
using Algorithm;
using Windows7.Multitouch.WinForms;
using ViewControl.Properties;
using Windows7.Multitouch;
using Windows7.Multitouch.Handler;

namespace ViewControl
{
    /// <summary>
    /// Base class for chart panels; most public hooks (InitControl, LoadLayOut, SaveLayOut,
    /// SetParamValue, ChangeSelectLine, GetMinContinueDataCount) do nothing or return a fixed
    /// default here, so subclasses override them to add behaviour.
    /// </summary>
    public class CommonControl : UserControl, IOrientation, IChat
    {
        
        #region Constant

        /// <summary>
        /// Size of each title-bar button and the gaps used by CalButtonPels to lay them out from
        /// the right edge of the client area.
        /// </summary>
        protected const int MaxCloseWidth = 31;
        protected const int MaxCloseHeight = 17;

        protected const int CloseRightMargin = 10;
        protected const int CloseTopMargin = 7;
        protected const int MaxRightMargin = 5;
        protected const int FrontRightMargin = 5;

        public const string PANEL = "Panel";

        public const string XML_PROJECTCHAT = "ProjectChat";
        public const string XML_PROJECTCHAT_SERIALNUMBER = "ProjectChatSerialNumber";
        public const string XML_MULTISCREEN = "MultiScreen";
        #endregion

        #region Field
        /// <summary>
        /// When true and no title is drawn, every mouse move resets the cursor to Cursors.Default
        /// before the Chat sees the move.
        /// </summary>
        public bool m_CanResetCursor = true;
        /// <summary>
        /// When true, a 25-pixel title strip sits above the chart, the chart bitmap is 25 pixels
        /// shorter, and every pointer position sent to the Chat is moved up by 25.
        /// </summary>
        protected bool m_IsDrawTitle = false;

        /// <summary>
        /// Button rectangles in client coordinates, recomputed by CalButtonPels on each title
        /// paint; hit tests in DealMaxCloseButton and DealMaxCloseMouseMove use the values from the
        /// latest paint.
        /// </summary>
        protected Rectangle m_MaxRect;
        protected Rectangle m_CloseRect;
        protected Rectangle m_Front;


        /// <summary>
        /// Selects the revert or blow-up icon and the matching tooltip text; set by
        /// ClickMaxOrRevert and refreshed from IsMax after each resize.
        /// </summary>
        protected bool m_IsMaxStateWindow = false;

        /// <summary>
        /// Geometry and z-order index saved by MemorizeInfo and put back when ClickMaxOrRevert
        /// restores the panel.
        /// </summary>
        private Point m_ptOriginLocation;
        private Size m_szOriginSize;
        private int m_nOriginIndex;

        /// <summary>
        /// Shared result holder for every QueryCmd call in this class; each query overwrites
        /// m_wParam and m_lParam, so a result must be read before the next query is issued.
        /// </summary>
        protected QueryCommand m_QueyCmd = new QueryCommand((int)Command_ID.ID_VIEW_QUERY_DRAW_LINE);

        /// <summary>
        /// Created in the constructor and disposed (then set to null) in CloseChat; the title
        /// bitmap is kept between paints and only reallocated when the client width changes.
        /// </summary>
        private ToolTip m_tooltip = null;
        private Bitmap m_TitleBitmap = null;
        #endregion

        #region Property
    
        /// <summary>
        /// Off-screen chart surface; CreateBitmap resizes it to GetChartRect, and CommonPaint sets
        /// it to null when allocation fails.
        /// </summary>
        private Bitmap m_Bitmap;
        public Bitmap ControlBitmap
        {
            set
            {
                m_Bitmap = value;
            }
            get
            {
                return m_Bitmap;
            }
        }

        protected bool m_Focus = true;

        /// <summary>
        /// Invalidates only when the value actually changes, so repeated assignments of the same
        /// value cause no repaint.
        /// </summary>
        public bool ControlFocus
        {
            get
            {
                return m_Focus;
            }
            set
            {
                if (value != m_Focus)
                {
                    m_Focus = value;
                    Invalidate();
                }
            }
        }
        public bool m_CanExportToWord = false;//是否可以写入报表

        //窗口对应的显示类
        protected Chat m_Chat;
        /// <summary>
        /// Kept aside rather than attached; BaseControl_MouseDown assigns it to ContextMenuStrip
        /// only when the pressed point lies on a data line.
        /// </summary>
        protected ContextMenuStrip m_ViewPopMenu;

        /// <summary>
        /// 是否在设计模式中
        /// </summary>
        protected bool m_IsDesigner = false;

        /// <summary>
        /// 数据预览
        /// </summary>
        protected IDataPreview m_DataPreView;

        /// <summary>
        /// Must be supplied through SetChartParam before GetChartType or GetSupportSignalType is
        /// called.
        /// </summary>
        protected ViewControlParam m_MathMethod;
        /// <summary>
        /// 是否是机组图的面板调用的
        /// </summary>
        protected bool m_IsProjectChat;

        /// <summary>
        /// Which title button the pointer is over; DrawButtons uses it to choose the checked or
        /// unchecked icon.
        /// </summary>
        private MousePositionRelativelyButton m_MousePosition = MousePositionRelativelyButton.Non;
        /// <summary>
        /// Cache of serial numbers, rebuilt on each GetSelectSignal call and never null after
        /// construction.
        /// </summary>
        public string[] m_SelSignalSerial = new string[0];
        protected string m_ProjectSerialNumber = "";

        /// <summary>
        /// Used only to defer panel deletion: DealClose starts it, and the first tick raises
        /// EventDelPanel from a later message-loop tick instead of from inside the mouse handler
        /// that saw the click.
        /// </summary>
        private Timer m_Timer;

        #endregion
        #region Initialization
        /// <summary>
        /// Created stopped with a 50 ms interval; only DealClose starts it.
        /// </summary>
        private void InitTimer()
        {
            m_Timer = new Timer();
            m_Timer.Interval = 50;
            m_Timer.Tick += m_Timer_Tick;
        }

        /// <summary>
        /// Registered with empty text; visible tips are shown and hidden by hand in
        /// DealMaxCloseMouseMove at the pointer position.
        /// </summary>
        private void CreateToolTip()
        {
            m_tooltip = new ToolTip();
            m_tooltip.SetToolTip(this, "");
        }
        #endregion

        #region     Virtual Function
        /// <summary>
        /// Copies the flag into the Chat when one is set. It then runs the resize handler directly
        /// so the Chat receives the new chart rectangle, which changes by 25 pixels of height, and
        /// so the maximize state is refreshed.
        /// </summary>
        public virtual void SetIsDrawTitle(bool isDrawTitle)
        {
            m_IsDrawTitle = isDrawTitle;
            Chat chat = GetChat();
            if (chat != null)
            {
                chat.m_IsDrawTitle = isDrawTitle;
            }
            BaseControl_Resize(null, null);
        }
        /// <summary>
        /// The title height 25 also appears as a literal in CreateTitleBitmap,
        /// DealTitleDoubleClick, GetPointOfChartImage, GetChartRect, DrawImage and DrawChartImage,
        /// so changing it means changing all of them.
        /// </summary>
        public int GetTitleHeight()
        {
            if (m_IsDrawTitle)
            {
                return 25;
            }
            return 0;
        }
        /// <summary>
        /// Lays buttons out right to left. For a client width of 300, the close button starts at x
        /// = 300 - 10 - 31 = 259, the max button at 259 - 31 - 5 = 223 and the third rectangle at
        /// 223 - 31 - 5 = 187, all at y = 7 with size 31x17.
        /// </summary>
        protected void CalButtonPels()
        {
            int rightX = ClientRectangle.Width;
            int width = MaxCloseWidth;
            int height = MaxCloseHeight;
            var closePoint = new Point { X = rightX - CloseRightMargin - width, Y = CloseTopMargin };

            var maxPoint = new Point { X = closePoint.X - width - MaxRightMargin, Y = closePoint.Y };
            var frontPoint = new Point { X = maxPoint.X - width - MaxRightMargin, Y = maxPoint.Y };
            m_MaxRect = new Rectangle(maxPoint.X, maxPoint.Y, width, height);
            m_CloseRect = new Rectangle(closePoint.X, closePoint.Y, width, height);
            m_Front = new Rectangle(frontPoint.X, frontPoint.Y, width, height);
        }

        /// <summary>
        /// Skips all title work when no title strip is drawn, so m_TitleBitmap may stay null in
        /// that mode.
        /// </summary>
        protected void CheckTitlePaint()
        {
            if (m_IsDrawTitle == false)
            {
                return;
            }
            TitlePaint();
        }

        /// <summary>
        /// Positions are computed first and the bitmap is resized next, so the buttons are drawn at
        /// the current width onto a bitmap of matching size.
        /// </summary>
        private void TitlePaint()
        {
            CalButtonPels();
            CreateTitleBitmap();
            DrawButtons();
        }

        private static bool IsColorEqual(Color color1, Color color2)
        {
            if (color1.A == color2.A
                && color1.R == color2.R
                && color1.G == color2.G
                && color1.B == color2.B)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fills the whole title bitmap with the Chat style's panel colour, then draws the maximize
        /// (or revert) icon and the close icon. The hover state picks the checked variant of each.
        /// Drawing exceptions are swallowed, and the Graphics is always disposed.
        /// </summary>
        private void DrawButtons()
        {
            // GetTitleColor reads the style from GetChat(), so a Chat must be set before the title
            // is drawn.
            Color clr = GetTitleColor();
            Graphics g = null;
            try
            {
                g = Graphics.FromImage(m_TitleBitmap);
                g.Clear(clr);

                Icon icon = null;
                #region draw max min state button
                if (m_IsMaxStateWindow)
                {
                    if (m_MousePosition == MousePositionRelativelyButton.BlowUpOrRevert)
                    {
                        icon = ViewControl.Properties.Resources.RevertCheckedIcon;
                    }
                    else
                    {
                        icon = ViewControl.Properties.Resources.RevertUnCheckedIcon;
                    }
                }
                else
                {
                    if (m_MousePosition == MousePositionRelativelyButton.BlowUpOrRevert)
                    {
                        icon = ViewControl.Properties.Resources.BlowCheckedIcon;
                    }
                    else
                    {
                        icon = ViewControl.Properties.Resources.BlowUnCheckedIcon;
                    }
                }
                g.DrawIcon(icon, m_MaxRect);
                #endregion

                #region draw close button

                Icon icon2 = null;
                if (m_MousePosition == MousePositionRelativelyButton.Close)
                {
                    icon2 = ViewControl.Properties.Resources.CloseCheckedIcon;
                }
                else
                {
                    icon2 = ViewControl.Properties.Resources.CloseUnCheckedIcon;
                }
                g.DrawIcon(icon2, m_CloseRect);
                #endregion
            }
            catch (Exception)
            {
            }
            finally
            {
                if (g != null)
                {
                    g.Dispose();
                }
            }
        }


        /// <summary>
        /// Width follows the client width and height is fixed at 25; CheckBitmap keeps the existing
        /// bitmap when both already match.
        /// </summary>
        private void CreateTitleBitmap()
        {
            int width = ClientRectangle.Width;
            int height = 25;
            CheckBitmap(ref m_TitleBitmap, width, height);
        }

        /// <summary>
        /// Only panels with a title strip are raised. Index 0 in a WinForms Controls collection is
        /// the top of the z-order, so nothing is done if the panel is already there.
        /// </summary>
        protected void ForceToFront()
        {
            if (!m_IsDrawTitle)
            {
                return;
            }
            int currentIndex = Parent.Controls.GetChildIndex(this);
            if (currentIndex == 0)
            {
                return;
            }
            Parent.Controls.SetChildIndex(this, 0);
        }

        /// <summary>
        /// Returns true when the point hit the max or close button and was handled, so the caller
        /// skips passing that click to the Chat.
        /// </summary>
        protected bool DealMaxCloseButton(Point point)
        {
            bool bRet = false;
            if (m_MaxRect.Contains(point))
            {
                bRet = true;
                ClickMaxOrRevert();
            }
            else if (m_CloseRect.Contains(point))
            {
                bRet = true;
                DealClose();
            }
            return bRet;
        }

        /// <summary>
        /// Virtual so subclasses can change closing; the base version only starts the
        /// deferred-deletion timer.
        /// </summary>
        protected virtual void DealClose()
        {
            m_Timer.Start();
        }

        /// <summary>
        /// Stopping first makes each DealClose produce exactly one EventDelPanel.
        /// </summary>
        void m_Timer_Tick(object sender, EventArgs e)
        {
            m_Timer.Stop();
            FireDelPanel();//调用自己的代理事件，通知自己删除
        }

        /// <summary>
        /// Works out which button the pointer is over (only when a title is drawn) and shows a
        /// localized tooltip 15 pixels below the pointer, or hides it. It redraws the buttons and
        /// invalidates only when the hovered button changes. It returns true when over a button so
        /// the caller does not forward the move to the Chat.
        /// </summary>
        protected virtual bool DealMaxCloseMouseMove(Point point)
        {
            MousePositionRelativelyButton position = MousePositionRelativelyButton.Non;
            bool show = false;
            string title = "";
            if (m_IsDrawTitle)
            {
                if (m_MaxRect.Contains(point))
                {
                    show = true;
                    if (m_IsMaxStateWindow)
                    {
                        title = MultiLanguage.GetText(52652);
                    }
                    else
                    {
                        title = MultiLanguage.GetText(52651);
                    }
                    position = MousePositionRelativelyButton.BlowUpOrRevert;
                }
                else if (m_CloseRect.Contains(point))
                {
                    show = true;
                    title = MultiLanguage.GetText(52653);
                    position = MousePositionRelativelyButton.Close;
                }
            }
            if (show)
            {
                m_tooltip.Show(title, this, point.X, point.Y + 15);
            }
            else
            {
                m_tooltip.Hide(this);
            }
            if (m_MousePosition != position)
            {
                m_MousePosition = position;
                DrawButtons();
                Invalidate();
            }
            return show;
        }

        /// <summary>
        /// Requires m_Chat to be set, since the colour comes from the Chat's style parameters.
        /// </summary>
        protected Color GetTitleColor()
        {
            StyleParamter styleParam = GetChat().GetSytleParam();
            Color titleClr = styleParam.ClrChartPanel;
            return titleClr;
        }

        #endregion
        /// <summary>
        /// Counts as maximized only when the control's size exactly equals its parent's size;
        /// location is not checked, and a control without a parent is never maximized.
        /// </summary>
        private bool IsMax
        {
            get
            {
                if (Parent == null)
                {
                    return false;
                }
                if (Size != Parent.Size)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Called after every resize so the icon and tooltip follow size changes made from outside.
        /// </summary>
        protected void CheckButtonStatus()
        {
            m_IsMaxStateWindow = IsMax;
        }

        /// <summary>
        /// Requires a parent. It records where the panel sits so ClickMaxOrRevert can put it back,
        /// including its z-order index.
        /// </summary>
        public void MemorizeInfo()
        {
            m_ptOriginLocation = Location;
            m_szOriginSize = Size;
            m_nOriginIndex = Parent.Controls.GetChildIndex(this);
        }

        /// <summary>
        /// When not maximized, it saves the geometry, fills the parent from (0,0) and moves to the
        /// top. Otherwise it clears the flag and restores the saved geometry, but only if a
        /// positive size was saved; a panel never memorized keeps its current bounds.
        /// </summary>
        private void ClickMaxOrRevert()
        {
            if (IsMax == false)
            {
                MemorizeInfo();
                m_IsMaxStateWindow = true;
                Location = new Point(0, 0);
                Size = Parent.Size;
                Parent.Controls.SetChildIndex(this, 0);
            }
            else
            {
                m_IsMaxStateWindow = false;
                if (m_szOriginSize.Width > 0 && m_szOriginSize.Height > 0)
                {
                    Location = m_ptOriginLocation;
                    Size = m_szOriginSize;
                    Parent.Controls.SetChildIndex(this, m_nOriginIndex);
                }
            }
        }

        /// <summary>
        /// The whole 25-pixel strip across the full width counts, including the button area; a hit
        /// toggles maximize and returns true so the double-click is not forwarded.
        /// </summary>
        protected bool DealTitleDoubleClick(Point point)
        {
            bool bRet = false;
            if (m_IsDrawTitle)
            {
                var rect = new Rectangle(0, 0, Width, 25);
                if (rect.Contains(point))
                {
                    bRet = true;
                    ClickMaxOrRevert();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Converts a client point to chart-bitmap coordinates; with a title, a click at (40, 60)
        /// becomes (40, 35), and points inside the strip give negative Y.
        /// </summary>
        protected Point GetPointOfChartImage(Point point)
        {
            Point pt = new Point(point.X, m_IsDrawTitle ? point.Y - 25 : point.Y);
            return pt;
        }

        #region Component Designer generated code

        private IContainer components = null;

        /// <summary>
        /// Disposes designer components when disposing is true, then lets the base class release
        /// the window.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // DataCommonPreview
            // 
            AutoScaleDimensions = new SizeF(6F, 12F);    
            AutoScaleMode = AutoScaleMode.Font;
            Name = "DataCommonPreview";
            Load += BaseControl_Load;
            Paint += BaseControl_Paint;
            KeyUp += BaseControlKeyUp;
            MouseDoubleClick += BaseControl_MouseDoubleClick;
            MouseDown += BaseControl_MouseDown;
            MouseMove += BaseControl_MouseMove;
            MouseWheel += BaseControl_MouseWheel;
            MouseUp += BaseControl_MouseUp;
            Resize += BaseControl_Resize;
            ResumeLayout(false);
        }

        #endregion




        #region Event
        /// <summary>
        /// Owner notifications: EventDelPanel asks the owner to remove this panel, EventChatDel
        /// reports CloseChat, and EventSelectLineChanged supplies the signals to select for an
        /// Up/Down key press.
        /// </summary>
        public event Action<CommonControl> EventDelPanel = null;
        public event EventHandler<ChatChangeEventArgs> EventChatDel = null;

        public event Func<bool, List<Signal>> EventSelectLineChanged = null;
        public event Action EventSelSignalChanged = null;

        public string ChatShortName { get; set; }
        #endregion

        #region Public Function(供外部调用接口)
        /// <summary>
        /// InitMultiTouch reads the virtual IsSupportMultiTouch while the base constructor is
        /// running, so a subclass override is evaluated before the subclass constructor body has
        /// run.
        /// </summary>
        public CommonControl()
        {
            InitializeComponent();
            InitMultiTouch();
            CreateToolTip();
            InitTimer();
        }
        #region 机组图相关的

        public bool IsProjectChat
        {
            get
            {
                return m_IsProjectChat;
            }
        }

        public string ProjectSerialNumber
        {
            get
            {
                return m_ProjectSerialNumber;
            }
            set
            {
                m_ProjectSerialNumber = value;
            }
        }
        protected bool m_IsOtherScreen = false;

        public bool IsOtherScreen
        {
            get
            {
                return m_IsOtherScreen;
            }
            set { m_IsOtherScreen = value; }
        }
        #endregion

        /// <summary>
        /// 获取图表类型
        /// </summary>
        /// <returns></returns>
        public string GetChartType()
        {
            // Requires SetChartParam to have been called first.
            return m_MathMethod.ChartGuid;
        }
        /// <summary>
        /// 获取支持信号的类型
        /// </summary>
        /// <returns></returns>
        public List<int> GetSupportSignalType()
        {
            // A null list becomes an empty list; otherwise a new list is returned, so callers can
            // change it without touching the parameter object.
            if (m_MathMethod.SupportSignalType == null)
            {
                return new List<int>();
            }
            return m_MathMethod.SupportSignalType.ToList();
        }


        /// <summary>
        /// The Chat's flag is updated only if a Chat is already attached; SetChat does not copy
        /// this flag later, so call this after SetChat.
        /// </summary>
        public void SetProjectChat(bool bProjectChat, string strProjectSerialNumber)
        {
            m_IsProjectChat = bProjectChat;
            if (m_Chat != null)
            {
                m_Chat.m_bProjectChat = bProjectChat;
            }
            m_ProjectSerialNumber = strProjectSerialNumber;

        }

        /// <summary>
        /// Keeps the stored serial number and changes only the flag.
        /// </summary>
        public void SetProjectChat(bool bProjectChat)
        {
            SetProjectChat(bProjectChat, m_ProjectSerialNumber);
        }
        /// <summary>
        /// 获取chat对象
        /// </summary>
        /// <returns></returns>
        public Chat GetChat()
        {
            return m_Chat;
        }
        /// <summary>
        /// 把算法参数类保存下来
        /// </summary>
        /// <param name="method"></param>
        public void SetChartParam(ViewControlParam method)
        {
            m_MathMethod = method;
        }
        /// <summary>
        /// The chat must not be null, because its back-reference m_Parent is set to this control;
        /// CloseChat later uses that reference.
        /// </summary>
        public virtual void SetChat(Chat chat)
        {
            m_Chat = chat;
            chat.m_Parent = this;
        }
        public void SetDataPreview(IDataPreview preview)
        {
            m_DataPreView = preview;
        }

        /// <summary>
        /// Requires m_Chat; the style set is reduced to its current style before being handed to
        /// the Chat.
        /// </summary>
        public void SetChartStyle(ChartStyleParamSet style)
        {
            m_Chat.SetStyleParam(style.GetStyle());
        }

        /// <summary>
        /// 只有曲线，null值才进入设计模式
        /// </summary>
        /// <param name="bDesign"></param>
        public virtual void SetDesigner(bool bDesign)
        {
            // Panels with a title strip ignore designer-mode requests entirely, keeping their
            // cursor and the Chat's mode unchanged.
            if (m_IsDrawTitle)//如果是需要绘制标题则按正常模式工作
            {
                return;
            }
            m_IsDesigner = bDesign;
            if (m_Chat != null)
            {
                m_Chat.FireModeChange(m_IsDesigner);
            }
            if (bDesign)
            {
                // The move cursor marks designer mode; mouse handlers then mostly stop forwarding
                // input to the Chat.
                Cursor = Cursors.SizeAll;
            }
            else
            {
                Cursor = Cursors.Arrow;
            }
        }

        public void SetContextMenu(ContextMenuStrip pop)
        {
            m_ViewPopMenu = pop;
        }

        /// <summary>
        /// Double buffering is switched on at Load; until then painting uses the default styles.
        /// </summary>
        protected virtual void BaseControl_Load(object sender, EventArgs e)
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
        }

        public virtual void InitControl(bool bLoadLayOut)
        {

        }

        protected virtual bool IsSupportMultiTouch
        {
            get { return true; }
        }

        /// <summary>
        /// Renders in three steps: CommonPaint draws the Chat into ControlBitmap and returns a
        /// Graphics that is disposed here, CheckTitlePaint redraws the title bitmap, and DrawImage
        /// copies both to the screen. Any exception is logged and the paint is dropped.
        /// </summary>
        protected virtual void BaseControl_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                Graphics g = CommonPaint(e);
                if (g != null)
                {
                    g.Dispose();
                }
                CheckTitlePaint();
                DrawImage(e.Graphics);
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.StackTrace + ex.Message);
            }
        }

        /// <summary>
        /// With a title, the title bitmap goes at the top and the chart below it at y = 25; without
        /// one, the chart fills from the origin.
        /// </summary>
        public void DrawImage(Graphics g)
        {
            if (m_IsDrawTitle)
            {
                g.DrawImage(m_TitleBitmap, 0, 0);
                g.DrawImage(ControlBitmap, 0, 25);
            }
            else
            {
                g.DrawImage(ControlBitmap, 0, 0);
            }
        }
        /// <summary>
        /// Always offsets by 25 regardless of m_IsDrawTitle, so it only fits panels that draw a
        /// title.
        /// </summary>
        protected void DrawChartImage(Graphics g)
        {
            g.DrawImage(ControlBitmap, 0, 25);
        }

        protected void DrawTitleImage(Graphics g)
        {
            if (m_IsDrawTitle)
            {
                g.DrawImage(m_TitleBitmap, 0, 0);
            }
        }
        /// <summary>
        /// Hook for subclasses to set rendering options on the bitmap Graphics before drawing;
        /// passed by reference so an override may replace it.
        /// </summary>
        protected virtual void SetGraphicsQuality(ref Graphics g)
        {

        }

        /// <summary>
        /// Makes sure ControlBitmap matches the chart rectangle, then lets the Chat draw into it
        /// within the current paint clip. If the bitmap cannot be created it is disposed, logged
        /// and set to null, and the method returns null. On success it returns a Graphics that the
        /// caller must dispose.
        /// </summary>
        protected Graphics CommonPaint(PaintEventArgs e)
        {
            try
            {
                CreateBitmap();
                
            }
            catch (Exception ex)
            {
                if (ControlBitmap != null)
                {
                    Utility.WriteLog("Bitmap width: " + ControlBitmap.Width + " Height: " + ControlBitmap.Height);
                    try
                    {
                        ControlBitmap.Dispose();
                    }
                    catch (Exception eEx)
                    {
                        Utility.WriteLog("ControlBitmap.Dispose " + eEx.StackTrace + eEx.Message);
                    }
                }
                Utility.WriteLog("CreateBitmap error " + ex.StackTrace + ex.Message);
                ControlBitmap = null;
            }
            if (ControlBitmap == null)
            {
                return null;
            }
            Graphics gCtrl = null;
            try
            {
                gCtrl = Graphics.FromImage(ControlBitmap);
                if (gCtrl == null)
                {
                    return null;
                }

                SetGraphicsQuality(ref gCtrl);
                // The screen clip is moved up by the title height to match bitmap coordinates;
                // with a title, an invalidated band from y = 30 to 80 becomes 5 to 55 in the chart
                // bitmap.
                using (Region clip = e.Graphics.Clip)
                {
                    clip.Translate(0, -GetTitleHeight());
                    gCtrl.IntersectClip(clip);
                }

                if (m_Chat != null)
                {
                    m_Chat.DrawAllLine(gCtrl);
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog("CommonPaint " + ex.StackTrace + ex.Message);
                try
                {
                    if (gCtrl != null)
                    {
                        gCtrl.Dispose();
                    }
                }
                catch (Exception eEx)
                {
                    Utility.WriteLog("CommonPaint Graphics.Dispose " + eEx.StackTrace + eEx.Message);
                }
                gCtrl = null;
            }

            return gCtrl;
        }
        /// <summary>
        /// 获取绘图的区域
        /// </summary>
        /// <returns></returns>
        public Rectangle GetChartRect()
        {
            
            // Chart area in bitmap coordinates: a 400x300 client with a title gives 400x275 at the
            // origin, without a title 400x300.
            Rectangle rect = new Rectangle();
            rect.X = 0;
            rect.Y = 0;
            rect.Width = ClientRectangle.Width;

            rect.Height = m_IsDrawTitle ? ClientRectangle.Height - 25 : ClientRectangle.Height;
            return rect;
        }
        protected void CreateBitmap()
        {
            Rectangle rect = GetChartRect();
            CheckBitmap(ref m_Bitmap, rect.Width, rect.Height);
        }


        /// <summary>
        /// 释放这块内存
        /// </summary>
        public void DisposeBitmap()
        {
            DisposeBitmap(ref m_Bitmap);
        }
        /// <summary>
        /// Passing by reference lets the method null the caller's field, so a later CheckBitmap
        /// call allocates a fresh bitmap.
        /// </summary>
        protected static void DisposeBitmap(ref Bitmap bitmap)
        {
            if (bitmap != null)
            {
                bitmap.Dispose();
                bitmap = null;
            }
        }
        /// <summary>
        /// Zero or negative sizes are clamped to 1, so a 0x0 client still gets a 1x1 bitmap. An
        /// existing bitmap is disposed and replaced only when its size differs, and a Dispose
        /// failure is logged without stopping the reallocation.
        /// </summary>
        private static void CheckBitmap(ref Bitmap bitmap, int width, int height)
        {

            if (width <= 0)
            {
                width = 1;
            }
            if (height <= 0)
            {
                height = 1;
            }
            if (bitmap == null || bitmap.Width != width || bitmap.Height != height)
            {
                try
                {
                    if (bitmap != null)
                    {
                        bitmap.Dispose();
                    }
                    bitmap = null;
                }
                catch (Exception ex)
                {
                    bitmap = null;
                    Utility.WriteLog("CreateBitmap.Dispose " + ex.StackTrace + ex.Message);
                }

                bitmap = new Bitmap(width, height);
            }
        }

        /// <summary>
        /// 获取图片 ,如果有widgit则需进行拼图，处理起来比较复杂
        /// </summary>
        public virtual System.Drawing.Image ExportImage
        {
            // Redraws the chart bitmap first. With child controls, it clones the bitmap and paints
            // each DisplayResultControl's background image at that control's bounds. Without
            // children, it returns ControlBitmap itself, which stays owned by this control.
            get
            {
                ForcePaintBitmap();
                Image bitmap = null;
                if (HasChildren)
                {
                    Rectangle rect = RectangleToScreen(Bounds);
                    bitmap = ControlBitmap.Clone() as Image;
                    if (bitmap != null)
                    {
                        Graphics graphics = Graphics.FromImage(bitmap);
                        foreach (Control control in Controls)
                        {
                            if (control is global::ProjectChat.DisplayResultControl &&
                                control.BackgroundImage != null)
                            {
                                graphics.DrawImage(control.BackgroundImage, control.Bounds);
                            }
                        }
                        graphics.Dispose();
                    }
                }
                else
                {
                    bitmap = ControlBitmap;
                }
                return bitmap;
            }
        }


        /// <summary>
        /// 绘制图片
        /// </summary>
        /// <param name="g"></param>
        /// <param name="preSize"></param>
        public virtual Bitmap PrintBitmap(Graphics g, Size preSize)
        {

            // Renders a fresh full-size bitmap for printing. Data resampling is switched off
            // (false) around the draw and back on (true) afterwards. The bitmap is drawn onto g at
            // the control's Location, and child result images are drawn after it at positions
            // clamped into the panel.
            Bitmap bitmap = new Bitmap(Width, Height);
            m_Chat.ReSetStyleParam();
            ExtFun.SendCmd(m_Chat, (int)Command_ID.ID_VIEW_RESAMPLE_DATA, false, null);

            Graphics tmpg = Graphics.FromImage(bitmap);
            m_Chat.DrawAllLine(tmpg);
            tmpg.Dispose();

            g.DrawImage(bitmap, Location);
            #region 处理子控件
            if (HasChildren)
            {
                // Child RichTextBoxes are hidden and removed from the panel for good.
                foreach (Control control in Controls.Cast<Control>().ToList())
                {
                    // The children are enumerated from a copy, so removing from Controls does not
                    // change the collection being enumerated.
                    if (control is System.Windows.Forms.RichTextBox)
                    {
                        control.Visible = false;
                        Controls.Remove(control);
                    }
                    global::ProjectChat.DisplayResultControl displayResultControl = control as global::ProjectChat.DisplayResultControl;
                    if (displayResultControl != null && displayResultControl.Visible && displayResultControl.BackgroundImage != null)
                    {
                        Point point = displayResultControl.Location;
                        int x = 0;
                        // Horizontal clamp: with Width 400 and a 100-wide child at X = 350, a
                        // preSize width of 500 gives x = 400 - 100 = 300; a preSize width of 400
                        // keeps x = 350, and w below becomes 400 - 350 = 50.
                        if (preSize.Width < point.X + displayResultControl.Width)
                        {
                            x = displayResultControl.Location.X < 0 ? 0 : displayResultControl.Location.X;
                        }
                        else
                        {
                            x = (point.X >= 0) && (point.X + displayResultControl.Width <= Width)
                                    ? point.X :
                                        ((point.X < 0) || (Width - displayResultControl.Width < 0) ? 0 : Width - displayResultControl.Width);
                        }
                        int y = 0;

                        // Vertical clamp works like the horizontal one but compares against the
                        // panel Height rather than preSize; negative positions become 0.
                        if (Height < point.Y + displayResultControl.Height)
                        {
                            y = displayResultControl.Location.Y < 0 ? 0 : displayResultControl.Location.Y;
                        }
                        else
                        {
                            y = (point.Y >= 0) && (point.Y + displayResultControl.Height <= Height)
                                    ? point.Y :
                                        ((point.Y < 0) || (Height - displayResultControl.Height < 0) ? 0 : Height - displayResultControl.Height);
                        }

                        // Width and height are cut so the image never extends past the panel's
                        // right or bottom edge, and the image is drawn in g's coordinates by
                        // adding the panel's Left and Top.
                        int w = x + displayResultControl.Width > Width ? Width - x : displayResultControl.Width;
                        int h = y + displayResultControl.Height > Height ? Height - y : displayResultControl.Height;
                        g.DrawImage(displayResultControl.BackgroundImage, x + Left, y + Top, w, h);
                    }
                }
            }
            #endregion

            ExtFun.SendCmd(m_Chat, (int)Command_ID.ID_VIEW_RESAMPLE_DATA, true, null);
            return bitmap;
        }

        /// <summary>
        /// Redraws the whole chart without clip or quality hook, so ControlBitmap is current even
        /// when no Paint has run; requires CreateBitmap to succeed.
        /// </summary>
        public virtual void ForcePaintBitmap()
        {
            CreateBitmap();
            Graphics gCtrl = Graphics.FromImage(ControlBitmap);
            if (m_Chat != null)
            {
                m_Chat.DrawAllLine(gCtrl);
            }
            gCtrl.Dispose();
        }


        /// <summary>
        /// Key releases are forwarded unchanged together with the window handle; nothing is done
        /// without a Chat.
        /// </summary>
        public virtual void BaseControlKeyUp(object sender, KeyEventArgs e)
        {
            if (m_Chat != null)
            {
                m_Chat.KeyUp(e.KeyCode, Handle);
            }
        }

        /// <summary>
        /// With a title, a double-click in the strip toggles maximize; elsewhere it goes to the
        /// Chat in chart coordinates. Without a title it is forwarded only outside designer mode.
        /// m_Chat is not checked here.
        /// </summary>
        protected virtual void BaseControl_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // 在只有标题的时候允许双击放大
            if (m_IsDrawTitle)
            {
                bool bOk = DealTitleDoubleClick(e.Location);
                if (bOk == true)
                {
                    return;
                }
                m_Chat.LButtonDblClk(GetPointOfChartImage(e.Location), Handle);
            }
            else
            {
                if (m_IsDesigner == false)
                {
                    m_Chat.LButtonDblClk(new Point(e.X, e.Y), Handle);
                }
            }
        }


        /// <summary>
        /// Runs in this order: raise the panel, let the title buttons claim the click, rebuild the
        /// context menu choice, then forward left or right presses to the Chat in chart
        /// coordinates. Designer mode without a title ignores presses.
        /// </summary>
        protected virtual void BaseControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (m_Chat == null)
            {
                return;
            }

            if (m_IsDrawTitle == false && m_IsDesigner == true)
            {
                return;
            }

            ForceToFront();

            bool bOk = DealMaxCloseButton(e.Location);
            if (bOk == true)
            {
                return;
            }

            Point pt = GetPointOfChartImage(e.Location);
            ContextMenuStrip = null;

            #region 显示一个上下文菜单
            // The menu stays detached unless the query succeeds and returns a true bool in
            // m_wParam, so right-clicking away from a data line opens no menu.
            if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, (int)Command_ID.ID_VIEW_QUERY_POINT_ONDATALINE, pt, null)
                && m_QueyCmd.m_wParam is bool
                && (bool)m_QueyCmd.m_wParam)
            {
                ContextMenuStrip = m_ViewPopMenu;
            }
            #endregion

            if (e.Button == MouseButtons.Left && m_Chat != null)
            {
                m_Chat.LButtonDown(pt, Handle);
            }
            if (e.Button == MouseButtons.Right && m_Chat != null)
            {
                m_Chat.RButtonDown(pt, Handle);
            }
        }

        /// <summary>
        /// With a title, moves over the buttons are consumed for hover feedback and all others go
        /// to the Chat. Without a title, the cursor may be reset first, and moves are forwarded
        /// only outside designer mode.
        /// </summary>
        protected virtual void BaseControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_Chat == null)
            {
                return;
            }
            if (m_IsDrawTitle)
            {
                bool bOk = DealMaxCloseMouseMove(e.Location);
                if (bOk == true)
                {
                    return;
                }
                m_Chat.MouseMove(GetPointOfChartImage(e.Location), Handle);
                return;
            }
            if (m_CanResetCursor == true)
            {
                Cursor = Cursors.Default; //还原鼠标样式
            }
            if (m_IsDesigner == false)
            {
                m_Chat.MouseMove(GetPointOfChartImage(e.Location), Handle);
            }

        }

        protected virtual void BaseControl_MouseWheel(object sender, MouseEventArgs e)
        {

        }

        protected virtual void BaseControl_MouseUp(object sender, MouseEventArgs e)
        {
            // The condition is equivalent to "title drawn or not in designer mode"; releases are
            // forwarded in chart coordinates for left and right buttons only.
            if (m_IsDrawTitle || (m_IsDrawTitle == false && m_IsDesigner == false))
            {
                Point pt = GetPointOfChartImage(e.Location);
                if (e.Button == MouseButtons.Left && m_Chat != null)
                {
                    m_Chat.LButtonUp(pt, Handle);
                }

                if (e.Button == MouseButtons.Right && m_Chat != null)
                {
                    m_Chat.RButtonUp(pt, Handle);
                }

            }
        }

        /// <summary>
        /// Sends the new chart rectangle to the Chat and invalidates only when that command reports
        /// false. It then refreshes the maximized state, which also runs when no Chat is set.
        /// </summary>
        protected virtual void BaseControl_Resize(object sender, EventArgs e)
        {
            if (m_Chat != null)
            {
                Rectangle rect = GetChartRect();
                if (ExtFun.SendCmd(m_Chat,
                            (int)Command_ID.ID_VIEW_WND_SIZE_CHANGED,
                            rect,
                            null) == false)
                {
                    Invalidate();
                }

            }
            CheckButtonStatus();

        }

        /// <summary>
        /// Dialog keys are routed through ProcessKey, and the Chat sees them only while this
        /// control or a child has focus.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            return ProcessKey(keyData, ContainsFocus);
        }

        /// <summary>
        /// With focus, Delete raises EventDelPanel when a title is drawn or in designer mode, and
        /// other keys go to the Chat's KeyDown when not in designer mode. Up and Down are always
        /// reported as handled, so base dialog processing never moves focus with them.
        /// </summary>
        public bool ProcessKey(Keys keyData, bool bFocus)
        {
            bool bHandle = false;
            if (bFocus == true)
            {

                if (m_IsDrawTitle)
                {
                    if (keyData == Keys.Delete)
                    {
                        FireDelPanel();//调用自己的代理事件，通知自己删除
                    }
                    else if (m_Chat != null)
                    {
                        bHandle = m_Chat.KeyDown(keyData, Handle);
                    }
                }
                else
                {
                    if (m_IsDesigner == false)
                    {
                        if (m_Chat != null)
                        {
                            bHandle = m_Chat.KeyDown(keyData, Handle);
                        }
                    }
                    else if(keyData == Keys.Delete)
                    {
                        FireDelPanel();//调用自己的代理事件，通知自己删除
                    }
                }
            }

            // Called for every key, focused or not; overrides decide whether to act, for example
            // through UpDownKeyClick.
            OnUpDownKeyClick(keyData);

            if (!bHandle)
            {
                if (keyData == Keys.Up || keyData == Keys.Down)
                {
                    bHandle = true;
                }
            }


            return bHandle || base.ProcessDialogKey(keyData);
        }

        #endregion
        #region 转发消息的接口
        /// <summary>
        /// 通告数据预览控件的位置
        /// </summary>
        public virtual void SetTimeArea(PreviewInfo info)
        {
            // Passes the preview range to the Chat wrapped in event args; nothing happens without
            // a Chat.
            if (m_Chat != null)
            {
                ExtFun.SendCmd(m_Chat,
                        (int)Command_ID.ID_VIEW_WND_MAX_MIN_CHANGED,
                        new ChatMaxMinEventArgs(info),
                        null);
            }
        }


        /// <summary>
        /// 设置基准线
        /// </summary>
        /// <param name="nIntantIndex"></param>
        /// <param name="dbPoint"></param>
        public virtual void SetAnchorPoint(int nIntantIndex, double dbPoint)
        {
            if (m_Chat != null)
            {
                // The trailing false is passed into the anchor-point event args along with the
                // index and position.
                ExtFun.SendCmd(m_Chat,
                      (int)Command_ID.ID_VIEW_WND_ANCORLINE_CHANGED,
                      new AnchorPointEventArgs(nIntantIndex, dbPoint, false),
                      null);
            }
        }

        /// <summary>
        /// 冻结
        /// </summary>
        /// <param name="bFreeze"></param>
        public virtual void Freeze(bool bFreeze)
        {
            if (m_Chat != null)
            {
                // The freeze flag is stored on the Chat before the freeze command is sent, so
                // command handling can read it.
                m_Chat.m_bFreeze = bFreeze;
                ExtFun.SendCmd(m_Chat, (int)Command_ID.ID_VIEW_CHAT_FREEZE, bFreeze, null);
            }
        }
        #endregion
        //设置预览控件的基准线
        public void SetPreViewAnchorPoint(object sender, AnchorPointEventArgs e)
        {
            // Moves the preview's marker line to the event position when a preview is attached.
            if (m_DataPreView != null)
            {
                m_DataPreView.SetYellowLinePos(e.m_pos);
            }
        }

        //设置预览控件的相应信号的最大最小值

        public bool SetPreViewMaxMin(object sender, ChatMaxMinEventArgs e)
        {
            // Returns true only when a preview was attached and received the new range.
            if (m_DataPreView != null)
            {
                m_DataPreView.SetTimeArea(e.m_PreviewInfo);
                return true;
            }
            return false;
        }

        #region 机组图：转发机组图发生点击事件到所有的图表面板
        /// <summary>
        /// 机组图：转发机组图发生点击事件到所有的图表面板
        /// </summary>
        /// <param name="signainfo"></param>
        public virtual void ChangeSelectLine(SignalInfo signainfo)
        {

        }

        /// <summary>
        /// 机组图：转发机组图发生点击事件到所有的图表面板
        /// </summary>
        /// <param name="lstsignainfo"></param>
        /// <param name="bAdd"></param>
        public virtual void ChangeSelectLine(List<SignalInfo> lstsignainfo, bool bAdd)
        {

        }

       
        #endregion

        /// <summary>
        /// Queries the Chat's signal list and caches the serial numbers. It returns null without a
        /// Chat and an empty array when the query leaves no list or an empty one.
        /// </summary>
        public virtual string[] GetSelectSignal()
        {
            if (m_Chat == null)
            {
                return null;
            }

            ExtFun.QueryCmd(m_Chat,
                        m_QueyCmd,
                        (int)Command_ID.ID_VIEW_QUERY_SIGNALINFOLIST,
                        null,
                        null);

            List<SignalInfo> lst = m_QueyCmd.m_wParam as List<SignalInfo>;

            if (lst == null || lst.Count == 0)
            {
                m_SelSignalSerial = new string[0];
            }
            else
            {
                m_SelSignalSerial = lst.Select(F => F.SerialNumber).ToArray();
                lst = null;
            }

            return m_SelSignalSerial;
        }

        /// <summary>
        /// 判断是否可以接受sampleinfo的显示
        /// </summary>
        /// <param name="sampleinfo"></param>
        /// <returns></returns>
        public virtual bool PrepareSample(Sample_Info sampleinfo)
        {
            if (m_Chat == null)
            {
                return false;
            }
            #region
            // The child list is copied first so removing RichTextBoxes does not disturb the
            // enumeration; they are hidden and removed before the Chat decides.
            foreach (Control child in Controls.Cast<Control>().ToList())
            {
                if (child is System.Windows.Forms.RichTextBox)
                {
                    child.Visible = false;
                    Controls.Remove(child);
                }
            }
            #endregion
            return m_Chat.PrepareSample(sampleinfo);
        }

        public virtual bool EndSample()
        {
            if (m_Chat == null)
            {
                return false;
            }
            return m_Chat.EndSample();
        }

        /// <summary>
        /// Refresh errors are logged and not rethrown, so callers continue after a failed refresh.
        /// </summary>
        public virtual void RefreshChat()
        {
            if (m_Chat == null)
            {
                return;
            }
            try
            {
                m_Chat.RefreshChat();
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace);
            }

        }
        public void WaitChatRefresh()
        {
            if (m_Chat == null)
            {
                return;
            }
            m_Chat.WaitChatRefresh();
        }
        public void StartReCal(List<String> ListRunNumber)
        {
            if (m_Chat != null)
            {
                m_Chat.StartReCal(ListRunNumber);
            }
        }

        public void EndReCal(List<String> ListRunNumber)
        {
            if (m_Chat != null)
            {
                m_Chat.EndReCal(ListRunNumber);
            }
        }

        public virtual void GetMinContinueDataCount(ref int nBlockSize)
        {

        }
        /// <summary>
        /// 是否在机组树控件显示数据
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public virtual bool IsDisplayOnTreeControl(SignalInfo info)
        {
            return true;
        }

        /// <summary>
        /// 是否需要使用过滤后游标类型的数据
        /// </summary>
        /// <returns></returns>
        public virtual bool IsNeedFilter()
        {
            return false;
        }


        #region event API

        /// <summary>
        /// Passes this control both as sender and inside the event args.
        /// </summary>
        protected void FireDelChat()
        {
            if (EventChatDel != null)
            {
                EventChatDel(this, new ChatChangeEventArgs(this));
            }
        }

        /// <summary>
        /// 关闭清理函数
        /// </summary>
        public virtual void CloseChat()
        {
            // Tears down in this order: dispose the tooltip, mark the Chat deleted and close it,
            // dispose the Chat's parent control (this control, as set by SetChat) if still alive,
            // clear the back-reference, detach the menu, then raise EventChatDel. Handlers
            // therefore receive an already disposed control.
            if (m_tooltip != null)
            {
                m_tooltip.Dispose();
                m_tooltip = null;
            }
            if (m_Chat != null)
            {
                m_Chat.m_bDelete = true;
                m_Chat.CloseChat();
                
                if (m_Chat.m_Parent != null && !m_Chat.m_Parent.IsDisposed)
                {
                    m_Chat.m_Parent.Dispose();
                }
                m_Chat.m_Parent = null;
            }
            ContextMenuStrip = null;
            FireDelChat();
        }
        /// <summary>
        /// With no handler an empty list is returned, so callers see no selection change.
        /// </summary>
        protected List<Signal> FireSelectLineChange(bool bDown)
        {
            if (EventSelectLineChanged != null)
            {
                return EventSelectLineChanged(bDown);
            }
            return new List<Signal>();
        }

        protected void FireSelectSignalChanged()
        {
            if (EventSelSignalChanged != null)
            {
                EventSelSignalChanged();
            }
        }

        protected void FireDelPanel()
        {
            if (EventDelPanel != null)
            {
                EventDelPanel(this);
            }
        }

        protected virtual void OnUpDownKeyClick(Keys keyData)
        {

        }

        /// <summary>
        /// Only with both focus flags set and outside designer mode (unless titled): Down asks the
        /// owner with true, Up with false. A non-empty result is sent as the new selected lines,
        /// and EventSelSignalChanged fires only when that command succeeds. Other keys return null.
        /// </summary>
        protected List<Signal> UpDownKeyClick(Keys keyData, bool ctFocus, bool focus = true)
        {
            List<Signal> list = null;
            if (ctFocus == true && focus == true)
            {
                if (m_IsDrawTitle == true || (m_IsDrawTitle == false && m_IsDesigner == false))
                {
                    if (keyData == Keys.Down)
                    {
                        list = FireSelectLineChange(true);
                    }
                    else if (keyData == Keys.Up)
                    {
                        list = FireSelectLineChange(false);
                    }
                    //选择信号并更新
                    bool bSuccess = false;
                    if (list != null && list.Count != 0)
                    {
                        bSuccess = ExtFun.SendCmd(m_Chat, (int)Command_ID.ID_VIEW_SET_LINE_SELECTED, list, null);
                    }
                    if (bSuccess)
                    {
                        FireSelectSignalChanged();
                    }
                }
            }
            return list;
        }
        #endregion

        #region 布局file
        /// <summary>
        /// Base panels load nothing and report false; SaveLayOut below likewise writes nothing.
        /// </summary>
        public virtual bool LoadLayOut(XmlNode node, int containerHeight, int containerWidth)
        {
            return false;
        }
        public virtual void SaveLayOut(XmlElement element, int containerHeight, int containerWidth, ReplaceOnlineSignalInfo replaceInfo)
        {

        }

        #endregion


        #region 基类通用部分
        /// <summary>
        /// 菜单打开的时刻
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Menu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Syncs the menu with the Chat before it opens. Item 0 holds cursor types whose Tag is
            // the cursor value. Item 1 holds statistics whose Tag indexes the Chat's stat flags.
            // Each query result is read from m_QueyCmd right after that query.
            ContextMenuStrip menustrip = ((ContextMenuStrip)sender);
            if (menustrip == null || menustrip.Items == null)
            {
                return;
            }
            ToolStripMenuItem menu = null;
            int nCursorType = 0;
            #region 游标类型

            if (menustrip.Items.Count >= 1)
            {
                //游标类型的设置
                menu = (ToolStripMenuItem)menustrip.Items[0];
                //查询游标类型
                ExtFun.QueryCmd(m_Chat,
                             m_QueyCmd,
                             (int)Command_ID.ID_VIEW_QUERY_CURSOR,
                             null,
                             null);
                // The query result is read straight away, since the next QueryCmd overwrites
                // m_wParam.
                nCursorType = (int)m_QueyCmd.m_wParam;

                foreach (ToolStripMenuItem item in menu.DropDownItems)
                {
                    if ((int)item.Tag == nCursorType)
                    {
                        item.Checked = true;
                    }
                    else
                    {
                        item.Checked = false;
                    }
                }

                m_QueyCmd.ResetPara();


                // Set after ResetPara and before the cursor-list query so the query concerns the
                // currently selected line.
                m_QueyCmd.m_nLineIndex = -1; //鸟点当前选择曲线
                CURSOR_TYPE enumCurType;

                {
                    //设置光标状态
                    List<CURSOR_TYPE> listSupportCur = new List<CURSOR_TYPE>();


                    //获得支持光标状态列表
                    if (ExtFun.QueryCmd(m_Chat,
                        m_QueyCmd,
                        (int)Command_ID.ID_VIEW_QUERY_CURSOR_LIST,
                        null,
                        null))
                    {
                        // Both query results are passed as integers to get the cursor types that
                        // line supports; if the query fails the list stays empty and every cursor
                        // item is hidden.
                        listSupportCur = CURSOR.GetSignalSupportCursorType((int)m_QueyCmd.m_wParam, (int)m_QueyCmd.m_lParam);
                    }
                    else
                    {
                        listSupportCur = new List<CURSOR_TYPE>();
                    }

                    //根据当前支持的光标状态列表进行设定
                    foreach (ToolStripMenuItem item in menu.DropDownItems)
                    {
                        // Each Tag is converted to text and parsed as a CURSOR_TYPE, so Tag values
                        // must match enum values.
                        enumCurType = (CURSOR_TYPE)Enum.Parse(typeof(CURSOR_TYPE), "" + item.Tag);
                        if (listSupportCur.Contains(enumCurType))
                        {
                            item.Visible = true;
                        }
                        else
                        {
                            item.Visible = false;
                        }
                    }
                }
            }
            #endregion

            #region 统计信息
            if (menustrip.Items.Count >= 2)
            {
                //统计信息
                if (ExtFun.QueryCmd(m_Chat,
                                m_QueyCmd,
                                (int)Command_ID.ID_VIEW_QUERY_STATINFO,
                                null,
                                null))
                {
                    // The flags array is captured before the loop, because the special items below
                    // run their own queries and overwrite m_QueyCmd.
                    bool[] bDisplayStats = (bool[])m_QueyCmd.m_wParam;


                    menu = (ToolStripMenuItem)menustrip.Items[1];
                    int val = 0;
                    foreach (ToolStripMenuItem item in menu.DropDownItems)
                    {
                        val = (int)item.Tag;

                        if (val == STATVAL.STAT_TIME_CHECKED)
                        {
                            ExtFun.QueryCmd(m_Chat,
                                m_QueyCmd,
                                (int)Command_ID.ID_VIEW_QUERY_TIMESTAT,
                                null,
                                null);
                            item.Checked = (bool)m_QueyCmd.m_wParam;
                        }
                        else if (val == COMPARESTATVAL.STAT_RUNTHREETOTEN)
                        {
                            ExtFun.QueryCmd(m_Chat,
                                m_QueyCmd,
                                (int)Command_ID.ID_VIEW_QUERY_RUNTOSTAT,
                                null,
                                null);
                            item.Checked = (bool)m_QueyCmd.m_wParam;
                        }
                        else
                        {
                            // Other Tags index straight into the flag array, so every such Tag
                            // must be a valid index.
                            item.Checked = bDisplayStats[val];
                        }
                    }
                }

            }
            #endregion
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pID"></param>
        /// <param name="cIDList"></param>
        /// <param name="baseID">比如Res.ID_VIEW_CURSOR_TYPE_STANDARD，这里只写固定长度10300即可</param>
        /// <param name="click"></param>
        protected void SetMenu(int pID, string cIDList, int baseID, EventHandler click)
        {
            // Builds a parent item from pID and one child per comma-separated ID. Each child is
            // labelled by its full ID and tagged with the ID minus baseID. For example,
            // "10301,10302" with baseID 10300 gives Tags 1 and 2. The parent is appended to
            // m_ViewPopMenu, which must already be set.
            ToolStripMenuItem item = new ToolStripMenuItem(MultiLanguage.GetText(pID));

            string[] nValArray = cIDList.Split(',');
            int val = 0;
            ToolStripMenuItem subItem;
            foreach (string s in nValArray)
            {
                val = ObdeVio.ExtFun.ToInt(s); //这里的数值应大于10300

                subItem = new ToolStripMenuItem(MultiLanguage.GetText(val));
                subItem.Tag = val - baseID; //3个数写进去，这样就可以获取值了
                subItem.Click += click;
                item.DropDownItems.Add(subItem);
            }
            m_ViewPopMenu.Items.Add(item);
        }

        /// <summary>
        /// Cursor menus use offset 10300, so their Tags match the values Menu_Opening compares and
        /// MenuItemClick_CursorChange sends.
        /// </summary>
        protected void SetMenuForCursorType(int pID, string cIDList)
        {
            SetMenu(pID, cIDList, 10300, MenuItemClick_CursorChange);
        }

        /// <summary>
        /// The child's Tag, already reduced by the offset, is sent as the new cursor type.
        /// </summary>
        protected virtual void MenuItemClick_CursorChange(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            //设置光标类型
            ExtFun.SendCmd(m_Chat,
                    (int)Command_ID.ID_VIEW_SET_CURSOR,
                    (int)item.Tag,
                    null);
        }


        /// <summary>
        /// Statistic menus use offset 10400, so their Tags index the stat flags read in
        /// Menu_Opening.
        /// </summary>
        protected void SetMenuForStatInfo(int pID, string cIDList)
        {
            SetMenu(pID, cIDList, 10400, MenuItemClick_StatChange);
        }

        /// <summary>
        /// The new state is the opposite of the Checked value that Menu_Opening set. Time and run
        /// statistics have their own commands; all other Tags are sent as a Tag/state pair.
        /// </summary>
        protected virtual void MenuItemClick_StatChange(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            int tag = (int)item.Tag;
            bool bCheck = !item.Checked;
            if (tag == STATVAL.STAT_TIME_CHECKED)
            {
                ExtFun.SendCmd(m_Chat,
                        (int)Command_ID.ID_VIEW_SET_TIMESTAT_CHECKED,
                        bCheck,
                        null);
            }
            else if (tag == COMPARESTATVAL.STAT_RUNTHREETOTEN)
            {
                ExtFun.SendCmd(m_Chat,
                       (int)Command_ID.ID_VIEW_SET_RUNTOSTAT_CHECKED,
                       bCheck,
                       null);
            }
            else
            {
                ExtFun.SendCmd(m_Chat,
                        (int)Command_ID.ID_VIEW_QUERY_STATINFO,
                        tag,
                        bCheck);
                // Enabling Tag 24 also sends true for each value in MiddleData.m_TowStat;
                // disabling sends only Tag 24 itself.
                if (tag == 24)//高中压缸
                {
                    if (bCheck == true)//启动两个统计值 一个当前高中压缸值 一个历史统计高中压缸值
                    {
                        for (int i = 0; i < MiddleData.m_TowStat.Count; i++)
                        {
                            ExtFun.SendCmd(m_Chat,
                                    (int)Command_ID.ID_VIEW_QUERY_STATINFO,
                                    MiddleData.m_TowStat[i],
                                    true);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Export menus use offset 10500; the caller supplies the click handler that reads the Tag.
        /// </summary>
        protected void SetMenuForExport(int pID, string cIDList, EventHandler click)
        {
            SetMenu(pID, cIDList, 10500, click);
        }

        /// <summary>
        /// Adds a copy-image item. On click it switches the Chat to the white style, repaints, puts
        /// ExportImage on the clipboard, and restores the original style in finally so the panel
        /// looks the same even if the clipboard call throws.
        /// </summary>
        protected void AddMenuOfCopyImage()
        {
            ToolStripMenuItem item = new ToolStripMenuItem(MultiLanguage.GetText(14));

            item.Click +=
                (sender, e) =>
                    {
                        //copy to clip

                        //黑白背景样式
                        StyleParamter styleOrg, styleWihte;
                        ChartStyleParamSet setting = new ChartStyleParamSet();

                        setting.SetStyle(CHART_STYLE.WHITE, true);
                        styleWihte = setting.GetStyle();
                        setting = null;

                        styleOrg = m_Chat.GetSytleParam();


                        m_Chat.SetStyleParam(styleWihte);
                        m_Chat.ReSetStyleParam();
                        Refresh();

                        try
                        {
                            Clipboard.SetData(DataFormats.Bitmap, ExportImage);
                        }
                        finally
                        {
                            m_Chat.SetStyleParam(styleOrg);
                            m_Chat.ReSetStyleParam();
                            Refresh();
                        }

                    };

            m_ViewPopMenu.Items.Add(item);
        }
        /// <summary>
        /// The text is captured when the item is created, so later clicks copy that same string.
        /// </summary>
        public void AddMenuOfCopyData(string data)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(MultiLanguage.GetText(10006));

            item.Click +=
                (sender, e) =>
                {
                    Clipboard.SetData(DataFormats.Text, data);
                };

            m_ViewPopMenu.Items.Add(item);
        }

        public virtual bool SetParamValue(string paramID, object value)
        {
            return false;
        }

        /// <summary>
        /// Returns only the entry at index; an index outside allSignals throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public virtual List<SignalInfo> GetSelectedSignals(List<SignalInfo> allSignals, int index)
        {
            return new List<SignalInfo>(){allSignals[index]};
        }
        #endregion

        #region 触摸屏的处理
        /// <summary>
        /// 触摸对象列表
        /// </summary>
        private List<Finger> m_lstFinger;//指头列表

        /// <summary>
        /// Stays null unless the digitizer reports multitouch and the panel supports it; the finger
        /// list is always created.
        /// </summary>
        private TouchHandler m_TouchHandler = null;//触摸处理对象

        /// <summary>
        /// 初始化
        /// </summary>
        private void InitMultiTouch()
        {
            // Touch handlers are hooked only when the hardware is ready and IsSupportMultiTouch is
            // true, so subclasses can turn touch off by overriding that property.
            m_lstFinger = new List<Finger>();
            if (Windows7.Multitouch.Handler.DigitizerCapabilities.IsMultiTouchReady && IsSupportMultiTouch == true)
            {
                m_TouchHandler = Factory.CreateHandler<TouchHandler>(this);
                m_TouchHandler.TouchDown += OnTouchDownHandler;
                m_TouchHandler.TouchMove += OnTouchMoveHandler;
                m_TouchHandler.TouchUp += OnTouchUpHandler;
            }
        }

        /// <summary>
        /// 按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTouchDownHandler(object sender, TouchEventArgs e)
        {
            // A repeated down event for an id already tracked is ignored, keeping that finger's
            // first down location.
            Finger finger = FindFinger(e.Id);
            if (finger == null)
            {
                Finger fingerTmp = new Finger();
                fingerTmp.Id = e.Id;
                fingerTmp.LastLocation = e.Location;
                fingerTmp.NowLocation = e.Location;
                fingerTmp.DownLocation = e.Location;
                m_lstFinger.Add(fingerTmp);
            }
        }
        /// <summary>
        /// 抬起事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTouchUpHandler(object sender, TouchEventArgs e)
        {
            // The gesture is evaluated while the lifting finger is still listed, so with two
            // fingers it fires on the first lift, and the second lift finds only one finger and
            // does nothing.
            Finger finger = FindFinger(e.Id);
            if (finger == null)
            {
                return;
            }
            finger.NowLocation = e.Location;
            //数据处理
            DealFingerAction();
            m_lstFinger.Remove(finger);
        }

        /// <summary>
        /// 移动触摸事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTouchMoveHandler(object sender, TouchEventArgs e)
        {
            // Moves update only the current location; the Chat gets nothing until a finger lifts.
            Finger finger = FindFinger(e.Id);
            if (finger == null)
            {
                return;
            }
            finger.NowLocation = e.Location;
        }



        /// <summary>
        /// 找到那么指头
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private Finger FindFinger(int id)
        {
            // Linear search by touch id; returns null when the id is not tracked.
            Finger finger = null;
            foreach (Finger temp in m_lstFinger)
            {
                if (id == temp.Id)
                {
                    finger = temp;
                    break;
                }
            }
            return finger;
        }


        /// <summary>
        /// Acts only with exactly two tracked fingers. If both fingers' X flags agree and both Y
        /// flags agree, it pans using the first finger's down and current points. Otherwise it
        /// zooms by sending both fingers' down and current points as parallel arrays.
        /// </summary>
        private void DealFingerAction()
        {
            if (m_Chat == null)
            {
                return;
            }
            int ncount = m_lstFinger.Count;
            //目前只支持2指的操作
            if (ncount != 2)
            {
                return;
            }
            
            //判断方向是否一致
            bool binc = m_lstFinger[0].IsXIncrease == m_lstFinger[1].IsXIncrease;
            bool bdec = m_lstFinger[0].IsYIncrease == m_lstFinger[1].IsYIncrease;

            FingerAction action = FingerAction.Non;
            //需要平移
            if (binc && bdec)
            {
                action = FingerAction.Pan;
            }
            else
            {
                action = FingerAction.Zoom;
            }
            if (action == FingerAction.Pan)
            {
                Point ptStart = m_lstFinger[0].DownLocation;
                Point ptEnd = m_lstFinger[0].NowLocation;
                ExtFun.SendCmd(m_Chat,
                        (int)Command_ID.ID_VIEW_WND_TOUCH_MOVE,
                        ptStart,
                        ptEnd);
            }
            else if (action == FingerAction.Zoom)
            {
                Point[] pdwl = new Point[ncount];
                Point[] pdw2 = new Point[ncount];
                for (int i = 0; i < ncount; i++)
                {
                    Finger finger = m_lstFinger[i];
                    pdwl[i] = finger.DownLocation;
                    pdw2[i] = finger.NowLocation;
                }
                ExtFun.SendCmd(m_Chat,
                        (int)Command_ID.ID_VIEW_WND_TOUCH_SIZE,
                        pdwl,
                        pdw2);
            }
        }
        #endregion
    }
}
