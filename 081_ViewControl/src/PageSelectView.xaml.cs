/*
 * A paging control that turns a total record count into a page count and keeps the current page
 * number as text in txtPageIndex. SetTotalCount works out the page count again and chooses which
 * page to show. The first, last, previous and next buttons write a new page number into the box.
 * Enter or loss of focus accept a typed number. Each path then raises PageIndexChanged with a
 * zero-based index. The text box is the only store of the current page, so GetCurrentPage parses
 * it every time and falls back to page 1 when the text is not a whole number from 1 to the page
 * count.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ViewControl
{
    public partial class PageSelectView : UserControl
    {
        /// <summary>
        /// Brush restored on the TextBlocks when the control is enabled again; they turn grey when
        /// disabled.
        /// </summary>
        private Brush m_Brush;
        private long m_TotalRecordCount;
        /// <summary>
        /// Never below 1: an empty record set still has one page.
        /// </summary>
        private long m_TotalPageCount;

        public event Action<long> PageIndexChanged;

        public PageSelectView()
        {
            InitializeComponent();
            m_Brush = this.TryFindResource("CommonBrush") as Brush;
            m_TotalRecordCount = 0;
            m_TotalPageCount = 1;
        }       

        //获取总页数
        private static long GetPageCount(long totalRecordCount)
        {
            // Ceiling division by MaxRowCount, and a count of zero or less still gives one page.
            // If MaxRowCount were 100, then 250 records give 250/100 = 2, and the remainder 50
            // raises it to 3.
            long lPageCount = 1;
            if (totalRecordCount > 0)
            {
                lPageCount = totalRecordCount / LoadExperimentParam.MaxRowCount;

                if (totalRecordCount % LoadExperimentParam.MaxRowCount != 0)
                {
                    ++lPageCount;
                }
            }
            return lPageCount;
        }

        public void SetIsEnable(bool isEnable)
        {
            IsEnabled = isEnable;
            // Only TextBlock children are recoloured; other children rely on IsEnabled alone.
            for(int i=0; i<m_Panel.Children.Count; ++i)
            {
                UIElement uiElement = m_Panel.Children[i];
                if (uiElement is TextBlock)
                {
                    (uiElement as TextBlock).Foreground = isEnable ? m_Brush : Brushes.Gray;
                }
            }

        }

        public void SetTotalCount(long totalRecordCount, bool considerOldPage)
        {
            string strCurPageIndex = txtPageIndex.Text;

            m_TotalRecordCount = totalRecordCount;
            long lPageCount = GetPageCount(totalRecordCount);

            m_TotalPageCount = lPageCount;
            tbTotalCount.Text = lPageCount.ToString();

            if (string.IsNullOrEmpty(strCurPageIndex)) //说明是第一次开始时设置载入起始结束时间
            {
                txtPageIndex.Text = "1";
            }
            else
            {
                if (considerOldPage) //考虑之前的页码
                {
                    int index;
                    // A kept page that no longer exists, or text that is not an int, moves to the
                    // new last page. For example, page 5 with a new count of 3 pages becomes 3.
                    if (int.TryParse(strCurPageIndex, out index))
                    {
                        if (lPageCount >= index) //之前的页码还有效
                        {
                            txtPageIndex.Text = strCurPageIndex;
                        }
                        else //到更新的最后一页
                        {
                            txtPageIndex.Text = lPageCount.ToString();
                        }
                    }
                    else
                    {
                        txtPageIndex.Text = lPageCount.ToString();
                    }
                }
                else
                {
                    // Without considerOldPage the view always jumps to the last page.
                    txtPageIndex.Text = lPageCount.ToString();
                }

            }

            // Raised even when the page text is unchanged, so listeners reload after every count
            // update.
            FirePageIndexChanged();
        }

        public long GetCurrentPage()
        {
            if (IsPageValueRight)
            {
                // The text was just checked by IsPageValueRight, so this conversion cannot fail
                // here.
                return Convert.ToInt64(txtPageIndex.Text);
            }

            return 1;
        }

        private bool IsPageValueRight
        {
            get
            {
                string strCurPageIndex = txtPageIndex.Text;
                long l = 1;
                if (!string.IsNullOrEmpty(strCurPageIndex) && long.TryParse(strCurPageIndex, out l)) //检查格式和输入的值大于1
                {
                    if (l >= 1 && l <= m_TotalPageCount)  //检查输入的值在合法范围之内
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsCurrentLastPage
        {
            get
            {
                // Uses GetCurrentPage, so invalid text counts as page 1 and is the last page only
                // when there is a single page.
                return m_TotalPageCount == GetCurrentPage();
            }
        }

        public long TotalPageCount
        {
            get
            {
                return m_TotalPageCount;
            }
        }

        private void FirePageIndexChanged()
        {
            if (PageIndexChanged != null)
            {
                // Listeners receive a zero-based index: page 1 is sent as 0, and so is invalid
                // text.
                PageIndexChanged(GetCurrentPage() - 1);
            }
        }

        private void FirstPage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            txtPageIndex.Text = "1";
            FirePageIndexChanged();
        }

        private void EndPage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            txtPageIndex.Text = m_TotalPageCount.ToString();
            FirePageIndexChanged();
        }

        private void txtPageIndex_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter goes through the focus-loss handler, so it fires only for a valid page.
                txtPageIndex_LostFocus(sender, e);
            }
        }

        private void txtPageIndex_LostFocus(object sender, RoutedEventArgs e)
        {
            if (IsPageValueRight)
            {
                FirePageIndexChanged();
            }
        }

        private void FrontPage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Previous and next do nothing while the text is invalid or the page is already the
            // first or the last.
            if (IsPageValueRight)
            {
                long pageIndex = GetCurrentPage();
                if (pageIndex > 1)
                {
                    txtPageIndex.Text = (pageIndex - 1).ToString();
                    FirePageIndexChanged();
                }
            }
        }

        private void BackPage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsPageValueRight)
            {
                long pageIndex = GetCurrentPage();
                if (pageIndex < m_TotalPageCount)
                {
                    txtPageIndex.Text = (pageIndex + 1).ToString();
                    FirePageIndexChanged();
                }
            }
        }

    }
}
