/*
 * Editor for two parallel lists of measurement rows, strain and load, both held by the
 * StressLoadModel passed in and shown in two grids. Buttons append one row, append a batch whose
 * size comes from BatchAppendWindow, remove the selected rows, and save or load a layout file
 * through StressLoadLayOut. After each append or removal, a Reset method renumbers the rows from 1
 * and remaps the model's selected-id list to the new numbers. Each row's signal cell shows text
 * that swaps to a ComboBox on click, and the drop-down's choices are rebuilt from the model every
 * time it opens. Button handlers wired in the constructor stay attached until Dispose is called.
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
    /// Interaction logic for ParamSetupView.xaml
    /// </summary>
    public partial class ParamSetupView : UserControl
    {
        /// <summary>
        /// The grids are bound directly to this model's two parameter collections, and every
        /// handler below edits the same instance.
        /// </summary>
        private StressLoadModel m_StressLoadModel = null;
        public ParamSetupView(StressLoadModel model)
        {
            InitializeComponent();

            this.m_StressLoadModel = model;

            m_StrainDataGrid.ItemsSource = model.m_WpfStrainParams;
            m_LoadDataGrid.ItemsSource = model.m_WpfLoadParams;

            AddEvent();
        }

        /// <summary>
        /// Renumbers strain rows 1..n in list order, fills blank position text, and rewrites
        /// m_lstSelStrainParam to use the new numbers.
        /// </summary>
        private void ResetStrainId()
        {         
            //设置到测量参数中
            Dictionary<int, int> dicIdMap = new Dictionary<int, int>();
            for (int i = 0; i < m_StressLoadModel.m_WpfStrainParams.Count; i++)
            {
                WpfParam param = m_StressLoadModel.m_WpfStrainParams[i];
                // Only the first row carrying a given old id is recorded, so duplicate old ids all
                // map to the earliest such row's new id.
                if (false == dicIdMap.ContainsKey(param.GroupId))
                {
                    dicIdMap[param.GroupId] = i + 1;
                }
                param.GroupId = i + 1;

                // Blank descriptions get a localized prefix plus the new id, so row 3 becomes
                // prefix + "3". Existing text is kept unchanged even if it names an old number.
                if (string.IsNullOrEmpty(param.PositionExplain))
                {
                    param.PositionExplain = ObdeVio.MultiLanguage.GetText(51942) + param.GroupId;
                }
            }

            // Map selected ids from the old numbering to the new one; drop those whose rows are gone.
            for (int j = m_StressLoadModel.m_lstSelStrainParam.Count - 1; j >= 0; j--)
            {
                int nNewId;
                // For example, old ids 1, 3, 4 (after row 2 was removed) map to 1, 2, 3, so a
                // selection of [2, 3] becomes [2]. The loop walks backwards so that RemoveAt never
                // shifts an entry it has not yet visited.
                if (dicIdMap.TryGetValue(m_StressLoadModel.m_lstSelStrainParam[j], out nNewId))
                {
                    m_StressLoadModel.m_lstSelStrainParam[j] = nNewId;
                }
                else
                {
                    m_StressLoadModel.m_lstSelStrainParam.RemoveAt(j);
                }
            }
        }

        /// <summary>
        /// Same renumbering and selection remapping as ResetStrainId, applied to the load rows and
        /// m_lstSelLoadParam.
        /// </summary>
        private void ResetLoadId()
        {
            //设置到测量参数中
            Dictionary<int, int> dicIdMap = new Dictionary<int, int>();
            for (int i = 0; i < m_StressLoadModel.m_WpfLoadParams.Count; i++)
            {
                WpfParam param = m_StressLoadModel.m_WpfLoadParams[i];
                if (false == dicIdMap.ContainsKey(param.GroupId))
                {
                    dicIdMap[param.GroupId] = i + 1;
                }
                param.GroupId = i + 1;

                if (string.IsNullOrEmpty(param.PositionExplain))
                {
                    param.PositionExplain =ObdeVio.MultiLanguage.GetText(51943) + param.GroupId;
                }
            }

            for (int j = m_StressLoadModel.m_lstSelLoadParam.Count - 1; j >= 0; j--)
            {
                int nNewId;
                if (dicIdMap.TryGetValue(m_StressLoadModel.m_lstSelLoadParam[j], out nNewId))
                {
                    m_StressLoadModel.m_lstSelLoadParam[j] = nNewId;
                }
                else
                {
                    m_StressLoadModel.m_lstSelLoadParam.RemoveAt(j);
                }
            }
        }

        /// <summary>
        /// Copies SelectedItems into a new list so that callers can remove rows from the bound
        /// collection while iterating over the copy.
        /// </summary>
        private List<WpfParam> GetSelectStrainItems()
        {
            List<WpfParam> items = new List<WpfParam>();
            foreach (WpfParam param in m_StrainDataGrid.SelectedItems)
            {
                items.Add(param);
            }
            return items;
        }

        private List<WpfParam> GetSelectLoadItems()
        {
            List<WpfParam> items = new List<WpfParam>();
            foreach (WpfParam param in m_LoadDataGrid.SelectedItems)
            {
                items.Add(param);
            }
            return items;
        }

        /// <summary>
        /// Clicking the signal text hides it, shows the sibling ComboBox and opens that ComboBox's
        /// drop-down straight away.
        /// </summary>
        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            WpfParam param = element.DataContext as WpfParam;

            this.ShowTextBlock(element, false);

            // Relies on the cell template placing the TextBlock and the ComboBox as children 0 and
            // 1 of the same Grid.
            ComboBox cboBox = (element.Parent as Grid).Children[1] as ComboBox;
            cboBox.IsDropDownOpen = true;
        }

        /// <summary>
        /// Keeps exactly one of the two children visible: isShow true shows the text and collapses
        /// the ComboBox, and false does the reverse.
        /// </summary>
        private void ShowTextBlock(FrameworkElement element, bool isShow)
        {
            TextBlock textBlock = (element.Parent as Grid).Children[0] as TextBlock;
            ComboBox cboBox = (element.Parent as Grid).Children[1] as ComboBox;
            if (isShow)
            {
                textBlock.Visibility = Visibility.Visible;
                cboBox.Visibility = Visibility.Collapsed;
            }
            else
            {
                textBlock.Visibility = Visibility.Collapsed;
                cboBox.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Closing the drop-down without making a choice also returns the cell to its text view.
        /// </summary>
        private void Signal_DropDownClosed(object sender, EventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            ShowTextBlock(element, true);
        }

        private void LoadSignal_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox cboBox = sender as ComboBox;
            WpfParam param = cboBox.DataContext as WpfParam;

            if (null == cboBox || null == param)
            {
                return;
            }
            // The handler is detached while ItemsSource is replaced, so a selection change caused
            // by the new list does not overwrite param.LoadSignal. It is reattached once the list
            // is in place.
            cboBox.SelectionChanged -= new SelectionChangedEventHandler(Signal_SelectionChanged);
            //设置可以选择的信号
            List<WpfSignal> items = new List<WpfSignal>();
            // The first entry wraps no signal and serves as the empty choice. The row's current
            // signal is added next so that it remains selectable alongside the remaining ones.
            items.Add(new WpfSignal(null));
            if (null != param.LoadSignal.Signal)
            {
                items.Add(param.LoadSignal);
            }

            // The list returned by GetAllLeftLoadSignal completes the choices after those first
            // entries.
            List<WpfSignal> left = m_StressLoadModel.GetAllLeftLoadSignal();
            items.AddRange(left);
            cboBox.ItemsSource = items;
            cboBox.SelectionChanged += new SelectionChangedEventHandler(Signal_SelectionChanged);
        }

        /// <summary>
        /// Works like LoadSignal_DropDownOpened, except that the extra choices come from
        /// GetAllLeftStrainSignal; the current entry is still read from param.LoadSignal.
        /// </summary>
        private void StrainSignal_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox cboBox = sender as ComboBox;
            WpfParam param = cboBox.DataContext as WpfParam;

            if (null == cboBox || null == param)
            {
                return;
            }
            cboBox.SelectionChanged -= new SelectionChangedEventHandler(Signal_SelectionChanged);
            //设置可以选择的信号
            List<WpfSignal> items = new List<WpfSignal>();
            items.Add(new WpfSignal(null));
            if (null != param.LoadSignal.Signal)
            {
                items.Add(param.LoadSignal);
            }

            List<WpfSignal> left = m_StressLoadModel.GetAllLeftStrainSignal();
            items.AddRange(left);
            cboBox.ItemsSource = items;
            cboBox.SelectionChanged += new SelectionChangedEventHandler(Signal_SelectionChanged);
        }

        private void Signal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cboxbox = sender as ComboBox;
            WpfParam param = cboxbox.DataContext as WpfParam;
            object selectSignal = cboxbox.SelectedItem;

            // A null SelectedItem leaves the row's signal unchanged, whereas choosing the first
            // entry assigns the wrapper that holds no signal.
            if (null != selectSignal)
            {
                param.LoadSignal = selectSignal as WpfSignal;
            }
            this.ShowTextBlock(sender as FrameworkElement, true);
        }

        /// <summary>
        /// Enter commits the text in the same way as leaving the box.
        /// </summary>
        private void PositionExplain_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.PositionExplain_LostFocus(sender, e);
            }
        }

        private void PositionExplain_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null || textBox.DataContext == null)
            {
                return;
            }

            WpfParam param = textBox.DataContext as WpfParam;
            // The row's description changes only on commit (Enter or focus loss), not on each
            // keystroke.
            param.PositionExplain = textBox.Text;
        }

        /// <summary>
        /// Wires every toolbar button; this is called once from the constructor and undone by
        /// RemoveEvent.
        /// </summary>
        private void AddEvent()
        {
            btnStrainAppend.Click += btnStrainAppend_Click;
            btnStrainBatchAppend.Click += btnStrainBatchAppend_Click;
            btnStrainRemove.Click += btnStrainRemove_Click;
            btnStrainSaveParam.Click += btnStrainSaveParam_Click;
                       
            btnStrainLoadParam.Click += btnStrainLoadParam_Click;
            btnLoadAppend.Click += btnLoadAppend_Click;
            btnLoadBatchAppend.Click += btnLoadBatchAppend_Click;
            btnLoadRemove.Click += btnLoadRemove_Click;
            btnLoadSaveParam.Click += btnLoadSaveParam_Click;
            btnLoadLoadParam.Click += btnLoadLoadParam_Click;
        }

        private void RemoveEvent()
        {
            btnStrainAppend.Click -= btnStrainAppend_Click;
            btnStrainBatchAppend.Click -= btnStrainBatchAppend_Click;
            btnStrainRemove.Click -= btnStrainRemove_Click;
            btnStrainSaveParam.Click -= btnStrainSaveParam_Click;
            
            btnStrainLoadParam.Click -= btnStrainLoadParam_Click;
            btnLoadAppend.Click -= btnLoadAppend_Click;
            btnLoadBatchAppend.Click -= btnLoadBatchAppend_Click;
            btnLoadRemove.Click -= btnLoadRemove_Click;
            btnLoadSaveParam.Click -= btnLoadSaveParam_Click;
            btnLoadLoadParam.Click -= btnLoadLoadParam_Click;
        }

        #region "应变事件"

        private void btnStrainAppend_Click(object sender, RoutedEventArgs e)
        {
            // Asking for one more than the current count makes ChangeStrainGroupGroup append a
            // single empty row.
            this.ChangeStrainGroupGroup(m_StressLoadModel.m_WpfStrainParams.Count + 1);
        }

        private void btnStrainBatchAppend_Click(object sender, RoutedEventArgs e)
        {
            BatchAppendWindow w = new BatchAppendWindow(true);
            w.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            // ShowDialog blocks until the dialog closes, and closing without OK leaves the rows
            // unchanged.
            w.ShowDialog();
            if (false == w.IsOK)
            {
                return;
            }

            int nGroupCount = w.GetGroupCount();

            // A count of 0, which also results from empty or invalid input, yields the current
            // size, and ChangeStrainGroupGroup treats that as no change.
            this.ChangeStrainGroupGroup(m_StressLoadModel.m_WpfStrainParams.Count + nGroupCount);
        }

        /// <summary>
        /// Brings the strain list to count rows. Both callers here pass the current size plus a
        /// non-negative number, so new empty WpfParam rows are appended and ResetStrainId then
        /// numbers them.
        /// </summary>
        private void ChangeStrainGroupGroup(int count)
        {
            int oldCount = m_StressLoadModel.m_WpfStrainParams.Count;
            if (count == oldCount)
            {
                return;
            }
            if (count > oldCount)
            {
                for (int i = 0; i < count - oldCount; i++)
                {
                    WpfParam param = new WpfParam();
                    m_StressLoadModel.m_WpfStrainParams.Add(param);
                }
            }
            else
            {
                for (int i = 0; i < oldCount - count; i++)
                {
                    m_StressLoadModel.m_WpfStrainParams.RemoveAt(i);
                }
            }
            this.ResetStrainId();
        }

        /// <summary>
        /// Removes the selected rows, then renumbers so the ids stay contiguous and the selection
        /// list drops the ids of removed rows.
        /// </summary>
        private void btnStrainRemove_Click(object sender, RoutedEventArgs e)
        {
            List<WpfParam> items = GetSelectStrainItems();
            foreach (WpfParam param in items)
            {
                m_StressLoadModel.m_WpfStrainParams.Remove(param);
            }
            this.ResetStrainId();
        }

        /// <summary>
        /// DataGrid 右键删除按钮点击事件
        /// </summary>
        private void StrainDeleteClick(object sender, EventArgs e)
        {
            // Passing null is harmless because btnStrainRemove_Click uses neither argument.
            this.btnStrainRemove_Click(null, null);
        }

        private void btnStrainSaveParam_Click(object sender, RoutedEventArgs e)
        {
            string filePath = "";
            // The dialog reports its path through the callback. If the callback never sets a path,
            // filePath stays empty and nothing is saved.
            FenbeVel.WpfUtil.SaveFile(3284, ObdeVio.ValteRio.Desktop, (string A) => { filePath = A; }, 4066, false);
            if (false == string.IsNullOrEmpty(filePath))
            {
                SaveStrainParam(filePath);
            }
        }

        private void SaveStrainParam(string filePath)
        {
            // Passes the layout writer a snapshot list of the strain rows rather than the bound
            // collection.
            StressLoadLayOut.SaveLayOut(filePath, m_StressLoadModel.m_WpfStrainParams.ToList());
        }        

        private void btnStrainLoadParam_Click(object sender, RoutedEventArgs e)
        {
            // StrainLoadParam runs as the callback and receives the chosen path.
            WpfUtil.OpenFile(3284, ObdeVio.ValteRio.Desktop, StrainLoadParam, 0);
        }

        private void StrainLoadParam(string filePath)
        {
            // The true flag is what distinguishes this call from LoadLoadParam, which passes false
            // for the same model.
            StressLoadLayOut.LoadLayOut(filePath, m_StressLoadModel, true);
        }
        #endregion

        #region "荷载事件"

        private void btnLoadAppend_Click(object sender, RoutedEventArgs e)
        {
            // Load counterpart of btnStrainAppend_Click, adding one empty load row.
            this.ChangeLoadGroupGroup(m_StressLoadModel.m_WpfLoadParams.Count + 1);
        }

        private void btnLoadBatchAppend_Click(object sender, RoutedEventArgs e)
        {
            BatchAppendWindow w = new BatchAppendWindow(false);
            w.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            w.ShowDialog();
            if (false == w.IsOK)
            {
                return;
            }

            int nGroupCount = w.GetGroupCount();

            // As on the strain side, a count of 0 leaves the size unchanged, so nothing is added.
            this.ChangeLoadGroupGroup(m_StressLoadModel.m_WpfLoadParams.Count + nGroupCount);
        }

        /// <summary>
        /// Load counterpart of ChangeStrainGroupGroup: it appends empty rows, then calls
        /// ResetLoadId to number them and remap the load selection.
        /// </summary>
        private void ChangeLoadGroupGroup(int count)
        {
            int oldCount = m_StressLoadModel.m_WpfLoadParams.Count;
            if (count == oldCount)
            {
                return;
            }
            if (count > oldCount)
            {
                for (int i = 0; i < count - oldCount; i++)
                {
                    WpfParam param = new WpfParam();
                    m_StressLoadModel.m_WpfLoadParams.Add(param);
                }
            }
            else
            {
                for (int i = 0; i < oldCount - count; i++)
                {
                    m_StressLoadModel.m_WpfLoadParams.RemoveAt(i);
                }
            }
            this.ResetLoadId();
        }

        /// <summary>
        /// Removes the selected load rows, then renumbers them and prunes m_lstSelLoadParam.
        /// </summary>
        private void btnLoadRemove_Click(object sender, RoutedEventArgs e)
        {
            List<WpfParam> items = GetSelectLoadItems();
            foreach (WpfParam param in items)
            {
                m_StressLoadModel.m_WpfLoadParams.Remove(param);
            }

            this.ResetLoadId();

        }

        /// <summary>
        /// DataGrid 右键删除按钮点击事件
        /// </summary>
        private void LoadDeleteClick(object sender, EventArgs e)
        {
            // Passing null is harmless because btnLoadRemove_Click uses neither argument.
            this.btnLoadRemove_Click(null, null);
        }

        private void btnLoadSaveParam_Click(object sender, RoutedEventArgs e)
        {
            string filePath = "";
            // Uses the same dialog arguments as the strain save; the load rows are saved only if
            // the callback supplied a path.
            FenbeVel.WpfUtil.SaveFile(3284, ObdeVio.ValteRio.Desktop, (string A) => { filePath = A; }, 4066, false);
            if (false == string.IsNullOrEmpty(filePath))
            {
                this.SaveLoadParam(filePath);
            }
        }

        private void SaveLoadParam(string filePath)
        {
            // Passes the layout writer a snapshot list of the load rows.
            StressLoadLayOut.SaveLayOut(filePath, m_StressLoadModel.m_WpfLoadParams.ToList());
        }

        private void btnLoadLoadParam_Click(object sender, RoutedEventArgs e)
        {
            WpfUtil.OpenFile(3284, ObdeVio.ValteRio.Desktop, LoadLoadParam, 0);
        }

        private void LoadLoadParam(string filePath)
        {
            // The false flag pairs this call with the strain loader's true.
            StressLoadLayOut.LoadLayOut(filePath, m_StressLoadModel, false);
        }
        #endregion

        #region 释放

        /// <summary>
        /// Detaches the handlers attached by AddEvent. The class declares no interface for this
        /// method, so the owner has to call it explicitly.
        /// </summary>
        public void Dispose()
        {
            this.RemoveEvent();
        }

        #endregion
    }
}
