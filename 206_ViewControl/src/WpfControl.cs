/*
 * Hosts WPF content inside a Windows Forms BaseControl: a Panel docked to fill holds an
 * ElementHost whose child is a Grid, and the Grid holds a Border that shows the Content element.
 * Mouse and Delete-key input from both the Grid and the Panel is turned into Windows Forms calls
 * on the base control's handlers. Painting draws the title, image and border, and DrawRect also
 * adds or removes two overlay grids: a transparent cover in design mode, and eight corner and edge
 * handles when the control also has focus. ExportImage renders the control to a bitmap, and
 * CloseChat unhooks the handlers and disposes the host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Drawing;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Input;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// 这是一个WPF控件基类
    /// 定义一个ElementHost来托管，TrendViewControl、BarControl等
    /// </summary>
    public abstract class WpfControl : BaseControl
    {
        /// <summary>
        /// Placed below the 25-pixel title strip by SetIsDrawTitle; its Location is also added to
        /// every converted WPF mouse point.
        /// </summary>
        private ElementHost m_Host = null;

        /// <summary>
        /// 一个透明的Panel(IChart接口对象)
        /// </summary>
        private System.Windows.Forms.Panel m_Panel = null;
        /// <summary>
        /// 根Grid对象
        /// </summary>
        private Grid m_Grid = null;

        /// <summary>
        /// 用来覆盖在当前控件上的Grid
        /// </summary>
        private Grid m_CoverGrid = null;

        /// <summary>
        /// 用来画出控件的边框和角上的小方块
        /// </summary>
        private Grid m_CoverGridBound = null;

        /// <summary>
        /// 实际控件对象，特定的如TrendViewControl
        /// </summary>
        private System.Windows.FrameworkElement m_Content = null;
        /// <summary>
        /// Setting a new non-null element makes it the Border's child; a null value only clears the
        /// field, and the Border keeps the child it had.
        /// </summary>
        public System.Windows.FrameworkElement Content
        {
            set
            {
                if (m_Content != value)
                {
                    m_Content = value;
                    if (m_Content != null)
                    {
                        m_Border.Child = m_Content;
                    }
                }
            }
            get
            {
                return m_Content;
            }
        }

        /// <summary>
        /// 主要用来画边框的对象之一
        /// </summary>
        private Border m_Border = new Border();

        /// <summary>
        /// InitializeComponent must run first, since every handler below is attached to the grid
        /// and panel it creates. The grid is made focusable so grid_MouseDown can focus it and
        /// Delete presses reach grid_PreviewKeyDown.
        /// </summary>
        public WpfControl()
        {
            InitializeComponent();

            m_Grid.Focusable = true;
            //设置系统在获取焦点后不画焦点边框
            m_Grid.FocusVisualStyle = null;
            m_Grid.PreviewKeyDown += grid_PreviewKeyDown;
            m_Grid.MouseDown += grid_MouseDown;
            m_Grid.MouseUp += grid_MouseUp;
            m_Grid.MouseLeave += grid_MouseLeave;
            m_Grid.MouseMove += grid_MouseMove;

            m_Panel.MouseDoubleClick += m_Panel_MouseDoubleClick;
            m_Panel.PreviewKeyDown += m_Panel_PreviewKeyDown;
            m_Panel.MouseDown += m_Panel_MouseDown;
            m_Panel.MouseMove += m_Panel_MouseMove;
            m_Panel.MouseUp += m_Panel_MouseUp;
        }

        /// <summary>
        /// 创建时即给定主控
        /// </summary>
        public WpfControl(Common.IMainController mainController)
            : this()
        {
            // Runs after the parameterless constructor, so the layout and handlers already exist
            // when the controller is stored.
            m_MainController = mainController;
        }

        /// <summary>
        /// The Graphics from CommonPaint is disposed as soon as it returns, while the later steps
        /// draw on e.Graphics; DrawRect runs last so the border sits over the image. Any exception
        /// from these steps is caught and discarded.
        /// </summary>
        protected override void BaseControl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            Graphics graph = null;
            try
            {
                graph = CommonPaint(e);
                if (graph != null)
                {
                    //系统释放内存
                    graph.Dispose();
                    graph = null;
                }

                CheckTitlePaint();
                DrawImage(e.Graphics);
                DrawRect(e.Graphics);
            }
            catch (Exception ex)
            {
            }
        }

        public override void SetIsDrawTitle(bool isDrawTitle)
        {
            base.SetIsDrawTitle(isDrawTitle);
            // The title strip takes the top 25 pixels, and 5 pixels are left at the right and
            // bottom. A 200 by 150 control gets a 195 by 120 host at (0, 25) with a title, and a
            // 195 by 145 host at (0, 0) without one. m_Host must still exist, so this cannot
            // follow CloseChat.
            if (isDrawTitle)
            {
                m_Host.Location = new System.Drawing.Point(0, 25);
                m_Host.Width = this.Width - 5;
                m_Host.Height = this.Height - 25 - 5;
            }
            else
            {
                m_Host.Location = new System.Drawing.Point(0, 0);
                m_Host.Width = this.Width - 5;
                m_Host.Height = this.Height - 5;
            }
        }

        #region Panel事件
        private void m_Panel_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Passes the panel-relative point to DealTitleDoubleClick.
            var result = DealTitleDoubleClick(e.Location);
        }

        private void m_Panel_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            // Delete from either the panel or the grid is passed on as Keys.Delete to the base
            // dialog-key handling.
            if (e.KeyData == System.Windows.Forms.Keys.Delete)
            {
                base.ProcessDialogKey(System.Windows.Forms.Keys.Delete);
            }
        }

        private void m_Panel_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Move and up go straight to the base handlers, while down goes through OnMouseDown,
            // as it does for the grid.
            this.BaseControl_MouseUp(sender, e);
        }

        private void m_Panel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.BaseControl_MouseMove(sender, e);
        }

        private void m_Panel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            OnMouseDown(e);
        }
        #endregion

        #region grid事件
        private void grid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Delete == e.Key)
            {
                base.ProcessDialogKey(System.Windows.Forms.Keys.Delete);
            }
        }
        private void grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Focus comes first so later key presses are delivered to this grid. Any press without
            // the right button held, including the middle button, is reported as Left.
            m_Grid.Focus();
            System.Windows.Forms.MouseEventArgs arg = null;
            if (e.RightButton == MouseButtonState.Pressed)
            {
                arg = ChangeEventArgs(e, System.Windows.Forms.MouseButtons.Right);
            }
            else
            {
                arg = ChangeEventArgs(e, System.Windows.Forms.MouseButtons.Left);
            }
            OnMouseDown(arg);
        }


        private void grid_MouseMove(object sender, MouseEventArgs e)
        {
            // Move, leave and up use the default Left button from ChangeEventArgs; leaving the
            // grid goes to the same mouse-up handler as a release.
            base.BaseControl_MouseMove(this, ChangeEventArgs(e));
        }
        private void grid_MouseLeave(object sender, MouseEventArgs e)
        {
            base.BaseControl_MouseUp(this, ChangeEventArgs(e));
        }
        private void grid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            base.BaseControl_MouseUp(this, ChangeEventArgs(e));
        }
        #endregion

        /// <summary>
        /// Builds the nesting Panel, ElementHost, Grid, Border. The two overlay grids are created
        /// here but not added; DrawRect adds them to m_Grid when needed. The host is anchored on
        /// all sides so it resizes with the panel after SetIsDrawTitle places it.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            m_Grid = new Grid();

            m_Border.SetValue(Grid.RowProperty, 0);
            m_Grid.Children.Add(m_Border);

            CreateCoverGrid();
            CreateCoverGridBound();


            m_Panel = new System.Windows.Forms.Panel();
            m_Panel.Dock = System.Windows.Forms.DockStyle.Fill;

            m_Host = new ElementHost();
            m_Host.Anchor = System.Windows.Forms.AnchorStyles.Top |
                            System.Windows.Forms.AnchorStyles.Bottom |
                            System.Windows.Forms.AnchorStyles.Left |
                            System.Windows.Forms.AnchorStyles.Right;
            m_Host.Margin = new System.Windows.Forms.Padding(0);
            m_Host.BackColor = System.Drawing.Color.Transparent;
            m_Host.Child = m_Grid;
            m_Panel.Controls.Add(m_Host);

            //设置 2012-10-15
            this.Padding = new System.Windows.Forms.Padding(3);
            this.BackColor = System.Drawing.Color.Transparent;
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Controls.Add(m_Panel);

            this.ResumeLayout(false);
        }

        private System.Windows.Forms.MouseEventArgs ChangeEventArgs(MouseEventArgs e, System.Windows.Forms.MouseButtons mb = System.Windows.Forms.MouseButtons.Left)
        {
            // The grid position is shifted by the host location, which already includes the title
            // strip, and then truncated. With no title and the host at (0, 0), (10.7, 4.2) becomes
            // (10, 4). Clicks are always 1 and the wheel delta is always 0.
            var pt = e.GetPosition(m_Grid);
            System.Drawing.Point ptHost = this.m_Host.Location;
            return new System.Windows.Forms.MouseEventArgs(mb,
                1,
                (int)pt.X + ptHost.X,
                (int)pt.Y + ptHost.Y,
                0);
        }

        /// <summary>
        ///  绘制边框用
        ///</summary>
        ///<remarks></remarks>
        protected override void DrawRect(Graphics g)
        {
            // A null grid makes the method return before the border is drawn as well.
            if (m_Grid == null)
            {
                return;
            }

            //改变图表边框颜色 
            if (!this.m_IsRunInWord && g != null)
            {
                // The border is drawn only outside Word and when a Graphics is given; SetDesigner
                // passes null to refresh the overlays alone. Pen and brush are disposed right
                // after use.
                System.Drawing.Brush border = this.GetBorerBrush();
                System.Drawing.Pen pen = new System.Drawing.Pen(border, 2.5F);
                g.DrawRectangle(pen, this.ClientRectangle);
                pen.Dispose();
                border.Dispose();
                border = null;
                pen = null;
            }

            // Overlays stay only in design mode without a title. Each add and remove is guarded by
            // Contains because WPF refuses to add an element that already has a parent, and these
            // calls repeat on every paint.
            if (m_IsDrawTitle)
            {
                if (m_Grid.Children.Contains(m_CoverGrid))
                {
                    m_Grid.Children.Remove(m_CoverGrid);
                }
                if (m_Grid.Children.Contains(m_CoverGridBound))
                {
                    m_Grid.Children.Remove(m_CoverGridBound);
                }
            }
            else if (m_IsDesigner)
            {
                if (!m_Grid.Children.Contains(m_CoverGrid))
                {
                    m_Grid.Children.Add(m_CoverGrid);
                }

                if (this.ControlFocus)
                {
                    // Handles are recolored before being shown, so they follow the current border
                    // color.
                    ResetRectangleBrush();
                    if (!m_Grid.Children.Contains(m_CoverGridBound))
                    {
                        m_Grid.Children.Add(m_CoverGridBound);
                    }
                }
                else
                {
                    if (m_Grid.Children.Contains(m_CoverGridBound))
                    {
                        m_Grid.Children.Remove(m_CoverGridBound);
                    }
                }
            }
            else
            {
                if (m_Grid.Children.Contains(m_CoverGrid))
                {
                    m_Grid.Children.Remove(m_CoverGrid);
                }
                if (m_Grid.Children.Contains(m_CoverGridBound))
                {
                    m_Grid.Children.Remove(m_CoverGridBound);
                }
            }
        }


        public override void SetDesigner(bool bDesign)
        {
            base.SetDesigner(bDesign);
            // Refreshes the overlays at once for the new mode without drawing a border.
            DrawRect(null);
        }


        /// <summary>
        /// A Transparent fill still takes part in WPF hit testing, so while this grid is in m_Grid
        /// it receives mouse input over the whole content. That input then bubbles up to m_Grid's
        /// handlers.
        /// </summary>
        private void CreateCoverGrid()
        {
            m_CoverGrid = new Grid();
            System.Windows.Shapes.Rectangle rect = new System.Windows.Shapes.Rectangle();
            rect.Fill = System.Windows.Media.Brushes.Transparent;
            rect.StrokeThickness = 0;
            rect.Stroke = System.Windows.Media.Brushes.White;
            m_CoverGrid.Children.Add(rect);
        }

        private void CreateCoverGridBound()
        {
            m_CoverGridBound = new Grid();

            // On each axis Stretch is skipped, and the Center/Center pair is skipped too, leaving
            // 3 by 3 minus 1 = 8 handles: four corners and the middle of each edge.
            foreach (HorizontalAlignment halign in Enum.GetValues(typeof(HorizontalAlignment)))
            {
                foreach (VerticalAlignment valign in Enum.GetValues(typeof(VerticalAlignment)))
                {
                    System.Windows.Shapes.Rectangle rect = CreateBoundRect();
                    if (halign == HorizontalAlignment.Stretch ||
                        valign == VerticalAlignment.Stretch)
                    {
                        continue;
                    }

                    if (halign == HorizontalAlignment.Center &&
                       valign == VerticalAlignment.Center)
                    {
                        continue;
                    }

                    rect.VerticalAlignment = valign;
                    rect.HorizontalAlignment = halign;
                    m_CoverGridBound.Children.Add(rect);
                }
            }
        }

        private System.Windows.Shapes.Rectangle CreateBoundRect()
        {
            System.Windows.Shapes.Rectangle rect = new System.Windows.Shapes.Rectangle();
            // Each handle is a 6 by 6 square filled in the current border color.
            rect.Width = 6;
            rect.Height = 6;
            rect.Fill = GetBrush();
            return rect;
        }

        private System.Windows.Media.Brush GetBrush()
        {
            System.Drawing.Color color = this.GetBorderColor();
            // Copies the alpha, red, green and blue channels one to one into a WPF color.
            var color1 = System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
            SolidColorBrush brush = new SolidColorBrush(color1);

            return brush;
        }

        private void ResetRectangleBrush()
        {
            // A single new brush is shared by all eight handles.
            System.Windows.Media.Brush brush = this.GetBrush();
            foreach (System.Windows.Shapes.Rectangle item in m_CoverGridBound.Children)
            {
                item.Fill = brush;
            }
        }

        /// <summary>
        /// 关闭Chat时，销毁element
        /// </summary>
        public override void CloseChat()
        {
            // Handlers come off before base.CloseChat runs and before the host is disposed; after
            // this, m_Host is null.
            m_Grid.PreviewKeyDown -= grid_PreviewKeyDown;
            m_Grid.MouseDown -= grid_MouseDown;
            m_Grid.MouseUp -= grid_MouseUp;
            m_Grid.MouseLeave -= grid_MouseLeave;
            m_Grid.MouseMove -= grid_MouseMove;

            m_Panel.PreviewKeyDown -= m_Panel_PreviewKeyDown;
            m_Panel.MouseDown -= m_Panel_MouseDown;
            m_Panel.MouseMove -= m_Panel_MouseMove;
            m_Panel.MouseUp -= m_Panel_MouseUp;
            base.CloseChat();
            // The null and IsDisposed checks let a second call skip the host.
            if (m_Host != null && !m_Host.IsDisposed)
            {
                this.Controls.Remove(m_Host);
                m_Host.Dispose();
                m_Host = null;
            }
        }

        /// <summary>
        /// 生成图表的Image
        /// </summary>
        public override System.Drawing.Image ExportImage
        {
            get
            {
                // The bitmap takes the chart rectangle's size; the caller owns it and must dispose
                // it.
                System.Drawing.Rectangle rect = this.GetChartRect();
                Bitmap bmp = new Bitmap(rect.Width, rect.Height);
                if (m_IsDrawTitle)
                {
                    System.Drawing.Rectangle r = this.ClientRectangle;
                    Bitmap bmp1 = new Bitmap(r.Width, this.ClientRectangle.Height);
                    this.DrawToBitmap(bmp1, this.ClientRectangle);
                    Graphics g = Graphics.FromImage(bmp);
                    g.DrawImage(bmp1,
                                0,
                                0,
                                new RectangleF(0, 25, bmp.Width, bmp.Height),
                                GraphicsUnit.Pixel);
                    System.Drawing.Brush border = this.GetBorerBrush();
                    System.Drawing.Pen pen = new System.Drawing.Pen(border, 2.5F);
                    g.DrawLine(pen, 0, 0, bmp.Width, 0);
                    pen.Dispose();
                    pen = null;
                    border.Dispose();
                    border = null;
                    g.Dispose();
                    g = null;
                    bmp1.Dispose();
                    bmp1 = null;
                }
                else
                {
                    // Without a title, design mode is turned off for the render so that
                    // SetDesigner's DrawRect(null) removes the cover and handles from the image,
                    // then turned back on.
                    bool bOldDesign = this.m_IsDesigner;
                    if (bOldDesign)
                    {
                        //关闭设计时进行绘制 2012-05-23
                        this.SetDesigner(false);
                    }
                    this.DrawToBitmap(bmp, this.ClientRectangle);
                    if (bOldDesign)
                    {
                        this.SetDesigner(true);
                    }
                }

                return bmp;
            }
        }

        public override Bitmap PrintBitmap(Graphics g, System.Drawing.Size preSize)
        {
            // Copies the exported image, draws the copy at this control's Location on g, and
            // returns the copy.
            var bmp = new Bitmap(ExportImage);
            g.DrawImage(bmp, this.Location);
            return bmp;
        }
    }
}
