/*
 * Handles the spectrum view's buttons, signal grids, combo boxes and load event, mostly by passing
 * the work to helpers of this partial class or to _Analyser. The signal handlers here reach the
 * current group's signals through
 * _Analyser.SpectrumGroupList[_Analyser.SelfIndex].InputOutputSignalList, so SelfIndex must point
 * at a valid group before any of them runs. The cbAveCount check box is shared state: it decides
 * how average counts are doubled, whether single signals are cleared, and its click changes the
 * save data type. Window-type and cell-focus handlers rebuild the bindings of the shared
 * nbPPPercent and nbTrigLevel boxes to the selected grid row, and the load handler sets up the
 * analyser once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZalneBex;
using System.Windows.Input;
using FenbeVel;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// Interaction logic for SpectrumView.xaml
    /// </summary>
    public partial class SpectrumView : UserControl, AnalysisMainForm
    {
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            newData();
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            deleteData();
        }

        private void btnAveOn_Click(object sender, RoutedEventArgs e)
        {
            aveOn();
        }

        private void btnAveOff_Click(object sender, RoutedEventArgs e)
        {
            aveOff();
        }

        private void btnAndAll_Click(object sender, RoutedEventArgs e)
        {
            AddAllAnalysisResultList();
        }

        private void btnAddInput_Click(object sender, RoutedEventArgs e)
        {
            AddInput();
            // The new signal is taken as the last entry of the input list, which holds only if
            // AddInput appends to the end; Last() throws InvalidOperationException on an empty
            // list. The grid enters edit mode only when IsInputSign accepts the signal's window
            // type.
            SpectrumSignal newSignal = _Analyser.SpectrumGroupList[_Analyser.SelfIndex].InputOutputSignalList.InputSignalList.Last();

            if (WinTypeEnumManager.IsInputSign(newSignal.WindowsType))
            {
                this.datagridInput.BeginEdit();
            }
        }

        private void btnDelInput_Click(object sender, RoutedEventArgs e)
        {
            // ClearSelectedItems runs on the grid before DeleteInput, so DeleteInput sees the grid
            // as ClearSelectedItems leaves it.
            ClearSelectedItems(datagridInput);

            DeleteInput();
        }

        private void btnAddOutput_Click(object sender, RoutedEventArgs e)
        {
            AddOutput();
            // Mirrors btnAddInput_Click, taking the last output signal and opening the output grid
            // for editing under the same IsInputSign test.
            SpectrumSignal newSignal = _Analyser.SpectrumGroupList[_Analyser.SelfIndex].InputOutputSignalList.OutputSignalList.Last();

            if (WinTypeEnumManager.IsInputSign(newSignal.WindowsType))
            {
                this.datagridOutput.BeginEdit();
            }
        }

        private void btnDelOutput_Click(object sender, RoutedEventArgs e)
        {

            // As with input deletion, the grid goes through ClearSelectedItems before DeleteOutput
            // runs.
            ClearSelectedItems(datagridOutput);

            DeleteOutput();
        }

        private void btnCopyParamToAllTest_Click(object sender, RoutedEventArgs e)
        {
            CopyParamToAllTest();
        }

        private void btnIncreaseOutput_Click(object sender, RoutedEventArgs e)
        {
            SpectrumSignal tempOutputSignal = null;
            // Starts at the grid's current SelectedIndex and takes the first signal at or after it
            // whose IsSelected is false; if SelectedIndex is -1 nothing is changed.
            if (datagridOutput.SelectedIndex < 0)
            {
                return;
            }
            for (int i = datagridOutput.SelectedIndex; i < _Analyser.SpectrumGroupList[_Analyser.SelfIndex].InputOutputSignalList.OutputSignalList.Count; i++)
            {
                if (!_Analyser.SpectrumGroupList[_Analyser.SelfIndex].InputOutputSignalList.OutputSignalList[i].IsSelected)
                {
                    tempOutputSignal = _Analyser.SpectrumGroupList[_Analyser.SelfIndex].InputOutputSignalList.OutputSignalList[i];
                    break;
                }
            }
            // Null here means every signal from SelectedIndex to the end of the list has
            // IsSelected set, so no count is changed.
            if (tempOutputSignal == null)
            {
                return;
            }
            // IsChecked is a nullable bool, so an indeterminate box takes the else branch.
            // Checked: the whole count doubles, e.g. 8 becomes 16. Otherwise only the part above
            // the pre-data count doubles: with a count of 10 and PreDataList.Count 3, 10 - 3 = 7,
            // 7 * 2 = 14, 14 + 3 = 17.
            if (cbAveCount.IsChecked == true)
            {
                tempOutputSignal.SpectrumAverageCount *= 2;
            }
            else
            {
                tempOutputSignal.SpectrumAverageCount -= _Analyser.PreDataList.Count;
                tempOutputSignal.SpectrumAverageCount *= 2;
                tempOutputSignal.SpectrumAverageCount += _Analyser.PreDataList.Count;
            }
        }

        private void btnIncreaseInput_Click(object sender, RoutedEventArgs e)
        {
            SpectrumSignal tempSignal = null;
            // Same search as btnIncreaseOutput_Click, on the input grid; a SelectedIndex of -1
            // changes nothing.
            if (datagridInput.SelectedIndex < 0)
            {
                return;
            }
            for (int i = datagridInput.SelectedIndex; i < _Analyser.SpectrumGroupList[_Analyser.SelfIndex].InputOutputSignalList.InputSignalList.Count; i++)
            {
                if (!_Analyser.SpectrumGroupList[_Analyser.SelfIndex].InputOutputSignalList.InputSignalList[i].IsSelected)
                {
                    tempSignal = _Analyser.SpectrumGroupList[_Analyser.SelfIndex].InputOutputSignalList.InputSignalList[i];
                    break;
                }
            }
            if (tempSignal == null)
            {
                return;
            }
            // Doubling follows the same two rules as for outputs; unchecked with a count of 5 and
            // one pre-data entry gives (5 - 1) * 2 + 1 = 9.
            if (cbAveCount.IsChecked == true)
            {
                tempSignal.SpectrumAverageCount *= 2;
            }
            else
            {             
                tempSignal.SpectrumAverageCount -= _Analyser.PreDataList.Count;
                tempSignal.SpectrumAverageCount *= 2;
                tempSignal.SpectrumAverageCount += _Analyser.PreDataList.Count;
            }
        }

        private bool inputPPPercentRiseSign;

        private void SignalMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // FindResource throws when the "editControl" key cannot be found, while a resource
            // that is not a Style turns into null through the as cast and is handed on to
            // SetColumnEditTemplate as null.
            Style style = FindResource("editControl") as Style;
            SetColumnEditTemplate(sender, e, style);
        }

        private void WinWidth_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Binds nbPPPercent two ways to four properties of the input grid's selected row
            // through the converter; edits in the box go back through the converter's ConvertBack.
            // The input grid is the source whichever grid raised the event.
            MultiBinding mb = new MultiBinding();
            mb.Mode = BindingMode.TwoWay;
            mb.Converter = new SpectrumGroup_2_WinWidth_Converter();

            mb.Bindings.Add(new Binding("SelectedItem.WindowsType") { Source = datagridInput });
            mb.Bindings.Add(new Binding("SelectedItem.WinAutopara") { Source = datagridInput });
            mb.Bindings.Add(new Binding("SelectedItem.WinHalfPower") { Source = datagridInput });
            mb.Bindings.Add(new Binding("SelectedItem.WinWidth") { Source = datagridInput });

            binding(nbPPPercent, NumericBox.ValueProperty, mb);
        }


        private void btnClearData_Click(object sender, RoutedEventArgs e)
        {
            // The current state is saved before anything is cleared.
            SavaData savaData = getSaveData();
            save(savaData);

            // Signals are picked by their own IsSelected flag; the grid's SelectedItems count only
            // decides whether the list is scanned at all.
            IList<ZalneBex.SpectrumSignal> inputList = new List<ZalneBex.SpectrumSignal>();
            if (datagridInput.SelectedItems.Count != 0)
            {
                for (int i = 0; i < _Analyser.SpectrumGroupList[_Analyser.SelfIndex].InputOutputSignalList.InputSignalList.Count; i++)
                {
                    if (_Analyser.SpectrumGroupList[_Analyser.SelfIndex].InputOutputSignalList.InputSignalList[i].IsSelected)
                    {
                        inputList.Add(_Analyser.SpectrumGroupList[_Analyser.SelfIndex].InputOutputSignalList.InputSignalList[i]);
                    }
                }
            }

            IList<ZalneBex.SpectrumSignal> outputList = new List<ZalneBex.SpectrumSignal>();
            if (datagridOutput.SelectedItems.Count != 0)
            {
                for (int i = 0; i < _Analyser.SpectrumGroupList[_Analyser.SelfIndex].InputOutputSignalList.OutputSignalList.Count; i++)
                {
                    if (_Analyser.SpectrumGroupList[_Analyser.SelfIndex].InputOutputSignalList.OutputSignalList[i].IsSelected)
                    {
                        outputList.Add(_Analyser.SpectrumGroupList[_Analyser.SelfIndex].InputOutputSignalList.OutputSignalList[i]);
                    }
                }
            }

            // The group is cleared first in every case; the chosen signals are cleared one by one
            // afterwards only when cbAveCount is checked. Matching uses List.Contains, that is the
            // signal type's default equality.
            _Analyser.SpectrumGroupList[_Analyser.SelfIndex].Clear();
            if (cbAveCount.IsChecked == true)
            {
                for (int j = 0; j < _Analyser.SpectrumGroupList[_Analyser.SelfIndex].InputOutputSignalList.InputSignalList.Count; j++)
                {
                    if (inputList.Contains(_Analyser.SpectrumGroupList[_Analyser.SelfIndex].InputOutputSignalList.InputSignalList[j]))
                    {
                        _Analyser.SpectrumGroupList[_Analyser.SelfIndex].InputOutputSignalList.InputSignalList[j].Clear();
                    }
                }

                for (int j = 0; j < _Analyser.SpectrumGroupList[_Analyser.SelfIndex].InputOutputSignalList.OutputSignalList.Count; j++)
                {
                    if (outputList.Contains(_Analyser.SpectrumGroupList[_Analyser.SelfIndex].InputOutputSignalList.OutputSignalList[j]))
                    {
                        _Analyser.SpectrumGroupList[_Analyser.SelfIndex].InputOutputSignalList.OutputSignalList[j].Clear();
                    }
                }
            }
            // Filtered data is cleared only while showStufferAreaSign is set.
            if (showStufferAreaSign)
            {
                _Analyser.ClearDataFiltrate();
            }

        }

        private void btnOutputList_Click(object sender, RoutedEventArgs e)
        {
            _Analyser.DelPPData();
        }

        private void outputWinTypeComboxChanged(object sender, SelectionChangedEventArgs e)
        {

            // Returns when no row is selected and an earlier item was replaced; the very first
            // selection, which removes nothing, goes on to SetWinValue.
            if (datagridOutput.SelectedItem == null && (e.RemovedItems.Count != 0))
            {
                return;
            }

            SetWinValue(sender, e, false);

        }

        private void inputWinTypeComboxChanged(object sender, SelectionChangedEventArgs e)
        {
            if (datagridInput.SelectedItem == null && (e.RemovedItems.Count != 0))
            {
                return;
            }

            ComboBox cbox = sender as ComboBox;

            // When the transfer type combo text equals the row's current window type, the combo is
            // set back to the item just replaced and no window values are applied.
            if (cmbTransType.Text == ((ZalneBex.SpectrumSignal)datagridInput.SelectedItem).WindowsType)
            {
                cbox.Text = e.RemovedItems[0].ToString();
                return;
            }

            SetWinValue(sender, e, true);

        }

        /// <summary>
        /// flag true works on the input grid's selected row and false on the output grid's; sender
        /// must be the ComboBox whose Text names the new window type.
        /// </summary>
        private void SetWinValue(object sender, SelectionChangedEventArgs e, bool flag)
        {
            ComboBox cbox = sender as ComboBox;
            // An empty combo text leaves width and binding unchanged.
            if (cbox.Text == "")
            {
                return;
            }
            string signalType;
            if (flag)
            {
                signalType = ((ZalneBex.SpectrumSignal)datagridInput.SelectedItem).SignalType;
            }
            else
            {
                signalType = ((ZalneBex.SpectrumSignal)datagridOutput.SelectedItem).SignalType;
            }
            // WinType.xml in the test config folder holds one Control node per window setting; the
            // XPath keeps only nodes whose SignalType attribute equals the selected row's signal
            // type.
            XmlToolKits winTypeTool = new XmlToolKits(Kernel.GetTestConfigFolder() + "WinType.xml");
            IXmlReadOnlyList winTypeList = winTypeTool.SelectNodeList("/Config/Interface/WindowCtrl/Control[@SignalType='" + signalType + "']");

            foreach (IXmlReadOnlyNode temp in winTypeList)
            {
                // The first node whose WindowType equals the combo text wins: its Name and Value
                // go to SetWidth, nbPPPercent is rebound to the grid chosen by flag, and the
                // method returns. No match changes nothing.
                if (temp.SelectString("WindowType") == cbox.Text)
                {
                    SetWidth(temp.SelectString("Name"), temp.SelectString("Value"), flag);
                    MultiBinding mb = new MultiBinding();
                    mb.Mode = BindingMode.TwoWay;
                    mb.Converter = new SpectrumGroup_2_WinWidth_Converter();

                    mb.Bindings.Add(new Binding("SelectedItem.WindowsType") { Source = flag ? datagridInput : datagridOutput });
                    mb.Bindings.Add(new Binding("SelectedItem.WinAutopara") { Source = flag ? datagridInput : datagridOutput });
                    mb.Bindings.Add(new Binding("SelectedItem.WinHalfPower") { Source = flag ? datagridInput : datagridOutput });
                    mb.Bindings.Add(new Binding("SelectedItem.WinWidth") { Source = flag ? datagridInput : datagridOutput });

                    binding(nbPPPercent, NumericBox.ValueProperty, mb);

                    return;
                }
            }
        }

        private void inputDirectionComboxChanged(object sender, SelectionChangedEventArgs e)
        {
            if (datagridInput.SelectedItem == null && (e.RemovedItems.Count != 0))
            {
                return;
            }

            // A change that adds nothing is skipped.
            if (e.AddedItems.Count == 0)
            {
                return;
            }
            // The added item is cast to string, so the combo items must be strings; lastName stays
            // empty when nothing was replaced.
            string panelName = (string)e.AddedItems[0];
            string lastName = e.RemovedItems.Count == 0 ? "" : (string)e.RemovedItems[0];

            // Here flag is a member collection of names, not the bool of SetWinValue. Bindings are
            // rebuilt when the new name is in that collection or when this is the first selection.
            if (flag.Contains(panelName) || lastName == "")
            {
                InputSourceBinding(datagridInput, sender);
                InputAccordionCurveBinding(datagridInput, sender);
            }

        }

        private void outputDirectionComboxChanged(object sender, SelectionChangedEventArgs e)
        {
            if (datagridOutput.SelectedItem == null && (e.RemovedItems.Count != 0))
            {
                return;
            }

            if (e.AddedItems.Count == 0)
            {
                return;
            }
            string panelName = (string)e.AddedItems[0];
            string lastName = e.RemovedItems.Count == 0 ? "" : (string)e.RemovedItems[0];

            if (flag.Contains(panelName) || lastName == "")
            {
                // The output grid reuses InputSourceBinding for its source binding and
                // OutputAccordionCurveBinding for the curve.
                InputSourceBinding(datagridOutput, sender);
                OutputAccordionCurveBinding(datagridOutput, sender);
            }
        }

        private void SignalsDropDownOpened(object sender, EventArgs e)
        {
            // Opened and Closed pass the same four numbers, so changing one set means changing the
            // other. The as cast yields null when the event args are not RoutedEventArgs.
            ComboxDropDownOpened(sender, e as RoutedEventArgs, 4, 12, 1, 101);
        }

        private void SignalsDropDownClosed(object sender, EventArgs e)
        {
            SignalsComboxDropDownClosed(sender, e as RoutedEventArgs, 4, 12, 1, 101);
        }

        private void inputCoordinateComboxChanged(object sender, SelectionChangedEventArgs e)
        {
            if (datagridInput.SelectedItem == null && e.RemovedItems.Count != 0)
            {
                return;
            }

            // The input grid uses the direction tabs and the output grid the detail tabs; min, max
            // and icon bindings are then rebuilt in that order.
            DaTaGridCoordinateStack("tciDirection", "tcoDirection" , sender);

            SignalMinValueBinding(datagridInput, sender, 53, 1, 66, 89, 97, 110, 0, 2);
            SignalMaxValueBinding(datagridInput, sender, 53, 2, 68, 91, 111, 103, 0, 2);
            SignalOnIconBinding(datagridInput, sender, 53, 1, 64, 87, 99, 108, 0, 2);
        }

        private void outputCoordinateComboxChanged(object sender, SelectionChangedEventArgs e)
        {
            if (datagridOutput.SelectedItem == null && e.RemovedItems.Count != 0)
            {
                return;
            }

            // The output grid uses the detail tab names, while the input grid uses the direction
            // tab names.
            DaTaGridCoordinateStack("tciDetail", "tcoDetail", sender);

            SignalMinValueBinding(datagridOutput, sender, 3, 1, 47, 93, 96, 112, 0, 0);
            SignalMaxValueBinding(datagridOutput, sender, 3, 2, 49, 95, 98, 113, 0, 0);
            SignalOnIconBinding(datagridOutput, sender, 3, 1, 45, 85, 97, 106, 0, 0);
        }


        private void SpectrumViewLoaded(object sender, ObdeVioEventArgs e)
        {
            // newUserControlSign makes this run once per new control: pre-data is created before
            // InitAnalyser, and sampling and the sample notification happen only when PreDataList
            // is not empty.
            if (newUserControlSign)
            {
                _Analyser.CreatePreData();
                _Analyser.InitAnalyser();
                if (_Analyser.PreDataList.Count != 0)
                {
                    _Analyser.TestSignalSampling();
                    NotifySampleChanged();
                }
                newUserControlSign = false;
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Key.Return and Key.Enter share one value in WPF, so either test matches the same
            // key.
            if (e.Key == Key.Return || e.Key == Key.Enter)
            {
                (sender as TextBox).CaptureMouse();
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            EndEditColumnEdit(sender, e);
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focus can arrive from an element inside the cell, so visual parents are walked until
            // the owning DataGridCell is reached.
            while (!(sender is DataGridCell))
            {
                sender = VisualTreeHelper.GetParent((DependencyObject)sender);
            }

            DataGridCell dataGridCell = (sender as DataGridCell);
            if (dataGridCell != null && !dataGridCell.IsReadOnly)
            {
                DataGrid dataGrid = FindVisualParent<DataGrid>(dataGridCell);
                if (dataGrid != null)
                {
                    // Focus on a cell that is not the first selected cell only makes it the grid's
                    // current cell and stops; the rest runs when the focused cell is already
                    // selected.
                    if (dataGrid.SelectedCells[0] != new DataGridCellInfo(dataGridCell))
                    {
                        dataGrid.CurrentCell = new DataGridCellInfo(dataGridCell);
                        return;
                    }

                    TextBox editingTextBox = dataGridCell.Content as TextBox;
                    if (editingTextBox != null)
                    {
                        // The cell's text box is made read-only before the column switch, so
                        // typing goes to the side controls rather than into the cell.
                        editingTextBox.IsReadOnly = true;
                        if (editingTextBox.IsReadOnly)
                        {
                            // Only display index 57 acts: unless viewMutexSign is set, nbTrigLevel
                            // becomes editable and its value is bound to TriggerLevel of the input
                            // grid's selected row, even when the cell sits in the output grid. The
                            // other listed indices do nothing, as does default.
                            switch (dataGridCell.Column.DisplayIndex)
                            {
                                case 57:
                                    if (viewMutexSign)
                                    {
                                        return;
                                    }

                                    nbTrigLevel.IsReadOnly = false;
                                    Binding nbTrigLevelBinding = new Binding("SelectedItem.TriggerLevel") { Source = this.datagridInput };
                                    binding(nbTrigLevel, NumericBox.ValueProperty, nbTrigLevelBinding);

                                    break;
                                default:
                                    break;
                                case 46:
                                    break;
                                case 53:
                                    break;
                                case 75:
                                    break;
                                case 77:
                                    break;
                                case 81:
                                    break;
                                case 86:
                                    break;
                                case 90:
                                    break;
                            }
                        }

                    }
                }
            }
        }

        private void cbAveCount_Click(object sender, RoutedEventArgs e)
        {
            // The same check box also chooses the doubling rule of the increase buttons and
            // whether Clear Data resets single signals.
            ChangeSaveDataType();
        }
    }
}
