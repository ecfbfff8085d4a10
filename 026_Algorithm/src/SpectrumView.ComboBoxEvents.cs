/*
 * Lets one combo-box edit change the same setting on every selected row of the input or output
 * grid. There are three handlers per grid: one for direction, one for coordinate and one for
 * window type. Each handler first ignores any selection change that happens while the drop-down
 * list is closed. It then checks every selected row for a non-null SelectedSignal before changing
 * anything. Only when all rows pass does it copy the value from the row that owns the combo box to
 * the selected rows; otherwise it shows a message and puts the combo back to index 0.
 */
using ZalneBex;
using ObdeVio;

namespace Algorithm
{
    public partial class SpectrumView
    {
        //输入方向处理事件
        private void inputDirectionComboxChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            System.Windows.Controls.ComboBox cmbSender = sender as System.Windows.Controls.ComboBox;
            // The combo sits inside a grid row, so its DataContext is that row's signal, which is
            // the source of the value copied below.
            ZalneBex.SpectrumSignal curSignal1 = cmbSender.DataContext as ZalneBex.SpectrumSignal;
            // A closed drop-down means the selection did not come from picking in the open list,
            // for example an initial binding or the reset to index 0 further down, so such changes
            // are not spread to other rows.
            if (!cmbSender.IsDropDownOpen)
            {
                return;
            }

            // Every selected row is validated before any row is written, so the edit is
            // all-or-nothing. With two rows selected and one lacking a SelectedSignal, neither row
            // changes. An empty selection passes this loop and the next one does nothing.
            foreach (ZalneBex.SpectrumSignal curSignal in datagridInput.SelectedItems)
            {
                if (curSignal.SelectedSignal == null)
                {
                    // Both texts are looked up by numeric id in ObdeVio.MultiLanguage, so the
                    // message follows the current UI language.
                    FenbeVel.DHMsgBox.ShowDialog(ObdeVio.MultiLanguage.GetText(5779), ObdeVio.MultiLanguage.GetText(22210), FenbeVel.DHMsgBoxIcon.None, null, false, 9, false, false);
                    // The combo is reset to its first entry, although the owning row's bound value
                    // may already hold the new choice.
                    cmbSender.SelectedIndex = 0;
                    return;
                }
            }

            // The changing row is overwritten only if it is itself among the selected rows;
            // otherwise just the other selected rows take its value.
            foreach (ZalneBex.SpectrumSignal curSignal in datagridInput.SelectedItems)
            {
                // This reads curSignal1's Direction, so it takes the new value only if the binding
                // has already written it to the row when this event fires.
                curSignal.Direction = curSignal1.Direction;
            }
        }

        //输入时频域处理事件
        private void inputCoordinateComboxChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            System.Windows.Controls.ComboBox cmbSender = sender as System.Windows.Controls.ComboBox;
            ZalneBex.SpectrumSignal curSignal1 = cmbSender.DataContext as ZalneBex.SpectrumSignal;
            if (!cmbSender.IsDropDownOpen)
            {
                return;
            }

            // The coordinate handler uses the same guard and all-or-nothing check as the direction
            // handler, still against the input grid's selection.
            foreach (ZalneBex.SpectrumSignal curSignal in datagridInput.SelectedItems)
            {
                if (curSignal.SelectedSignal == null)
                {
                    FenbeVel.DHMsgBox.ShowDialog(ObdeVio.MultiLanguage.GetText(5779), ObdeVio.MultiLanguage.GetText(22210), FenbeVel.DHMsgBoxIcon.None, null, false, 9, false, false);
                    cmbSender.SelectedIndex = 0;
                    return;
                }
            }

