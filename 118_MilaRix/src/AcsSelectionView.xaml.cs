/*
 * Lets the user pick frequencies on magnitude and phase spectra of the selected signals and then
 * compute or save modal shapes from them. freqControl holds a magnitude chart (m_fsChart) and a
 * phase chart. Frequency picks on either chart go to OnFreqSelectedByChart, which records the pick
 * in the view model and then sends the view model's selection back to freqControl. A context menu
 * built from AcsViewModel.FreqMenuItems chooses the quantity to plot. The cbSUM checkbox adds a
 * black summary curve to both charts for the magnitude and coherence quantities. Release detaches
 * these handlers and disposes freqControl.
 */
using Algorithm;
using ObdeVio;
using PelviFen;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Display;

namespace MilaRix
{
    /// <summary>
    /// AcsSelectionView.xaml 的交互逻辑
    /// </summary>
    public partial class AcsSelectionView : UserControl
    {
        # region ----------------MEMBER-------------------
        AcsSelectionControl m_fsChart;
        # endregion ----------------MEMBER------------------

        public AcsSelectionView ()
        {
            InitializeComponent( );
            // The magnitude chart is cached because it receives the menu items, the pick handler
            // and marker removal.
            m_fsChart = freqControl.GetMagControl();
            // Each time the control is loaded, the charts are matched to the view model's state:
            // cleared if no FFT exists, frequency markers removed if nothing is selected, and the
            // control status set from the current menu item.
            Loaded += (s, e) =>
            {
                if( VM != null )
                {
                    if( !VM.FFTReady )
                        ClearChart( );
                    if( VM.FreqSelection == null || VM.FreqSelection.Count == 0 )
                    {
                        if( m_fsChart != null )
                            m_fsChart.ClearFreq( );
                    }
                    freqControl.SetControlStatus( VM.CurrentFreqMenuItem );
                }
            };

            // Picks on either chart go through the same handler, so the view model keeps one
            // combined selection.
            freqControl.GetPhaseControl().SelectFreqAction += OnFreqSelectedByChart;
            m_fsChart.SelectFreqAction += OnFreqSelectedByChart;

            foreach( string item in AcsViewModel.FreqMenuItems )
            {
                var mi = m_fsChart.AddMenu( item, OnClickMI, true, "" );
                // The first menu entry starts checked.
                mi.CheckState = item.Equals( AcsViewModel.FreqMenuItems[0] ) ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
            }
            
        }


        # region --------------------Property Data--------------

        AcsViewModel VM
        {
            get
            {
                return DataContext as AcsViewModel;
            }
        }

        # endregion --------------------Property Data--------------
        # region --------------------EventHandler----------------

        void Button_Click_DelFreq( object sender, RoutedEventArgs e )
        {
            Button button = sender as Button;
            if( button == null )
                return;
            // Each delete button's DataContext is its FrequencyNode row, and that node's Index
            // identifies the frequency to drop.
            var node = button.DataContext as FrequencyNode;
            if( node != null )
                OnFreqUnSelectByButton( node.Index );
        }

        private void Button_Click_CalcModalShape( object sender, RoutedEventArgs e )
        {
            VM.CalcModalShape( );
        }

        private void Button_Click_SaveModalShape( object sender, RoutedEventArgs e )
        {
            VM.SaveModalShape();
        }

        void SignalItem_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            ClearChart();

