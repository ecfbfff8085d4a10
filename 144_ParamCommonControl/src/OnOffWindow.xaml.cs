/*
 * Shows a grid of switch-signal check entries built from a list of WPFIO items. Outputs are laid
 * out first and inputs below, and each group is led by a select-all entry in column 0. SetParam
 * stores the list and calls Init, which turns every WPFIO into an IOStatus in lstIOStatus (bound
 * to lstKaiGuan) and subscribes to each entry's StatusChanged. m_IOStatus_StatusChanged keeps a
 * select-all entry and its group in step in both directions. Choices stay in the IOStatus copies
 * until the submit button writes changed states back into the WPFIO objects; cancel only closes,
 * and closing detaches every handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ObdeVio;
using FenbeVel;
using Algorithm;

namespace ParamCommonControl
{
    /// <summary>
    /// OnOffWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OnOffWindow : DHWindow
    {
        /// <summary>
        /// Serial numbers given to the output and input select-all entries;
        /// m_IOStatus_StatusChanged and SetOutputOrInputAllCheckButtonStatus find those entries by
        /// comparing SignalSerialNum with these strings.
        /// </summary>
        private const string OUTPUTGUID = "7c5c4e6f-143b-4beb-98cf-1abe73dee756";
        private const string INPUTGUID = "76f7aa06-0a6b-43be-95e8-6748cbbae1a9";

        #region 成员变量

        /// <summary>
        /// Source list passed to SetParam; only btnSubmitClick changes its objects, and the joins
        /// in GetOutPutIoStatus and GetInPutIoStatus read it to split IOStatus entries by
        /// direction.
        /// </summary>
        private List<WPFIO> lstWPFIO;

        #endregion

        #region 构造函数
        public OnOffWindow()
        {
            InitializeComponent();
            // The handlers that Init attaches to every entry are detached when the window closes.
            this.Closed += new EventHandler(OnOffWindow_Closed);
            lstIOStatus = new ObservableCollection<IOStatus>();
            lstKaiGuan.ItemsSource = lstIOStatus;
        }
        /// <summary>
        /// Display entries: one select-all entry per group plus one per WPFIO, so a filled window
        /// holds lstWPFIO.Count + 2 items, which btnSubmitClick checks.
        /// </summary>
        private ObservableCollection<IOStatus> lstIOStatus
        {
            get;
            set;
        }
        #endregion

        #region 外部方法
        public void SetParam(List<WPFIO> _lstWPFIO)
        {
            // Clearing first means a null or empty list leaves the window with no entries, while
            // lstWPFIO keeps whatever it held before.
            lstIOStatus.Clear();
            if (_lstWPFIO == null || _lstWPFIO.Count == 0)
            {
                return;
            }
            lstWPFIO = _lstWPFIO;
            Init();
        }
        #endregion

        #region 私有函数
        private void Init()
        {
            // Eight signals per row; AddItems puts them in columns 1 to 8, after the select-all
            // entry in column 0.
            int horizonCount = 8;
            int firstRowIndex = 0;
            List<WPFIO> lstOutPutIos = GetOutPutWPFIO();
            AddItems(firstRowIndex, horizonCount, lstOutPutIos, true,OUTPUTGUID);

            // Inputs start on the first row after the outputs: 10 outputs fill rows 0 and 1, so 10
            // / 8 = 1 is rounded up to 2, while 8 outputs give exactly 1. With no outputs the
            // output select-all entry still sits on row 0, so the inputs are moved down to row 1.
            int secondRowIndex = lstOutPutIos.Count / horizonCount;
            if (lstOutPutIos.Count % horizonCount != 0)
            {
                secondRowIndex++;
            }
            if (secondRowIndex == 0)
            {
                secondRowIndex = 1;
            }
            List<WPFIO> lstInPutIos = GetInPutWPFIO();
            AddItems(secondRowIndex, horizonCount, lstInPutIos, false,INPUTGUID);
            // Subscribing only after both groups are built means the status values set while
            // building raise no handler calls.
            foreach (IOStatus p in lstIOStatus)
            {
                RegisterEvent(p);
            }
            

        }
        private void AddItems(int startRowIndex, int horizonCount, List<WPFIO> lstIos, bool isOutPut,string allCheckGuid)
        {
            // The select-all entry starts checked only when every signal in the group is on; an
            // empty group gives true, since All is true on an empty sequence.
            bool allCheckStatus = lstIos.All(F => F.SignalStatus == true);
            string strAllCheckName = isOutPut == true ? MultiLanguage.GetText(77) : MultiLanguage.GetText(5230);
            lstIOStatus.Add(new IOStatus() { IsOutPut = isOutPut, DisplaySignalIndex = strAllCheckName,  SignalStatus = allCheckStatus,SignalSerialNum = allCheckGuid ,RowIndex = startRowIndex,ColumnIndex = 0});

            if (lstIos == null)
            {
                return;
            }
            for (int i = 0; i < lstIos.Count; i++)
            {
                WPFIO item = lstIos[i];
                // Row and column come from the position in the group: with 8 per row, index 9 goes
                // to row startRowIndex + 1, column 9 % 8 + 1 = 2.
                IOStatus m_IOStatus = new IOStatus(){ IsOutPut = isOutPut, SignalSerialNum = item.SignalSerialNum, SignalStatus = item.SignalStatus, DisplaySignalIndex = item.DisplaySignalIndex.ToString() };
                m_IOStatus.RowIndex = startRowIndex + i / horizonCount;
                m_IOStatus.ColumnIndex = i % horizonCount+1;
                lstIOStatus.Add(m_IOStatus);

            }

        }
        /// <summary>
        /// Runs whenever any entry's status changes. A select-all entry pushes its state to every
        /// signal of its group; an ordinary signal makes its group's select-all entry recompute, so
        /// that entry is checked only once all signals of that group are on.
        /// </summary>
        private void m_IOStatus_StatusChanged(IOStatus m_IOStatus)
        {
            if (m_IOStatus == null || lstIOStatus == null)
            {
                return;
            }
            List<IOStatus> outPutIoStatus = GetOutPutIoStatus();
            List<IOStatus> inPutIoStatus = GetInPutIoStatus();
            
            if (m_IOStatus.SignalSerialNum == OUTPUTGUID)//开关量输出全选/全不选
            {
                SetAllStatus(outPutIoStatus, m_IOStatus.SignalStatus);
            }
            else if (m_IOStatus.SignalSerialNum == INPUTGUID)//开关量输入全选/全不选
            {
                SetAllStatus(inPutIoStatus, m_IOStatus.SignalStatus);
            }
            else
            {
                if (outPutIoStatus != null && outPutIoStatus.Contains(m_IOStatus))//开关量输出中选项改变时候
                {
                    SetOutputOrInputAllCheckButtonStatus(outPutIoStatus, OUTPUTGUID);
                }
                else if (inPutIoStatus != null && inPutIoStatus.Contains(m_IOStatus))//开关量输入中选项改变时候
                {
                    SetOutputOrInputAllCheckButtonStatus(inPutIoStatus, INPUTGUID);
                }
             
            }
            
        }
        private void SetOutputOrInputAllCheckButtonStatus(List<IOStatus> tempIOs,string guidStr)
        {
            IOStatus m_AllCheckStatus = lstIOStatus.Where(F => F.SignalSerialNum == guidStr).FirstOrDefault();
            if (m_AllCheckStatus != null)
            {
                bool allCheckSelect = tempIOs.All(F => F.SignalStatus == true);
                // The handler is detached while the value is set, so a StatusChanged raised by
                // this assignment does not run m_IOStatus_StatusChanged again and push the state
                // down to the whole group.
                UnRegisterEvent(m_AllCheckStatus);
                m_AllCheckStatus.SignalStatus = allCheckSelect;
                RegisterEvent(m_AllCheckStatus);
            }
        }
        private void SetAllStatus(List<IOStatus> lstStatus, bool status)
        {
            if (lstStatus != null)
            {
                foreach (IOStatus item in lstStatus)
                {
                    // Detached for the same reason: setting many items here must not rerun the
                    // group logic once per item.
                    UnRegisterEvent(item);
                    item.SignalStatus = status;
                    RegisterEvent(item);
                }
            }
        }

        private void UnRegisterEvent(IOStatus m_IOStatus)
        {
            if (m_IOStatus == null)
            {
                return;
            }
            // A newly built delegate still removes the one added earlier, because delegates
            // compare equal when target and method match.
            m_IOStatus.StatusChanged -= new Action<IOStatus>(m_IOStatus_StatusChanged);
        }
        private void RegisterEvent(IOStatus m_IOStatus)
        {
            if (m_IOStatus == null)
            {
                return;
            }
            m_IOStatus.StatusChanged += new Action<IOStatus>(m_IOStatus_StatusChanged);
        }
        private List<WPFIO> GetOutPutWPFIO()
        {
            if (lstWPFIO == null)
            {
                return new List<WPFIO>();
            }
            // Split by the signal's IsOutSignal result; GetInPutWPFIO takes the complement of this
            // filter.
            return lstWPFIO.Where(F => (F.IOSignal as IOBaseSignal).IsOutSignal()).ToList();
        }
        private List<WPFIO> GetInPutWPFIO()
        {
            if (lstWPFIO == null)
            {
                return new List<WPFIO>();
            }
            return lstWPFIO.Where(F => !(F.IOSignal as IOBaseSignal).IsOutSignal()).ToList();
        }
        private List<IOStatus> GetOutPutIoStatus()
        {
            if (lstIOStatus == null)
            {
                return new List<IOStatus>();
            }
            // The inner join on SignalSerialNum keeps only entries that match a WPFIO, so the
            // select-all entries drop out as long as no WPFIO carries their GUID; the direction
            // then comes from the matched WPFIO.
            return lstIOStatus.Join(lstWPFIO, s => s.SignalSerialNum, t => t.SignalSerialNum, (s, t) => new { s, t }).Where(d => (d.t.IOSignal as IOBaseSignal).IsOutSignal()).Select(d => d.s).ToList();
        }
        private List<IOStatus> GetInPutIoStatus()
        {
            if (lstIOStatus == null)
            {
                return new List<IOStatus>();
            }
            return lstIOStatus.Join(lstWPFIO, s => s.SignalSerialNum, t => t.SignalSerialNum, (s, t) => new { s, t }).Where(d => !(d.t.IOSignal as IOBaseSignal).IsOutSignal()).Select(d => d.s).ToList();
        }
        #endregion

        #region 事件

        private void btnCancleClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnSubmitClick(object sender, RoutedEventArgs e)
        {
            // The count check confirms lstIOStatus still mirrors lstWPFIO, one entry per WPFIO
            // plus the two select-all entries, before anything is written back.
            if (lstIOStatus != null && lstWPFIO != null && 
                lstWPFIO.Count + 2 == lstIOStatus.Count && lstWPFIO.Count != 0)
            {
                //将选取的状态修改到WPFIO中去
                List<WPFIO> lstChanged = lstWPFIO.Join(lstIOStatus, s => s.SignalSerialNum, t => t.SignalSerialNum, (s, t) => new { s, t })
                .Where(d => d.s.SignalStatus != d.t.SignalStatus).Select(d => d.s).ToList();
                // Only WPFIO objects whose state differs from their entry are flipped, which
                // leaves each one equal to the chosen state.
                if (lstChanged != null && lstChanged.Count != 0)
                {
                    foreach (WPFIO item in lstChanged)
                    {
                        item.SignalStatus = !item.SignalStatus;                        
                    }
                }
            }

            this.Close();
        }

        private void OnOffWindow_Closed(object sender, EventArgs e)
        {
            if (lstIOStatus == null)
            {
                return;
            }
            foreach (IOStatus item in lstIOStatus)
            {
                UnRegisterEvent(item);
            }
        }

        

        /// <summary>
        /// Sizes the layout grid: nine 50-pixel columns (select-all plus eight signals) and one
        /// 25-pixel row for each row index up to the highest input row, which is the last row Init
        /// fills.
        /// </summary>
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            Grid grid = sender as Grid;
            int maxRowIndex = 0;
            foreach (IOStatus item in lstIOStatus)
            {
                if (item.IsOutPut == false)
                {
                    if (item.RowIndex > maxRowIndex)
                    {
                        maxRowIndex = item.RowIndex;
                    }
                }
            }

            for (int i = 0; i < 9; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(50, GridUnitType.Pixel) });
            }
            for (int i = 0; i < maxRowIndex + 1; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(25, GridUnitType.Pixel) });
            }

        }

        

        #endregion
    }
}
