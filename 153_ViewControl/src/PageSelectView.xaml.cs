/*
 * Page navigator that keeps the current page only as text in txtPageIndex, alongside m_TotalPages.
 * SetTotalCount and the navigation handlers update or check that text, then raise PageIndexChanged
 * with GetCurrentPage so the parent control reloads that page. Text that is not a valid page
 * number is reported as page 1, because GetCurrentPage falls back to 1.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ViewControl
{
    /// <summary>
    /// PageSelectView.xaml 的交互逻辑
    /// </summary>
    public partial class PageSelectView : UserControl
    {
        public event Action<int> PageIndexChanged;

        int m_TotalCount;
        int m_TotalPages;

        public PageSelectView()
        {
            InitializeComponent();
            m_TotalCount = 0;
            m_TotalPages = 1;
        }

        //设置总页数
        public void SetTotalCount(int TotalCount, bool considerOldPage)
        {
            string tempPage = txtPageIndex.Text;
            m_TotalCount = TotalCount;
            // The value passed in is used directly as the page count and is not divided by any
            // page size.
            int totalPage = TotalCount;

            m_TotalPages = totalPage;
            tbTotalCount.Text = totalPage.ToString();
            // considerOldPage set to false resets to page 1 rather than keeping the old page, and
            // so does an empty box.
            if (System.String.IsNullOrEmpty(tempPage) || !considerOldPage)
            {
                txtPageIndex.Text = "1";
            }
            else
            {
                int oldIndex = 1;
                if (Int32.TryParse(tempPage, out oldIndex))
                {
                    // The old page is kept when it still fits; otherwise it is clamped to the last
                    // page. For example, old text "7" with 5 pages becomes "5". Unparsable text
                    // also becomes the last page.
                    if (totalPage >= oldIndex)
                    {
                        txtPageIndex.Text = tempPage;
                    }
                    else
                    {
                        txtPageIndex.Text = totalPage.ToString();
                    }
                }
                else
                {
                    txtPageIndex.Text = totalPage.ToString();
                }
            }
            // The event is raised every time, even if the page text ends up unchanged.
            FirePageIndexChanged();           
        }

        //返回当前页码
        public int GetCurrentPage()
        {            
            if (IsPageValueRight)
            {
                // This text has already passed IsPageValueRight, so it parses to a number from 1
                // to m_TotalPages.
                return ObdeVio.ExtFun.ToInt(txtPageIndex.Text);
            }
            return 1;
        }

        bool IsPageValueRight
        {
            get
            {
                string tempPage = txtPageIndex.Text;
                int tempIndex = 1;
                // Valid means a parseable integer from 1 to m_TotalPages. For example, with 0
                // total pages no text is valid, so GetCurrentPage returns 1.
                if (!String.IsNullOrEmpty(tempPage) && Int32.TryParse(tempPage, out tempIndex) && tempIndex >= 1 && tempIndex <= m_TotalPages)
                {
                    return true;
                }
                return false;
            }
        }

        //当前页是否是结尾页
        public bool IsCurrentLastPage
        {
            get
            {
                // This compares against GetCurrentPage, so invalid text counts as page 1. It is
                // then treated as the last page only when there is exactly one page.
                return m_TotalPages == GetCurrentPage();
            }
        }

        //抛出改变页码的事件（通知PageSelectView的父控件应该重新加载数据）
        void FirePageIndexChanged()
        {
            if (PageIndexChanged != null)
            {
                PageIndexChanged(GetCurrentPage());
            }
        }

        //首页
        void FirstPage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            txtPageIndex.Text = "1";
            FirePageIndexChanged();
        }

        //末页
        void EndPage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            txtPageIndex.Text = m_TotalPages.ToString();
            FirePageIndexChanged();
        }

        //更改页码
        void txtPageIndex_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Enter reuses the lost-focus path, so both commit a typed page number the same
                // way.
                txtPageIndex_LostFocus(sender, e);
            }
        }

        void txtPageIndex_LostFocus(object sender, RoutedEventArgs e)
        {
            // Invalid typed text raises no event, so the parent stays on its previous page.
            if (IsPageValueRight)
            {
                FirePageIndexChanged();
            }            
        }

        //上一页
        void FrontPage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsPageValueRight)
            {
                int tempIndex = GetCurrentPage();
                // On page 1 nothing changes and no event is raised. The next-page handler does the
                // same on the last page.
                if (tempIndex > 1)
                {
                    txtPageIndex.Text = (tempIndex - 1).ToString();
                    FirePageIndexChanged();
                }
            }
        }

        //下一页
        void BackPage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsPageValueRight)
            {
                int tempIndex = GetCurrentPage();
                if (tempIndex < m_TotalPages)
                {
                    txtPageIndex.Text = (tempIndex + 1).ToString();
                    FirePageIndexChanged();
                }
            }
        }
    }
}