            foreach (ZalneBex.SpectrumSignal curSignal in datagridInput.SelectedItems)
            {
                // Each selected input row takes the coordinate of the row whose combo was changed.
                curSignal.Coordinate = curSignal1.Coordinate;
            }
        }
        //输入窗类型处理事件
        private void inputWinTypeComboxChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            System.Windows.Controls.ComboBox comboxSelciton = sender as System.Windows.Controls.ComboBox;
            ZalneBex.SpectrumSignal curSignal1 = comboxSelciton.DataContext as ZalneBex.SpectrumSignal;
            if (!comboxSelciton.IsDropDownOpen)
            {
                return;
            }

            // Each selected row is checked first, so no window type is written while any selected
            // row lacks a signal.
            foreach (ZalneBex.SpectrumSignal curSignal in datagridInput.SelectedItems)
            {
                if (curSignal.SelectedSignal == null)
                {
                    FenbeVel.DHMsgBox.ShowDialog(ObdeVio.MultiLanguage.GetText(5779), ObdeVio.MultiLanguage.GetText(22210), FenbeVel.DHMsgBoxIcon.None, null, false, 9, false, false);
                    comboxSelciton.SelectedIndex = 0;
                    return;
                }
            }

            foreach (ZalneBex.SpectrumSignal curSignal in datagridInput.SelectedItems)
            {
                // The window type is copied by plain assignment to each selected input row.
                curSignal.WinType = curSignal1.WinType;
            }
        }

        //输出方向处理事件
        private void outputDirectionComboxChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            System.Windows.Controls.ComboBox comboboxOutputDirection = sender as System.Windows.Controls.ComboBox;
            ZalneBex.SpectrumSignal outputData = comboboxOutputDirection.DataContext as ZalneBex.SpectrumSignal;
            if (!comboboxOutputDirection.IsDropDownOpen)
            {
                return;
            }

            // The output handlers read datagridOutput.SelectedItems, so a selection in the input
            // grid has no effect here.
            foreach (ZalneBex.SpectrumSignal curSignal in datagridOutput.SelectedItems)
            {
                if (curSignal.SelectedSignal == null)
                {
                    FenbeVel.DHMsgBox.ShowDialog(ObdeVio.MultiLanguage.GetText(5779), ObdeVio.MultiLanguage.GetText(22210), FenbeVel.DHMsgBoxIcon.None, null, false, 9, false, false);
                    comboboxOutputDirection.SelectedIndex = 0;
                    return;
                }
            }

            foreach (ZalneBex.SpectrumSignal curSignal in datagridOutput.SelectedItems)
            {
                // outputData is the row behind the changed combo, and its Direction is copied to
                // every selected output row.
                curSignal.Direction = outputData.Direction;
            }

        }
        //输出时频域处理事件
        private void outputCoordinateComboxChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            System.Windows.Controls.ComboBox cmbSender = sender as System.Windows.Controls.ComboBox;
            ZalneBex.SpectrumSignal curSignal1 = cmbSender.DataContext as ZalneBex.SpectrumSignal;
            if (!cmbSender.IsDropDownOpen)
            {
                return;
            }

            // As with the other handlers, a single selected output row without a signal stops the
            // whole change.
            foreach (ZalneBex.SpectrumSignal curSignal in datagridOutput.SelectedItems)
            {
                if (curSignal.SelectedSignal == null)
                {
                    FenbeVel.DHMsgBox.ShowDialog(ObdeVio.MultiLanguage.GetText(5779), ObdeVio.MultiLanguage.GetText(22210), FenbeVel.DHMsgBoxIcon.None, null, false, 9, false, false);
                    cmbSender.SelectedIndex = 0;
                    return;
                }
            }

            //输出数据处理
            foreach (ZalneBex.SpectrumSignal curSignal in datagridOutput.SelectedItems)
            {
                // Each selected output row takes the coordinate of the row behind the changed
                // combo.
                curSignal.Coordinate = curSignal1.Coordinate;
            }

        }
        //输出窗类型处理事件
        private void outputWinTypeComboxChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            System.Windows.Controls.ComboBox cmbSender = sender as System.Windows.Controls.ComboBox;
            ZalneBex.SpectrumSignal curSignal1 = cmbSender.DataContext as ZalneBex.SpectrumSignal;
            if (!cmbSender.IsDropDownOpen)
            {
                return;
            }

            // This check runs before the copy below, so a failed check leaves all output rows
            // unchanged.
            foreach (ZalneBex.SpectrumSignal curSignal in datagridOutput.SelectedItems)
            {
                if (curSignal.SelectedSignal == null)
                {
                    FenbeVel.DHMsgBox.ShowDialog(ObdeVio.MultiLanguage.GetText(5779), ObdeVio.MultiLanguage.GetText(22210), FenbeVel.DHMsgBoxIcon.None, null, false, 9, false, false);
                    cmbSender.SelectedIndex = 0;
                    return;
                }
            }

            //输出数据处理
            foreach (ZalneBex.SpectrumSignal curSignal in datagridOutput.SelectedItems)
            {
                // The window type is written to each selected output row only after all of them
                // have passed the check above.
                curSignal.WinType = curSignal1.WinType;
            }
        }
    }
}
