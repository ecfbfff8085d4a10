/*
 * Paging bar: the current page lives only as text in txtPageIndex, and m_TotalPages bounds it.
 * m_TotalPages comes from a total item count and the shared per-page size. Callers set
 * MaxColumnCount, then call SetTotalCount. The first, last, previous and next buttons and the text
 * box rewrite that text and raise PageIndexChanged with the page that GetCurrentPage reads back.
 * Text outside 1..m_TotalPages is read as page 1.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace ViewControl
{
    /// <summary>
    /// PageSelectView.xaml 的交互逻辑
    /// </summary>
    public partial class PageSelectView : UserControl
    {
        int m_TotalCount;
        /// <summary>
        /// Upper bound for valid page text; it starts at 1 so an empty list still has one page.
        /// </summary>
        int m_TotalPages;

        /// <summary>
        /// 页面索引变化事件，参数为改变后的页面索引
        /// </summary>
        public event Action<int> PageIndexChanged;

        /// <summary>
        /// 每行最多显示的数量
        /// 只能通过静态设置，全局应该对应同一个值
        /// </summary>
        static int MaxColumnCount;

        /// <summary>
        /// 设置每行最多显示的数量
        /// </summary>
        /// <param name="count"></param>
        public void SetMaxColumnCount(int count)
        {
            // The field is static, so this call changes the page size for every PageSelectView and
            // for GetPageCount.
            MaxColumnCount = count;
        }

        /// <summary>
        /// 构造
        /// </summary>
        public PageSelectView()
        {
            InitializeComponent();

            m_TotalCount = 0;
            m_TotalPages = 1;
        }

        /// <summary>
        /// 通过总数获取页的数量
        /// </summary>
        /// <param name="TotalCount"></param>
        /// <returns></returns>
        public static int GetPageCount(int TotalCount)
        {
            int PageCount = 1;
            if (TotalCount > 0)
            {
                // Ceiling division: with MaxColumnCount 10, a total of 25 gives 2 full pages plus
                // 1 for the remaining 5, so 3. A total of 0 or less keeps the default 1.
                PageCount = TotalCount / MaxColumnCount;
                if (TotalCount % MaxColumnCount != 0)
                {
                    ++PageCount;
                }
            }

            return PageCount;
        }

        /// <summary>
        /// 设置总数
        /// </summary>
        /// <param name="TotalCount"></param>
        public void SetTotalCount(int TotalCount, bool considerOldPage)
        {
            // Read before anything changes, so the previous page can be restored or clamped
            // against the new page count.
            string oldText = txtPageIndex.Text;

            m_TotalCount = TotalCount;

            int TotalPages = GetPageCount(TotalCount);
            m_TotalPages = TotalPages;

            tbTotalCount.Text = TotalPages.ToString();

            // When the box is empty or considerOldPage is false, the page goes back to 1.
            if (string.IsNullOrEmpty(oldText)
                || !considerOldPage)
            {
                txtPageIndex.Text = "1";                
            }
            else
            {
                int oldPage;
                // Example: old text "5" with 3 pages now fails the bound and becomes "3";
                // unparsable text also falls back to the last page.
                if (int.TryParse(oldText, out oldPage)
                    && TotalPages >= oldPage)
                {
                    txtPageIndex.Text = oldText;
                }
                else
                {
                    txtPageIndex.Text = TotalPages.ToString();
                }
            }

            // 设置总数以后认为页面变化
            FirePageIndexChanged();
        }

        /// <summary>
        /// 获取当前页码
        /// </summary>
        /// <returns></returns>
        public int GetCurrentPage()
        {
            // Invalid or out-of-range text yields 1 rather than an error, so listeners always
            // receive a page number.
            if (IsPageValueRight)
            {
                return ObdeVio.ExtFun.ToInt(txtPageIndex.Text);            
            }

            return 1;
        }

        /// <summary>
        /// 页面选择是否有效
        /// </summary>
        bool IsPageValueRight
        {
            get
            {
                string current = txtPageIndex.Text;

                int currentvaue = 1;
                if (!string.IsNullOrEmpty(current)
                    && int.TryParse(current, out currentvaue)
                    && currentvaue >= 1
                    && currentvaue <= m_TotalPages)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 判断是否当前页是最后一页
        /// </summary>
        public bool IsCurrentLastPage
        {
            get
            {
                // Compares against the read-back page, so invalid text counts as page 1 here too.
                return m_TotalPages == GetCurrentPage();
            }
        }
        
        void FirePageIndexChanged()
        {
            if (PageIndexChanged != null)
            {
                PageIndexChanged(GetCurrentPage());
            }
        }

        private void FirstPage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // First and last always raise the event, even when already on that page; previous and
            // next do not.
            txtPageIndex.Text = "1";
            FirePageIndexChanged();
        }

        private void EndPage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            txtPageIndex.Text = m_TotalPages.ToString();
            FirePageIndexChanged();
        }

        private void txtPageIndex_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter reuses the lost-focus path, so an invalid entry stays in the box and
                // raises no event.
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
                // At page 1 nothing happens; invalid text also blocks the step.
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
                // Stops at m_TotalPages, so no event is raised on the last page.
                if (PageIndex < m_TotalPages)
                {
                    txtPageIndex.Text = (PageIndex + 1).ToString();
                    FirePageIndexChanged();
                }
            }
        }
    }
}
