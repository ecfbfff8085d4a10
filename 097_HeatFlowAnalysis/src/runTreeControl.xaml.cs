/*
 * Lists the project's runs and the merged set of their signals as two check lists, and writes
 * every checkbox change back to the measure-force model. SetParam stores the model and calls
 * InitTree. InitTree reads runs from HFGlobal.DHProject, pre-checks entries the model already has
 * selected, and records the active run's serial number in the model. Run clicks send the full
 * checked set through ResetSelRun, and signal clicks send it through SetSelSignal. Right-clicking
 * a run or signal row opens a popup that selects all, inverts or clears, and then updates the
 * model the same way.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Algorithm;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

namespace HeatFlowAnalysis
{
    /// <summary>
    /// RunTreeControl.xaml 的交互逻辑
    /// </summary>
    public partial class RunTreeControl : UserControl
    {
        /// <summary>
        /// 业务数据模型
        /// </summary>
        MeasureForceModel m_MeasureForceModel;
        /// <summary>
        /// 显示的试验树
        /// </summary>
        ObservableCollection<TreeItem> RunTreeItems;
        /// <summary>
        /// 显示的信号树
        /// </summary>
        List<TreeItem> SignalTreeItems;


        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public RunTreeControl()
        {
            InitializeComponent();
            //获取树形结构
            RunTreeItems = new ObservableCollection<TreeItem>();
            // A plain List raises no change notifications, so every rebuild of SignalTreeItems
            // must be followed by listBoxSignals.Items.Refresh() for the view to update.
            SignalTreeItems = new List<TreeItem>();
            listBoxRuns.ItemsSource = RunTreeItems;
            listBoxSignals.ItemsSource = SignalTreeItems;
        }
        #endregion

        #region 公开方法

        /// <summary>
        /// 设置业务数据模型
        /// </summary>
        /// <param name="model"></param>
        public void SetParam(MeasureForceModel model)
        {
            m_MeasureForceModel = model;

            // The model must be set before InitTree runs, since the tree reads the model's
            // selection.
            InitTree();
        }

        /// <summary>
        /// 初始化树
        /// </summary>
        public void InitTree()
        {
            // Without a project, both lists keep whatever they showed before.
            if (HFGlobal.DHProject == null)
            {
                return;
            }
            List<RunInfo> lsRuninfo = HFGlobal.DHProject.GetRunInfo();
            RunInfo runActive = HFGlobal.DHProject.GetActiveRunInfo();

            RunTreeItems.Clear();
            SignalTreeItems.Clear();
            // With no runs, both lists end up empty, and the signal box still needs an explicit
            // refresh to show that.
            if (lsRuninfo == null || lsRuninfo.Count == 0)
            {
                listBoxSignals.Items.Refresh();
                return;
            }

            for (int i = 0; i < lsRuninfo.Count; i++)
            {
                TreeItem tree = new TreeItem();
                tree.IsOnLine = false;
                tree.NodeValue = lsRuninfo[i];
                tree.NodeType = HFTreeItemType.RunInfo;
                tree.Name = lsRuninfo[i].Name;
                tree.StrRunSerialNumber = lsRuninfo[i].RunSerialNumber;
                tree.IsExpand = false;
                // Pre-checks runs the model already has selected, so a rebuild keeps the view in
                // step with the model.
                if (m_MeasureForceModel.m_lstSelRun.Contains(lsRuninfo[i]))
                {
                    tree.IsChecked = true;
                }
                RunTreeItems.Add(tree);

                // If several runs report Active, the last one in the list decides the serial
                // number.
                if (lsRuninfo[i].Active)
                {
                    m_MeasureForceModel.m_strRunSerialNumber = lsRuninfo[i].RunSerialNumber;
                }
            }
            this.listBoxRuns.Items.Refresh();

            List<SignalInfo> lsSignalInfo = this.GetRunSignalInfo(lsRuninfo);

            for (int i = 0; i < lsSignalInfo.Count; i++)
            {
                TreeItem tree = new TreeItem();
                tree.IsOnLine = false;
                tree.NodeValue = lsSignalInfo[i];
                tree.NodeType = HFTreeItemType.SignalInfo;
                tree.Name = lsSignalInfo[i].Name;
                tree.StrRunSerialNumber = lsSignalInfo[i].RunSerialNumber;
                tree.IsExpand = false;
                // Pre-checks signals the model reports as already selected.
                if (m_MeasureForceModel.IsExistsSignalInfo(lsSignalInfo[i]))
                {
                    tree.IsChecked = true;
                }
                SignalTreeItems.Add(tree);
            }
            listBoxSignals.Items.Refresh();
        }

        /// <summary>
        /// 获取所有的试验信号
        /// </summary>
        /// <param name="lsRuninfo"></param>
        /// <returns></returns>
        private List<SignalInfo> GetRunSignalInfo(List<RunInfo> lsRuninfo)
        {
            // Starts from the active run's signals and then, run by run, appends each signal whose
            // Name is not yet present, so one entry per name survives and the active run's version
            // wins. For example, if the active run has A and B and another run has B and C, the
            // result is A, B (from the active run), C.
            List<SignalInfo> lsSignalInfo = m_MeasureForceModel.GetActiveRunSignalInfo();
            for (int i = 0; i < lsRuninfo.Count; i++)
            {
                List<SignalInfo> ls = m_MeasureForceModel.GetRunSignalInfo(lsRuninfo[i].RunSerialNumber);
                foreach (var item in ls)
                {
                    // Duplicates are detected by Name alone, with a scan of the growing list for
                    // each candidate.
                    if (!lsSignalInfo.Exists(F => F.Name == item.Name))
                    {
                        lsSignalInfo.Add(item);
                    }
                }
            }

            return lsSignalInfo;
        }

        /// <summary>
        /// Clears only the displayed items and leaves the model's selection untouched.
        /// </summary>
        public void Dispose()
        {
            this.RunTreeItems.Clear();
            this.SignalTreeItems.Clear();
        }
        #endregion

        /// <summary>
        /// 选择试验
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRunsClicked(object sender, RoutedEventArgs e)
        {
            // Rebuilds the whole checked set on every click instead of tracking the changed item,
            // so ResetSelRun always receives the full selection in list order. sender and e are
            // unused, which lets the menu handler call this method with nulls.
            List<RunInfo> lsCheckedRun = new List<RunInfo>();
            foreach (TreeItem tree in this.RunTreeItems)
            {
                if (tree.IsChecked)
                {
                    lsCheckedRun.Add(tree.NodeValue as RunInfo);
                }
            }

            this.m_MeasureForceModel.ResetSelRun(lsCheckedRun);
        }

        /// <summary>
        /// 选择信号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSignalClicked(object sender, RoutedEventArgs e)
        {
            // The clicked node is only tested for null; the change itself is picked up by
            // rescanning every signal item.
            TreeItem node = (sender as CheckBox).DataContext as TreeItem;
            if (node == null)
            {
                return;
            }
            List<SignalInfo> lsSelSignal = new List<SignalInfo>();
            foreach (TreeItem tree in this.SignalTreeItems)
            {
                if (tree.IsChecked)
                {
                    lsSelSignal.Add(tree.NodeValue as SignalInfo);
                }
            }

            // The single-list overload receives the complete checked set.
            this.m_MeasureForceModel.SetSelSignal(lsSelSignal);
        }


        /// <summary>
        /// 试验选择菜单曲线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ItemsRun_Click(object sender, RoutedEventArgs e)
        {
            // Position of the clicked entry in the menu: 0 selects all, 1 inverts, 2 clears. Any
            // other value, such as -1 when the source is not a direct menu item, changes nothing
            // but still closes the popup.
            int ind = this.ItemsTest.Items.IndexOf(e.OriginalSource);
            switch (ind)
            {
                case 0:         //全部选择
                    {
                        foreach (TreeItem tree in this.RunTreeItems)
                        {
                            tree.IsChecked = true;
                        }

                        // Pushes the new run set to the model, because changing IsChecked in code
                        // raises no click.
                        this.OnRunsClicked(null, null);
                        break;
                    }
                case 1:         //选择反转
                    {
                        foreach (TreeItem tree in this.RunTreeItems)
                        {
                            tree.IsChecked = !tree.IsChecked;
                        }

                        this.OnRunsClicked(null, null);
                        break;
                    }
                case 2:     //全部取消
                    {
                        foreach (TreeItem tree in this.RunTreeItems)
                        {
                            tree.IsChecked = false;
                        }

                        this.OnRunsClicked(null, null);
                        break;
                    }
            }

            this.PopTest.IsOpen = false;
        }


        /// <summary>
        /// 试验信号菜单选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spRun_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // OriginalSource is the element under the pointer, and its DataContext supplies the
            // row's TreeItem.
            FrameworkElement ele = e.OriginalSource as FrameworkElement;
            TreeItem node = ele.DataContext as TreeItem;
            if (node == null)
            {
                return;
            }
            // The popup opens only for run rows, at the mouse position over the clicked element.
            if (node.NodeType == HFTreeItemType.RunInfo)
            {
                this.PopTest.IsOpen = true;
                this.PopTest.PlacementTarget = ele;
                this.PopTest.Placement = PlacementMode.MousePoint;
            }
        }

        private void spSignal_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement ele = e.OriginalSource as FrameworkElement;
            TreeItem node = ele.DataContext as TreeItem;
            if (node == null)
            {
                return;
            }
            // Same pattern as the run list, limited to signal rows.
            if (node.NodeType == HFTreeItemType.SignalInfo)
            {
                this.PopSignal.IsOpen = true;
                this.PopSignal.PlacementTarget = ele;
                this.PopSignal.Placement = PlacementMode.MousePoint;
            }
        }

        /// <summary>
        /// 信号选择菜单曲线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ItemsSignal_Click(object sender, RoutedEventArgs e)
        {
            int ind = this.ItemsSignal.Items.IndexOf(e.OriginalSource);

            // The lists are named from each item's state before the click: lstUnSelCom gathers
            // items that were unchecked and become checked, and lstSelCom gathers items that were
            // checked and become unchecked.
            List<SignalInfo> lstUnSelCom = new List<SignalInfo>();   //取消选择
            List<SignalInfo> lstSelCom = new List<SignalInfo>();     //选择
            switch (ind)
            {
            case 0:         //全部选择
                {
                    foreach (TreeItem objItem in SignalTreeItems)
                    {
                        //选择
                        if (!objItem.IsChecked)
                        {
                            lstUnSelCom.Add(objItem.NodeValue as SignalInfo);
                        }
                        objItem.IsChecked = true;
                    }

                    break;
                }
            case 1:         //选择反转
                {
                    foreach (TreeItem objItem in this.SignalTreeItems)
                    {
                        if (objItem.IsChecked)
                        {
                            lstSelCom.Add(objItem.NodeValue as SignalInfo);
                        }
                        else
                        {
                            lstUnSelCom.Add(objItem.NodeValue as SignalInfo);
                        }
                        // Inverting with A checked and B unchecked puts A in lstSelCom and B in
                        // lstUnSelCom.
                        objItem.IsChecked = !objItem.IsChecked;
                    }

                    break;
                }
            case 2:     //全部取消
                {
                    foreach (TreeItem objItem in this.SignalTreeItems)
                    {
                        if (objItem.IsChecked)
                        {
                            // Clearing only collects items that were checked, so untouched signals
                            // are not sent.
                            lstSelCom.Add(objItem.NodeValue as SignalInfo);
                        }
                        objItem.IsChecked = false;
                    }

                    break;
                }
            }

            this.PopSignal.IsOpen = false;

            // lstSelCom is passed with false before lstUnSelCom is passed with true. For an
            // unknown menu index both lists are empty, but both calls still run.
            this.m_MeasureForceModel.SetSelSignal(lstSelCom, false);
            this.m_MeasureForceModel.SetSelSignal(lstUnSelCom, true);
        }
    }
}
