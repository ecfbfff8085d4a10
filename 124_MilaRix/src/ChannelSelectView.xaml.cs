/*
 * Lets the user pick which channels to export by moving channel names between an available grid
 * and a selected grid. After construction, Init stores the export settings and the project,
 * fetches the signal manager, and fills both grids with the channel names common to every run
 * chosen for export. Names already in the export settings start on the selected side. Buttons and
 * double-clicks move items between the two observable collections bound to the grids. Only the OK
 * button writes the selected names back into the export settings; cancel and close leave them
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace MilaRix
{
    /// <summary>
    /// ChannelSelectView.xaml 的交互逻辑
    /// </summary>
    public partial class ChannelSelectView : Window
    {
        /// <summary>
        /// The constructor binds each of these as the ItemsSource of one grid, so adding or
        /// removing items here updates that grid directly.
        /// </summary>
        ObservableCollection<WpfTest> LeftChannelName;      //绑定源
        ObservableCollection<WpfTest> RightChannelName;
        MDExportParam m_ExportParam;
        ValrolorProject m_ValrolorProject;
        CValrolorSignalManage m_CValrolorSignalManage;
        public ChannelSelectView()
        {
            InitializeComponent();
            LeftChannelName = new ObservableCollection<WpfTest>();
            RightChannelName = new ObservableCollection<WpfTest>();
            Available_DataGrid.ItemsSource = LeftChannelName;
            Selected_DataGrid.ItemsSource = RightChannelName;
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="ExportParam"></param>
        public void Init(MDExportParam ExportParam,ValrolorProject project)
        {
            m_ValrolorProject = project;
            m_ExportParam = ExportParam;
            m_CValrolorSignalManage = m_ValrolorProject.GetValrolorSignal();
            // Detaching before attaching keeps the four button handlers from being registered
            // twice when Init is called again on the same window. Removing a handler that is not
            // attached does nothing.
            RemoveEvent();
            FillList();
            AddEvent();
        }
        private void FillList()
        {
            LeftChannelName.Clear();
            RightChannelName.Clear();
            // With no run files both grids stay empty, and the saved selection in the export
            // settings is left alone unless OK is pressed.
            List<CRunFileManage> lstRunFiles = DataExportWindow.GetExportRunFile(m_CValrolorSignalManage, m_ExportParam);
            if (lstRunFiles.Count == 0)
                return;

            List<string> lstName = new List<string>();
            // Keeps only the names that occur in every run file, in the order of the first run.
            // For example, runs with [A,B,C] and [B,C,D] yield [B,C].
            List<string> lstChannelNameOfRun = lstRunFiles[0].GetCommonSignalNameList();
            for (int i = 0; i < lstChannelNameOfRun.Count; ++i)
            {
                string strName = lstChannelNameOfRun[i];
                bool bAdd = true;
                for (int j = 1; j < lstRunFiles.Count; ++j)
                {
                    List<string> lstTempName = lstRunFiles[j].GetCommonSignalNameList();
                    if (!lstTempName.Contains(strName))
                    {
                        bAdd = false;
                    }
                }
                if (bAdd)
                {
                    lstName.Add(strName);
                }
            }

            foreach (string itemName in lstName)
            {
                // A saved name that is not common to all runs appears on neither side, so pressing
                // OK drops it from the export settings.
                if (m_ExportParam.m_RightChannellstName.Contains(itemName))
                {
                    WpfTest tmpTest = new WpfTest(itemName, null);
                    RightChannelName.Add(tmpTest);
                    continue;
                }
                WpfTest tmpTest2 = new WpfTest(itemName, null);
                LeftChannelName.Add(tmpTest2);
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void AddEvent()
        {
            this.OK_Button.Click += new RoutedEventHandler(OK_Button_Click);
            this.Cancel_Button.Click += new RoutedEventHandler(Cancel_Button_Click);
            this.btnLeftToRight.Click += new RoutedEventHandler(btnLeftToRight_Click);
            this.btnRightToLeft.Click += new RoutedEventHandler(btnRightToLeft_Click);
        }
        private void RemoveEvent()
        {
            this.OK_Button.Click -= new RoutedEventHandler(OK_Button_Click);
            this.Cancel_Button.Click -= new RoutedEventHandler(Cancel_Button_Click);
            this.btnLeftToRight.Click -= new RoutedEventHandler(btnLeftToRight_Click);
            this.btnRightToLeft.Click -= new RoutedEventHandler(btnRightToLeft_Click);
        }
        private void btnLeftToRight_Click(object sender, RoutedEventArgs e)
        {
            // The selection is copied into a list first because removing items from the bound
            // collection also changes the grid's selection while it is being enumerated.
            List<WpfTest> lstSelectedItem = GetLeftGridSelectChannels();
            foreach (WpfTest testItem in lstSelectedItem)
            {
                LeftChannelName.Remove(testItem);
                RightChannelName.Add(testItem);
            }
        }
        private void btnRightToLeft_Click(object sender, RoutedEventArgs e)
        {
            List<WpfTest> lstSelectedItem = GetRightGridSelectChannels();
            foreach (WpfTest testItem in lstSelectedItem)
            {
                RightChannelName.Remove(testItem);
                LeftChannelName.Add(testItem);
            }
        }
        /// <summary>
        /// 获取左表格中选中的内容
        /// </summary>
        /// <returns></returns>
        private List<WpfTest> GetLeftGridSelectChannels()
        {
            List<WpfTest> lst = new List<WpfTest>();
            foreach (WpfTest item in Available_DataGrid.SelectedItems)
            {
                lst.Add(item);
            }
            return lst;
        }
        /// <summary>
        /// 获取右表格中选中的内容
        /// </summary>
        /// <returns></returns>
        private List<WpfTest> GetRightGridSelectChannels()
        {
            List<WpfTest> lst = new List<WpfTest>();
            foreach (WpfTest item in Selected_DataGrid.SelectedItems)
            {
                lst.Add(item);
            }
            return lst;
        }
        /// <summary>
        /// 保存修改的内容，关闭窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OK_Button_Click(object sender, RoutedEventArgs e)
        {
            // Replaces the whole saved list with the selected grid's contents, in their displayed
            // order.
            m_ExportParam.m_RightChannellstName.Clear();
            foreach (WpfTest test in RightChannelName)
            {
                m_ExportParam.m_RightChannellstName.Add(test.Name);
            }
            Close();
        }
        private void Cancel_Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void Available_DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The original source is the clicked visual element, and its DataContext is the item
            // it displays. Clicks on elements with no data context are ignored.
            FrameworkElement fElement = e.OriginalSource as FrameworkElement;
            if (fElement.DataContext == null)
            {
                return;
            }
            var j = fElement.DataContext as WpfTest;
            RightChannelName.Add(j);
            LeftChannelName.Remove(j);
        }
        private void Selected_DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement fElement = e.OriginalSource as FrameworkElement;
            if (fElement.DataContext == null)
            {
                return;
            }
            var j = fElement.DataContext as WpfTest;
            LeftChannelName.Add(j);
            RightChannelName.Remove(j);
        }
    }
}
