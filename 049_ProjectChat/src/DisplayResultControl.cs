/*
 * Shows a floating, semi-transparent panel of labelled readings over its parent container: one
 * title row plus one row per named reading. Callers push readings through UpdateDisplay, which
 * styles a new DisplayInfo from the current StyleParamter and stores it in contentInfo under a
 * lock. The title row is inserted under a fixed key on the first update. Every change ends in an
 * invalidate, sent to the UI thread when needed. OnPaint copies the rows, lets DrawContent measure
 * them, resizes the control to fit and draws through a cached bitmap; the panel is visible only
 * while it holds more than the title row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Display;
using System.Threading;

namespace ProjectChat
{
    public class DisplayResultControl:UserControl
    {
        /// <summary>
        /// The title row; its label is exposed through Title and its colours and font come from the
        /// title entries of the style.
        /// </summary>
        DisplayInfo displayInfo;
        DrawContent drawContent;
        /// <summary>
        /// Rows to draw, keyed by caller-supplied name; the title row sits under titleKey, so a
        /// count of one means "title only". Reads and writes of the dictionary go through locker.
        /// </summary>
        protected Dictionary<string, DisplayInfo> contentInfo;
        /// <summary>
        /// Last rendered frame, reused between paints until the client size changes; also returned
        /// by BackgroundImage.
        /// </summary>
        private Image curBitmap;
        private Object locker;
        protected StyleParamter styleParam;

        /// <summary>
        /// Fixed key reserved for the title row; a reading passed in with this same name would
        /// replace the title row in Add.
        /// </summary>
        private string titleKey;
        ControlMover moveControler;
        /// <summary>
        /// Copied into the mover only in OnLoad, so SetIsDrawTitle must be called before the
        /// control loads to have any effect.
        /// </summary>
        bool m_IsDrawTitle= false;
        public bool IsShockCoefModelChat = false;
        public DisplayResultControl()
        {
            contentInfo = new Dictionary<string, DisplayInfo>();
            displayInfo = new DisplayInfo();
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            locker = new object();
            titleKey = "TitleKey";
            m_IsDrawTitle = false;
        }

        /// <summary>
        /// Has no effect until OnLoad has created the mover.
        /// </summary>
        public void ShowModeChanged(bool mode)
        {
            if (moveControler == null)
                return;
            moveControler.NeedParentMove = mode;
        }

        public void SetIsDrawTitle(bool isDrawTitle)
        {
            m_IsDrawTitle = isDrawTitle;
        }

        /// <summary>
        /// Label text of the title row only; the title row's colours and font are set by SetStyle
        /// and SetDisplayInfo.
        /// </summary>
        public string Title
        {
            get { return displayInfo.titleInfo; }
            set { displayInfo.titleInfo = value; }
        }


        /// <summary>
        /// Null until the first paint that had rows to draw.
        /// </summary>
        public override Image BackgroundImage
        {
            get
            {
                return curBitmap;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            this.moveControler = new ControlMover(this);
            moveControler.IsDrawTitle = m_IsDrawTitle;

            // Staggers panels from the parent's top-right corner by TabIndex: with a parent 800
            // wide and a control 200 wide, TabIndex 0 lands at (580, 20) and TabIndex 1 at (560,
            // 40).
            this.Location = new Point(Parent.Width - this.Width - (this.TabIndex + 1) * 20, (this.TabIndex + 1) * 20);

            // Removing before adding keeps a repeated load from subscribing the handler twice.
            this.SizeChanged -= new EventHandler(DisplayResultControl_SizeChanged);
            this.SizeChanged += new EventHandler(DisplayResultControl_SizeChanged);
            base.OnLoad(e);
        }

        /// <summary>
        /// Pulls the panel back inside the parent with a 5-pixel margin after it grows, for example
        /// when OnPaint resizes it to fit its rows.
        /// </summary>
        private void DisplayResultControl_SizeChanged(object sender, EventArgs e)
        {
            Point p = new Point(-1, -1);

            // Moves only when the control is narrower than the parent yet overruns its right edge:
            // width 200 at X 650 in a parent 800 wide gives 855 > 800, so X becomes 800 - 5 - 200
            // = 595.
            if (!(this.Width >= Parent.Width || this.Width + this.Location.X + 5 <= Parent.Width))
            {
                p.X = Parent.Width - 5 - this.Width;
            }

            if (!(this.Height >= Parent.Height || this.Height + this.Location.Y + 5 <= Parent.Height))
            {
                p.Y = Parent.Height - 5 - this.Height;
            }

            // -1 marks an axis that needs no move; with neither axis marked, the location is left
            // alone.
            if (p.X == -1 && p.Y == -1)
            {
                return;
            }
            if (p.X == -1)
            {
                p.X = this.Location.X;
            }
            if (p.Y == -1)
            {
                p.Y = this.Location.Y;
            }
            this.Location = p;
        }

        /// <summary>
        /// Repaints the parent after a key release, but only when the parent is itself a
        /// UserControl.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            UserControl parent = this.Parent as UserControl;
            if (parent == null)
            {
                return;
            }
            parent.Refresh();
        }

        public virtual void SetCursor(CURSOR_TYPE type)
        {
            // The panel is shown only in the paired (double) cursor mode and only when it holds a reading besides
            // the title row. Any other cursor type hides it.
            if (type == CURSOR_TYPE.CURSOR_TYPE_DOUBLE && contentInfo.Count > 1)
            {
                this.Visible = true;
            }
            else
            {
                this.Visible = false;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Works on a copy taken under the lock, so drawing does not hold the lock while rows
            // are added or removed.
            List<DisplayInfo> itemInfoList = GetDisplayInfo();
            if (itemInfoList.Count > 0)
            {
                if (drawContent == null)
                {
                    drawContent = new DrawContent();
                }
                drawContent.GetMaxWidth(e.Graphics, itemInfoList);
                // The control's size follows the measured content, and setting it raises
                // SizeChanged, which may move the panel to keep it inside the parent.
                if (this.Height != drawContent.MaxHeight)
                {
                    this.Height = drawContent.MaxHeight;
                }
                if (this.Width != drawContent.MaxWidth)
                {
                    this.Width = drawContent.MaxWidth;
                }
                // The bitmap is reallocated only when the client size changes, and the old one is
                // disposed first.
                if (curBitmap == null || curBitmap.Width != this.ClientRectangle.Width || curBitmap.Height != this.ClientRectangle.Height)
                {
                    if (curBitmap != null)
                    {
                        curBitmap.Dispose();
                    }
                    curBitmap = new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height);
                }

                Graphics g2 = Graphics.FromImage(curBitmap);
                Graphics showGra = e.Graphics;
                g2.IntersectClip(g2.Clip);
                // Relies on SetStyle having been called; the panel background is drawn at alpha
                // 100 of the container panel colour.
                g2.Clear(Color.FromArgb(100, styleParam.ClrContainerPanel));
                drawContent.Drawing(g2, itemInfoList);
                showGra.DrawImage(curBitmap, 0, 0);
            }

            base.OnPaint(e);
        }

        /// <summary>
        /// Restyles the title row and every reading row, then repaints, but only when there are
        /// rows and some relevant colour or font differs from the stored style. The new style is
        /// stored either way, so later updates use it.
        /// </summary>
        public virtual void SetStyle(StyleParamter style)
        {
            bool unchanged = contentInfo == null
                || contentInfo.Count <= 0
                || (styleParam != null
                    && displayInfo.backColor == style.ClrInfoTitleBack
                    && displayInfo.font == style.FontInfoTitle
                    && displayInfo.titleColor == style.ClrInfoTitle
                    && styleParam.ClrInfoBack == style.ClrInfoBack
                    && styleParam.FontInfo == style.FontInfo
                    && styleParam.ClrInfo == style.ClrInfo);
            if (!unchanged)
            {
                displayInfo.titleColor = style.ClrInfoTitle;
                displayInfo.backColor = style.ClrInfoTitleBack;
                displayInfo.font = style.FontInfoTitle;

                foreach (DisplayInfo item in contentInfo.Values)
                {
                    // The title row keeps the title style; the loop only restyles readings.
                    if (item == displayInfo)
                    {
                        continue;
                    }
                    item.titleColor = style.ClrInfo;
                    item.font = style.FontInfo;
                    // Reading backgrounds are drawn at alpha 128 of the info back colour, the same
                    // value UpdateDisplay uses.
                    item.backColor = Color.FromArgb(128, style.ClrInfoBack.R, style.ClrInfoBack.G, style.ClrInfoBack.B);
                }
                DisplayRefresh();
            }
            styleParam = style;
        }

        /// <summary>
        /// Inserts the title row lazily on the first update, styled from the current style. It then
        /// drops readings with an empty key, a null item or an empty label, so the title row can
        /// exist with no readings.
        /// </summary>
        void SetDisplayInfo(string titleName, DisplayInfo item)
        {
            if (displayInfo != null && !contentInfo.ContainsKey(titleKey))
            {
                displayInfo.titleColor = styleParam.ClrInfoTitle;
                displayInfo.backColor = styleParam.ClrInfoTitleBack;
                displayInfo.font = styleParam.FontInfoTitle;
                contentInfo.Add(titleKey, displayInfo);
            }
            if (string.IsNullOrEmpty(titleName))
            {
                return;
            }
            if (item == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(item.titleInfo))
            {
                return;
            }
            Add(titleName, item);
            DisplayRefresh();
        }

        /// <summary>
        /// Uses the label as the key, so a later update with the same label replaces that row.
        /// </summary>
        public void UpdateDisplay(string titleInfo, string valueInfo, Color valueColor)
        {
            UpdateDisplay(titleInfo, titleInfo, valueInfo, valueColor);
        }

        /// <summary>
        /// 更新显示数据
        /// </summary>
        public void UpdateDisplay(string titleName, string titleInfo, string valueInfo, Color valueColor)
        {
            // Without a style set by SetStyle the update is silently dropped, so SetStyle must
            // come first. valueColor colours the value text, while the label uses the style's info
            // colour.
            DisplayInfo item = new DisplayInfo();
            if (styleParam == null)
            {
                return;
            }
            item.titleInfo = titleInfo;
            item.font = styleParam.FontInfo;
            item.valueInfo = valueInfo;
            item.titleColor = styleParam.ClrInfo;
            item.fontColor = valueColor;
            item.backColor = Color.FromArgb(128, styleParam.ClrInfoBack.R, styleParam.ClrInfoBack.G, styleParam.ClrInfoBack.B);
            SetDisplayInfo(titleName, item);
        }

        /// <summary>
        /// Removes every row whose key is among the given names; names not present are ignored, and
        /// passing titleKey removes the title row too.
        /// </summary>
        public void Remove(params string[] title)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(locker, ref lockTaken);
                // Rebuilds the dictionary from snapshots of keys and values and re-adds the
                // survivors in the order they were read out.
                string[] key = contentInfo.Keys.ToArray();
                DisplayInfo[] disInfo = contentInfo.Values.ToArray();
                contentInfo.Clear();
                for (int i = 0; i < key.Length; i++)
                {
                    if (!title.Contains(key[i]))
                    {
                        contentInfo.Add(key[i], disInfo[i]);
                    }
                }
                // With at most the title row left, there is nothing to show, so the panel hides.
                if (contentInfo.Count <= 1)
                {
                    Visible = false;
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(locker);
                }
            }

            DisplayRefresh();
        }

        /// <summary>
        /// Inserts or overwrites the row for the name, so repeated updates of one reading keep a
        /// single row.
        /// </summary>
        void Add(string titleName, DisplayInfo item)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(locker, ref lockTaken);
                if (!contentInfo.ContainsKey(titleName))
                {
                    contentInfo.Add(titleName, item);
                }
                else
                {
                    contentInfo[titleName] = item;
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(locker);
                }
            }

            // Only a reading beyond the title row makes the panel visible; Add itself never hides
            // it.
            if (contentInfo.Count <= 1)
            {
                return;
            }
            // Visible must be set on the UI thread, so a call from another thread is sent there
            // through Invoke and waits for it.
            bool isInvoke = !InvokeRequired;
            if (isInvoke)
            {
                this.Visible = (contentInfo.Count > 1);
                return;
            }
            this.Invoke(new Action(() =>
            {
                this.Visible = (contentInfo.Count > 1);
            }));
        }

        /// <summary>
        /// Schedules a repaint through Invalidate, sent to the UI thread through a blocking Invoke
        /// when called from elsewhere.
        /// </summary>
        void DisplayRefresh()
        {
            bool isInvoke = !InvokeRequired;
            if (isInvoke)
            {
                Invalidate();
                return;
            }
            else
            {
                this.Invoke(new Action(() =>
                {
                    this.Invalidate();
                }));
                return;
            }
        }

        /// <summary>
        /// Returns a list copy of the rows, taken under the lock, so callers can enumerate it while
        /// other threads change contentInfo.
        /// </summary>
        private List<DisplayInfo> GetDisplayInfo()
        {
            bool lockTaken = false;
            List<DisplayInfo> result;
            try
            {
                Monitor.Enter(locker, ref lockTaken);
                result = contentInfo.Values.ToList<DisplayInfo>();
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(locker);
                }
            }
            return result;
        }
    }
}
