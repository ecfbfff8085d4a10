/*
 * Lists the channels of the current data file in a grid and plots the selected ones in
 * freqControl. It can also overlay sum, MIF and CMIF curves that Polylscf computes from block
 * data. Assigning CurrentDataFile rebinds the grid and freqControl and recomputes the checked
 * overlays. A change of selection loads channel data on a background thread, then returns to the
 * dispatcher to add the signals and recompute the overlays. Each overlay handler calls GetCalData
 * and then GetParam; GetParam depends on the xData/yData fields and on ModelData.ST.BlockSize,
 * which GetCalData sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using Algorithm;
using CommonInterface;
using Display;

namespace ModalAnalysis
{
    /// <summary>
    /// PolyLSCFView.xaml 的交互逻辑
    /// </summary>
    public partial class PolyLSCFView : UserControl, IStyleParamter, IDisposable
    {
        /// <summary>
        /// Invoked by the image-calculation button; while it is null, the button does nothing.
        /// </summary>
        public Action ProcessStabileImageCal;

        DataFileInfo currentDataFile;

        /// <summary>
        /// Kept so that a later selection change can abort a load that is still running.
        /// </summary>
        Thread renderChartThread;
        /// <summary>
        /// Filled by GetCalData and shared by the three overlay handlers, which pass xData as the x
        /// axis even when computation fails.
        /// </summary>
        double[] xData;
        dcomplex[] yData;

        public DataFileInfo CurrentDataFile
        {
            get { return currentDataFile; }
            set
            {
                // Assigning the same file again leaves the grid and the overlays untouched.
                if (currentDataFile != value)
                {
                    currentDataFile = value;
                    DataFileChanged();
                }
            }
        }


        public PolyLSCFView()
        {
            InitializeComponent();

            this.txtMeasureInfo.Text = ObdeVio.MultiLanguage.GetText(4827);
            this.txtLine.Text = ObdeVio.MultiLanguage.GetText(4828);
            this.btnImageCal.Content = ObdeVio.MultiLanguage.GetText(4829);
            freqControl.InitControl(true, true);
            ModelEvent.ST.FireCalStatusChangedEvent(false);

            this.dgMeasureInfo.AddSelectionEvent(dgMeasureInfo_SelectionChanged);
            this.dgMeasureInfo.SelectionMode = DataGridSelectionMode.Extended;

            // On load the binding is retried if the grid still has no source, for example when no
            // file was set before the control was shown.
            this.Loaded += PolyLSCFView_Loaded;
            this.Unloaded += PolyLSCFView_Unloaded;
        }

        private void PolyLSCFView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Either part may be null here, so both are checked before the call.
            if (this.freqControl != null && this.freqControl.freqMag != null)
            {
                this.freqControl.freqMag.GetCalData();
            }
        }

        private void PolyLSCFView_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.dgMeasureInfo.ItemsSource == null)
            {
                DataFileChanged();
            }
        }

        void DataFileChanged()
        {
            // Clearing first means that a null file leaves the grid empty.
            this.dgMeasureInfo.ItemsSource = null;
            if (CurrentDataFile != null)
            {
                this.dgMeasureInfo.ItemsSource = CurrentDataFile.Tunnels;
                this.freqControl.DataFileChanged(CurrentDataFile);
                ModelEvent.ST.FireCalStatusChangedEvent(false);
                // For ComplexMod the CMIF option is hidden and all three overlays are unchecked;
                // otherwise every checked overlay is recomputed for the new file.
                if (currentDataFile.ModelExperimentMethod == ZalneBex.ModalMethod.ComplexMod)
                {
                    this.chkCmif.Visibility = Visibility.Collapsed;
                    if (this.chkSum.IsChecked == true) this.chkSum.IsChecked = false;
                    if (this.chkMif.IsChecked == true) this.chkMif.IsChecked = false;
                    if (this.chkCmif.IsChecked == true) this.chkCmif.IsChecked = false;
                }
                else
                {
                    this.chkCmif.Visibility = Visibility.Visible;
                    if (this.chkSum.IsChecked == true)
                    {
                        // Null sender and args are fine, because the handlers read only the
                        // checkbox state.
                        this.chkSum_Checked(null, null);
                    }
                    if (this.chkMif.IsChecked == true)
                    {
                        this.chkMif_Checked(null, null);
                    }
                    if (this.chkCmif.IsChecked == true)
                    {
                        this.chkCmif_Checked(null, null);
                    }
                }
            }
        }

        public void ParamChange(Display.StyleParamter styleParam)
        {
            this.freqControl.ParamChange(styleParam);
        }

        public void RefreshParam()
        {
            this.freqControl.RefreshParam();
        }

        private void btnImageCal_Click(object sender, RoutedEventArgs e)
        {
            if (ProcessStabileImageCal != null)
            {
                ProcessStabileImageCal();
            }
        }

        void dgMeasureInfo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Filled on the background thread and read afterwards in the dispatcher callback that
            // the same thread queues.
            List<Signal> signals = new List<Signal>();

            // With no selection or no file, the plot gets an empty signal array.
            if (this.dgMeasureInfo.SelectItems == null || CurrentDataFile == null)
            {
                this.freqControl.AddSignal(new Signal[0]);
                return;
            }

            // The selection reference is read here on the UI thread, so the worker never touches
            // the grid.
            System.Collections.IList tunnelList = this.dgMeasureInfo.SelectItems;
            // Only a thread in the Running state is aborted; a worker blocked in Dispatcher.Invoke
            // is in another state and is left to finish.
            if (this.renderChartThread != null
                && this.renderChartThread.ThreadState == ThreadState.Running)
            {
                try
                {
                    this.renderChartThread.Abort();
                }
                catch
                {
                }
            }
            this.renderChartThread = new Thread(delegate()
                {
                    // Every exception, including the one that Abort raises, is swallowed, so an
                    // aborted or failed load adds no signals.
                    try
                    {
                        foreach (Tunnel t in tunnelList)
                        {
                            // File-backed channels are loaded if needed and converted; their Data
                            // is then cleared, so GetCalData, which tests Data for null, loads it
                            // again. Channels held in memory are converted directly.
                            if (t.IsFromDataFile)
                            {
                                if (!t.IsDataLoaded)
                                {
                                    DataFile.LoadData(CurrentDataFile.Path, t);
                                }
                                signals.Add(t.ToSignal());
                                   
                                t.Data = null;
                            }
                            else
                            {
                                signals.Add(t.ToSignal());
                            }
                        }
                        // Chart updates must run on the UI thread; the checked overlays are
                        // recomputed after the new signals are added.
                        this.Dispatcher.Invoke(new Action(() =>
                            {
                                this.freqControl.AddSignal(signals.ToArray());
                                if (this.chkSum.IsChecked == true)
                                {
                                    this.chkSum_Checked(null, null);
                                }
                                if (this.chkMif.IsChecked == true)
                                {
                                    this.chkMif_Checked(null, null);
                                }
                                if (this.chkCmif.IsChecked == true)
                                {
                                    this.chkCmif_Checked(null, null);
                                }
                            }));
                    }
                    catch
                    {
                    }
                });
            this.renderChartThread.Start();
        }

        /// <summary>
        /// Collapses a non-empty selection to the first row, and sets the index to -1 when nothing
        /// is selected.
        /// </summary>
        void SetDefaultSelectedOfDataGrid(DataGrid dg)
        {
            if (dg.SelectedItems != null && dg.SelectedItems.Count > 0)
            {
                dg.SelectedIndex = 0;
            }
            else
            {
                dg.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Any failure (box unchecked, no parameters, no data, or DH_FRFSum returning false) ends
        /// with SetSumData receiving null data.
        /// </summary>
        private void chkSum_Checked(object sender, RoutedEventArgs e)
        {
            bool bSuccess = false;

            if (this.chkSum.IsChecked == true)
            {
                GetCalData();
                int[] iParam = GetParam();
                // GetParam returns null only when there is no file; otherwise it returns three
                // values.
                if (iParam != null && iParam.Length == 3)
                {
                    if (yData != null && yData.Length > 0)
                    {
                        

                        double[] sumData = null;
                        if (Polylscf.DH_FRFSum(iParam, yData, out sumData))
                        {

                            this.freqControl.SetSumData(xData, sumData);
                            bSuccess = true;
                        }
                        
                        sumData = null;
                    }
                    
                }
            }

            if (!bSuccess)
            {
                this.freqControl.SetSumData(xData, null);
            }
        }

        /// <summary>
        /// Follows the same pattern as the sum overlay: data, then parameters, then DH_MIF; null is
        /// passed to SetMIFData on any failure.
        /// </summary>
        private void chkMif_Checked(object sender, RoutedEventArgs e)
        {
            bool bSuccess = false;
           

            if (this.chkMif.IsChecked == true)
            {
                GetCalData();
                int[] iParam = GetParam();
                if (iParam != null && iParam.Length == 3)
                {
                    if (yData != null && yData.Length > 0)
                    {
                        
                        double[] mifData = null;
                        if (Polylscf.DH_MIF(iParam, yData, out mifData))
                        {
                            this.freqControl.SetMIFData(xData, mifData);
                            bSuccess = true;
                        }
                        
                        mifData = null;
                    }
                    
                }
            }

            if (!bSuccess)
            {
                this.freqControl.SetMIFData(xData, null);
            }
        }

        /// <summary>
        /// Unlike the other overlays, success is judged by a non-empty output array, not by a
        /// return value.
        /// </summary>
        private void chkCmif_Checked(object sender, RoutedEventArgs e)
        {
            bool bSuccess = false;
            

            if (this.chkCmif.IsChecked == true)
            {
                GetCalData();
                int[] iParam = GetParam();
                if (iParam != null && iParam.Length == 3)
                {
                    if (yData != null && yData.Length > 0)
                    {
                        int normal_flag = 0;

                        
                        
                        double[] cmifData = null;
                        // normal_flag starts at 0 and is passed by reference; its value after the
                        // call is not used.
                        Polylscf.DH_CMIF(iParam, yData, ref normal_flag, out cmifData);
                        if (cmifData != null && cmifData.Length > 0)
                        {
                            this.freqControl.SetCMIFData(xData, cmifData);
                            bSuccess = true;
                        }
                        
                        cmifData = null;
                    }
                    
                }
            }

            if (!bSuccess)
            {
                this.freqControl.SetCMIFData(xData, null);
            }
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        private void GetCalData()
        {
            // With no file or no channels nothing is loaded, and xData and yData keep the values
            // from the last call.
            if ((null == CurrentDataFile) || (null == CurrentDataFile.Tunnels) || (0 == CurrentDataFile.Tunnels.Count))
            {
                return;
            }
            // Every channel of the file whose Data is null is loaded, not only the selected ones.
            foreach (Tunnel t in CurrentDataFile.Tunnels)
            {
                if (t.Data == null)//采用数据文件中的数据
                {
                    DataFile.LoadData(CurrentDataFile.Path, t);
                }
            }
            // These values go to the shared ModelData.ST, and BlockSize is taken from the first
            // channel; GetParam later reads BlockSize from here.
            ModelData.ST.Dataposition =freqControl.GetSelectDataPosition();
            ModelData.ST.InputTestNodeCount = CurrentDataFile.InputTestNodeCount;
            ModelData.ST.OutputTestNodeCount = CurrentDataFile.OutputTestNodeCount;
            ModelData.ST.BlockSize = CurrentDataFile.Tunnels[0].BlockSize;
            xData = null;
            // The requested length is BlockSize / 2.56 truncated, starting at offset 0; for
            // example, BlockSize 1024 gives 400.
            CurrentDataFile.GetBlockData("", ModelData.ST.Dataposition.BlockIndex, 0, (long)(ModelData.ST.BlockSize / 2.56f), false, out xData, out yData);
            
           
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        private int[] GetParam()
        {
            if (CurrentDataFile == null)
            {
                return null;
            }
            int iInputFrfNum = CurrentDataFile.InputTestNodeCount;
            int iOutputFrfNum = CurrentDataFile.OutputTestNodeCount;

            // The smaller count goes first; for example, 4 inputs and 2 outputs give {2, 4, …}.
            if (CurrentDataFile.InputTestNodeCount > CurrentDataFile.OutputTestNodeCount)
            {
                iInputFrfNum = CurrentDataFile.OutputTestNodeCount;
                iOutputFrfNum = CurrentDataFile.InputTestNodeCount;
            }
            ModelData.ST.Dataposition = freqControl.GetSelectDataPosition();
            // The third value is one more than the length GetCalData requested; for example,
            // BlockSize 1024 gives 400 + 1 = 401. It uses the BlockSize left by the most recent
            // GetCalData.
            int[] iParam = { iInputFrfNum, iOutputFrfNum, (int)(ModelData.ST.BlockSize / 2.56f) + 1 };
            return iParam;
        }
        public void Dispose()
        {
            // Only freqControl is disposed here.
            this.freqControl.Dispose();
        }
    }
}
