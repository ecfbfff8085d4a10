/*
 * Code-behind for an input view whose data context is expected to be an SIProxy. Its buttons
 * create or delete a group through that proxy, and the output button raises a callback that the
 * owner assigns.
 */
using WPFControls_DH.AnalysisAcoustics;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Algorithm
{
    public partial class IntensityInputView : UserControl
    {
        public Action ClickOutputItems;

        public IntensityInputView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Yields null when the data context is not an SIProxy. The group handlers call through it
        /// without a check, so the context must be set before they run.
        /// </summary>
        public SIProxy SIP
        {
            get { return DataContext as SIProxy; }
        }

        private void btShowOutput_Click(object sender, RoutedEventArgs e)
        {
            if (ClickOutputItems != null)
            {
                ClickOutputItems();
            }
        }

        private void NewGroup_Click(object sender, RoutedEventArgs e)
        {
            SIP.NewGroup();
        }

        private void DelGroup_Click(object sender, RoutedEventArgs e)
        {
            SIP.DeleteCurrentGroup();
        }

        private void DataGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
        }

        private double GetValue(SIAlgorithmEdit algoEdit, string header)
        {
            return 0;
        }

        private void SetValue(SIAlgorithmEdit algoEdit, string header, double value)
        {
        }
    }
}
