/*
 * Pager control that keeps a page number typed in a text box within 1 to the total page count. The
 * total is derived from a record count and StaticGlobal.MaxRowCount. Every navigation writes the
 * text box, validates it and raises PageIndexChanged with a zero-based index. The last page it
 * reported is remembered so that invalid input can be put back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// PageSelectView.xaml 的交互逻辑
    /// </summary>
    public partial class PageSelectView : UserControl
    {
        /// <summary>
        /// 总记录个数
        /// </summary>
        private int m_TotalRecordCount; 
        /// <summary>
        /// 总页数
        /// </summary>
        private int m_TotalPageCount; 
        /// <summary>
        /// 当页改变事件
        /// </summary>
        public event Action<int> PageIndexChanged;

        /// <summary>
        /// 上一次的页码
        /// </summary>
        private int m_nLastPageIndex = 1;
        /// <summary>
        /// 构造
        /// </summary>
        public PageSelectView()
        {
            InitializeComponent();

            m_TotalRecordCount = 0;
            // With no records there is still one page, so the valid range 1..total is never empty.
            m_TotalPageCount = 1;
        }

        /// <summary>
        /// 根据记录数计算页面数
        /// </summary>
        /// <param name="totalRecordCount"></param>
        /// <returns></returns>
        public static int GetPageCount(int totalRecordCount)
        {
            // Ceiling division with a minimum of one; with MaxRowCount 50, 120 records give 2 full
            // pages plus 1 for the remainder, so 3, while 100 give 2 and 0 give 1.
            int totalpageNumber = 1;//初始化为1
            if (totalRecordCount > 0)
            {
                totalpageNumber = totalRecordCount / StaticGlobal.MaxRowCount;
                if (totalRecordCount % StaticGlobal.MaxRowCount != 0)
                {
                    totalpageNumber++;
                }
            }

            return totalpageNumber;
        }
        
        /// <summary>
        /// 设置总记录数
        /// </summary>
        /// <param name="totalRecordCount"></param>
        public void SetTotalCount(int totalRecordCount,bool considerOldPage)
        {
            // Captured before anything changes so the earlier page can be kept if it is still in
            // range.
            string oldtxt = this.txtPageIndex.Text;

            m_TotalRecordCount = totalRecordCount;
            
            //计算总页数
            int max = GetPageCount(totalRecordCount);
            m_TotalPageCount = max;
            this.tbTotalCount.Text = max.ToString();

            if (string.IsNullOrEmpty(oldtxt))
            {
                txtPageIndex.Text = "1";
            }
            else                
            {
                if (considerOldPage) //有上一个页面时
                {
                    int oldIndex;
                    //另原来的页面仍然有效
                   if (int.TryParse(oldtxt,out oldIndex) && max >= oldIndex)
                    {
                        txtPageIndex.Text = oldtxt;
                    }                
                    else //否则设置为最大
                    {
                        txtPageIndex.Text = max.ToString();
                    }
                }
                else
                {
                    txtPageIndex.Text = max.ToString();
                }
            }

            // Fires even when the page number did not change, so listeners reload after every
            // count update.
            FirePageIndexChanged();
        }

        /// <summary>
        ///  获取当前的页码
        /// </summary>
        /// <returns></returns>
        public int GetCurrentPage()
        {
            // Validation can rewrite the text box as a side effect; on invalid input the box shows
            // the last reported page, but this call still returns 1.
            if (CheckIsPageValueRight())
            {
                return ObdeVio.ExtFun.ToInt(txtPageIndex.Text);
            }
            return 1;
        }

        /// <summary>
        /// 检查值，是否有效，  有效    返回true，否则设为原来值且返回false
        /// </summary>
        /// <returns></returns>
        private bool CheckIsPageValueRight()
        {
            string strTemp = txtPageIndex.Text;
            int page = 1 ;
            if (!string.IsNullOrEmpty(strTemp) && int.TryParse(strTemp,out page))
            {
                

                if (page >= 1 && page <= m_TotalPageCount)
                {
                    
                    return true;
                }
            }
            
            // m_nLastPageIndex is updated only in FirePageIndexChanged, so this restores the last
            // page actually announced to listeners.
            txtPageIndex.Text = m_nLastPageIndex.ToString();//不合法直接恢复原来的值
            return false;
        }

        public bool IsCurrentLastPage
        {
            get
            {
                // Goes through GetCurrentPage, so reading this property can also reset invalid
                // text in the box.
                return m_TotalPageCount == GetCurrentPage();
            }
        }

        private void FirePageIndexChanged()
        {
            int nCurrentPage =GetCurrentPage();
        
            if (null != PageIndexChanged)
                PageIndexChanged(nCurrentPage - 1);

            // Stored after the handlers run, so it records the page just announced.
            m_nLastPageIndex = nCurrentPage;
        }
        #region 事件
        
        private void FirstPage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            txtPageIndex.Text = "1";
            FirePageIndexChanged();
        }

        private void EndPage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            // With no records the total is 1, so this goes to page 1.
            txtPageIndex.Text = this.m_TotalPageCount.ToString();

            FirePageIndexChanged();
        }

        private void txtPageIndex_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key  == Key.Return)
            {
                // Enter reuses the focus-loss path, so the typed page is validated and announced
                // without leaving the box.
                txtPageIndex_LostFocus (sender,e);
            }
        }

        private void txtPageIndex_LostFocus(object sender, RoutedEventArgs e)
        {
            if (CheckIsPageValueRight())
            {                        
                FirePageIndexChanged();
            }
        }

        private void FrontPage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (CheckIsPageValueRight())
            {
                int currentPage = GetCurrentPage();
                // Moves back only above page 1, so nothing is fired on the first page.
                if (currentPage > 1)
                {
                    txtPageIndex.Text = (currentPage - 1).ToString();

                    FirePageIndexChanged();        
                }
            }

        }

        private void BackPage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (CheckIsPageValueRight())
            {
                int currentPage = GetCurrentPage();
                // Moves forward only below the total, so nothing is fired on the last page.
                if (currentPage < m_TotalPageCount)
                {
                    txtPageIndex.Text = (currentPage + 1).ToString();

                    FirePageIndexChanged();
                }
            }
        }
        #endregion
    }
}
