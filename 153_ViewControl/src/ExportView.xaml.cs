/*
 * Lets the user pick which tables of a PlaneChannelParam to export, then writes them to a chosen
 * file. The constructor builds one checkable row per table in m_lstTableParam, with a select-all
 * row whose TableID is -1 placed first, and binds the list to m_listRun. OnChannelItemClicked
 * keeps the select-all row and the table rows in step. The OK handler collects the checked table
 * IDs and passes them to Export after a save-file prompt.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.ObjectModel;
namespace ViewControl
{
    public partial class ExportView : FenbeVel.DHWindow
    {
        private ObservableCollection<WpfExportRun> m_WPFRuns;
        private PlaneChannelParam m_PlaneChannelParam;
        private Common.IMainController m_MainController;
        private System.Threading.Thread m_Thread;
        public ExportView(PlaneChannelParam _TempPlaneChannelParam, Common.IMainController _MainController)
        {
            InitializeComponent();
            m_MainController = _MainController;
            m_PlaneChannelParam = _TempPlaneChannelParam;
            m_WPFRuns = new ObservableCollection<WpfExportRun>();
            // Row 0 is the select-all entry. The click and OK handlers tell it apart from real
            // tables by its ID of -1, and every row starts checked.
            WpfExportRun _temp = new WpfExportRun(ObdeVio.MultiLanguage.GetText(1781), -1, true);
            m_WPFRuns.Add(_temp);
            foreach (TableParam param in m_PlaneChannelParam.m_lstTableParam)//添加所有的表格
            {
                _temp = new WpfExportRun(param.TableName, param.ID, true);
                m_WPFRuns.Add(_temp);
            }
            m_listRun.ItemsSource = m_WPFRuns;
        }
        /// <summary>
        /// 清除所有的通道数据
        /// </summary>
        private void ClearWpfRuns()
        {
            m_WPFRuns.Clear();
        }
        public void Dispose()
        {
            ClearWpfRuns();
        }
        /// <summary>
        /// 确认导出
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            List<int> m_TableIDList = new List<int>();
            foreach (WpfExportRun _temp in this.m_WPFRuns)
            {
                // The ID test skips the select-all row, so only real table IDs reach Export. If
                // nothing is checked, the list is empty.
                if (_temp.IsChecked && _temp.TableID != -1)
                {
                    m_TableIDList.Add(_temp.TableID);
                }
            }
            bool bIsSucess = false;
            FenbeVel.WpfUtil.SaveFile(51491, ObdeVio.ValteRio.Desktop, delegate(string fileName)
            {
                Export m_Export = new Export(this.m_PlaneChannelParam, m_TableIDList, fileName, this.m_MainController);
                bIsSucess = m_Export.m_IsSuccess;
                return;
            }, 4066, false);
            // The window closes once SaveFile returns, whatever the outcome of the export.
            this.Close();
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnChannelItemClicked(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            var wpfData = checkbox.DataContext as WpfExportRun;
            if (wpfData == null)
            {
                return;
            }
            // Clicking select-all copies its new state to rows 1 through Count-1. For example,
            // unchecking it unchecks every table.
            if (wpfData.TableID < 0)//表示选择了全选选项
            {
                WpfExportRun _temp1 = this.m_WPFRuns[0];//获取全选选项
                for (int _temp = 1; _temp < this.m_WPFRuns.Count; _temp++)//选基所有的选项
                {
                    WpfExportRun _temp2 = this.m_WPFRuns[_temp];
                    _temp2.IsChecked = _temp1.IsChecked;
                }
            }
            else
            {
                WpfExportRun _temp1 = this.m_WPFRuns[0];//获取全选选项
                int _temp3 = 0;
                for (int _temp = 1; _temp < this.m_WPFRuns.Count; _temp++)
                {
                    WpfExportRun _temp2 = this.m_WPFRuns[_temp];
                    if (_temp2.IsChecked == true)
                    {
                        _temp3 += 1;
                    }
                }
                // Any other click recounts the checked tables. With 3 tables all checked, the
                // count of 3 equals Count-1 and select-all turns on. Unchecking one gives 2, so
                // select-all turns off.
                if (_temp3 == this.m_WPFRuns.Count - 1)
                {
                    _temp1.IsChecked = true;
                }
                else
                {
                    _temp1.IsChecked = false;
                }
            }
        }
    }
}
