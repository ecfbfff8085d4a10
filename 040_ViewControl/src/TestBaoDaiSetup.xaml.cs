/*
 * Lets the user assign belts (channel map tables) to four grids and pick one signal for each
 * measuring point of a belt. SetParam takes the shared ControlsManage and reads the map tables
 * from its BindBeltTestCal; Init binds each grid's belt combo box and row collection, and InitUI
 * fills the rows from the tables. On OK, the selections are written back into those same map table
 * objects and validated, saved to the file when something changed, and the main view moves on to
 * the belt test display. Cancel rebuilds the grids from the tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using Common;
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// 包带测试项设置
    /// </summary>
    public partial class TestBaoDaiSetup : UserControl
    {
        //包带测试项设置界面共有4个数据列表
        private const int DATAGRIDCONTROL_COUNT = 4;

        #region 私有成员
        private ControlsManage m_ControlsMarage;
        /// <summary>
        /// Number of rows per grid, taken from the first map table's testing channel count; it
        /// stays 0 when there are no tables, which leaves every grid empty.
        /// </summary>
        private int m_MeasCount;
        private List<StruBindBeltChannelMapTable> m_ListStruBindBeltChannelMapTable;
        private List<UserControl> m_ListUserControl;
        private List<ObservableCollection<WPFAdjustPoint>> m_ObsWPFAdjustPoint;//Index 为数据列表控件的顺序
        private IMainController m_IMainController;
        private ILookupSignal m_ILookupSignal;
        private string m_StrFilePath;
        /// <summary>
        /// True until SetParam reports a load or OK is clicked once; the first OK on a fresh setup
        /// counts as a change, so the tables get saved.
        /// </summary>
        private bool m_IsFirstLoad;
        /// <summary>
        /// Set by the first OK or by an edited grid. It decides whether OK saves the map tables and
        /// is passed to CreatNewStruBindBeltTestingInfo.
        /// </summary>
        private bool m_IsParamChange;
        #endregion

        #region 默认构造函数
        public TestBaoDaiSetup()
        {
            InitializeComponent();
            m_ObsWPFAdjustPoint = new List<ObservableCollection<WPFAdjustPoint>>();
            m_ListUserControl = new List<UserControl>();
            m_IsFirstLoad = true;
        }
        #endregion

        #region 核心功能
        /// <summary>
        /// Must run before the grids are used, because Init binds them and InitUI reads the manager
        /// and signal lookup stored here. In analysis mode OK and Cancel are disabled.
        /// </summary>
        public void SetParam(IMainController iMainController, ControlsManage manage, ILookupSignal iLookupSignal, bool isLoad,bool isanalysis, string filePath="")
        {
            m_StrFilePath = filePath;
            this.m_IMainController = iMainController;
            this.m_ILookupSignal = iLookupSignal;
            m_ControlsMarage = manage;
            this.m_ListStruBindBeltChannelMapTable = manage.GetBindBeltTestCal().GetListStruBindBeltChannelMapTable();
            if (m_ListStruBindBeltChannelMapTable.Count > 0)
            { m_MeasCount = m_ListStruBindBeltChannelMapTable[0].m_nTestingChanMap.Count; }
            Init();
            m_IsParamChange = false;
            if (isLoad) m_IsFirstLoad = false;
            if (isanalysis) { btnCancel.IsEnabled = false; btnOK.IsEnabled = false; }
        }

        private void Init()
        {
            m_ListUserControl.Add(gAdjustDataGridControl1);
            m_ListUserControl.Add(gAdjustDataGridControl2);
            m_ListUserControl.Add(gAdjustDataGridControl3);
            m_ListUserControl.Add(gAdjustDataGridControl4);
            for (int index = 0; index < DATAGRIDCONTROL_COUNT; index++)
            {
                m_ObsWPFAdjustPoint.Add(new ObservableCollection<WPFAdjustPoint>());
               
                // 给包带选择控件赋值
                ((m_ListUserControl[index] as AdjustDataGridControl).cbBaoDaiNum).ItemsSource = ListBaoDaiNames();
                
                // 赋值每一包带数据表格
                ((m_ListUserControl[index] as AdjustDataGridControl).dataGridL).ItemsSource = m_ObsWPFAdjustPoint[index];
            }
            InitUI();
        }

        private void InitUI()
        {
            //此处为重新加载数据
            for (int index = 0; index < DATAGRIDCONTROL_COUNT; index++)
            {
                // Each grid first gets m_MeasCount blank rows numbered from 1 and has the NULL
                // belt entry selected.
                m_ObsWPFAdjustPoint[index].Clear();
                (m_ListUserControl[index] as AdjustDataGridControl).SetBaoDaiNumSelectIndex(0);
                for (int j = 0; j < m_MeasCount; j++)
                {
                    WPFAdjustPoint p = new WPFAdjustPoint();
                    p.ID = j + 1;
                    p.ListSignal = m_ControlsMarage.GetYBSignals(m_ILookupSignal,m_IMainController);
                    m_ObsWPFAdjustPoint[index].Add(p);
                }
            }

            //遍历全局包带表 (是第几包带 根据信号寻找第几带)
            foreach (StruBindBeltChannelMapTable stru in m_ListStruBindBeltChannelMapTable)
            {
                // m_bBindBeltUsedFlag holds the index of the grid the table was assigned to, or -1
                // when it is unassigned, and m_nBaoDaiIndex is its combo index. For example, belt
                // 2 placed in the third grid gives flag 2 and combo index 2.
                if (stru.m_bBindBeltUsedFlag > -1)
                {
                    (m_ListUserControl[stru.m_bBindBeltUsedFlag] as AdjustDataGridControl).SetBaoDaiNumSelectIndex(stru.m_nBaoDaiIndex);
                    // Saved signals are restored only when the table's channel count matches the
                    // current row count; otherwise the grid keeps its blank rows.
                    if (m_MeasCount == stru.m_nTestingChanMap.Count)
                    {
                        //得到信号名列表
                        m_ObsWPFAdjustPoint[stru.m_bBindBeltUsedFlag].Clear();
                        for (int j = 0; j < m_MeasCount; j++)
                        {
                            WPFAdjustPoint p = new WPFAdjustPoint();
                            p.ID = j + 1;
                            p.SelectSignal = stru.m_nTestingChanMap[j];
                            p.ListSignal = m_ControlsMarage.GetYBSignals(m_ILookupSignal,m_IMainController);
                            m_ObsWPFAdjustPoint[stru.m_bBindBeltUsedFlag].Add(p);
                        }
                    }
                }
            }
        }       

        public List<string> ListBaoDaiNames()
        {
            // Index 0 is the NULL entry, so combo index n maps to map table n-1; with three tables
            // the list is NULL, 1#包带, 2#包带, 3#包带.
            List<string> listBaoDaiNames = new List<string>() { "NULL" };
            for (int index = 0; index < m_ListStruBindBeltChannelMapTable.Count; index++)
            { listBaoDaiNames.Add(string.Format("{0}#包带", index + 1)); }
            return listBaoDaiNames;
        }
        #endregion
        #region 交互响应函数
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (m_IsFirstLoad)
            {
                m_IsFirstLoad = false;
                m_IsParamChange = true;
            }
            bool iscontain = false;
            bool isNull = true;
            List<Signal> curSignals=new List<Signal>();
            List<int> nums = new List<int>();
            //清空之前计算的结果
            foreach (StruBindBeltChannelMapTable stru in m_ListStruBindBeltChannelMapTable)
            {stru.ReInit();}
            for (int index = 0; index < DATAGRIDCONTROL_COUNT; index++)
            {
                int nIndex = (m_ListUserControl[index] as AdjustDataGridControl).cbBaoDaiNum.SelectedIndex;
                // A belt index already picked in an earlier grid sets iscontain and stops the
                // scan.
                if (nIndex>0)// 0为NULL
                { 
                    if (!nums.Contains(nIndex)){ nums.Add(nIndex); }
                    else { iscontain = true; break; }
                    m_ListStruBindBeltChannelMapTable[nIndex-1].m_bBindBeltUsedFlag=index;
                    m_ListStruBindBeltChannelMapTable[nIndex-1].m_nBaoDaiIndex = nIndex;
                    for (int j = 0; j < m_MeasCount; j++)
                    {
                        m_ListStruBindBeltChannelMapTable[nIndex-1].m_nTestingChanMap[j] = m_ObsWPFAdjustPoint[index][j].SelectSignal;
                        if (m_ObsWPFAdjustPoint[index][j].SelectSignal == null)
                        { isNull = false;break;}
                        // curSignals is shared by all grids, so each signal may appear only once
                        // across every selected belt. A repeated or empty row clears isNull and
                        // ends that grid's loop.
                        if (!curSignals.Contains(m_ObsWPFAdjustPoint[index][j].SelectSignal))
                        { curSignals.Add(m_ObsWPFAdjustPoint[index][j].SelectSignal); }
                        else 
                        { isNull = false; break; }
                    }
                }
            }
            if (iscontain)
            { MessageBox.Show("请勿选择相同测试!"); return; }
            if (!isNull)
            { MessageBox.Show("测试包带下信号选择异常!"); return; }

            //判断当前标定参数是否有修改
            foreach (UserControl u in m_ListUserControl)
            {
                // Only the first changed grid is found and has its flag cleared before the loop
                // stops.
                if ((u as AdjustDataGridControl).GetIsChange()) 
                {
                    m_IsParamChange = true;
                    (u as AdjustDataGridControl).SetIsChange(false);
                    break;
                }
            }
            // The file is saved only when something changed and a path was given in SetParam.
            if (m_IsParamChange&& !string.IsNullOrEmpty(m_StrFilePath))
            { m_ControlsMarage.SaveListStruBindBeltChannelMapTable(m_StrFilePath); } 
            m_ControlsMarage.GetBindBeltTestCal().CreatNewStruBindBeltTestingInfo(m_IsParamChange);

            m_ControlsMarage.GetBindBeltTestMain().SetNextView(CURRENT_VIEW.BAODAI_TEST_SHOW);
            // Cleared so that the next OK saves again only after a new change.
            m_IsParamChange = false;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Rebuilds the grids from the map tables, dropping unsaved edits in the rows and combo
            // boxes.
            InitUI();
        }
        #endregion
    }
}
