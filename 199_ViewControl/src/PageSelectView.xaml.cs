/*
 * Shows a paging bar whose text box holds a one-based page number that the first, previous, next
 * and last buttons edit. SetTotalCount turns a record count into a page count, picks the page to
 * show and raises PageIndexChanged. The buttons, Enter and focus loss raise it too, passing a
 * zero-based index. m_TotalPageCount is the upper bound for every validity check, so paging past
 * page 1 needs SetTotalCount first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ViewControl
{
    /// <summary>
    /// 页面选择界面
    /// </summary>
    public partial class PageSelectView : UserControl
    {
        #region 构造函数

        public PageSelectView()
        {
            InitializeComponent();
            m_TotalRecordCount = 0;
            // One page rather than zero, so page 1 passes IsPageValueRight before any count is
            // set.
            m_TotalPageCount = 1;
        }

        #endregion

        #region 获取总页数

        /// <summary>
        /// Rounds the record count up to whole pages of TrialGlobal.MaxRowCount rows, and a count
        /// of zero or less still gives one page. If MaxRowCount were 100, 250 records give 2 full
        /// pages plus 1 for the remaining 50, so 3.
        /// </summary>
        public static int GetPageCount(int totalRecordCount)
        {
            int PageCount = 1;
            if (totalRecordCount > 0)
            {
                PageCount = totalRecordCount / TrialGlobal.MaxRowCount;
                if (totalRecordCount % TrialGlobal.MaxRowCount != 0)
                {
                    PageCount += 1;
                }
            }
            return PageCount;
        }

        #endregion

        #region 方法

        public void SetTotalCount(int totalRecordCount, bool considerOldPage)
        {
            string strOldPage = txtPageIndex.Text;
            m_TotalRecordCount = totalRecordCount;
            int pageCount = GetPageCount(totalRecordCount);
            m_TotalPageCount = pageCount;
            tbTotalCount.Text = pageCount.ToString();
            // An empty box starts on page 1. The old page is kept only when considerOldPage is
            // set, it parses and it does not exceed the new count, and every other case moves to
            // the last page. So page 4 with a new count of 3 becomes 3.
            if (string.IsNullOrEmpty(strOldPage))
            {
                txtPageIndex.Text = "1";
            }
            else
            {
                if (considerOldPage)
                {
                        int pageIndex = 1;
                        if(int.TryParse(strOldPage, out pageIndex) && pageCount >= pageIndex)
                        {
                            txtPageIndex.Text = strOldPage;
                        }
                        else
                        {
                            txtPageIndex.Text = pageCount.ToString();
                        }
                }
                else
                {
                    txtPageIndex.Text = pageCount.ToString();
                }
            }
            // Raised even when the text did not change, so listeners reload after every count
            // change.
            FirePageIndexChanged();
        }

        /// <summary>
        /// Text that is empty, not a number or outside 1 to the page count reads as page 1.
        /// </summary>
        public int GetCurrentPage()
        {
            if (IsPageValueRight)
            {
                return ObdeVio.ExtFun.ToInt(txtPageIndex.Text);
            }
            else
            {
                return 1;
            }
        }

        private bool IsPageValueRight
        {
            get {
                string pageIndexStr = txtPageIndex.Text;
                int pageIndex = 1;
                if (!string.IsNullOrEmpty(pageIndexStr) && int.TryParse(pageIndexStr, out pageIndex) && pageIndex >= 1 && pageIndex <= m_TotalPageCount)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public bool IsCurrentLastPage
        {
            get {
                // Invalid text counts as page 1, so with a single page this is true whatever the
                // box holds.
                return m_TotalPageCount == GetCurrentPage();
            }
        }

        private int m_TotalRecordCount;
        private int m_TotalPageCount;

        #endregion

        #region 事件

        public event Action<int> PageIndexChanged;

        private void FirePageIndexChanged()
        {
            if (PageIndexChanged != null)
            {
                // Converts the one-based box value to a zero-based index, so page 1 is passed as
                // 0.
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
            if (e.Key == Key.Enter)
            {
                // Enter reuses the focus-loss handler, so a typed page is applied either way.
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
            if (IsPageValueRight)
            {
                int PageIndex = GetCurrentPage();
                if (PageIndex > 1)
                {
                    txtPageIndex.Text = (PageIndex - 1).ToString();
                    FirePageIndexChanged();
                }
            }
        }

        private void BackPage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsPageValueRight)
            {
                int PageIndex = GetCurrentPage();
                // Stops at the last page, so next on page 3 of 3 does nothing, and invalid text
                // raises nothing.
                if (PageIndex < m_TotalPageCount)
                {
                    txtPageIndex.Text = (PageIndex + 1).ToString();
                    FirePageIndexChanged();
                }
            }
        }

        #endregion

    }
}
