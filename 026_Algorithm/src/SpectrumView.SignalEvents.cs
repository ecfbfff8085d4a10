/*
 * Handles the spectrum view's UI events: opening a window-width dialog for a signal row, flagging
 * the spectrum group to clear its data, switching a row between a text label and an editor, saving
 * the signal detail the user types, and passing the add-input and add-output buttons on. Each
 * row's DataContext is a SpectrumSignal, which the handlers read to find the row they act on. The
 * label and editor switching expects the label at child index 0 of the parent Grid and the editor
 * at index 1.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using FenbeVel;
using ZalneBex;

namespace Algorithm
{
    /// <summary>
    /// SpectrumView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SpectrumView : UserControl, AnalysisMainForm
    {
        private void WinWidth_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SpectrumSignal SelectedSpectrumSignal = null;
            TrigTimeSignal trigTimeSignal = null;

            if (!(sender is StackPanel)) return;
            SelectedSpectrumSignal = (sender as StackPanel).DataContext as SpectrumSignal;

            if (SelectedSpectrumSignal == null) return;

            if (SelectedSpectrumSignal.SelectedSignal == null) return;

            // The trigger-time signal found by trigTimeAlg supplies the window parameters, so the
            // dialog is opened only when that lookup succeeds.
            trigTimeSignal = trigTimeAlg.GetTrigTimeSignal(SelectedSpectrumSignal.SelectedSignal);
               
            if(trigTimeSignal == null)
                return;

            DHWinWidth dhPopUp = new DHWinWidth();
            // The signal's own window type is passed in.
            dhPopUp.SetParam(SelectedSpectrumSignal, trigTimeSignal, trigTimeSignal.GetTrigTimeAttri().m_WindowParam.m_nWinType);
            // With the main window as Owner, the dialog stays tied to it, and ShowDialog blocks
            // until the dialog closes.
            dhPopUp.Owner = Application.Current.MainWindow;

            dhPopUp.ShowDialog();
        }


        private void btnClearData_Click(object sender, RoutedEventArgs e)
        {
            if (m_SpectrumGroup == null) return;

            // Nothing is cleared here; the handler only sets the m_bClearData flag on the group.
            m_SpectrumGroup.m_bClearData = true;
        }

        private void SignalsDropDownOpened(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            if (cb == null)
                return;

            SpectrumSignal selectedSignal = cb.DataContext as SpectrumSignal;
            // The items source is set again each time the drop-down opens, so the list shows the
            // row's current Signals.
            cb.ItemsSource = selectedSignal.Signals;
        }

        private void SignalsDropDownClosed(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            if (cb == null)
                return;

            Grid parent = cb.Parent as Grid;

            if (parent == null)
                return;

            // Closing the drop-down shows the label at child 0, moves focus to it and collapses
            // the editor at child 1.
            parent.Children[0].Visibility = System.Windows.Visibility.Visible;
            parent.Children[0].Focus();
            parent.Children[1].Visibility = System.Windows.Visibility.Collapsed;
        }

        private void SignalMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock txtBlock = sender as TextBlock;

            if (txtBlock == null)
                return;

            Grid parent = txtBlock.Parent as Grid;

            if (parent == null)
                return;

            // Clicking the label does the reverse, collapsing child 0 and showing and focusing the
            // editor at child 1.
            parent.Children[0].Visibility = System.Windows.Visibility.Collapsed;
            parent.Children[1].Visibility = System.Windows.Visibility.Visible;
            parent.Children[1].Focus();
        }
        private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter saves through the same path as losing focus.
            if (e.Key == System.Windows.Input.Key.Return)
                TextBox_LostFocus(sender, e);
        }
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
           
            if (tb == null)
                return;
            if (tb.DataContext as SpectrumSignal == null)
                return;

            string UserDetail = tb.Text;

            SpectrumSignal selectedSignal = tb.DataContext as SpectrumSignal;

            // If the text is unchanged, the handler returns before SetSignalDetail is called.
            if (selectedSignal.SignalDetail == UserDetail)
                return;

            // The detail goes to the selected signal only when one exists, but the row always
            // keeps the new text.
            if (selectedSignal.SelectedSignal != null)
                selectedSignal.SelectedSignal.SetSignalDetail(UserDetail);

            selectedSignal.SignalDetail = UserDetail;
        }
        private void btnAddInput_Click(object sender, RoutedEventArgs e)
        {
            AddInputSignal();
        }

        private void btnAddOutput_Click(object sender, RoutedEventArgs e)
        {
            AddOutPutSignal();
        }

        private void btnCopyParamToAllTest_Click(object sender, RoutedEventArgs e)
        {
            // Shows message 30008 with a question icon.
            DHMsgBox.ShowDialog(30008, DHMsgBoxIcon.Question, true);
        }

    }

}
