/*
 * Shows IO output trigger rows in the dgOMA grid and lets one edit reach every selected row.
 * InitDataGrid must run first. It stores the signal lists, the channel manager and the controller,
 * and copies the rows into IOSpectrumSignals. It also wires each row's PropertyChanged to that
 * row's own PropertyChangedHandler and binds the grid through a ListCollectionView. A left click
 * on an already selected row puts template cells into edit mode. For combo columns it attaches a
 * TargetUpdated handler that copies the chosen value to all selected rows, and those property
 * writes then flow into each row's trigger condition. Dispose undoes the subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ObdeVio;

namespace ParamCommonControl
{
    /// <summary>
    /// IOSignalGrid.xaml 的交互逻辑
    /// </summary>
    public partial class IOSignalGrid : UserControl
    {
        /// <summary>
        /// View wrapped around IOSpectrumSignals and used as the grid's ItemsSource; a new one is
        /// built on each InitDataGrid call.
        /// </summary>
        private ListCollectionView omaListView = null;
        private List<Algorithm.Signal> m_lstSignal = new List<Algorithm.Signal>();
        private List<Algorithm.IOBaseSignal> m_lstIOSignal = new List<Algorithm.IOBaseSignal>();
        private List<Algorithm.IOBaseSignal> m_lstUsedIOSignal = new List<Algorithm.IOBaseSignal>();
        private List<Algorithm.TimeSignal> m_lstTimeSignal = new List<Algorithm.TimeSignal>();
        private List<Channel.IOOutputBindTrigChnCondition> m_lstIOTriggerCondition = new List<Channel.IOOutputBindTrigChnCondition>();
        private Channel.GroupChannelManage m_GroupChannelManage = null;
        /// <summary>
        /// Rows shown in the grid. InitDataGrid fills it, and Dispose empties it after detaching
        /// each row's handler, so the two stay paired.
        /// </summary>
        private List<IOSpectrumSignal> IOSpectrumSignals = new List<IOSpectrumSignal>();

        /// <summary>
        /// Scratch list refilled by SelectedSignalText_MouseDown to build the IO name choices of
        /// the clicked row.
        /// </summary>
        private List<string> m_lstShowIOCombobox = new List<string>();
        private Common.IMainController m_MainController;

        public IOSignalGrid()
        {
            InitializeComponent();
            // The preview (tunnelling) event lets the click be handled before the DataGrid's own
            // selection and edit logic receives the bubbling event.
            this.dgOMA.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(dgOMA_PreviewMouseLeftButtonDown);
        }
        /// <summary>
        /// Must be called before the grid is used, because GetUsedIOSignal and
        /// SelectedSignalText_MouseDown read the IO list and channel manager stored here. window
        /// and mainController are dereferenced without a null check.
        /// </summary>
        public void InitDataGrid(List<IOSpectrumSignal> lstIOSpectrumSignal, List<Algorithm.TimeSignal> lstTimeSignals, IOOutTriggerSetupWindow window, Channel.GroupChannelManage manage, Common.IMainController mainController)
        {
            m_lstTimeSignal = lstTimeSignals;
            m_lstIOSignal = window.GetAllIOOutputSignal();
            m_lstUsedIOSignal = window.GetUsedIOSignal();
            m_GroupChannelManage = manage;
            m_MainController = mainController;

            // Clearing first makes a repeated call replace the rows instead of appending. Handlers
            // attached to rows of an earlier call are not detached here.
            IOSpectrumSignals.Clear();
            if (lstIOSpectrumSignal != null && lstIOSpectrumSignal.Count > 0)
            {
                foreach (IOSpectrumSignal ioOMA in lstIOSpectrumSignal)
                {

                    IOSpectrumSignals.Add(ioOMA);
                    // Each row listens to its own changes, so edits made in the grid are written
                    // into that row's trigger condition by PropertyChangedHandler.
                    ioOMA.PropertyChanged += ioOMA.PropertyChangedHandler;
                }
            }
            omaListView = new ListCollectionView(IOSpectrumSignals);
            dgOMA.ItemsSource = omaListView;
            // The columnDw column is shown only when the hardware controller reports IsAllegroDIO
            // as true; otherwise it is collapsed and takes no space.
            bool bAllegroDIO = m_MainController.GetHardWareCtrl().IsAllegroDIO();
            if(bAllegroDIO)
                this.columnDw.Visibility = Visibility.Visible;
            else
                this.columnDw.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// 获取IO输出信号条件
        /// </summary>
        public List<Algorithm.IOBaseSignal> GetUsedIOSignal()
        {
            // Builds a new list on each call, so it reflects the conditions held by
            // m_GroupChannelManage at that moment; results keep the order of m_lstIOSignal.
            List<Algorithm.IOBaseSignal> m_lstIOBaseSignal = new List<Algorithm.IOBaseSignal>();
            List<Channel.IOOutputBindTrigChnCondition> usedIOConditions = m_GroupChannelManage.m_SoftSampleParam.m_StartStoreParam.m_IOOutputSignalTrig;
            foreach (Algorithm.IOBaseSignal ioSignal in m_lstIOSignal)
            {
                // A signal counts as used when any stored condition has the same data index and a
                // channel key that IsSame matches. For example, a signal with index 2 on channel K
                // is used only if some condition holds index 2 and K.
                bool isUsed = usedIOConditions.Where(s => s.m_IOIndex == ioSignal.GetDataIndex() && s.m_IOChn.IsSame(ioSignal.GetChannelKey())).Count() > 0;
                if (isUsed)
                {
                    m_lstIOBaseSignal.Add(ioSignal);
                }
            }
            return m_lstIOBaseSignal;
        }



        /// <summary>
        /// Turns a single click on an already selected row into edit mode for its template cells,
        /// so several rows can be selected first and then edited together.
        /// </summary>
        private void dgOMA_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DataGridCell myDataGridCell = VisualTreeTool.GetParentObject<DataGridCell>(e.OriginalSource as DependencyObject);
            DataGridRow myDataGridRow = VisualTreeTool.GetParentObject<DataGridRow>(e.OriginalSource as DependencyObject);
            // A click on an unselected row returns unhandled, leaving the DataGrid to select it
            // normally. A click outside any cell is ignored too.
            if (myDataGridRow != null && !myDataGridRow.IsSelected)
                return;
            if (myDataGridCell == null)
                return;
            // Set editing row's other cell's all unedit status
            foreach (object val in this.dgOMA.Items)
            {
                DataGridRow row = (DataGridRow)this.dgOMA.ItemContainerGenerator.ContainerFromItem(val);
                List<DataGridCell> cells = VisualTreeTool.GetChildObjects<DataGridCell>(row);
                foreach (DataGridCell c in cells)
                {
                    if (c != myDataGridCell && c.IsEditing == true)
                        c.IsEditing = false;
                }
            }

            // Only template columns are handled. The binding path of the TextBlock in the cell's
            // display template tells which property the cell shows.
            if (myDataGridCell.Column is DataGridTemplateColumn)
            {
                TextBlock tbTemp = VisualTreeTool.GetChildObject<TextBlock>(myDataGridCell);
                if (null != tbTemp)
                {
                    Binding binding = BindingOperations.GetBinding(tbTemp, TextBlock.TextProperty);
                    if (null != binding && null != binding.Path)
                    {
                        if (binding.Path.Path.Equals("AnalogChn"))
                        {
                            if (!myDataGridCell.IsEditing)
                            {
                                // Removing before adding keeps at most one subscription per cell
                                // however often it is clicked, so each update is copied to the
                                // selection only once.
                                myDataGridCell.TargetUpdated -= AnalogChnValueCell_TargetUpdated;
                                myDataGridCell.TargetUpdated += AnalogChnValueCell_TargetUpdated;
                                myDataGridCell.IsEditing = true;
                                // Marking the event handled stops the DataGrid's normal click
                                // processing, so the existing multi-row selection survives while
                                // the editor opens.
                                e.Handled = true;
                            }

                        }
                        // TriggerLevel gets no TargetUpdated handler; its value is spread to the
                        // selection by TriggerLevelComboBox_LostFocus instead.
                        if (binding.Path.Path.Equals("TriggerLevel"))
                        {
                            if (!myDataGridCell.IsEditing)
                            {
                                myDataGridCell.IsEditing = true;
                                e.Handled = true;
                            }

                        }
                        if (binding.Path.Path.Equals("TrigOutOne"))
                        {
                            if (!myDataGridCell.IsEditing)
                            {
                                myDataGridCell.TargetUpdated -= TrigOutOneValueCell_TargetUpdated;
                                myDataGridCell.TargetUpdated += TrigOutOneValueCell_TargetUpdated;
                                myDataGridCell.IsEditing = true;
                                e.Handled = true;
                            }
                        }
                        if (binding.Path.Path.Equals("DwctrlStatus"))
                        {
                            if (!myDataGridCell.IsEditing)
                            {
                                myDataGridCell.TargetUpdated -= DwctrlStatusCell_TargetUpdated;
                                myDataGridCell.TargetUpdated += DwctrlStatusCell_TargetUpdated;
                                myDataGridCell.IsEditing = true;
                                e.Handled = true;
                            }
                        }
                    }

                }
            }
        }
        /// <summary>
        /// Runs when a binding on the AnalogChn editor's ComboBox updates its target. It copies the
        /// selected channel name to every selected row, not just the edited one.
        /// </summary>
        private void AnalogChnValueCell_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            ComboBox comboBox = e.TargetObject as ComboBox;
            if (null != comboBox)
            {
                // With nothing selected there is no value to copy.
                if (comboBox.SelectedValue == null)
                    return;
                DataGridRow row = VisualTreeTool.GetParentElement<DataGridRow>(comboBox);
                if (null != row)
                {
                    if (row.Item != null && row.Item is IOSpectrumSignal)
                    {
                        string analogChn = (string)comboBox.SelectedValue;

                        foreach (object val in dgOMA.SelectedItems)
                        {
                            IOSpectrumSignal selectSetup = val as IOSpectrumSignal;
                            if (selectSetup == null)
                                continue;
                            // Rows already holding the value are skipped, so they raise no
                            // PropertyChanged and their condition is not rewritten. Each
                            // assignment fires that row's PropertyChangedHandler, which maps the
                            // name to a channel key.
                            if (!selectSetup.AnalogChn.Equals(analogChn))
                            {
                                selectSetup.AnalogChn = analogChn;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same flow as AnalogChnValueCell_TargetUpdated, for TrigOutOne. The copied string is one
        /// of the two texts from IOSpectrumSignal.GetTrigOutOne, which the row maps to a bool.
        /// </summary>
        private void TrigOutOneValueCell_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            ComboBox comboBox = e.TargetObject as ComboBox;
            if (null != comboBox)
            {
                if (comboBox.SelectedValue == null)
                    return;
                DataGridRow row = VisualTreeTool.GetParentElement<DataGridRow>(comboBox);
                if (null != row)
                {
                    if (row.Item != null && row.Item is IOSpectrumSignal)
                    {
                        string analogChn = (string)(comboBox.SelectedValue);

                        foreach (object val in dgOMA.SelectedItems)
                        {
                            IOSpectrumSignal selectSetup = val as IOSpectrumSignal;
                            if (selectSetup == null)
                                continue;
                            if (!selectSetup.TrigOutOne.Equals(analogChn))
                            {
                                selectSetup.TrigOutOne = analogChn;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same flow for DwctrlStatus; the row handler turns each assigned text into the
        /// condition's m_DWCtrlStatus flag.
        /// </summary>
        private void DwctrlStatusCell_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            ComboBox comboBox = e.TargetObject as ComboBox;
            if (null != comboBox)
            {
                if (comboBox.SelectedValue == null)
                    return;
                DataGridRow row = VisualTreeTool.GetParentElement<DataGridRow>(comboBox);
                if (null != row)
                {
                    if (row.Item != null && row.Item is IOSpectrumSignal)
                    {
                        string analogChn = (string)(comboBox.SelectedValue);

                        foreach (object val in dgOMA.SelectedItems)
                        {
                            IOSpectrumSignal selectSetup = val as IOSpectrumSignal;
                            if (selectSetup == null)
                                continue;
                            if (!selectSetup.DwctrlStatus.Equals(analogChn))
                            {
                                selectSetup.DwctrlStatus = analogChn;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Detaches each row's self-subscription before clearing, so rows kept elsewhere stop
        /// writing into their conditions. It then unbinds the grid and removes the click hook added
        /// in the constructor.
        /// </summary>
        public void Dispose()
        {
            for (int i = 0; i < IOSpectrumSignals.Count; i++)
            {
                IOSpectrumSignals[i].PropertyChanged -= IOSpectrumSignals[i].PropertyChangedHandler;
            }
            IOSpectrumSignals.Clear();
            dgOMA.ItemsSource = null;
            dgOMA.PreviewMouseLeftButtonDown -= dgOMA_PreviewMouseLeftButtonDown;
        }
        /// <summary>
        /// 触发电平值改变
        /// </summary>
        private void TriggerLevelComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only a TextBox as the original source of the routed LostFocus is handled; other
            // sources are ignored.
            TextBox selectedItem = e.OriginalSource as TextBox;
            if (null != selectedItem)
            {
                if (selectedItem.Text == null)
                    return;
                DataGridRow row = VisualTreeTool.GetParentElement<DataGridRow>(selectedItem);
                if (null != row)
                {
                    if (row.Item != null && row.Item is IOSpectrumSignal)
                    {
                        string analogChn = selectedItem.Text;

                        foreach (object val in dgOMA.SelectedItems)
                        {
                            IOSpectrumSignal selectSetup = val as IOSpectrumSignal;
                            if (selectSetup == null)
                                continue;
                            if (!selectSetup.TriggerLevel.Equals(analogChn))
                            {
                                selectSetup.TriggerLevel = analogChn;
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Rebuilds the signal choices of the clicked row: every IO output signal whose name no
        /// stored condition uses, plus the name the row currently shows. For example, signals A, B
        /// and C, with A and B used and the row showing B, give B and C.
        /// </summary>
        private void SelectedSignalText_MouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock selectedItem = sender as TextBlock;
            if (selectedItem == null)
                return;
            DataGridRow row = VisualTreeTool.GetParentElement<DataGridRow>(selectedItem);
            if (null != row)
            {
                if (row.Item != null && row.Item is IOSpectrumSignal)
                {
                    IOSpectrumSignal modeCmd = row.Item as IOSpectrumSignal;
                    m_lstShowIOCombobox.Clear();
                    foreach (Algorithm.IOBaseSignal ioSignal in m_lstIOSignal)
                    {
                        bool bok = true;
                        // GetUsedIOSignal is evaluated again for each outer signal, reading the
                        // current conditions every time.
                        foreach (Algorithm.IOBaseSignal ioUsedSignal in GetUsedIOSignal())
                        {
                            // A used name is kept only when it equals the clicked TextBlock's own
                            // text, so a row can always reselect its current signal.
                            if (ioUsedSignal.GetName() == ioSignal.GetName() && ioUsedSignal.GetName() != selectedItem.Text)
                                bok = false;
                        }
                        if (bok)
                            m_lstShowIOCombobox.Add(ioSignal.GetName());
                    }
                    modeCmd.IOsignals = m_lstShowIOCombobox;
                }
            }
        }
    }
}
