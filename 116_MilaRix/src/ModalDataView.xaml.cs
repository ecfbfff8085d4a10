/*
 * Hosts a FreqBaseControl chart inside the wfhChart element. On Loaded, it passes gridModels to
 * LoadModelFiles when the DataContext is a ModalDataViewModel. The combo box handlers copy a value
 * picked on one row to every selected row. Coordinate and direction are copied across dataGrid's
 * selection, and the input and output coordinate and direction across m_TrfDataGrid's selection.
 * Dispose releases the chart and detaches it from its hosts.
 */
using PelviFen;
using System.Windows;
using System.Windows.Controls;

namespace MilaRix
{
    /// <summary>
    /// Interaction logic for ModalDataView.xaml
    /// </summary>
    public partial class ModalDataView : UserControl
    {
        private FreqBaseControl m_chartSignals;

        public ModalDataView()
        {
            InitializeComponent();

            if (m_chartSignals == null)
            {
                m_chartSignals = new FreqBaseControl();
            }
            wfhChart.Child=m_chartSignals;

            // The DataContext is read when Loaded fires, not in the constructor. If it is not a
            // ModalDataViewModel at that moment, nothing is loaded. Loaded can fire again when the
            // control re-enters the visual tree, which calls LoadModelFiles again.
            Loaded += ModalDataView_Loaded;
        }

        private void ModalDataView_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is ModalDataViewModel viewModel)
            {
                viewModel.LoadModelFiles(gridModels);
            }
        }

        public FreqBaseControl SignalsChart
        {
            get { return m_chartSignals; }
        }

        /// <summary>
        /// Disposes the chart first, then clears it from wfhChart and empties gbChart. After this,
        /// SignalsChart still returns the disposed instance, so the view should not be drawn into
        /// again.
        /// </summary>
        public void Dispose()
        {
            SignalsChart.Dispose();
            wfhChart.Child = null;
            gbChart.Content = null;
        }

        /// <summary>
        /// Putting the focused cell straight into edit mode lets a single click or tab open its
        /// editor instead of needing a second action.
        /// </summary>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is DataGridCell cell)
            {
                cell.IsEditing=true;
            }
        }

        /// <summary>
        /// Set coordinate
        /// </summary>
        private void coordinateComboxChanged(object sender, SelectionChangedEventArgs e)
        {
            var combox = sender as ComboBox;
            var model = combox.DataContext as SignalModel;
            // The copy runs only while the drop-down is open, that is, when the user is picking a
            // value. Selection changes raised while it is closed are ignored, for example when
            // rows load or bindings update. For example, with three rows selected, picking a
            // coordinate on one of them writes that row's Coordinate into all three.
            if (combox.IsDropDownOpen)
            {
                foreach (SignalModel item in this.dataGrid.SelectedItems)
                {
                    item.Coordinate = model.Coordinate;
                }
            }
        }

        /// <summary>
        /// Set Direction
        /// </summary>
        private void directionComboxChanged(object sender, SelectionChangedEventArgs e)
        {
            var combox = sender as ComboBox;
            var model = combox.DataContext as SignalModel;
            if (combox.IsDropDownOpen)
            {
                // The combo's own row is rewritten with its own value if it is part of the
                // selection.
                foreach (SignalModel item in this.dataGrid.SelectedItems)
                {
                    item.Direction = model.Direction;
                }
            }
        }

        /// <summary>
        /// Set Input Coordinate
        /// </summary>
        private void inputCoordinateComboxChanged(object sender, SelectionChangedEventArgs e)
        {
            var combox = sender as ComboBox;
            var model = combox.DataContext as SignalModel;
            if (combox.IsDropDownOpen)
            {
                // This reads the selection of m_TrfDataGrid, where the combo box sits.
                foreach (SignalModel item in this.m_TrfDataGrid.SelectedItems)
                {
                    item.InputCoordinate = model.InputCoordinate;
                }
            }
        }
        /// <summary>
        /// Set Input Direction
        /// </summary>
        private void inputDirectionComboxChanged(object sender, SelectionChangedEventArgs e)
        {
            var combox = sender as ComboBox;
            var model = combox.DataContext as SignalModel;
            if (combox.IsDropDownOpen)
            {
                // Same drop-down guard and copy as the handlers above, applied to InputDirection
                // across m_TrfDataGrid's selection.
                foreach (SignalModel item in this.m_TrfDataGrid.SelectedItems)
                {
                    item.InputDirection = model.InputDirection;
                }
            }
        }
        /// <summary>
        /// Set Output Coordinate
        /// </summary>
        private void outputCoordinateComboxChanged(object sender, SelectionChangedEventArgs e)
        {
            var combox = sender as ComboBox;
            var model = combox.DataContext as SignalModel;
            if (combox.IsDropDownOpen)
            {
                // Output values follow the same rule: only an open drop-down spreads the picked
                // value to every selected transfer row.
                foreach (SignalModel item in this.m_TrfDataGrid.SelectedItems)
                {
                    item.OutputCoordinate = model.OutputCoordinate;
                }
            }
        }
        /// <summary>
        /// Set Output Direction
        /// </summary>
        private void outputDirectionComboxChanged(object sender, SelectionChangedEventArgs e)
        {
            var combox = sender as ComboBox;
            var model = combox.DataContext as SignalModel;
            if (combox.IsDropDownOpen)
            {
                foreach (SignalModel item in this.m_TrfDataGrid.SelectedItems)
                {
                    item.OutputDirection = model.OutputDirection;
                }
            }
        }

    }
}
