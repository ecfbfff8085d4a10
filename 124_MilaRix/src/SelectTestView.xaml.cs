using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace MilaRix
{
    /// <summary>
    /// 选择导出的测试 (分速度)：左表为可选测试，右表为导出测试，确定后写入MDExportParam.m_RightTestSerial。
    /// written from DataExportWindow, on the layout of ChannelSelectView.
    /// </summary>
    public partial class SelectTestView : Window
    {
        ObservableCollection<WpfTest> LeftTest;
        ObservableCollection<WpfTest> RightTest;
        MDExportParam m_ExportParam;

        public SelectTestView()
        {
            InitializeComponent();
            LeftTest = new ObservableCollection<WpfTest>();
            RightTest = new ObservableCollection<WpfTest>();
            Available_DataGrid.ItemsSource = LeftTest;
            Selected_DataGrid.ItemsSource = RightTest;
            OK_Button.Click += OK_Button_Click;
            Cancel_Button.Click += (sender, e) => Close();
            btnLeftToRight.Click += (sender, e) => Move(Available_DataGrid.SelectedItems, LeftTest, RightTest);
            btnRightToLeft.Click += (sender, e) => Move(Selected_DataGrid.SelectedItems, RightTest, LeftTest);
        }

        /// <summary>
        /// 初始化：工程中读到文件头的测试，已选的放右表
        /// </summary>
        public void Unit(MDExportParam exportParam, ValrolorProject project)
        {
            m_ExportParam = exportParam;
            LeftTest.Clear();
            RightTest.Clear();
            foreach (CRunFileManage runFile in project.GetValrolorSignal().m_RunManage)
            {
                WpfTest test = new WpfTest(runFile.m_RunName, runFile.m_RunSerial);
                if (m_ExportParam.m_RightTestSerial.Contains(runFile.m_RunSerial))
                {
                    RightTest.Add(test);
                }
                else
                {
                    LeftTest.Add(test);
                }
            }
        }

        private static void Move(System.Collections.IList selectedItems, ObservableCollection<WpfTest> from, ObservableCollection<WpfTest> to)
        {
            List<WpfTest> lst = new List<WpfTest>();
            foreach (WpfTest item in selectedItems)
            {
                lst.Add(item);
            }
            foreach (WpfTest item in lst)
            {
                from.Remove(item);
                to.Add(item);
            }
        }

        private void OK_Button_Click(object sender, RoutedEventArgs e)
        {
            m_ExportParam.m_RightTestSerial.Clear();
            foreach (WpfTest test in RightTest)
            {
                m_ExportParam.m_RightTestSerial.Add(test.Tag as string);
            }
            Close();
        }

        private void Available_DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            WpfTest test = (e.OriginalSource as FrameworkElement)?.DataContext as WpfTest;
            if (test != null && LeftTest.Remove(test))
            {
                RightTest.Add(test);
            }
        }

        private void Selected_DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            WpfTest test = (e.OriginalSource as FrameworkElement)?.DataContext as WpfTest;
            if (test != null && RightTest.Remove(test))
            {
                LeftTest.Add(test);
            }
        }
    }
}
