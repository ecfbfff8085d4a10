/*
 * Renders a print preview as one bitmap: a framed title strip with the title, project name and
 * current time, and below it a content image supplied by whoever handles EventGetPrintBitmap.
 * GetPrintImage builds the page at the preview panel's size, offsets both parts by m_PrintMargin
 * and stores the result in m_PrinImage, which then becomes the panel's background. Panel resizes,
 * Load and margin changes all rebuild the page this way, while ChangeTitle only redraws the title
 * over the existing page. m_Project must be assigned before any rebuild, because the title strip
 * reads the project name from it.
 */
using Algorithm;
using ObdeVio;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Drawing;

namespace LORDELIX.UserControls
{
    /// <summary>
    /// PrintView.xaml 的交互逻辑
    /// </summary>
    public partial class PrintView : UserControl
    {
        //预览窗口图片
        private Bitmap m_PrinImage;
        //标题图片
        private Bitmap m_TitleImage;
        //结论区图片
        private Bitmap m_ChatImage;
        //打印边距
        private Thickness m_PrintMargin;
        //工程管理接口
        public IProject m_Project;
        //标题文字
        string stringTitle;
        //纸张方向，默认为横向（true 横向； false 竖向）
        public bool defaultIsLandscape = true;
        /// <summary>
        /// 打印结论区部分内容（打印区域，显示只显示选中项）
        /// </summary>
        public event Func<int ,int ,Bitmap> EventGetPrintBitmap;

