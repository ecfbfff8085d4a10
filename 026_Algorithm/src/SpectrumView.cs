/*
 * Manages the input (reference) and output (response) signal lists of a spectrum analysis view and
 * keeps the shared m_SpectrumGroup in step with them. Each list entry is a SpectrumSignal whose
 * PropertyChanged event is routed to one handler, which forwards the changed setting for that
 * entry's selected signal to m_SpectrumGroup. Adding, deleting and renumbering entries goes
 * through the two ListCollectionViews. Every add or delete also updates the static
 * SpectrumSignal.AddedSourceSignals set and raises m_IsListChanged. The remaining handlers switch
 * between the list panel and the spectrum grid and control the averaging count box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using ZalneBex;
using ObdeVio;
using FenbeVel;

namespace Algorithm
{
    public partial class SpectrumView : UserControl, AnalysisMainForm
    {
        #region primary method
        /// <summary>
        /// The handler unsubscribes itself before acting and resubscribes afterwards, so any
        /// PropertyChanged raised on this entry while it is updated does not re-enter it. The early
        /// return for an entry without a selected signal happens before unsubscribing, so the
        /// subscription stays in place in that case.
        /// </summary>
        private void signalMsg_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            SpectrumSignal signalMsg = sender as SpectrumSignal;
            TrigTimeSignal trigSignalMsg = null;

            if (signalMsg.SelectedSignal == null)
                return;

            // This is the default trigger-time signal for every case; the "SelectedSignal" branch
            // may replace it below.
            trigSignalMsg = trigTimeAlg.GetTrigTimeSignal(signalMsg.SelectedSignal);
            signalMsg.PropertyChanged -= new PropertyChangedEventHandler(signalMsg_PropertyChanged);

            switch (e.PropertyName)
            {
                case "TestNumber":
                    if (signalMsg.SelectedSignal != null)
                        m_SpectrumGroup.SetMeaNodeID(signalMsg.SelectedSignal, signalMsg.TestNumber);
                    break;
                case "SelectedSignal":
                    m_SpectrumGroup.SetMeaNodeID(signalMsg.SelectedSignal, signalMsg.TestNumber);
                    // On an entry's first selection, the signal is added to the group as a
                    // reference or response source and the group's result is used. On later
                    // selections, OldSignal is swapped for the new signal in place and the trigger
                    // signal is looked up again.
                    if (signalMsg.IsFirst)
                    {
                        if (signalMsg.IsInput)
                            trigSignalMsg = m_SpectrumGroup.AddRefSourceSignal(signalMsg.SelectedSignal);
                        else
                            trigSignalMsg = m_SpectrumGroup.AddRespondSourceSignal(signalMsg.SelectedSignal);
                    }
                    else
                    {
                        if (signalMsg.IsInput)
                            m_SpectrumGroup.ChangeRefSourceSignal(signalMsg.OldSignal, signalMsg.SelectedSignal);
                        else
                            m_SpectrumGroup.ChangeRespondSourceSignal(signalMsg.OldSignal, signalMsg.SelectedSignal);

                        trigSignalMsg = trigTimeAlg.GetTrigTimeSignal(signalMsg.SelectedSignal);
                    }

                    m_SpectrumGroup.CheckApsSignalInside();
                    // AddedSourceSignals is shared by all entries in both lists, so the previous
                    // signal is released before the new one is recorded.
                    SpectrumSignal.AddedSourceSignals.Remove(signalMsg.OldSignal);
                    SpectrumSignal.AddedSourceSignals.Add(signalMsg.SelectedSignal);
                    m_IsListChanged = true;
                    break;
                case "Coordinate":
                    // The chosen option's Key is converted to an int before it is handed to the
                    // group.
                    m_SpectrumGroup.SetCoordinateType(signalMsg.SelectedSignal, Convert.ToInt32(signalMsg.Coordinate.Key));
                    break;
                case "Direction": m_SpectrumGroup.SetDirection(signalMsg.SelectedSignal, Convert.ToInt32(signalMsg.Direction.Key));
                    break;
                case "WinType":
                    m_SpectrumGroup.SetWinType(signalMsg.SelectedSignal, (WIN_TYPE)Convert.ToInt32(signalMsg.WinType.Key));
                    break;
                case "WinWidth":
                    m_SpectrumGroup.SetWinWidth(signalMsg.SelectedSignal, signalMsg.WinParam.m_fltStartWinWidth, signalMsg.WinParam.m_fltEndWinWidth);
                    break;
                // A visibility toggle changes nothing in the group. The handler resubscribes and
                // returns here, so SetSignalMsg is skipped for it.
                case "IsWinWidthVisibility":
                    signalMsg.PropertyChanged += new PropertyChangedEventHandler(signalMsg_PropertyChanged);
                    return;
                default: break;
            }

            // Refreshes the entry with the trigger-time signal chosen above; this runs for every
            // case that breaks out of the switch.
            SetSignalMsg(signalMsg, trigSignalMsg);
            signalMsg.PropertyChanged += new PropertyChangedEventHandler(signalMsg_PropertyChanged);
        }

        /// <summary>
        /// A new entry is appended only when the chosen list is non-empty and its last entry
        /// already has a signal selected. This keeps a new row from being added while the last row
        /// is still blank.
        /// </summary>
        void AutoAddSignalMsg(bool bInput)
        {
            SpectrumSignal selectedSignal = null, lastSignal;
            if (bInput)
            {
                if (InputListView.Count <= 0)
                    return;

                selectedSignal = InputListView.GetItemAt(InputListView.Count - 1) as SpectrumSignal;
                if (selectedSignal.SelectedSignal == null)
                    return;
            }
            else
            {
                if (OutputListView.Count <= 0)
                    return;

                lastSignal = OutputListView.GetItemAt(OutputListView.Count - 1) as SpectrumSignal;
                if (lastSignal.SelectedSignal == null)
                    return;
            }

            if(bInput)
                AddInputSignal();
            else
                AddOutPutSignal();
        }

        /// <summary>
        /// Nothing is created until trigTimeAlg exists. The entry gets its test number before it is
        /// committed and before the handler is attached, so that assignment never reaches
        /// signalMsg_PropertyChanged.
        /// </summary>
        private void AddInputSignal()
        {
            SpectrumSignal signalmsg = null;

            if (trigTimeAlg == null)
                return;
            signalmsg = CreateSignalMsg(true);

            signalmsg.TestNumber = GetTestNumber(InputListView);

            InputListView.AddNewItem(signalmsg);
            InputListView.CommitNew();
            signalmsg.PropertyChanged += new PropertyChangedEventHandler(signalMsg_PropertyChanged);
        }

        /// <summary>
        /// An empty list yields 1. Otherwise the search starts at the current entry's number plus
        /// one, falling back to the last entry, and skips numbers already in use. For example, with
        /// numbers 1, 2, 5 and current entry 1, it tries 2 (taken), then 3, and returns 3.
        /// </summary>
        private int GetTestNumber(ListCollectionView listView)
        {
            List<int> listNumber = listView.SourceCollection.Cast<SpectrumSignal>().Select(signalMsg => signalMsg.TestNumber).ToList();
            if (listNumber.Count == 0)
                return 1;

            int num = 1;

            SpectrumSignal signal = listView.CurrentItem as SpectrumSignal;
            if (signal == null)
                listView.MoveCurrentToLast();

            signal = listView.CurrentItem as SpectrumSignal;
            if (signal == null)
                return num;

            num = signal.TestNumber + 1;
            while (listNumber.Contains(num))
                num++;

            return num;
        }

        /// <summary>
        /// A blank entry is only removed from the view. An entry with a signal is also removed from
        /// the group and from the shared AddedSourceSignals set first.
        /// </summary>
        private void btnDelInput_Click(object sender, RoutedEventArgs e)
        {
            SpectrumSignal signalMsg = InputListView.CurrentItem as SpectrumSignal;
            if (signalMsg == null)
                return;

            if (signalMsg.SelectedSignal == null)
            {
                InputListView.Remove(signalMsg);
                InputListView.CommitEdit();
            }
            else
            {
                m_SpectrumGroup.DelSourceSignal(signalMsg.SelectedSignal);
                SpectrumSignal.AddedSourceSignals.Remove(signalMsg.SelectedSignal);

                InputListView.Remove(signalMsg);
                InputListView.CommitEdit();
            }
            m_IsListChanged = true;
        }

        void AddOutPutSignal()
        {
            SpectrumSignal signalmsg = null;
            if (trigTimeAlg == null)
                return;
            signalmsg = CreateSignalMsg(false);

            signalmsg.TestNumber = GetTestNumber(OutputListView);

            OutputListView.AddNewItem(signalmsg);
            OutputListView.CommitNew();
            signalmsg.PropertyChanged += new PropertyChangedEventHandler(signalMsg_PropertyChanged);
        }

        /// <summary>
        /// Unlike the input side, this requires trigTimeAlg. After deleting a signal it also calls
        /// CheckApsSignalInside, as the handler does when a selection changes.
        /// </summary>
        private void btnDelOutput_Click(object sender, RoutedEventArgs e)
        {
            if (trigTimeAlg == null)
                return;

            SpectrumSignal signalMsg = OutputListView.CurrentItem as SpectrumSignal;
            if (signalMsg == null)
                return;

            if (signalMsg.SelectedSignal == null)
            {
                OutputListView.Remove(signalMsg);
                OutputListView.CommitEdit();
            }
            else
            {
                m_SpectrumGroup.DelSourceSignal(signalMsg.SelectedSignal);
                m_SpectrumGroup.CheckApsSignalInside();
                SpectrumSignal.AddedSourceSignals.Remove(signalMsg.SelectedSignal);

                OutputListView.Remove(signalMsg);
                OutputListView.CommitEdit();
            }
            m_IsListChanged = true;
        }

        /// <summary>
        /// Works as a toggle: when the list panel is already visible, it hands off to
        /// spectrumListView_SetupClick to go back to the grid. Otherwise it shows the list, hides
        /// the grid and rebuilds the list contents.
        /// </summary>
        private void btnOutputList_Click(object sender, RoutedEventArgs e)
        {
            if(spectrumListView.Visibility == Visibility.Visible) // change to spectrum view
            {
                spectrumListView_SetupClick(sender, null);
                return;
            }

            btnOutputList.Content = MultiLanguage.GetText(5764);
            spectrumListView.Visibility = Visibility.Visible;
            gridSpectrum.Visibility = Visibility.Collapsed;

            InitListView();
        }

        /// <summary>
        /// The button caption is chosen from the visibility before it changes, using MultiLanguage
        /// text IDs. Afterwards the spectrum grid is always shown and the list hidden.
        /// </summary>
        private void spectrumListView_SetupClick(object sender, EventArgs e)
        {
            if (spectrumListView.Visibility != Visibility.Visible)
                btnOutputList.Content = MultiLanguage.GetText(5764);
            else
                btnOutputList.Content = MultiLanguage.GetText(5741);

            spectrumListView.Visibility = Visibility.Collapsed;
            gridSpectrum.Visibility = Visibility.Visible;
            btnOutputList.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The count is reset to 0 on each click, and the box is enabled only while the checkbox is
        /// ticked.
        /// </summary>
        private void cbAveCount_Click(object sender, RoutedEventArgs e)
        {
            nbAverageCount.Value = 0;

            nbAverageCount.IsEnabled = cbAveCount.IsChecked.Value;
        }

        private void btnIncreaseInput_Click(object sender, RoutedEventArgs e)
        {
            IncreaseTestNumber(InputListView);
        }

        /// <summary>
        /// Renumbers every entry after the current one into a rising run that continues from the
        /// current number. Numbers held by earlier entries are skipped, and earlier entries and the
        /// current one are left unchanged. For example, 1, 3, 4, 9 with current 3 becomes 1, 3, 4,
        /// 5.
        /// </summary>
        private void IncreaseTestNumber(ListCollectionView listView)
        {
            if (listView.Count == 0)
                return;

            List<int> listNumber = listView.SourceCollection.Cast<SpectrumSignal>().Select(signalMsg => signalMsg.TestNumber).ToList();

            SpectrumSignal currentSignal = listView.CurrentItem as SpectrumSignal;
            if (currentSignal == null)
                listView.MoveCurrentToLast();

            int currentTestNum = (listView.CurrentItem as SpectrumSignal).TestNumber;
            // IndexOf locates the first entry carrying the current number. Cutting the list from
            // there leaves only earlier entries' numbers as ones to skip; in the example, only 1
            // remains.
            int index = listNumber.IndexOf(currentTestNum);
            listNumber.RemoveRange(index, listNumber.Count - index);

            currentTestNum++;
            while (listNumber.Contains(currentTestNum))
                currentTestNum++;

            // MoveCurrentToNext walks the view in display order, and when it finishes, the current
            // position is past the last item. Each entry's new number seeds the next one.
            while (listView.MoveCurrentToNext())
            {
                currentSignal = listView.CurrentItem as SpectrumSignal;
                currentSignal.TestNumber = currentTestNum;

                currentTestNum = currentSignal.TestNumber + 1;
                while (listNumber.Contains(currentTestNum))
                    currentTestNum++;
            }
        }

        /// <summary>
        /// Applies the same renumbering to the output list.
        /// </summary>
        private void btnIncreaseOutput_Click(object sender, RoutedEventArgs e)
        {
            IncreaseTestNumber(OutputListView);
        }
        #endregion
    }
}
