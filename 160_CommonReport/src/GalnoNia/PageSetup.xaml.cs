/*
 * Lets the user split a report into up to three pages, each with its own signal selection, and
 * renders one chart bitmap for each page in use. SetParam gives every page the same signal list
 * and stores the shared chart. The page-count combo box decides which pages are visible.
 * FillBitmaps then reuses that single chart for each page in turn: it resizes the chart by the
 * page's stored scale, draws that page's signals and captures the bitmap. SetParam must run before
 * FillBitmaps can produce anything, since the chart is only stored there.
 */
namespace CommonReport.GalnoNia
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using PreviewControl;
    using System.Windows.Threading;
    using Algorithm;

    /// <summary>
    /// PageSetup.xaml 的交互逻辑
    /// </summary>
    public partial class PageSetup : UserControl, IPage
    {
        /// <summary>
        /// 最大的页数
        /// </summary>
        private const int PageMaxCount = 3;

        /// <summary>
        /// Chart控件的宽度
        /// </summary>
        private const int ControlWidth = 540;

        /// <summary>
        /// Chart控件的高度
        /// </summary>
        private const int ControlHeight = 870;

        /// <summary>
        /// 各个页面的Wpf对象
        /// </summary>
        private ObservableCollection<WpfPage> m_lstPage;

        /// <summary>
        /// 绘制曲线的Chart
        /// </summary>
        private PreviewControl.CommonChart m_CommonChart;

        /// <summary>
        /// Chart控件的尺寸比例
        /// </summary>
        private List<SizeF> m_lstRate;

        /// <summary>
        /// 构造
        /// </summary>
        public PageSetup()
        {
            // InitializeComponent must come first because Init reads and wires the combo box and
            // list box it creates.
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            // The handler is detached first because the combo box selection is set below before
            // m_lstPage exists. If the handler ran then, SetVisibilityByPageCount would read a
            // null list.
            RemoveEvent();

            // 各个页中图片的缩放比例都初始化为1:1
            this.m_lstRate = new List<SizeF>();
            for (int i = 0; i < PageMaxCount; i++)
            {
                // Size(1, 1) converts implicitly to SizeF, so each of the three pages starts at
                // the unscaled 540 x 870 chart size.
                m_lstRate.Add(new System.Drawing.Size(1, 1));
            }

            // 初始化页面的配置
            List<int> tmpPages = new List<int>();
            for (int i = 0; i < PageMaxCount; i++)
            {
                // The choices run from 1 to PageMaxCount, so the combo box holds 1, 2 and 3.
                tmpPages.Add(i + 1);
            }
            this.comboPageCount.ItemsSource = tmpPages;
            // Preselecting the last choice puts all three pages in use; because the handler is
            // detached here, no visibility pass runs for this selection.
            this.comboPageCount.SelectedItem = tmpPages[tmpPages.Count - 1];
            this.m_lstPage = new ObservableCollection<WpfPage>();
            for (int i = 0; i < PageMaxCount; i++)
            {
                WpfPage oneWpfPage = new WpfPage();
                oneWpfPage.PageIndex = i + 1;
                // The localized text is used as a format string whose placeholder receives the
                // 1-based page number, so the second page gets 2.
                oneWpfPage.PageHeader = string.Format(ObdeVio.MultiLanguage.GetText(30811), i + 1);   //"第{0}页";
                this.m_lstPage.Add(oneWpfPage);
            }
            this.signalListBox.ItemsSource = this.m_lstPage;

            AddEvent();
        }

        /// <summary>
        /// 获取用户选择的页面数
        /// </summary>
        /// <returns></returns>
        private int GetPageCount()
        {
            // Zero stands for no selection, which FillBitmaps treats as nothing to render.
            int pageCount = 0;
            if (this.comboPageCount.SelectedIndex != -1)
            {
                // The items are the boxed ints that Init put in ItemsSource, so the cast yields
                // the chosen page count directly.
                pageCount = (int)this.comboPageCount.SelectedItem;
            }
            return pageCount;
        }

        /// <summary>
        /// 主要完成面板中可以设置项的初始化(信号列表等)
        /// </summary>
        /// <param name="lstSignal"></param>
        public void SetParam(List<Algorithm.Signal> lstSignal, PreviewControl.CommonChart commonChart, PreviewControl.DataPreview dataPreview, string rootFolder)
        {
            // The chart is stored before the empty check, so FillBitmaps can still run after a
            // call with no signals; the pages then keep whatever selection they already had.
            this.m_CommonChart = commonChart;
            if (lstSignal == null || lstSignal.Count == 0)
            {
                return;
            }

            // Every page, hidden ones included, receives the same signal list, and its root folder
            // is assigned before its Init runs.
            for (int i = 0; i < this.m_lstPage.Count; i++)
            {
                WpfPage oneWpfpage = this.m_lstPage[i];
                oneWpfpage.m_RootFolder = rootFolder;
                oneWpfpage.Init(lstSignal);
            }
        }


        /// <summary>
        /// 设置Chart的大小
        /// </summary>
        /// <param name="pageIndex">页面下标</param>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        /// <returns></returns>
        public void SetCommonChartSize(int pageIndex, float width, float height)
        {
            // 判断页面下标是否合法
            if (this.m_lstRate.Count < pageIndex + 1)
            {
                // Only indexes below the list length (0 to 2) are stored; a call with 3 or more
                // leaves every scale unchanged.
                return;
            }
            // 保存缩放的比例
            this.m_lstRate[pageIndex] = new System.Drawing.SizeF(width, height);
        }

        /// <summary>
        /// 填充每页的Bitmap
        /// </summary>
        /// <param name="lstBitmap"></param>
        public void FillBitmaps(ref List<System.Drawing.Bitmap> lstBitmap, Algorithm.PreviewInfo info, double min, double max, List<int> lstInfo)
        {
            // 是否要添加辅助线
            if (!IsDisplayLine)
            {
                // With the display check box cleared, no bitmaps are added and the caller's list
                // is left as it was.
                return;
            }

            // 判断页面数
            int pageCount = GetPageCount();
            if (pageCount < 1)
            {
                return;
            }

            // 判断公共图表
            if (this.m_CommonChart == null)
            {
                return;
            }

            // The chat is fetched once and reused for the paired command 129 calls around painting
            // on every page.
            Display.Chat mainChat = this.m_CommonChart.GetChat();
            if (mainChat == null)
            {
                return;
            }

            // 遍历每一页，根据信号的属性:颜色生成视图
            for (int i = 0; i < pageCount; i++)
            {
                // Only the first pageCount pages are visited, in order. With 2 chosen, the third
                // page's selection is ignored even if it holds signals.
                WpfPage wpfPage = this.m_lstPage[i];
                List<Signal> tmpSignals = wpfPage.GetSelectSignals();
                if (tmpSignals == null || tmpSignals.Count == 0)
                {
                    // Pages with no selection are skipped, so the list can end up with fewer
                    // bitmaps than pageCount.
                    continue;
                }

                // 创建正确的CursorInfo
                List<PreviewControl.CursorInfo> tmpCursorInfos = new List<PreviewControl.CursorInfo>();
                foreach (Signal item in tmpSignals)
                {
                    // One default CursorInfo is paired with each selected signal for
                    // ShowMultiLine.
                    tmpCursorInfos.Add(new PreviewControl.CursorInfo());
                }

                // Each page resizes the shared chart from its own stored scale before drawing; for
                // example, a scale of (1.5, 0.5) gives 810 x 435.
                SetCommonChartSize(i);  // 设置大小

                #region 清空
                // All pages share one chart, so the previous page's lines are removed before this
                // page's signals are shown.
                this.m_CommonChart.DelAllLine();
                #endregion

                this.m_CommonChart.ShowMultiLine(tmpSignals, tmpCursorInfos);

                ViewControl.ExtFun.SendCmd(this.m_CommonChart.GetChat(), 100, true, null);
                foreach (int item in lstInfo)
                {
                    // Each code in lstInfo is sent with true here and sent again with false after
                    // painting, so the setting applies only around this page's bitmap.
                    ViewControl.ExtFun.SendCmd(mainChat, 129, item, true);
                }
                this.m_CommonChart.SetTimeArea(info);
                // 设置X坐标
                SetCommonChatXCoorMinMax(min, max);
                this.m_CommonChart.DisposeBitmap();

                ViewControl.ExtFun.SendCmd(mainChat, 111, Display.SCALE_TYPE.SCALE_TYPE_AUTO, null);

                // 设置曲线的颜色
                if (mainChat is Display.CommonChat)
                {
                    // Line colors are forced to black only when the chat is a Display.CommonChat;
                    // other chat types keep their line colors unchanged.
                    Display.CommonChat tmpChat = mainChat as Display.CommonChat;
                    List<Display.BaseLineController> tmpLines = tmpChat.GetAllLineController();
                    foreach (Display.BaseLineController item in tmpLines)
                    {
                        item.GetGraphAttribute().SetLineColor(Color.Black);
                    }
                }
                // Painting comes after the color change so the captured bitmap shows the black
                // lines.
                this.m_CommonChart.ForcePaintBitmap();
                foreach (int item in lstInfo)
                {
                    ViewControl.ExtFun.SendCmd(mainChat, 129, item, false);
                }
                // The chart's ControlBitmap is appended after this page's paint, one entry per
                // rendered page, in page order.
                lstBitmap.Add(this.m_CommonChart.ControlBitmap);
            }
        }

        /// <summary>
        /// 为每页的选择信号设置画布大小
        /// </summary>
        private void SetCommonChartSize(int pageIndex)
        {
            int tmpWidth = 0;
            int tmpHeight = 0;

            // 判断页面下标是否合法
            if (this.m_lstRate.Count < pageIndex + 1)
            {
                // The same index guard as in the public overload applies: for indexes 3 and up the
                // chart size is left untouched.
                return;
            }

            // 计算之前的大小按照一定的比例放大
            tmpWidth = (int)(ControlWidth * this.m_lstRate[pageIndex].Width);
            // The casts truncate. With the default rate of 1 the chart becomes 540 x 870; a rate
            // of 0.333 on both axes gives 179 x 289.
            tmpHeight = (int)(ControlHeight * this.m_lstRate[pageIndex].Height);

            // 设置画布
            this.m_CommonChart.Width = tmpWidth;
            this.m_CommonChart.Height = tmpHeight;
        }

        /// <summary>
        /// 获取每页中选中的信号
        /// </summary>
        public List<Signal> GetSelectSignals()
        {
            // Collects the selections of all pages, hidden ones included, in first-seen order. A
            // signal picked on several pages appears once, as judged by Contains.
            List<Signal> selectSignal = new List<Signal>();
            List<Signal> tmpSelects = null;

            foreach (WpfPage item in this.m_lstPage)
            {
                tmpSelects = item.GetSelectSignals();
                if (tmpSelects == null || tmpSelects.Count == 0)
                {
                    continue;
                }
                foreach (Signal tmpSingal in tmpSelects)
                {
                    if (!selectSignal.Contains(tmpSingal))
                    {
                        selectSignal.Add(tmpSingal);
                    }
                }
            }
            return selectSignal;
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        private void RemoveEvent()
        {
            this.comboPageCount.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(comboPageCount_SelectionChanged);
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            this.comboPageCount.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(comboPageCount_SelectionChanged);
        }


        /// <summary>
        /// 页面数改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboPageCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetVisibilityByPageCount();
        }

        /// <summary>
        /// 设置每页的Visibility
        /// </summary>
        private void SetVisibilityByPageCount()
        {
            // Nothing changes while the combo box has no selection.
            if (this.comboPageCount.SelectedIndex == -1)
            {
                return;
            }

            if (this.m_lstPage.Count == 0)
            {
                return;
            }

            int pageCount = (int)this.comboPageCount.SelectedItem;
            for (int i = 0; i < this.m_lstPage.Count; i++)
            {
                WpfPage tmpWpfPage = this.m_lstPage[i];
                Visibility tmpVisibility = Visibility.Collapsed;
                // A page stays visible when its 1-based number is at most the count: with 2
                // chosen, pages 1 and 2 show and page 3 collapses.
                if (i + 1 <= pageCount)
                {
                    tmpVisibility = Visibility.Visible;
                }
                tmpWpfPage.Visibility = tmpVisibility;
            }
        }

        /// <summary>
        /// 判断是否需要绘制辅助线
        /// </summary>
        private bool IsDisplayLine
        {
            get { return this.cbDisplayLine.IsChecked.Value; }
            set { this.cbDisplayLine.IsChecked = value; }
        }

        #region IPage 接口实现

        /// <summary>
        /// 实现IPage中的Dispose方法
        /// </summary>
        public void Dispose()
        {
            // The handler is detached before the pages are disposed, so later selection changes no
            // longer reach them.
            RemoveEvent();
            foreach (WpfPage tmpWpfPage in this.m_lstPage)
            {
                tmpWpfPage.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// 设置Xmin和Xmax
        /// </summary>
        private void SetCommonChatXCoorMinMax(double min, double max)
        {
            // Sends command 118 to the shared chart's chat with the lower and upper values as its
            // two arguments.
            ViewControl.ExtFun.SendCmd(this.m_CommonChart.GetChat(), 118, min, max);
        }


        /// <summary>
        /// 设置X坐标的单位
        /// </summary>
        private void SetCommonChartXUnit(string xUnit)
        {
            ViewControl.ExtFun.SendCmd(this.m_CommonChart.GetChat(), 409, xUnit, null);
        }
    }
}