        /// <summary>
        /// 构造函数
        /// </summary>
        public PrintView()
        {
            InitializeComponent();
            // Every size change of the preview panel rebuilds the page, so the preview always
            // matches the panel's current pixel size.
            panelPrint.Resize += new EventHandler(PreviewPanelSizeChange);
            m_PrintMargin = new Thickness();
        }
        /// <summary>
        /// 初始化加载
        /// </summary>
        public void Load()
        {
            // The page image is built from the panel's current size, and the last image built is
            // what GetPrintPage later returns.
            GetPrintImage(panelPrint.Width, panelPrint.Height);
            panelPrint.BackgroundImage = m_PrinImage;
        }
        /// <summary>
        /// 获取打印界面
        /// </summary>
        /// <returns></returns>
        public Bitmap GetPrintPage()
        {
            // Returns null until Load, a resize or a margin change has built the page.
            return m_PrinImage;
        }
        /// <summary>
        /// 改变布局预览窗口大小
        /// </summary>
        /// <param name="IsLandscape">布局值（true 横向，false 纵向）</param>
        public void ChangeLayoutSize(bool IsLandscape, int width, int height)
        {
            // The orientation is stored so that later ChangeSize calls reuse it. The height is
            // kept and only the width is derived. For example, with Height 600, width 210 and
            // height 297 in landscape, the width becomes 600 × 297 / 210 ≈ 848.6.
            defaultIsLandscape = IsLandscape;
            this.Height = this.ActualHeight;
            if (IsLandscape)
            {
                this.Width = this.Height * height / width;
            }
            else
            {
                this.Width = this.Height * width / height;
            }
        }
        /// <summary>
        /// 改变大小方向预览窗口大小
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void ChangeSize(int width, int height)
        {
            // Uses the orientation last set by ChangeLayoutSize, or landscape by default, with the
            // same height-keeping ratio.
            this.Height = this.ActualHeight;
            if (defaultIsLandscape)
            {
                this.Width = this.ActualHeight * height / width;
            }
            else
                this.Width = this.ActualHeight * width / height;
        }
        /// <summary>
        /// 改变title
        /// </summary>
        /// <param name="title"></param>
        public void ChangeTitle(string title)
        {
            // The title is stored so that later full rebuilds keep it. This method needs
            // m_PrinImage to exist already, because the new strip is painted over the old one at
            // the margin offset rather than rebuilding the whole page.
            stringTitle = title;
            GetPrintTitle((int)(panelPrint.Width - this.m_PrintMargin.Left - this.m_PrintMargin.Right), title);
            Graphics g = Graphics.FromImage(m_PrinImage);
            //绘制标题
            g.DrawImage(m_TitleImage, (int)m_PrintMargin.Left, (int)m_PrintMargin.Top);
            panelPrint.BackgroundImage = m_PrinImage;
            panelPrint.Refresh();
        }
        /// <summary>
        /// 改变打印页面边距
        /// </summary>
        /// <param name="top"></param>
        /// <param name="left"></param>
        /// <param name="bottom"></param>
        /// <param name="right"></param>
        public void ChangeMargin(string top, string left, string bottom, string right)
        {
            double topValue = 0;
            double leftValue = 0;
            double bottomValue = 0;
            double rightValue = 0;

            // Any value that fails to parse becomes a margin of 0, so blank or non-numeric input
            // removes that margin.
            this.m_PrintMargin.Top = double.TryParse(top, out topValue) ? topValue : 0;
            this.m_PrintMargin.Left = double.TryParse(left, out leftValue) ? leftValue : 0;
            this.m_PrintMargin.Bottom = double.TryParse(bottom, out bottomValue) ? bottomValue : 0;
            this.m_PrintMargin.Right = double.TryParse(right, out rightValue) ? rightValue : 0;
            // The page is rebuilt only if the margins leave room inside the control. For example,
            // with ActualHeight 500, top 20 and bottom 30, 500 > 50 passes. Otherwise the margins
            // are stored but only take effect at the next resize.
            if (this.ActualHeight > this.m_PrintMargin.Top + this.m_PrintMargin.Bottom
               && this.ActualWidth > this.m_PrintMargin.Left + this.m_PrintMargin.Right)
            {
                GetPrintImage(panelPrint.Width, panelPrint.Height);
                panelPrint.BackgroundImage = m_PrinImage;
            }
        }
        /// <summary>
        /// 变化预览窗口大小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void PreviewPanelSizeChange(object sender, EventArgs e)
        {
            // A Bitmap cannot be created with a zero or negative size, so such resizes, such as a
            // collapsed panel, are skipped.
            if (panelPrint.Width <= 0 || panelPrint.Height <= 0)
                return;
            GetPrintImage(panelPrint.Width, panelPrint.Height);
            panelPrint.BackgroundImage = m_PrinImage;
        }
        /// <summary>
        /// 创建打印图片
        /// </summary>
        /// <param name="nWidth"></param>
        /// <param name="nHeight"></param>
        /// <returns></returns>
        public Bitmap GetPrintImage(int nWidth, int nHeight)
        {
            //成像区域
            m_PrinImage = new Bitmap(nWidth, nHeight);
            // The title strip spans the width between the left and right margins.
            m_TitleImage = GetPrintTitle((int)(nWidth - m_PrintMargin.Left - m_PrintMargin.Right), stringTitle);
            // This is cleared on each rebuild and stays null when no handler is attached.
            m_ChatImage = null;
            Graphics g = Graphics.FromImage(m_PrinImage);
            //绘制标题
            g.DrawImage(m_TitleImage, (int)m_PrintMargin.Left, (int)m_PrintMargin.Top);
            //绘制结论
            if (EventGetPrintBitmap != null)
            {
                // The handler gets the space left below the title. For example, with nWidth 1000,
                // nHeight 800, a title 60 high and all margins 20, it is asked for 960 × 694 and
                // its image is drawn at (20, 90).
                m_ChatImage = EventGetPrintBitmap(nWidth -
                    (int)m_PrintMargin.Left - (int)m_PrintMargin.Right,
                    nHeight - m_TitleImage.Height - 6 -
                    (int)m_PrintMargin.Top - (int)m_PrintMargin.Bottom);
                g.DrawImage(
                m_ChatImage, (int)m_PrintMargin.Left, m_TitleImage.Height + (int)m_PrintMargin.Top + 10);
            }
            return m_PrinImage;
        }
        /// <summary>
        /// 获得打印标题图片
        /// </summary>
        /// <param name="nWidth"></param>
        /// <param name="stringTitle"></param>
        /// <returns></returns>
        protected Bitmap GetPrintTitle(int nWidth, string stringTitle)
        {
            #region 标题
            string title = stringTitle;
            #endregion

            // This line throws if m_Project has not been assigned.
            string project = ObdeVio.MultiLanguage.GetText(1579) + m_Project.GetProjectName();

            #region 日期
            //当前日期
            string date = DateTime.Now.ToString();
            #endregion

            Font titleFont = new Font("Microsoft YaHei", 8, System.Drawing.FontStyle.Regular);
            Graphics g = Graphics.FromHwnd(this.panelPrint.Handle);
            // A localized sample string is measured only to get one text line's height for this
            // font.
            SizeF projectHeight = g.MeasureString(ObdeVio.MultiLanguage.GetText(1580), titleFont);
            float height = projectHeight.Height;
            g.Dispose();
            // The strip is three lines high. The line height is truncated first, so 15.7 gives 45
            // pixels.
            m_TitleImage = new Bitmap(nWidth, (int)height * 3);
            Graphics gphonts = Graphics.FromImage(m_TitleImage);
            gphonts.Clear(Color.White);

            //绘制边框
            Color color = Color.FromArgb(255, 194, 213, 243);
            Pen p = new Pen(color, 1);
            Brush b = new SolidBrush(Color.Black);
            // The border is inset by one pixel so that its right and bottom edges fall inside the
            // bitmap.
            gphonts.DrawRectangle(p, 0, 0, nWidth - 1, (int)height * 3 - 1);
            //显示 报告标题
            gphonts.DrawString(title, titleFont, b, new RectangleF(5, 3, nWidth - gphonts.MeasureString(project, titleFont).Width - 5 - 5, (int)height * 3 - 1));
            //显示项目名称
            gphonts.DrawString(project, titleFont, b, nWidth - gphonts.MeasureString(project, titleFont).Width - 5, 3);
            // The timestamp is taken whenever the strip is built, so every rebuild refreshes it.
            // It is right-aligned on the middle line, at 1.5 line heights.
            gphonts.DrawString(date, titleFont, b, nWidth - gphonts.MeasureString(date, titleFont).Width, height * 1.5f);
            gphonts.Dispose();
            return m_TitleImage;
        }
    }
}