            // Until an FFT exists, a selection change only clears the charts.
            if( VM.FFTReady )
            {
                List<Signal> signals = new List<Signal>();
                List<Signal> phases = new List<Signal>();
                for( int i = 0; i < m_dgSignalItems.SelectedItems.Count; i++ )
                {
                    SignalViewModel item = m_dgSignalItems.SelectedItems[i] as SignalViewModel;
                    if( item != null )
                    {
                        signals.Add( VM.GetFFT( m_dgSignalItems.Items.IndexOf( item ), VM.CurrentFreqMenuItem ) );
                        // For each signal, a phase spectrum is fetched next to the chosen quantity
                        // so the two lists stay index-aligned.
                        phases.Add( VM.GetFFT( m_dgSignalItems.Items.IndexOf( item ), MultiLanguage.GetText( StringId.ID_BridgeFreq_PhaseLab ) ) );
                    }
                }
                if( 0 < signals.Count )
                {
                    // The summary curve's data depends on the quantity shown: MAGSUM for magnitude
                    // and SELFSUM for coherence. For any other quantity the checkbox is unchecked,
                    // so no summary is drawn.
                    float[] sums = null;
                    if( VM.CurrentFreqMenuItem.Equals( MultiLanguage.GetText( StringId.ID_BridgeFreq_MAGTitle ) ) )
                        sums = VM.MAGSUM;
                    else if( VM.CurrentFreqMenuItem.Equals( MultiLanguage.GetText( StringId.ID_BridgeFreq_CoherenceTitle ) ) )
                        sums = VM.SELFSUM;
                    else
                        cbSUM.IsChecked = false;
                    if( cbSUM.IsChecked.Value )
                    {
                        // The first selected signal is the template for the summary signal, which
                        // uses the view model's XData and sums. A phase summary built from
                        // PHASESUM is added at the same time.
                        Signal sum = ModalData.BuildBlockSignal( signals[0], VM.XData, sums );
                        sum.SetColor( System.Drawing.Color.Black.ToArgb() );
                        signals.Add( sum );
                        Signal sum1 = ModalData.BuildBlockSignal( phases[0], VM.XData, VM.PHASESUM );
                        sum1.SetColor( System.Drawing.Color.Black.ToArgb() );
                        phases.Add( sum1 );
                    }
                    DrawFFTData( signals );
                    DrawPhaseData( phases );
                    // ChangeSignal is called only after both charts have their new data.
                    freqControl.ChangeSignal();
                }
            }
        }

        private void DataGrid_MouseDoubleClick( object sender, MouseButtonEventArgs e )
        {
            DataGrid dg = sender as DataGrid;
            if( dg != null )
            {
                ModalSingleShape mss = dg.SelectedItem as ModalSingleShape;
                if( mss != null )
                {
                    // Double-clicking a modal shape row opens the phase detail for its measured
                    // shapes.
                    PelviFen.ControlHelper.ShowPhaseDetail( mss.MeaShapes );
                }
            }
        }

        private void cbSUM_Checked( object sender, RoutedEventArgs e )
        {
            // Checking or unchecking the box rebuilds both charts so the summary curve appears or
            // disappears.
            SignalItem_SelectionChanged( null, null );
        }

        private void cbSUM_Unchecked( object sender, RoutedEventArgs e )
        {
            SignalItem_SelectionChanged( null, null );
        }
        # endregion --------------------EventHandler----------------

        public void SetStyleParamter( StyleParamter paramter )
        {
            freqControl.SetStyleParamter( paramter );
        }

        void ClearChart()
        {
            freqControl.ClearChart();
        }
        void DrawFFTData( List<Signal> signals )
        {
            freqControl.DrawMagData( signals);
        }
        void DrawPhaseData( List<Signal> signals )
        {
            freqControl.DrawPhaseData(signals);
        }

        void OnFreqSelectedByChart( int index )
        {
            VM.OnFreqSelected( index );
            // The view model's selection, not the chart's own state, is pushed back, so both
            // charts show the same frequencies.
            freqControl.SetFreqSelection( VM.GetSelectFreq( ) );
        }

        void OnFreqUnSelectByChart( int index )
        {
            VM.UnSelectFreqByChart( index );
        }

        void OnFreqUnSelectByButton(int index)
        {
            // Any exception from removing the chart marker is ignored, so the view model still
            // drops the frequency.
            try
            {
                m_fsChart.RemoveSelect( index );
            }
            catch( Exception ) { }
            VM.UnSelectFreqByChart( index );
        }

        void OnClickMI( object sender, EventArgs e )
        {
            var mi = sender as System.Windows.Forms.ToolStripMenuItem;
            if( mi == null )
                return;
            VM.CurrentFreqMenuItem = mi.Text;
            // The summary checkbox is shown by default and hidden only for the phase menu item.
            cbSUM.Visibility = System.Windows.Visibility.Visible;
            if( mi.Text.Equals( MultiLanguage.GetText( StringId.ID_BridgeFreq_PhaseTitle ) ) )
            {
                cbSUM.Visibility = System.Windows.Visibility.Hidden;
            }
            // Replotting happens before SetControlStatus, so the charts already hold the new
            // quantity when the status changes.
            SignalItem_SelectionChanged( null, null );
            freqControl.SetControlStatus( mi.Text );
        }


        public void Release()
        {
            // Handlers are removed before freqControl is disposed, so no pick or selection event
            // reaches the disposed charts.
            m_dgSignalItems.SelectionChanged -= SignalItem_SelectionChanged;
            m_fsChart.SelectFreqAction -= OnFreqSelectedByChart;
            freqControl.GetPhaseControl().SelectFreqAction -= OnFreqSelectedByChart;
            freqControl.Dispose();
            DataContext = null;
        }
    }
}
