/*
 * Code-behind for a WPF grid that edits the model's m_WpfParams groups, each holding an X signal,
 * a Y signal and a position explanation. Buttons hooked in AddEvent append, batch-append, remove,
 * save and load groups. Appending and removing end in ResetId, which renumbers the groups and
 * prunes the model's selection list. A signal cell swaps its TextBlock for a ComboBox on click,
 * refills that ComboBox from the model each time it opens, and writes the pick back to the row's
 * WpfParam. Dispose unhooks the button handlers that the constructor hooked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Display;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows.Input;
using ObdeVio;
using Common;
using Algorithm;
using System.Windows.Controls.Primitives;
using FenbeVel;
namespace ViewControl
{
    /// <summary>
    /// ParamSetupView.xaml 的交互逻辑
    /// </summary>
    public partial class ParamSetupView 
    {
        /// <summary>
        /// Rebuilt by ResetId from the current GroupIds and used only to prune m_lstSelParam.
        /// </summary>
        List<int> m_lstAllGroupid = new List<int>();

        RigitidyCurvesModel m_RigitidyCurvesModel;

        public ParamSetupView(RigitidyCurvesModel model)
        {
            InitializeComponent();
            m_RigitidyCurvesModel = model;
            // The grid is bound to the model's own m_WpfParams object, not a copy, so the rows
            // shown are the groups the model holds.
            m_RigitidyDataGrid.ItemsSource = model.m_WpfParams;

            AddEvent();
        }


        /// <summary>
        /// Numbers groups by position, so GroupIds run 1 to Count with no gaps. After removing the
        /// second of three groups, the former third becomes 2. A group with no explanation gets the
        /// localized text 51931 followed by its id. Selected ids that no longer exist are then
        /// dropped from m_lstSelParam.
        /// </summary>
        void ResetId()
        {
            m_lstAllGroupid.Clear();
            for (int i = 0; i < m_RigitidyCurvesModel.m_WpfParams.Count; i++)
            {
                WpfParam param = m_RigitidyCurvesModel.m_WpfParams[i];
                param.GroupId = i + 1;
                m_lstAllGroupid.Add(param.GroupId);
                if(string.IsNullOrEmpty(param.PositionExplain))
                {
                    param.PositionExplain = ObdeVio.MultiLanguage.GetText(51931) + param.GroupId;
                }
            }
            m_RigitidyCurvesModel.m_lstSelParam.RemoveAll(F => !m_lstAllGroupid.Contains(F));
        }

        /// <summary>
        /// Copies the selection into a new list because btnRemove_Click removes rows while
        /// iterating, and removing rows changes the grid's SelectedItems.
        /// </summary>
        List<WpfParam> GetSelectItems()
        {
            List<WpfParam> lstSel = new List<WpfParam>();
            foreach (WpfParam item in m_RigitidyDataGrid.SelectedItems)
            {
                lstSel.Add(item);

            }
            return lstSel;
        }

        /// <summary>
        /// Switches the cell to its ComboBox and opens the drop-down. The parent Grid must hold the
        /// TextBlock at child 0 and the ComboBox at child 1.
        /// </summary>
        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //得到控件
            FrameworkElement element = sender as FrameworkElement;
            //得到绑定对象
            object dataname = element.DataContext;
            ShowTextBlock(element, false);
            ComboBox er = (element.Parent as Grid).Children[1] as ComboBox;

            er.IsDropDownOpen = true;
        }

        /// <summary>
        /// Shows exactly one of the cell's pair, either the TextBlock or the ComboBox, and
        /// collapses the other, using the same child positions.
        /// </summary>
        private void ShowTextBlock(FrameworkElement element, bool isShow)
        {
            TextBlock tbk = (element.Parent as Grid).Children[0] as TextBlock;
            ComboBox tt = (element.Parent as Grid).Children[1] as ComboBox;
            if (isShow)
            {
                tbk.Visibility = Visibility.Visible;
                tt.Visibility = Visibility.Collapsed;
            }
            else
            {
                tbk.Visibility = Visibility.Collapsed;
                tt.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Returns the cell to text display whenever the drop-down closes, even with no new pick.
        /// </summary>
        private void Signal_DropDownClosed(object sender, EventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            ShowTextBlock(element, true);
        }

        /// <summary>
        /// Rebuilds the choices on every opening. First comes an empty WpfSignal(null) entry for no
        /// signal, then the row's current X signal if it has one, then the model's
        /// GetAllLeftSignal(true) list. SelectionChanged is unhooked while ItemsSource is replaced,
        /// so that swapping the list does not write into the row.
        /// </summary>
        private void XSignal_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            WpfParam param = cb.DataContext as WpfParam;
            if (cb == null || param == null)
            {
                return;
            }
            cb.SelectionChanged -= XSignal_SelectionChanged;
            List<WpfSignal> lstusesig = new List<WpfSignal>();
            lstusesig.Add(new WpfSignal(null));
            if (param.XSignal.Signal != null)
            {
                lstusesig.Add(param.XSignal);
            }
            List<WpfSignal> signal = m_RigitidyCurvesModel.GetAllLeftSignal( true);
            lstusesig.AddRange(signal);

            cb.ItemsSource = lstusesig;
            cb.SelectionChanged += XSignal_SelectionChanged;
        }

        /// <summary>
        /// A null SelectedItem leaves the row's X signal unchanged; in every case the cell goes
        /// back to text display.
        /// </summary>
        private void XSignal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            WpfParam param = cb.DataContext as WpfParam;
            object item=cb.SelectedItem;
            if (item != null)
            {
                param.XSignal = item as WpfSignal;
            }
            ShowTextBlock(sender as FrameworkElement, true);
        }

        /// <summary>
        /// Works like the X list but fills from GetAllLeftSignal(false) and starts from the row's
        /// current Y signal.
        /// </summary>
        private void YSignal_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            WpfParam param = cb.DataContext as WpfParam;
            if (cb == null || param == null)
            {
                return;
            }
            cb.SelectionChanged -= YSignal_SelectionChanged;
            List<WpfSignal> lstusesig = new List<WpfSignal>();
            lstusesig.Add(new WpfSignal(null));
            if (param.YSignal.Signal != null)
            {
                lstusesig.Add(param.YSignal);
            }
            List<WpfSignal> signal = m_RigitidyCurvesModel.GetAllLeftSignal(  false);
            lstusesig.AddRange(signal);

            cb.ItemsSource = lstusesig;
            cb.SelectionChanged += YSignal_SelectionChanged;

        }

        private void YSignal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            WpfParam param = cb.DataContext as WpfParam;
            object item = cb.SelectedItem;
            if (item != null)
            {
                param.YSignal = item as WpfSignal;
            }
            ShowTextBlock(sender as FrameworkElement, true);
        }
        /// <summary>
        /// Return commits the typed text the same way as leaving the box.
        /// </summary>
        private void PositionExplain_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                PositionExplain_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// Writes the box text into the row's PositionExplain. Senders that are not a TextBox, or
        /// that have no data context, are ignored.
        /// </summary>
        private void PositionExplain_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            if (textbox == null || textbox.DataContext==null)
            {
                return;
            }
            WpfParam param = textbox.DataContext as WpfParam;
            param.PositionExplain = textbox.Text;
        }

        #region 按钮相关操作


        /// <summary>
        /// The constructor calls this once and Dispose undoes it through RemoveEvent. A second call
        /// without RemoveEvent would run each handler twice per click.
        /// </summary>
        void AddEvent()
        {
            btnAppend.Click += btnAppend_Click;
            btnBatchAppend.Click += btnBatchAppend_Click;
            btnRemove.Click += btnRemove_Click;
            btnSaveParam.Click += btnSaveParam_Click;
            btnLoadParam.Click += btnLoadParam_Click;


        }

        void RemoveEvent()
        {
            btnAppend.Click -= btnAppend_Click;
            btnBatchAppend.Click -= btnBatchAppend_Click;
            btnRemove.Click -= btnRemove_Click;
            btnSaveParam.Click -= btnSaveParam_Click;
            btnLoadParam.Click -= btnLoadParam_Click;


        }

        /// <summary>
        /// Asks for one more group than exist, so a single empty WpfParam is added.
        /// </summary>
        private void btnAppend_Click(object sender, RoutedEventArgs e)
        {
            ChangeGroupGroup(m_RigitidyCurvesModel.m_WpfParams.Count + 1);

        }


        /// <summary>
        /// A cancelled dialog leaves the groups unchanged. Otherwise the target is the current
        /// count plus the entered number, e.g. 3 plus 5 gives 8.
        /// </summary>
        private void btnBatchAppend_Click(object sender, RoutedEventArgs e)
        {
            BatchAppendWindow window = new BatchAppendWindow();
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            window.ShowDialog();
            if (!window.IsOK)
            {
                return;
            }
            int count = window.GetGroupCount();
            ChangeGroupGroup(m_RigitidyCurvesModel.m_WpfParams.Count+count);

        }
        /// <summary>
        /// Resizes m_WpfParams to count groups. An equal count returns without renumbering. A
        /// larger count appends new WpfParam objects; with 3 groups and count 5 two are added, and
        /// ResetId numbers them 4 and 5. A smaller count makes groupCount minus count RemoveAt
        /// calls.
        /// </summary>
        void ChangeGroupGroup(int count)
        {
            int groupCount = m_RigitidyCurvesModel.m_WpfParams.Count;
            if (count == groupCount)
            {
                return;
            }
            if (count > groupCount)
            {
                for (int i = 0; i < count - groupCount; i++)
                {
                    WpfParam param = new WpfParam();
 
                    m_RigitidyCurvesModel.m_WpfParams.Add(param);
                }

            }
            else
            {
                for (int i = 0; i < groupCount - count; i++)
                {
                    m_RigitidyCurvesModel.m_WpfParams.RemoveAt(i);
                }
            }
            ResetId();

        }
        /// <summary>
        /// Removes each selected row, then renumbers the rest so their GroupIds stay contiguous.
        /// </summary>
        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            List<WpfParam> lstSelParams = GetSelectItems();
            foreach (WpfParam param in lstSelParams)
            {
                m_RigitidyCurvesModel.m_WpfParams.Remove(param);
            }

            ResetId();

        }
        /// <summary>
        /// Forwards to btnRemove_Click with null arguments, which that handler does not read.
        /// </summary>
        void DeleteClick(object sender, EventArgs e)
        {
            btnRemove_Click(null, null);
        }
        private void btnSaveParam_Click(object sender, RoutedEventArgs e)
        {
            string filePath ="";
            // filePath stays empty unless the callback assigns it; an empty path skips saving.
            WpfUtil.SaveFile(3284, ValteRio.Desktop, F => { filePath = F; }, 4066 ,false);
  
            if (!string.IsNullOrEmpty(filePath))
            {
              SaveParam(filePath);
            }
        }


        void SaveParam(string filePath)
        {
            // Passes a snapshot list of the groups, not the bound collection itself.
            RigitidyLayOut.SaveLayOut(filePath, m_RigitidyCurvesModel.m_WpfParams.ToList());
        }

        private void btnLoadParam_Click(object sender, RoutedEventArgs e)
        {
            WpfUtil.OpenFile(3284, ValteRio.Desktop, LoadParam, 0);

        }

  
        /// <summary>
        /// The loaded layout goes straight into the model; ResetId is not called on this path.
        /// </summary>
        void LoadParam(string filePath)
        {
            RigitidyLayOut.LoadLayOut(filePath, m_RigitidyCurvesModel);
        }
        #endregion

        /// <summary>
        /// Unhooks the button handlers so the view no longer reacts to clicks.
        /// </summary>
        public void Dispose()
        {
            RemoveEvent();
        }
    }
}
