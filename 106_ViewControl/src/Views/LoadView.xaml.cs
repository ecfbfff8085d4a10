/*
 * Shows the loading page bound to a LoadingModel. The model is the single item of a list given to
 * vmdatagrid, so the grid shows one row that is edited cell by cell. The browse handlers split the
 * chosen file into a directory and a name without extension and store both in the LoadParamModel.
 * InitVMInfo copies the first six signal names into Vm1 to Vm6.
 */
using ObdeVio;
using Display;
using MSOffice;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using WF = System.Windows.Forms;

namespace ViewControl.Views
{
    /// <summary>
    /// 加载文件视图。
    /// </summary>
    public partial class LoadView : UserControl
    {
        //视图控件相关。
        List<string> m_lstShowCombobox = new List<string>();

        private LoadingModel loading;

        /// <summary>
        /// Holds only the model, since a DataGrid needs an enumerable ItemsSource.
        /// </summary>
        List<LoadingModel> lstView = new List<LoadingModel>();

        /// <summary>
        /// 加载文件视图构造方法。
        /// </summary>
        /// <param name="loadingModel">加载文件界面模型。</param>
        public LoadView(LoadingModel loadingModel)
        {
            InitializeComponent();

            loading = loadingModel;

            this.DataContext = loading;

            lstView.Add(loading);
            vmdatagrid.ItemsSource = lstView;

            vmdatagrid.SelectionUnit = System.Windows.Controls.DataGridSelectionUnit.Cell;

            vmdatagrid.SelectionMode = System.Windows.Controls.DataGridSelectionMode.Single;

        }

        /// <summary>
        /// 处理打开数据文件地址按钮点击事件。
        /// </summary>
        private void btnNameBrowserClick(object sender, RoutedEventArgs e)
        {
            string filename = loading.LoadParamModel.FilePath;
            WF.OpenFileDialog dlg = new WF.OpenFileDialog();
            dlg.InitialDirectory = filename;
            dlg.Filter = MultiLanguage.GetText(32158);
            dlg.Title = MultiLanguage.GetText(32130);

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Splits the chosen path at the last backslash and the last dot. For
                // D:\cal\run1.xlsx the backslash is at 6 and the dot at 11, so FilePath becomes
                // D:\cal and FileName is the 11 - 6 - 1 = 4 characters run1.
                loading.LoadParamModel.FilePath = dlg.FileName.Substring(0, dlg.FileName.LastIndexOf('\\'));
                loading.LoadParamModel.FileName = dlg.FileName.Substring(dlg.FileName.LastIndexOf('\\') + 1, dlg.FileName.LastIndexOf('.') - dlg.FileName.LastIndexOf('\\') - 1);
            }
        }

        /// <summary>
        /// 处理打开天平校准文件按钮点击事件。
        /// </summary>
        private void btnBalanceNameBrowserClick(object sender, RoutedEventArgs e)
        {
            string filename = loading.LoadParamModel.BalanceFilePath;
            WF.OpenFileDialog dlg = new WF.OpenFileDialog();
            dlg.InitialDirectory = filename;
            dlg.Filter = MultiLanguage.GetText(32158);
            dlg.Title = MultiLanguage.GetText(32130);

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Uses the same split as the data file handler but stores the result in the
                // balance file fields.
                loading.LoadParamModel.BalanceFilePath = dlg.FileName.Substring(0, dlg.FileName.LastIndexOf('\\'));
                loading.LoadParamModel.BalanceFileName = dlg.FileName.Substring(dlg.FileName.LastIndexOf('\\') + 1, dlg.FileName.LastIndexOf('.') - dlg.FileName.LastIndexOf('\\') - 1);
            }
        }        

        /// <summary>
        /// 初始载荷标定参数。
        /// </summary>
        /// <param name="lstSignals">待标定的SignalInfos列表。</param>
        public void InitVMInfo(List<WpfSignal> lstSignals)
        {
            // Needs at least six signals: entries 0 to 5 map to Vm1 to Vm6 and any further ones
            // are ignored, while fewer makes the list indexer throw.
            loading.Vm1 = lstSignals[0].SignalName;

            loading.Vm2 = lstSignals[1].SignalName;

            loading.Vm3 = lstSignals[2].SignalName;

            loading.Vm4 = lstSignals[3].SignalName;

            loading.Vm5 = lstSignals[4].SignalName;

            loading.Vm6 = lstSignals[5].SignalName;
        }

        public void Dispose()
        {
            m_lstShowCombobox.Clear();
            lstView.Clear();
        }
    }

}
