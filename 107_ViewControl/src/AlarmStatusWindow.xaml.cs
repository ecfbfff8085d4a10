/*
 * Shows alarm records in a grid, one page at a time. Pages come from two places: earlier pages are
 * read from the alarm table through m_AlarmParam, and the last page is filled from a rolling
 * buffer of live records added by AddItem. m_TotalCount sets the page count. SetTotalDataCount
 * picks which page to show, and SetPageIndex fills m_ShowRecords for that page. SetMaxCount has to
 * run before any paging, because the page count divides by m_MaxDataCount, which starts at zero.
 * Closing the window empties both lists and detaches the paging handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using ObdeVio;
using FenbeVel;


namespace ViewControl
{
    /// <summary>
    /// AlarmStatusWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AlarmStatusWindow : DHWindow
    {
        /// <summary>
        /// Page size used when SetMaxCount gets zero or a negative number.
        /// </summary>
        public const int DefaultMaxCount = 10;
        /// <summary>
        /// Rows per page, and also the most records the live buffer keeps.
        /// </summary>
        private int m_MaxDataCount;

        /// <summary>
        /// Number of records so far. Record indexes are 1-based, so the next live record gets
        /// m_TotalCount+1.
        /// </summary>
        private long m_TotalCount;
        /// <summary>
        /// Bound to the grid once in the constructor. It only ever holds the rows of the current
        /// page.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<WpfAlarm> m_ShowRecords;
        /// <summary>
        /// Newest live records, oldest first, capped at m_MaxDataCount. The last page is built from
        /// these.
        /// </summary>
        private List<WpfAlarm> m_BufferRecords;

        /// <summary>
        /// Zero-based index of the page on screen; the text box shows it plus one.
        /// </summary>
        private int m_PageIndex;
        private AlarmDataParam m_AlarmParam;

        public AlarmStatusWindow(AlarmDataParam alaramparam)
        {
            InitializeComponent();
            ResetCloseBtnEvent = true;

            m_AlarmParam = alaramparam;

            m_ShowRecords = new System.Collections.ObjectModel.ObservableCollection<WpfAlarm>();
            // The grid watches this collection, so later Add, Remove and Clear calls update it
            // without binding again.
            m_DataGrid.ItemsSource = m_ShowRecords;
            m_BufferRecords = new List<WpfAlarm>();
            this.Closed += new EventHandler(AlarmStatusWindow_Closed);
        }

        /// <summary>
        /// Returns the localized title, with " --- " and the chart name added only when a name is
        /// given.
        /// </summary>
        public static string GetTitle(string chartName)
        {
            string result = MultiLanguage.GetText(34506);
            
            if(string.IsNullOrEmpty(chartName))
            {
                return result;
            }

            return result+"---"+chartName;
        }

        public void SetMaxCount(int maxDataCount)
        {
            // Removing before adding keeps each handler attached exactly once, even if SetMaxCount
            // is called many times.
            RemoveEvent();

            if(maxDataCount<=0)
            {
                maxDataCount = DefaultMaxCount;
            }

            m_MaxDataCount = maxDataCount;
            // A new page size makes the old paging invalid, so the count drops to zero: both lists
            // are cleared and page 0 is shown.
            SetTotalDataCount(0);

            AddEvent();
        }

        private void ResetControlStatus()
        {
            // When no alarm file exists, the tip is shown and the page controls are hidden;
            // otherwise the reverse.
            bool isExistFile = m_AlarmParam.IsExistAlarmFile;
            this.tbTip.Visibility = isExistFile ? Visibility.Collapsed : Visibility.Visible;
            this.m_PageSelectPanel.Visibility = isExistFile ? Visibility.Visible : Visibility.Collapsed;
        }

        public void AddItem(string channelName, float alarmValue, string alarmTime)
        { 
            // The page count is taken before the record is added, to tell whether the user is
            // following the newest page. For example, with page size 10, 20 records and page index
            // 1 the user is on the last page, so the 21st record moves the view to the new page
            // index 2.
            long oldPageCount = GetTotalPageCount();
            bool isLastPage = (m_PageIndex+1)==oldPageCount;

            // Drops the oldest buffered record so the buffer never holds more than one page.
            if(m_BufferRecords.Count>=m_MaxDataCount)
            {
                m_BufferRecords.RemoveAt(0);
            }

            WpfAlarm wpfAlarm = new WpfAlarm(m_TotalCount+1, channelName, alarmValue, alarmTime);
            m_BufferRecords.Add(wpfAlarm);

            // Off the last page, the current page is kept (clamped). On the last page, the view
            // jumps to the new last page.
            SetTotalDataCount(m_TotalCount + 1, !isLastPage, isLastPage);
        }

        /// <summary>
        /// Clears all records and pages, then shows the tip or the page bar to match the alarm
        /// file, before a new run starts.
        /// </summary>
        public void PrepareSample()
        { 
            SetTotalDataCount(0);
            ResetControlStatus();
        }

        /// <summary>
        /// Puts the stored table's last page into the buffer, because SetPageIndex builds the last
        /// page from the buffer. With default flags, SetTotalDataCount then opens page 0, which is
        /// that same buffer page only when the table fits on one page.
        /// </summary>
        public void InitTable()
        {
            long rowcount = m_AlarmParam.ReadAlarmTableRowCount();
            long pageCount = GetTotalPageCount(rowcount);
            int pageIndex = (int)(pageCount - 1);

            m_BufferRecords.Clear();
            m_BufferRecords.AddRange(ReadRecord(pageIndex));
            // The last-page comparison in SetPageIndex works from what is already shown, so it has
            // to start empty here.
            m_ShowRecords.Clear();
            SetTotalDataCount(rowcount);
            ResetControlStatus();
        }


        private void RemoveEvent()
        {
            this.btnPre.Click -= new RoutedEventHandler(btnPre_Click);
            this.btnNext.Click -= new RoutedEventHandler(btnNext_Click);
            this.txtPageIndex.LostFocus -= new RoutedEventHandler(txtPageIndex_LostFocus);
            this.txtPageIndex.KeyDown -= new KeyEventHandler(txtPageIndex_KeyDown);
        }

        private void AddEvent()
        {
            this.btnPre.Click += new RoutedEventHandler(btnPre_Click);
            this.btnNext.Click += new RoutedEventHandler(btnNext_Click);
            this.txtPageIndex.LostFocus += new RoutedEventHandler(txtPageIndex_LostFocus);
            this.txtPageIndex.KeyDown += new KeyEventHandler(txtPageIndex_KeyDown);
        }

        /// <summary>
        /// The typed number is 1-based. Text that is empty, not a number, below 1, or past the last
        /// page is replaced by the current page number.
        /// </summary>
        void txtPageIndex_LostFocus(object sender, RoutedEventArgs e)
        {
            bool result = false;

            string value = txtPageIndex.Text;
            int pageIndex = 1;
            if(!string.IsNullOrEmpty(value)&&int.TryParse(value,out pageIndex))
            {
                if(pageIndex>=1)
                {
                    result =SetPageIndex(pageIndex - 1);
                }
            }

            if(!result)
            {
               SetPageIndexTextBlock(); 
            }
        }

        /// <summary>
        /// Enter applies the typed page the same way leaving the box does.
        /// </summary>
        void txtPageIndex_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Return)
            {
                txtPageIndex_LostFocus(sender,e);
            }
        }

        /// <summary>
        /// At the last page SetPageIndex refuses, and only the page text is rewritten.
        /// </summary>
        void btnNext_Click(object sender, RoutedEventArgs e)
        {
            bool result = SetPageIndex(m_PageIndex + 1);

            if (!result)
            {
                SetPageIndexTextBlock();
            } 
        }

        void btnPre_Click(object sender, RoutedEventArgs e)
        {
            bool result = SetPageIndex(m_PageIndex - 1);

            if (!result)
            {
                SetPageIndexTextBlock();
            } 
        }

        /// <summary>
        /// Returns false and changes nothing when pageIndex is outside 0 to pageCount-1. On success
        /// it refills the grid, updates the buttons and the page text.
        /// </summary>
        private bool SetPageIndex(int pageIndex)
        {
            bool result = false;

            long pageCount = GetTotalPageCount();
            if(pageIndex>=0&&pageIndex<pageCount)
            {
                result = true;
                m_PageIndex = pageIndex;

                // The last page is updated in place from the buffer. With page size 10 and page
                // index 2, the range is rows 21 to 30: shown rows outside it are removed, and
                // buffered rows inside it that are not shown yet are added.
                if(pageIndex == pageCount-1)
                {
                    int startRow;
                    int endRow;
                    GetStartEndRow(pageIndex, out startRow, out endRow);

                    List<WpfAlarm> lstDelete = new List<WpfAlarm>();
                    foreach(var item in m_ShowRecords)
                    {
                        if(!IsFeach(item.Index,startRow,endRow))
                        {
                            lstDelete.Add(item);
                        }
                    }

                    List<WpfAlarm> lstAdd = new List<WpfAlarm>();
                    foreach (var item in m_BufferRecords)
                    {
                        if(IsFeach(item.Index,startRow,endRow)&&!m_ShowRecords.Contains(item))
                        {
                            lstAdd.Add(item);
                        }
                    }

                    // Changes are applied only after both scans, since changing a collection while
                    // a foreach walks it throws.
                    foreach(var item in lstDelete)
                    {
                        m_ShowRecords.Remove(item);
                    }

                    foreach(var item in lstAdd)
                    {
                        m_ShowRecords.Add(item);
                    }
                }
                else
                {
                    // Any page before the last is read again from the table and replaces the whole
                    // grid.
                    List<WpfAlarm> lstRecord =ReadRecord(pageIndex);
                    m_ShowRecords.Clear();
                    for(int index=0; index<lstRecord.Count;++index)
                    {
                        m_ShowRecords.Add(lstRecord[index]);
                    }
                }

                SetPreNextEnable();
                SetPageIndexTextBlock();
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Reads rows startRow to endRow from the table and numbers each record startRow+index, the
        /// same 1-based scheme AddItem uses. The three returned lists are read in step, by the
        /// length of the channel list.
        /// </summary>
        private List<WpfAlarm> ReadRecord(int pageIndex)
        {
            int startRow;int endRow;
            GetStartEndRow(pageIndex,out startRow, out endRow);
            List<string> lstChannelName;
            List<float> lstValue;
            List<string> lstTime;
            
            m_AlarmParam.ReadAlarmTableData(startRow, endRow, out lstChannelName, out lstValue, out lstTime);
            List<WpfAlarm> lstRecord = new List<WpfAlarm>();
            for (int index = 0; index < lstChannelName.Count; ++index )
            {
                WpfAlarm wpfAlarm = new WpfAlarm(startRow + index, lstChannelName[index], lstValue[index], lstTime[index]);
                lstRecord.Add(wpfAlarm);
            }

            return lstRecord;
        }

        /// <summary>
        /// Gives an inclusive, 1-based row range. For example, page size 10 and page index 2 give
        /// rows 21 to 30.
        /// </summary>
        private void GetStartEndRow(int pageIndex, out int startRow, out int endRow)
        {
            startRow = pageIndex * m_MaxDataCount+1;
            endRow = (pageIndex + 1) * m_MaxDataCount;
        }

        private static  bool IsFeach(long index, int startRow, int endRow)
        {
            return index >= startRow && index <= endRow;
        }

        private long GetTotalPageCount()
        {
            return GetTotalPageCount(m_TotalCount);
        }

        /// <summary>
        /// Rounds up, and never returns less than 1. With page size 10, 25 records give 3 pages and
        /// 0 records give 1.
        /// </summary>
        private long GetTotalPageCount(long allRecordCount)
        {
            long count = allRecordCount / m_MaxDataCount;
            if (allRecordCount % m_MaxDataCount != 0)
            {
                count++;
            }

            if (count <= 0)
            {
                count = 1;
            }

            return count;
        }

        /// <summary>
        /// Previous is off on the first page and Next is off on the last. With one page both are
        /// off.
        /// </summary>
        private void SetPreNextEnable()
        {
            int pageIndex = m_PageIndex;
            long pageCount = GetTotalPageCount();

            bool preEnable = !(pageIndex == 0);
            bool nextEnable = !(pageIndex == pageCount - 1);

            btnPre.IsEnabled = preEnable;
            btnNext.IsEnabled = nextEnable;
        }

        private void SetPageIndexTextBlock()
        {
            this.txtPageIndex.Text =(m_PageIndex+1).ToString() ;
        }

        /// <summary>
        /// Sets the total and chooses the page. isConsiderOldPage keeps m_PageIndex but clamps it
        /// to the last page. isConsiderNewPage goes to the last page. With neither, page 0 is
        /// shown. A total of 0 clears both lists instead.
        /// </summary>
        private void SetTotalDataCount(long dataCount, bool isConsiderOldPage = false, bool isConsiderNewPage = false)
        {
            m_TotalCount = dataCount;

            long pageCount = GetTotalPageCount(dataCount);
            if(dataCount>0)
            {
                int index = 0;
                if(isConsiderOldPage)
                {
                    if (m_PageIndex < pageCount)
                    {
                        index = m_PageIndex;
                    }
                    else
                    {
                        index = (int)(pageCount - 1);
                    }
                }
                else if(isConsiderNewPage)
                {
                    index = (int)(pageCount - 1);
                }
                else
                {
                    index = 0;
                }
                

                SetPageIndex(index);
            }
            else
            {
                m_ShowRecords.Clear();
                m_BufferRecords.Clear();
                SetPageIndex(0);
            }
            
            
            // This label shows the number of pages, not the number of records.
            this.tbTotalCount.Text = pageCount.ToString();
        }

        void AlarmStatusWindow_Closed(object sender, EventArgs e)
        {
            m_ShowRecords.Clear();
            m_BufferRecords.Clear();
            // Detaching here means the buttons and text box no longer call into this window once
            // it is closed.
            RemoveEvent();
        }
    }
}
