/*
 * Shows the runs and signals of a project as a flat, row-major list of cells laid out on a WPF
 * grid, with one header row and then one row per signal. There are three fixed columns (serial,
 * channel number, vessel number) followed by one column per run. RefreshListBox rebuilds the cells
 * from the chosen runs, and the column and row counts are then derived from the header count and
 * the cell total. The cells in m_Contents also drive the other features: the layout is saved to
 * and loaded from an XML file, results are calculated and searched by threshold, run columns are
 * reordered, vessel numbers are imported, and the table is exported to Excel. SetParam must run
 * first, because it supplies the project and controller that most methods use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Algorithm;
using Common;
using ObdeVio;
using FenbeVel;
using MSOffice;

using UserControl = System.Windows.Controls.UserControl;

namespace MilaRix
{
    /// <summary>
    /// DataView.xaml 的交互逻辑
    /// </summary>
    public partial class DataView : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Binds the list box to the observable cell collection, so adding or clearing cells
        /// updates the view. The move context menu is kept only if the resource is found; otherwise
        /// the field stays null.
        /// </summary>
        public DataView()
        {
            InitializeComponent();
            _ColumnCount = 0;
            _RowCount = 0;
            m_Contents = new System.Collections.ObjectModel.ObservableCollection<WpfContent>();
            m_ContentListBox.ItemsSource = m_Contents;
            if (TryFindResource("moveContextMenu") is System.Windows.Controls.ContextMenu)
            {
                m_MoveContextMenu = TryFindResource("moveContextMenu") as System.Windows.Controls.ContextMenu;
            }
        }

        #region 布局 
        /// <summary>
        /// Writes every cell into a fresh XML file in the project folder, as
        /// root/WpfContents/WpfContent, in list order. Each cell fills its own element. Any
        /// existing file is deleted first. Nothing is saved when the project folder cannot be
        /// resolved.
        /// </summary>
        public void SaveLayOut()
        {
            ProjectInfo projectInfo = m_IProject.GetProjectInfo();
            var path = PathHelper.GetProjectDirectory(projectInfo);
            if (String.IsNullOrEmpty(path)) return;
            string xmlFileName = System.IO.Path.Combine(path, LayOutFileName);
            if (System.IO.File.Exists(xmlFileName))
                System.IO.File.Delete(xmlFileName);

            XmlElement rootNode;
            var doc = ObdeVio.Utility.NewXmlDoc(DataView.XML_ROOT, out rootNode);

            var xmlWpfContents = doc.CreateElement(XML_WPFCONTENTS);
            foreach (var item in m_Contents)
            {
                XmlElement xneWpfContent = doc.CreateElement("WpfContent");
                item.SaveLayOut(xneWpfContent);
                xmlWpfContents.AppendChild(xneWpfContent);
            }
            rootNode.AppendChild(xmlWpfContents);
            doc.Save(xmlFileName);

        }
        /// <summary>
        /// Rebuilds the cells from the XML written by SaveLayOut, in file order, and then
        /// recomputes the grid size. The cells are cleared before the folder check, so a project
        /// without a folder or layout file ends up with an empty view.
        /// </summary>
        private void LoadLayOut()
        {
            ClearContent();

            ProjectInfo projectInfo = m_IProject.GetProjectInfo();
            var path = PathHelper.GetProjectDirectory(projectInfo);
            if (String.IsNullOrEmpty(path)) return;

            string xmlFileName = System.IO.Path.Combine(path, LayOutFileName);
            System.Xml.XmlNode rootNode = ObdeVio.Utility.GetXmlNode(xmlFileName, DataView.XML_ROOT);
            if (rootNode == null)
            {
                return;
            }
            var xmlWpfContents = rootNode.SelectSingleNode(XML_WPFCONTENTS);
            if (xmlWpfContents != null)
            {
                var xmlNodeList = xmlWpfContents.SelectNodes("WpfContent");
                if (xmlNodeList != null && xmlNodeList.Count > 0)
                {
                    // If any cell fails to load, the exception is swallowed and the cells already
                    // added stay. The tip is still hidden, and the grid counts are still
                    // recomputed from what was loaded.
                    try
                    {
                        m_MainController.ShowTip(MultiLanguage.GetText(ResIDStress.StressCom_ToBeSaved),false);
                        for (int i = 0; i < xmlNodeList.Count; i++)
                        {
                            XmlNode xneWpfContent = xmlNodeList[i];
                            WpfContent wpfContent = WpfContent.LoadLayOut(m_IProject, xneWpfContent);
                            m_Contents.Add(wpfContent);
                        }
                    }
                    catch (Exception)
                    {
                        
                    } 
                    finally
                    {
                        m_MainController.HideTip();
                    }


                }
            }
            
            SetColumnCount();
            SetRowCount();
            SetWpfContentRowColumn();
        }

        #endregion

        #region Property
        /// <summary>
        /// Setting this property rebuilds the grid's column definitions. It must go through the
        /// setter; assigning _ColumnCount directly leaves the grid unchanged.
        /// </summary>
        private int ColumnCount
        {
            get { return _ColumnCount; }
            set
            {
                _ColumnCount = value;
                ResetGridColumnDefinitions();
            }
        }

        private int RowCount
        {
            get { return _RowCount; }
            set
            {
                _RowCount = value;
                ResetGridRowDefinitions();
            }
        }

        #endregion

        #region 加载时，对grid进行布局

        /// <summary>
        /// Builds the columns only when there are run columns beyond the three fixed ones;
        /// otherwise the grid is left with no column definitions. For example, ColumnCount 5 gives
        /// fixed widths 50, 150 and 80 pixels plus two star columns of at least 120 pixels each,
        /// which share the remaining width.
        /// </summary>
        private void ResetGridColumnDefinitions()
        {
            // Before Grid_Loaded has captured the grid, only the stored count changes. The
            // definitions are built later, when the grid loads.
            if (m_Grid == null)
            {
                return;
            }
            m_Grid.ColumnDefinitions.Clear();
            if (_ColumnCount <= FixedColumnCount)
            {
                return;
            }
            m_Grid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition { Width = new System.Windows.GridLength(50, System.Windows.GridUnitType.Pixel) });
            m_Grid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition { Width = new System.Windows.GridLength(150, System.Windows.GridUnitType.Pixel) });
            m_Grid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition { Width = new System.Windows.GridLength(80, System.Windows.GridUnitType.Pixel) });

            for (int i = 0; i < _ColumnCount - FixedColumnCount; i++)
            {
                m_Grid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition
                    {
                        Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star),
                        MinWidth = 120
                    });
            }

        }

        /// <summary>
        /// Gives every row a fixed height of 25 pixels, header row included.
        /// </summary>
        private void ResetGridRowDefinitions()
        {
            if (m_Grid == null)
            {
                return;
            }
            m_Grid.RowDefinitions.Clear();
            for (int i = 0; i < _RowCount; i++)
            {
                m_Grid.RowDefinitions.Add(new System.Windows.Controls.RowDefinition{ Height = new System.Windows.GridLength(25, System.Windows.GridUnitType.Pixel) });
            }
        }

        /// <summary>
        /// The column count is the three fixed columns plus one per run header. For example, two
        /// runs give 5.
        /// </summary>
        private void SetColumnCount()
        {
            var lstHeader = GetContents(CellType.RunNameHeader);
            ColumnCount = FixedColumnCount + lstHeader.Count;
        }

        /// <summary>
        /// Uses integer division of the cell total by the column count. For example, 25 cells over
        /// 5 columns give 5 rows (one header row and four signal rows). With zero columns or no
        /// cells the result is 0 rows.
        /// </summary>
        private void SetRowCount()
        {
            int row = 0;
            int count = m_Contents.Count;
            if (_ColumnCount > 0 && count > 0)
            {
                row = count / _ColumnCount;
            }

            RowCount = row;
        }

        /// <summary>
        /// Hands each cell the column count so it can place itself in the grid. This must run after
        /// SetColumnCount.
        /// </summary>
        private void SetWpfContentRowColumn()
        {
            foreach (var item in m_Contents)
            {
                item.SetRowColumn(_ColumnCount);
            }
        }


        #endregion

        #region 刷新数据

        /// <summary>
        /// Captures the grid when it loads and applies any counts that were set before it existed.
        /// </summary>
        private void Grid_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            m_Grid = sender as System.Windows.Controls.Grid;
            ResetGridColumnDefinitions();
            ResetGridRowDefinitions();
        }

        #endregion

        private int _ColumnCount;
        public int GetColumnCount()
        {
            return _ColumnCount;
        }

        private int _RowCount;
        public int GetRowCount()
        {
            return _RowCount;
        }

        private System.Windows.Controls.Grid m_Grid;

        private ProjectItem m_ProjectItem;

        /// <summary>
        /// The row-major cell list bound to the list box. Its order defines each cell's position
        /// and serial number.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<WpfContent> m_Contents { get; set; }

        /// <summary>
        /// Creates a cell through the factory and appends it. Its id is one more than the current
        /// count, so ids follow insertion order starting at 1.
        /// </summary>
        private void AddContent(CellType cellType, string content, bool isCanModify = false,
            Algorithm.Signal signal = null, string runSerial = "",
            string runName = "",
            string assisChannelName = "")
        {
            var wpfContent = CreateContentFactroy.CreateWpfContent(GetId(),
                cellType, content, isCanModify, signal, runSerial, runName, assisChannelName);
            m_Contents.Add(wpfContent);
        }

        /// <summary>
        /// SetParam pairs this with RemoveEvent. Removing the handlers before adding them keeps a
        /// repeated SetParam call from attaching them twice.
        /// </summary>
        private void AddEvent()
        {
            m_ContentListBox.SelectionChanged += m_ContentListBox_SelectionChanged;
            m_ContentListBox.KeyDown += ListBox_KeyDown;
            m_ContentListBox.MouseDoubleClick += ListBox_MouseDoubleClick;
        }

        
        private void RemoveEvent()
        {
            m_ContentListBox.SelectionChanged -= m_ContentListBox_SelectionChanged;
            m_ContentListBox.KeyDown -= ListBox_KeyDown;
            m_ContentListBox.MouseDoubleClick -= ListBox_MouseDoubleClick;
        }
        #region 查找

        /// <summary>
        /// Returns the first cell whose select flag is set, or null. The selection handlers keep at
        /// most one flag set, so in practice this is the selected cell.
        /// </summary>
        private WpfContent GetCurrentSelect()
        {
            WpfContent preSelect = null;
            foreach (var content in m_Contents)
            {
                if (content.GetIsSelect())
                {
                    preSelect = content;
                    break;
                }

            }
            return preSelect;
        }

        /// <summary>
        /// Selects the calculated result whose entry is first after sorting with
        /// WpfSignalResult.Sort among those whose value is at least the threshold. If none reach
        /// the threshold, it picks the first of all calculated results after the same sort. The
        /// chosen cell is scrolled into view. The user is told if no threshold is set, and nothing
        /// happens when no result has been calculated.
        /// </summary>
        public void FindYuValue()
        {
            var yuStr = StressComParam.Instance.GetYuValue();
            if (string.IsNullOrEmpty(yuStr))
            {
                System.Windows.MessageBox.Show(MultiLanguage.GetText(ResIDStress.StressCom_YuIsNull));
                return;
            }
            
            // The old selection is cleared before any early return. Because of this, a search with
            // no calculated results also leaves nothing selected.
            var preSelect = GetCurrentSelect();
            if (preSelect != null)
            {
                preSelect.SetSelect(false);
            }
            var lstSR = GetWpfSignalResult();
            if (lstSR.Count == 0)
            {
                return;
            }
            var lstCaledSR = new List<WpfSignalResult>();
            foreach (var item in lstSR)
            {
                if (item.IsCaled())
                {
                    lstCaledSR.Add(item);
                }
            }
            if (lstCaledSR.Count == 0)
            {
                return;
            }
            var yu = yuStr.ToFloat();
            var lstTemp = new List<WpfSignalResult>();
            foreach (var item in lstCaledSR)
            {
                if (item.Content.ToFloat() >= yu)
                {
                    lstTemp.Add(item);
                }
            }
            WpfSignalResult find = null;
            if (lstTemp.Count == 0)
            {
                List<WpfSignalResult> lstSort = new List<WpfSignalResult>(lstCaledSR);
                lstSort.Sort(WpfSignalResult.Sort);
                find = lstSort[0];
            }
            else
            {
                lstTemp.Sort(WpfSignalResult.Sort);
                find = lstTemp[0];
            }
            if (find != null)
            {
                find.SetSelect(true);
                m_ContentListBox.ScrollIntoView(find);
            }
        }
        #endregion

        #region 计算应变
        /// <summary>
        /// Asks for confirmation when any result has already been calculated. Answering No cancels
        /// the whole calculation rather than calculating only the missing results.
        /// </summary>
        public void Cal()
        {
            bool isExist = IsExistCalResult();
            bool isNeedCalEvenIsCaled = true;
            if (isExist)
            {
                if (System.Windows.MessageBox.Show(MultiLanguage.GetText(ResIDStress.StressCom_ContainCalResult), MultiLanguage.GetText(ResIDBase.Attention),
                    System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.No)
                {
                    isNeedCalEvenIsCaled = false;
                }
            }
            if (isNeedCalEvenIsCaled)
            {
                CalResult(true);
            }
            
        }

        /// <summary>
        /// Groups the result cells by run serial and calculates them group by group. For each
        /// result it shows a tip naming the run and signal, then calls CalResult on that cell.
        /// </summary>
        private void CalResult(bool isShowTip)
        {
            var preSelect = GetCurrentSelect();
            if (preSelect != null)
            {
                preSelect.SetSelect(false);
            }
            try
            {
                var format = MultiLanguage.GetText(ResIDStress.StressCom_CalItemName);

                var lstWpfSignalResult = GetWpfSignalResult();
                var dicWpfSignalResult = new Dictionary<string, List<WpfSignalResult>>();
                foreach (var item in lstWpfSignalResult)
                {
                    var runSerial = item.GetRunSerial();
                    if (dicWpfSignalResult.ContainsKey(runSerial))
                    {
                        dicWpfSignalResult[runSerial].Add(item);
                    }
                    else
                    {
                        var lstTemp = new List<WpfSignalResult>();
                        lstTemp.Add(item);
                        dicWpfSignalResult.Add(runSerial, lstTemp);
                    }
                }

                foreach (var item in dicWpfSignalResult.Keys)
                {
                    var lstTemp = dicWpfSignalResult[item];
                    foreach (var wpfSignalResult in lstTemp)
                    {
                        string tip = string.Format(format,
                            wpfSignalResult.GetRunName() + "-" + wpfSignalResult.GetSignal().GetName());
                        m_MainController.ShowTip(tip, false);
                        wpfSignalResult.CalResult();
                    }
                }
            }
            catch (System.Exception)
            {
                
            }
            finally
            {
                m_MainController.HideTip();
            }
        }

        #endregion
        #region About Content


        private void ClearContent()
        {
            m_Contents.Clear();
        }


        /// <summary>
        /// Rebuilds the table for the given runs. First comes the header row: the three fixed
        /// headers and one editable header per run. Then, for each signal of the first run, a row
        /// with the serial, the channel name, an editable vessel-number cell, and one result cell
        /// per run. For example, 2 runs with 4 signals give 5 headers plus 4 rows of 5 cells, which
        /// is 25 cells. The grid size is then 5 columns by 5 rows.
        /// </summary>
        private void RefreshListBox(List<RunInfo> lstRunInfo)
        {
            // The old result cells are captured before clearing, so their calculated values can be
            // carried over to the rebuilt cells.
            var lstTempSignalResult = GetWpfSignalResult();
            //删除元素
            ClearContent();

            // m_ProjectItem fills m_lstRunItem from the run list. When no run items are found, the
            // table is left empty and the grid counts are not recomputed.
            m_ProjectItem.FindItems(lstRunInfo);
            var lstItem = m_ProjectItem.m_lstRunItem;
            if (lstItem == null)
            {
                return;
            }

            if(lstItem.Count==0)
            {
                return;
            }
            AddContent(CellType.IdHeader, MultiLanguage.GetText(ResIDStress.StressCom_Serial));
            AddContent(CellType.ChannelNumberHeader, MultiLanguage.GetText(ResIDStress.StressCom_ChannelNumber));
            AddContent(CellType.VesselNumberHeader, MultiLanguage.GetText(ResIDStress.StressCom_VesselNumber));
            foreach (var item in lstItem)
            {
                AddContent(CellType.RunNameHeader, item.m_RunInfo.Name, true, null, item.m_RunInfo.RunSerialNumber, item.m_RunInfo.Name);
            }

            // The signal rows follow the first run's signal list. Each other run is indexed with
            // the same position i, so every run must have at least as many signals as the first
            // one.
            var lstSignal = lstItem[0].m_lstSignal;
            var signalCounts = lstSignal.Count;
            for (int i = 0; i < signalCounts; i++)
            {
                var signal = lstSignal[i];
                AddContent(CellType.IdValue, (i + 1).ToString());
                AddContent(CellType.ChannelNumberValue, signal.GetName());
                // Stores the channel name as the vessel cell's assistant channel name.
                // SetVesselNumber matches imported names against this field.
                AddContent(CellType.VesselNumberValue, "", true, null, "", "", signal.GetName());
                for (var j = 0; j < lstItem.Count; j++)
                {
                    AddContent(CellType.SignalResult, "", false, lstItem[j].m_lstSignal[i],
                        lstItem[j].m_RunInfo.RunSerialNumber,
                        lstItem[j].m_RunInfo.Name);
                }
            }
            //不同的run，刷新后，有些信号点没有变化，结果保留
            var lstSR = GetWpfSignalResult();
            // For each new result cell, copies the result of the first old cell for the same
            // signal that was calculated. Cells with no such match stay uncalculated.
            foreach (var newSr in lstSR)
            {
                foreach (var tempSr in lstTempSignalResult)
                {
                    if (newSr.IsSameSignal(tempSr))
                    {
                        if (tempSr.IsCaled())
                        {
                            newSr.CopyResult(tempSr.GetResult());
                            break;
                        }
                    }
                }
            }

            SetColumnCount();
            SetRowCount();
            SetWpfContentRowColumn();
        }

        /// <summary>
        /// The next id is one more than the number of cells. It matches the cell's 1-based position
        /// as long as cells are only appended after a clear.
        /// </summary>
        private int GetId()
        {
            return m_Contents.Count + 1;
        }

        /// <summary>
        /// Opens a modal ModifyWindow, owned by the main window, for the signal of a result cell.
        /// It does nothing when the element's DataContext is not a WpfSignalResult.
        /// </summary>
        private void ShowWindow(object obj)
        {
            if (obj is System.Windows.FrameworkElement)
            {
                var element = obj as System.Windows.FrameworkElement;
                if (element.DataContext != null)
                {
                    var vm = element.DataContext as WpfSignalResult;
                    if (vm == null)
                    {
                        return;
                    }
                    ModifyWindow m_ModifyWindow = new ModifyWindow(vm.GetSignal());
                    m_ModifyWindow.Owner = System.Windows.Application.Current.MainWindow;
                    m_ModifyWindow.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Keeps at most one editor open. Every cell is first switched back to its text block. Then
        /// the clicked cell switches to its text box, but only if it is modifiable.
        /// </summary>
        private void DisplayContentTextBox_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            foreach (var wpfContent in m_Contents)
            {
                wpfContent.IsTextBlockVisible = true;
                wpfContent.IsTextBoxVisible = false;
            }

            var textBlock = sender as System.Windows.Controls.TextBlock;

            if (textBlock == null)
            {
                return;
            }
            var content = this.GetWpfContent(textBlock);
            if (content == null)
            {
                return;
            }
            if (!content.IsCanModify)
            {
                return;
            }
            content.IsTextBlockVisible = false;
            content.IsTextBoxVisible = true;
        }

        /// <summary>
        /// Pressing Return commits the edit by running the same handler as losing focus.
        /// </summary>
        private void ContentTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                this.ContentTextBox_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// Writes the edited text back to the cell's Content and switches the cell back to display
        /// mode.
        /// </summary>
        private void ContentTextBox_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            var txtBox = sender as System.Windows.Controls.TextBox;
            if (txtBox == null)
            {
                return;
            }
            var content = GetWpfContent(txtBox);
            if (content == null)
            {
                return;
            }
            content.Content = txtBox.Text;
            content.IsTextBlockVisible = true;
            content.IsTextBoxVisible = false;

        }

        /// <summary>
        /// Returns the cell bound to the element, or null when the DataContext is something else.
        /// </summary>
        private WpfContent GetWpfContent(System.Windows.FrameworkElement element)
        {
            WpfContent wpfContent = null;
            if (element.DataContext is WpfContent)
            {
                wpfContent = element.DataContext as WpfContent;
            }
            return wpfContent;
        }
        #endregion

        #region 右键菜单--移动箭头


        /// <summary>
        /// Assumes the menu's first item is move-left and its second is move-right.
        /// </summary>
        private void SetMoveContextMenuEnable(bool isLeftEnable, bool isRightEnable)
        {
            (m_MoveContextMenu.Items[0] as System.Windows.Controls.MenuItem).IsEnabled = isLeftEnable;
            (m_MoveContextMenu.Items[1] as System.Windows.Controls.MenuItem).IsEnabled = isRightEnable;
        }

        private WpfContent GetListBoxSelectItem()
        {
            var obj = m_ContentListBox.SelectedItem;
            if (obj == null)
            {
                return null;
            }
            return obj as WpfContent;
        }

        /// <summary>
        /// Both entries start disabled. For a movable selection, move-left is enabled unless the
        /// header is the first run header, and move-right unless it is the last. The click handlers
        /// rely on this to keep their neighbour index within the list.
        /// </summary>
        private void moveContextMenu_Opened(object sender, System.Windows.RoutedEventArgs e)
        {
            SetMoveContextMenuEnable(false, false);
            var selectItem = GetListBoxSelectItem();

            if (selectItem != null && WpfContent.IsSupportMove(selectItem.CellType))
            {
                var lstHeader = GetContents(CellType.RunNameHeader);
                var dicHeader = new List<WpfRunHeader>();
                foreach (var item in lstHeader)
                {
                    dicHeader.Add(item as WpfRunHeader);
                }
                var index = dicHeader.IndexOf(selectItem as WpfRunHeader);
                SetMoveContextMenuEnable(index != 0, index != dicHeader.Count - 1);
            }
        }

        /// <summary>
        /// Swaps the selected run header with the one before it and rebuilds the table in the new
        /// run order. If the selection is not a run header, it does nothing.
        /// </summary>
        private void LeftMoveClick(object sender, System.Windows.RoutedEventArgs e)
        {
            var selectItem = GetListBoxSelectItem();
            if (selectItem == null)
            {
                return;
            }
            var add = selectItem as WpfRunHeader;
            if (add == null)
            {
                return;
            }
            var lstHeader = GetContents(CellType.RunNameHeader);
            var dicHeader = new List<WpfRunHeader>();
            foreach (var item in lstHeader)
            {
                dicHeader.Add(item as WpfRunHeader);
            }
            var index = dicHeader.IndexOf(add);
            var indexTemp = dicHeader[index - 1];
            var indexAdd = dicHeader[index];
            dicHeader[index - 1] = indexAdd;
            dicHeader[index] = indexTemp;
            RefreshListBox(dicHeader);
        }

        /// <summary>
        /// Swaps the selected run header with the one after it and rebuilds the table in the new
        /// run order.
        /// </summary>
        private void RightMoveClick(object sender, System.Windows.RoutedEventArgs e)
        {
            var selectItem = GetListBoxSelectItem();
            if (selectItem == null)
            {
                return;
            }
            var add = selectItem as WpfRunHeader;
            if (add == null)
            {
                return;
            }
            var lstHeader = GetContents(CellType.RunNameHeader);
            var dicHeader = new List<WpfRunHeader>();
            foreach (var item in lstHeader)
            {
                dicHeader.Add(item as WpfRunHeader);
            }
            var index = dicHeader.IndexOf(add);
            var indexTemp = dicHeader[index];
            var indexAdd = dicHeader[index + 1];
            dicHeader[index] = indexAdd;
            dicHeader[index + 1] = indexTemp;
            RefreshListBox(dicHeader);
        }

        /// <summary>
        /// Turns the header order into run order by matching each header's run serial to the first
        /// project run with the same serial number. Headers with no matching run are dropped. The
        /// table is then rebuilt from that list, and any exception during the rebuild is swallowed.
        /// </summary>
        private void RefreshListBox(List<WpfRunHeader> lstRunHeader)
        {
            var lstWpfRun = new List<RunInfo>();
            var lstRun= m_IProject.GetRunInfo();
            foreach (var wpfRunHeader in lstRunHeader)
            {
                foreach (var runInfo in lstRun)
                {
                    if (wpfRunHeader.GetRunSerial() == runInfo.RunSerialNumber)
                    {
                        lstWpfRun.Add(runInfo);
                        break;
                    }
                }
            }
            try
            {
                m_MainController.ShowTip(MultiLanguage.GetText(ResIDStress.StressCom_ChangeOrder),false);
                RefreshListBox(lstWpfRun);
            }
            catch (Exception)
            {
                
            }
            finally
            {
                m_MainController.HideTip();
            }
            
        }



        #endregion

        #region 导入船体编号

        /// <summary>
        /// Reads name and number pairs from an Excel file and applies them to the vessel-number
        /// cells. Reading starts at row 2 with the name in column 1 and the number in column 2, and
        /// stops at the first row where either cell is empty. If a name appears twice, the later
        /// row's number wins.
        /// </summary>
        public void LoadVesselNumber(string fileName)
        {
            if (!System.IO.File.Exists(fileName))
            {
                return;
            }
            var dicNameNumber = new Dictionary<string, string>();
            bool isSucess = false;
            try
            {
                m_MainController.ShowTip(MultiLanguage.GetText(ResIDStress.StressCom_LoadVesselNumber),false);
                var ret = MSExcel.Open(fileName);
                // When the file cannot be opened, an error box is shown and the method returns.
                // The finally block still hides the tip and disposes Excel, and no success or
                // failure message follows.
                if (!ret)
                {
                    MSExcel.Dispose();
                    WpfUtil.WinMsgBox(ResIDStress.StressCom_ExcelOpenFileFalse, DHMsgBoxIcon.Error);
                    return;
                }
                const int rowIndex = 2;
                const int columnNameIndex = 1;
                const int columnNumberIndex = 2;
                var index = rowIndex;
                while (true)
                {
                    var name = MSExcel.GetCellValue(index, columnNameIndex);
                    var number = MSExcel.GetCellValue(index, columnNumberIndex);
                    index++;
                    if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(number))
                    {
                        break;
                    }
                    if (dicNameNumber.ContainsKey(name))
                    {
                        dicNameNumber[name] = number;
                    }
                    else
                    {
                        dicNameNumber.Add(name, number);
                    }
                }
                SetVesselNumber(dicNameNumber);
                isSucess = true;
            }
            catch (Exception)
            {

            }
            finally
            {
                m_MainController.HideTip();
                MSExcel.Dispose();
            }
            // The outcome message depends only on whether parsing and applying finished. Any
            // exception in between is reported as failure.
            if (isSucess)
            {
                DHMsgBox.Show(ResIDStress.StressCom_LoadVesselNumberSucess);
            }
            else
            {
                DHMsgBox.Show(ResIDStress.StressCom_LoadVesselNumberFalse);
            }
        }
        #endregion
        #region 获取数据
        /// <summary>
        /// Returns the cells of one type in list order. For run headers this is the current
        /// left-to-right run order.
        /// </summary>
        private List<WpfContent> GetContents(CellType cellType)
        {
            List<WpfContent> lstContent= new List<WpfContent>();
            foreach (var item in m_Contents)
            {
                if (item.CellType == cellType)
                {
                    lstContent.Add(item);
                }
            }
            return lstContent;
        }

        private bool IsExistCalResult()
        {
            var iscaled = false;
            var lstContent = GetWpfSignalResult();
            foreach (var item in lstContent)
            {
                if (item.IsCaled())
                {
                    iscaled = true;
                    break;
                }
            }
            return iscaled;
        }
        /// <summary>
        /// Returns the result cells, keeping only those that are WpfSignalResult instances.
        /// </summary>
        private List<WpfSignalResult> GetWpfSignalResult()
        {
            List<WpfSignalResult> lstWpfSignalResult = new List<WpfSignalResult>();
            var lstContent = GetContents(CellType.SignalResult);
            foreach (var content in lstContent)
            {
                if (content is WpfSignalResult)
                {
                    var sr = content as WpfSignalResult;
                    lstWpfSignalResult.Add(sr);
                }
            }
            return lstWpfSignalResult;
        }
        #endregion


        #region 事件

        /// <summary>
        /// Only cell types that support selection change the select flag. Selecting any other cell
        /// leaves the previous selection flagged.
        /// </summary>
        private void m_ContentListBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (m_ContentListBox.SelectedItem == null)
            {
                return;
            }
            var item = m_ContentListBox.SelectedItem as WpfContent;
            // Only cell types that support selection take part. The previous selection is cleared
            // before the new one is flagged, so at most one cell carries the flag.
            if (!WpfContent.IsSupportSelect(item.CellType))
            {
                return;
            }
            var preSelect = GetCurrentSelect();
            if (preSelect != null)
            {
                preSelect.SetSelect(false);
            }
            item.SetSelect(true);
        }

        /// <summary>
        /// A double-click or Enter opens the edit window for the result cell under the original
        /// event source.
        /// </summary>
        private void ListBox_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ShowWindow(e.OriginalSource);
        }

        private void ListBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                ShowWindow(e.OriginalSource);
            }
        }

        #endregion


        /// <summary>
        /// For each imported name, the first vessel-number cell whose assistant channel name
        /// matches receives the number. Cells whose channel is not in the file keep their current
        /// content.
        /// </summary>
        private void SetVesselNumber(Dictionary<string, string> dicNameNumber)
        {
            var lstVesselNumberValue = GetContents(CellType.VesselNumberValue);
            if (lstVesselNumberValue.Count == 0)
            {
                return;
            }
            var lstSignalContent = new List<WpfSignalContent>();
            foreach (var content in lstVesselNumberValue)
            {
                lstSignalContent.Add(content as WpfSignalContent);
            }
            if (dicNameNumber == null || dicNameNumber.Count == 0)
            {
                return;
            }
            foreach (var name in dicNameNumber.Keys)
            {
                foreach (var wpfContent in lstSignalContent)
                {
                    if (wpfContent.GetAssisChannelName() == name)
                    {
                        wpfContent.Content = dicNameNumber[name];
                        break;
                    }
                }
            }
        }

        private IMainController m_MainController;

        private Algorithm.IProject m_IProject;

        private System.Windows.Controls.ContextMenu m_MoveContextMenu;


        /// <summary>
        /// 打开工程时，会调用-取得界面对应数据
        /// </summary>
        public void SetParam(IMainController iMainController)
        {
            // Detaches the handlers before switching to a new project and reattaches them once the
            // layout has loaded. The cell rebuild therefore happens without the selection handler
            // attached.
            RemoveEvent();
            var iProject = iMainController.GetIProject();
            m_IProject = iProject;
            m_MainController = iMainController;
            m_ProjectItem = new ProjectItem(iProject);
            ChangeCurrentProject();
            AddEvent();
        }

        public void ChangeCurrentProject()
        {
            // Reloading the saved layout replaces the current cells with the project's last saved
            // table.
            LoadLayOut();
        }

        /// <summary>
        /// Rebuilds the table for the newly chosen runs and keeps any results already calculated
        /// for signals that are still shown.
        /// </summary>
        public void ChangeSelectRun(List<RunInfo> lstRunInfo)
        {
            RefreshListBox(lstRunInfo);
        }

        /// <summary>
        /// 关闭应用程序调用
        /// </summary>
        public void Dispose()
        {
            // Saves the layout before releasing the project item, so the next ChangeCurrentProject
            // call can restore the table.
            SaveLayOut();
            RemoveEvent();
            if (m_ProjectItem != null)
            {
                m_ProjectItem.Dispose();
                m_ProjectItem = null;
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Exports the cell texts as a grid of ColumnCount columns, filled row by row. Each value
        /// is prefixed with an apostrophe so Excel stores it as text. Returns false when there are
        /// no cells or when any step throws. A zero column count makes the division throw inside
        /// the try block.
        /// </summary>
        public bool SaveExcel(string fileName)
        {
            bool isSucess = false;
            var lstContent = (from s in m_Contents select s.Content).ToList();
            var countContent = lstContent.Count;
            if (countContent == 0)
            {
                return false;
            }
            try
            {
                m_MainController.ShowTip(MultiLanguage.GetText(ResIDStress.StressCom_SaveExcel),false);
                MSExcel.Create(false);
                var columns = ColumnCount;
                // Integer division drops any incomplete last row. For example, 25 cells over 5
                // columns give 5 rows.
                var rows = countContent/ColumnCount;
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < columns; j++)
                    {
                        MSExcel.SetCellValue(i + 1, j + 1, "'" + lstContent[i*columns + j]);
                    }
                }
                MSExcel.Save(fileName, true);
                isSucess = true;
            }
            catch
            {
                isSucess = false;
            }
            finally
            {
                m_MainController.HideTip();
                MSExcel.Close();
            }
            return isSucess;
        }

        private const string LayOutFileName = "Data.xml";

        private const string XML_ROOT = "root";
        private const string XML_WPFCONTENTS = "WpfContents";

        /// <summary>
        /// The serial, channel number and vessel number columns that come before the run columns.
        /// </summary>
        private const int FixedColumnCount = 3;
    }

    /// <summary>
    /// Resolves the folder that holds the project file. It returns an empty string when either the
    /// file or its folder does not exist, and callers treat that as "skip".
    /// </summary>
    internal class PathHelper
    {
        public static string GetProjectDirectory(ProjectInfo projectInfo)
        {
            var projectName = projectInfo.strProjectPath;
            if (!System.IO.File.Exists(projectName))
            {
                return "";
            }
            string projectFolder = System.IO.Path.GetDirectoryName(projectName);
            if (!System.IO.Directory.Exists(projectFolder))
            {
                return "";
            }
            return projectFolder;
        }
    }
}
