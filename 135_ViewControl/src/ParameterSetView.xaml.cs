/*
 * Lets the user build the model's two lists of spectrum signals, one for inputs and one for
 * outputs. The constructor queries online signals, keeps their count as the cap on each list, and
 * refills the static SpectrumSignal source pool with them. On Loaded, each grid is bound through a
 * ListCollectionView over the model's list. Add and Delete edit through those views and then
 * renumber IDs from 1 in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Algorithm;
using ZalneBex;

namespace ViewControl
{
    public partial class ParameterSetView : UserControl
    {
        /// <summary>
        /// Upper bound on rows per list. Adding is allowed only while a list has fewer rows than
        /// this, so each list holds at most cnt entries.
        /// </summary>
        private int cnt;
        private NormalModesModel nmm;

        public ParameterSetView(NormalModesModel model, ILookupSignal onlineQuery)
        {
            InitializeComponent();
            nmm = model;

            List<Signal> signals = new List<Signal>();
            List<int> steps = new List<int>() { 1 };
            onlineQuery.FindSignal(steps, ref signals, true, false);
            steps = null;
            // When the query finds no signals, cnt is 0 and neither add button does anything.
            cnt = signals.Count;
            // SourceSignals is static, so it is shared by every SpectrumSignal and by every
            // instance of this view. It is cleared and refilled, not replaced, and
            // AddedSourceSignals is emptied as well, so no earlier selections remain.
            if (SpectrumSignal.SourceSignals != null)
                SpectrumSignal.SourceSignals.Clear();
            else
                SpectrumSignal.SourceSignals = new SigList();
            SpectrumSignal.AddedSourceSignals.Clear();
            SpectrumSignal.SourceSignals.AddRange(signals);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The views are rebuilt on each Loaded event. ItemsSource is set to null first, before
            // the new view is attached.
            inputListView = new ListCollectionView(nmm.InputSpectrumSignals);
            dgInput.ItemsSource = null;
            dgInput.ItemsSource = inputListView;

            outputListView = new ListCollectionView(nmm.OutputSpectrumSignals);
            dgOutput.ItemsSource = null;
            dgOutput.ItemsSource = outputListView;
        }

        private void Add(ListCollectionView listView, System.Collections.Generic.List<ZalneBex.SpectrumSignal> spectrumSignals, bool isInput = true)
        {
            // The test number is derived from the list's current item, and IsInput records which
            // list the row belongs to.
            SpectrumSignal signal = new SpectrumSignal { IsInput = isInput, TestNumber = SpectrumSignal.GetTestNo(listView.SourceCollection, listView.CurrentItem) };
            signal.InitSpectrumSignal();
            // Preselects the source signal whose index equals the current row count. For example,
            // the first row added gets Signals[0] and the second gets Signals[1].
            signal.SelectedSignal = signal.Signals[listView.Count];
            listView.AddNewItem(signal);
            listView.CommitNew();
            // Renumbering runs after CommitNew so that the new row gets the next ID.
            OrderNo(spectrumSignals);
            // The handler is attached only after SelectedSignal and ID have been set above, so
            // those assignments do not trigger it.
            signal.PropertyChanged += signal.PropertyChangedHandler;
        }

        private void Delete(ListCollectionView listView, System.Collections.Generic.List<ZalneBex.SpectrumSignal> spectrumSignals)
        {
            SpectrumSignal signal = listView.CurrentItem as SpectrumSignal;
            // Nothing happens when no row is current.
            if (signal != null)
            {
                // The row's chosen source signal is dropped from the shared AddedSourceSignals
                // list, so it no longer counts as added.
                if (signal.SelectedSignal != null)
                    SpectrumSignal.AddedSourceSignals.Remove(signal.SelectedSignal);
                listView.Remove(signal);
                listView.CommitEdit();
                OrderNo(spectrumSignals);
            }
        }

        private void btnAddInput_Click(object sender, RoutedEventArgs e)
        {
            if (inputListView.Count < cnt)
            {
                Add(inputListView, nmm.InputSpectrumSignals);
                // The increase handler is called directly to advance the test number from the
                // current item. It ignores its sender and event arguments, so null is passed for
                // both.
                btnIncreaseInput_Click(null, null);
            }
        }

        private void btnDelInput_Click(object sender, RoutedEventArgs e)
        {
            Delete(inputListView, nmm.InputSpectrumSignals);
        }

        /// <summary>
        /// IDs are 1-based and follow list order. For example, after the second of three rows is
        /// deleted, the remaining rows become 1 and 2.
        /// </summary>
        private void OrderNo(System.Collections.Generic.List<ZalneBex.SpectrumSignal> spectrumSignals)
        {
            int i = 1;
            foreach (ZalneBex.SpectrumSignal signal in spectrumSignals)
                signal.ID = i++;
        }

        private void btnAddOutput_Click(object sender, RoutedEventArgs e)
        {
            if (outputListView.Count < cnt)
            {
                Add(outputListView, nmm.OutputSpectrumSignals, false);
                btnIncreaseOutput_Click(null, null);
            }
        }

        private void btnDelOutput_Click(object sender, RoutedEventArgs e)
        {
            Delete(outputListView, nmm.OutputSpectrumSignals);
        }

        private ListCollectionView inputListView;
        private ListCollectionView outputListView;

        private void btnIncreaseInput_Click(object sender, RoutedEventArgs e)
        {
            SpectrumSignal.IncreaseTestNo(inputListView.SourceCollection, inputListView.CurrentItem);
        }

        private void btnIncreaseOutput_Click(object sender, RoutedEventArgs e)
        {
            SpectrumSignal.IncreaseTestNo(outputListView.SourceCollection, outputListView.CurrentItem);
        }
    }
}
