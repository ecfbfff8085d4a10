/*
 * Hosts a Windows Forms frequency chart inside a WPF control and plots the signals selected in a
 * data grid. The view model comes from DataContext and supplies either raw signals or, once
 * FFTReady is set, FFT results of the kind named by CurrentFFTMenuItem. A context menu built from
 * AcsViewModel.FFTMenuItems lets the user switch that kind, which stores the choice in the view
 * model and replots the selection. Release detaches handlers and disposes the host, so the control
 * is not meant to be used afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Algorithm;
using PelviFen;
using ObdeVio;
using Display;
using System.Windows.Forms.Integration;
using System.Windows.Forms;

namespace MilaRix
{
    /// <summary>
    /// AcsFFTView.xaml 的交互逻辑
    /// </summary>
    public partial class AcsFFTView : System.Windows.Controls.UserControl
    {
        WindowsFormsHost m_wfHost = new WindowsFormsHost( );
        FreqBaseControl m_SerialOrFFTDataChart = new FreqBaseControl( );

        public AcsFFTView ()
        {
            InitializeComponent ();
            m_wfHost.Child = m_SerialOrFFTDataChart;
            gbChart.Content = m_wfHost;
            ToolStripMenuItem mi;
            foreach( string item in AcsViewModel.FFTMenuItems )
            {
                mi = m_SerialOrFFTDataChart.AddMenu( item, OnClickMI, true, "" );
                // The entry at index 2 starts checked, so FFTMenuItems must hold at least three
                // entries or this indexing throws.
                mi.CheckState = item.Equals( AcsViewModel.FFTMenuItems[2] ) ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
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

        private void Button_Click_FFT( object sender, RoutedEventArgs e )
        {
            VM.FFT();
            OnFFTDataChanged();
        }

        private void FFT_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            OnFFTDataChanged();
        }

        void OnFFTDataChanged()
        {
            // Nothing happens while DataContext is not an AcsViewModel.
            if( VM == null )
                return;
            SignalViewModel si = VM.SignalSelected;
            // Passing through null means the setter receives a different value twice even though
            // the same signal ends up selected, so logic tied to a change of SignalSelected runs
            // again on the new FFT data.
            VM.SignalSelected = null;
            VM.SignalSelected = si;
        }

        void DataGrid_SelectionChanged_SignalSelected( object sender, SelectionChangedEventArgs e )
        {
            // The chart is emptied first so only the current selection is drawn, not what remains
            // from earlier selections.
            ClearChart();
            List<Signal> signals = new List<Signal>();
            for( int i = 0; i < m_dgSignalItems.SelectedItems.Count; i++ )
            {
                SignalViewModel item = m_dgSignalItems.SelectedItems[i] as SignalViewModel;
                if( item != null )
                {
                    if( VM.FFTReady )
                    {
                        // The row position comes from the full Items list, not from SelectedItems,
                        // so the view model receives the signal's index in the grid.
                        Signal s = VM.GetFFT( m_dgSignalItems.Items.IndexOf( item ), VM.CurrentFFTMenuItem );
                        s.SetAnalysisBlockSize( VM.FFTSize );
                        signals.Add( s );
                    }
                    else
                    {
                        // Before an FFT exists, the raw signal is plotted instead.
                        signals.Add( item.SignalFromSys );
                    }
                }
            }
            // With no selected rows the chart is left empty.
            if( 0 < signals.Count )
            {
                m_SerialOrFFTDataChart.AddLine( signals.ToArray() );
            }
        }
        # endregion --------------------EventHandler----------------
        public void SetStyleParamter( StyleParamter paramter )
        {
            m_SerialOrFFTDataChart.SetStyleParamter( paramter );
        }

        void ClearChart()
        {
            // In this view, AddLine with null is the call that empties the chart.
            m_SerialOrFFTDataChart.AddLine(null);
        }

        void OnClickMI(object sender, EventArgs e)
        {
            var mi = sender as System.Windows.Forms.ToolStripMenuItem;
            if (mi == null)
                return;
            VM.CurrentFFTMenuItem = mi.Text;
            m_SerialOrFFTDataChart.SetYCalType( VM.CurrentFFTMenuItem );
            // Null arguments are passed because the grid handler reads only m_dgSignalItems.
            DataGrid_SelectionChanged_SignalSelected(null, null);
        }


        public void Release()
        {
            // Handlers are detached before the chart and host are dropped, so later grid or menu
            // events do not reach released objects.
            m_dgSignalItems.SelectionChanged -= DataGrid_SelectionChanged_SignalSelected;
            foreach( string item in AcsViewModel.FFTMenuItems )
                m_SerialOrFFTDataChart.RemoveMenuItem( item, OnClickMI );
            m_SerialOrFFTDataChart = null;
            gbChart.Content = null;
            m_wfHost.Dispose();
            m_wfHost = null;
            DataContext = null;
        }
    }
}
