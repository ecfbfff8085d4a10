/*
 * Shows the frequency-response signals of the current data source in a multi-select grid and plots
 * the selected rows in freqControl. It can also overlay a sum, MIF or CMIF curve, computed by
 * Algorithm.Polylscf from all blocks of the data source. Loading pulls Util.CurrentDataSource into
 * DataSource, whose setter rebinds the grid; selection changes and data changes both rerun
 * whichever indicator boxes are checked. Each indicator calculation calls GetCalData and then
 * GetParam, and both write the chart's selected range into the shared
 * ModalResourceData.DataPosition, which Unloaded also updates. DestinationData groups the arrays
 * of one fit result.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Display;
using Algorithm;
using System.Numerics;
using PelviFen;
using System.Windows.Controls.Primitives;

namespace MilaRix
{
    // 当前点数据
     public struct DestinationData
    {
        /// <summary>
        /// 频率
        /// </summary>
        public double[] Freq;
        /// <summary>
        /// 阻尼
        /// </summary>
        public double[] Damp;
        /// <summary>
        /// 各测量点对应的留数
        /// </summary>
        public double[] ChooseFreq;
        /// <summary>
        /// 参考点拟和数据-实数部
        /// </summary>
        public double[] RefZxre;
        /// <summary>
        /// 参考点拟和数据-虚数部
        /// </summary>
        public double[] RefZxim;
        /// <summary>
        /// 参考点保存数据-实数部
        /// </summary>
        public double[] Zxre;
        /// <summary>
        /// 参考点保存数据-虚数部
        /// </summary>
        public double[] Zxim;
         /// <summary>
         /// 拟和数据-实数部
         /// </summary>
        public double[] FitFRFre;
        /// <summary>
        /// 拟和数据-虚数部
        /// </summary>
        public double[] FitFRFim;
         /// <summary>
         /// 拟和数据-幅值
         /// </summary>
        public double[] FitFRFamp;
        /// <summary>
        /// 拟和数据-相位
        /// </summary>
        public double[] FitFRFphase;

        /// <summary>
        /// These four arrays are not cleared by Reset and are not compared by the == and !=
        /// operators.
        /// </summary>
        public double[] NormVibRe;
        public double[] NormVibIm;
        public double[] Mass;
        public double[] Rigid;
        /// <summary>
        /// Sets the eleven documented arrays to null, dropping the references to a previous result.
        /// </summary>
        internal void Reset()
        {
            this.ChooseFreq = null;
            this.Damp = null;
            this.Freq = null;
            this.RefZxre = null;
            this.RefZxim = null;
            this.Zxre = null;
            this.Zxim = null;
            this.FitFRFre = null;
            this.FitFRFim = null;
            this.FitFRFamp = null;
            this.FitFRFphase = null;
        }
        /// <summary>
        /// Compares array references, not contents: two values are equal only when each of the
        /// eleven fields points to the same array or both are null, so separately computed arrays
        /// holding equal numbers compare unequal.
        /// </summary>
        public static bool operator ==(DestinationData left, DestinationData right)
        {
            return left.Freq == right.Freq
                 && left.Damp == right.Damp
                 && left.ChooseFreq == right.ChooseFreq
                 && left.RefZxre == right.RefZxre
                 && left.RefZxim == right.RefZxim
                 && left.Zxre == right.Zxre
                 && left.Zxim == right.Zxim
                 && left.FitFRFre == right.FitFRFre
                 && left.FitFRFim == right.FitFRFim
                 && left.FitFRFamp == right.FitFRFamp
                 && left.FitFRFphase == right.FitFRFphase;
        }

        /// <summary>
        /// Exact negation of ==: true as soon as any of the eleven fields refers to a different
        /// array.
        /// </summary>
        public static bool operator !=(DestinationData left, DestinationData right)
        {
            return left.Freq != right.Freq
                || left.Damp != right.Damp
                || left.ChooseFreq != right.ChooseFreq
                || left.RefZxre != right.RefZxre
                || left.RefZxim != right.RefZxim
                || left.Zxre != right.Zxre
                || left.Zxim != right.Zxim
                || left.FitFRFre != right.FitFRFre
                || left.FitFRFim != right.FitFRFim
                || left.FitFRFamp != right.FitFRFamp
                || left.FitFRFphase != right.FitFRFphase;
        }

        /// <summary>
        /// Falls back to ValueType equality, which looks at all fifteen fields, including the four
        /// that == leaves out.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
    public partial class SelectFreqList : UserControl, IDisposable
    {
        /// <summary>
        /// Callback run by the image-calculation button; when it is null the click does nothing.
        /// </summary>
        public Action ProcessStabileImageCal;
        public SelectFreqList()
        {
            InitializeComponent();
            this.txtLine.Text = ObdeVio.MultiLanguage.GetText(4828);
            this.txtMeasureInfo.Text = ObdeVio.MultiLanguage.GetText(4827);
            freqControl.InitControl(true, true);
            dgMeasureInfo.AddSelectionEvent(dgMeasureInfo_SelectionChanged);
            // Extended selection lets the user pick several rows; each selected row becomes one
            // plotted signal.
            dgMeasureInfo.SelectionMode = DataGridSelectionMode.Extended;
            this.Loaded += new RoutedEventHandler(PolyLSCFView_Loaded);
            this.Unloaded += new RoutedEventHandler(PolyLSCFView_Unloaded);
        }
        /// <summary>
        /// True until the first Loaded, so the first load always reassigns the data source even if
        /// the field already holds the shared one.
        /// </summary>
        private bool isFirstLoad = true;
        /// <summary>
        /// Frequency axis and complex block data filled by GetCalData and read by the three
        /// indicator handlers; they keep their previous contents when the data source is null or
        /// empty.
        /// </summary>
        private double[] xData;
        private Algorithm.dcomplex[] yData;
        private System.Collections.Generic.List<SignalModel> dataSource;
        internal System.Collections.Generic.List<SignalModel> DataSource
        {
            get { return this.dataSource; }
            // Rebinding runs only once the control is loaded; the Loaded handler assigns the
            // property again on the first load, which then runs DataFileChanged.
            set
            {
                this.dataSource = value;
                    if (this.IsLoaded)
                    {
                        DataFileChanged();
                    }
            }
        }

        internal void SetStyleParamter(Display.StyleParamter paramter)
        {
            this.freqControl.ParamChange(paramter);
        }

        /// <summary>
        /// Stores the chart's selected range in the shared DataPosition so the range survives after
        /// this view leaves the visual tree.
        /// </summary>
        private void PolyLSCFView_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.freqControl != null)
            {
                PelviFen.ModelService.ST.ModalResourceData.DataPosition = this.freqControl.SelectRange;
            }
        }

        /// <summary>
        /// Reassigns DataSource on the first load, or when Util.CurrentDataSource is a different
        /// list reference, which refreshes the grid through the setter.
        /// </summary>
        private void PolyLSCFView_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.isFirstLoad || this.DataSource != Util.CurrentDataSource)
            {
                this.DataSource = Util.CurrentDataSource;
                this.isFirstLoad = false;
            }
        }

        /// <summary>
        /// Clearing ItemsSource first means assigning the same list again still rebinds the grid.
        /// With the P_LSCF method the CMIF box is hidden and all three indicator boxes are
        /// unchecked; otherwise each checked indicator is recomputed by calling its handler
        /// directly with null arguments, which the handlers ignore.
        /// </summary>
        private void DataFileChanged()
        {
            this.dgMeasureInfo.ItemsSource = null;
            if (this.dataSource != null)
            {
                this.dgMeasureInfo.ItemsSource = this.dataSource;
                if (Util.UModalMethod == PelviFen.ModalMethod.P_LSCF)
                {
                    chkCmif.Visibility = Visibility.Collapsed;
                    if (this.chkSum.IsChecked == true) this.chkSum.IsChecked = false;
                    if (this.chkMif.IsChecked == true) this.chkMif.IsChecked = false;
                    if (this.chkCmif.IsChecked == true) this.chkCmif.IsChecked = false;
                }
                else
                {
                    chkCmif.Visibility = Visibility.Visible;
                    if (this.chkSum.IsChecked == true) this.chkSum_Checked(null, null);
                    if (this.chkMif.IsChecked == true) this.chkMif_Checked(null, null);
                    if (this.chkCmif.IsChecked == true) this.chkCmif_Checked(null, null);
                }
            }
        }
        public void ParamChange(Display.StyleParamter styleParam)
        {
            freqControl.ParamChange(styleParam);
        }
        public void RefreshParam()
        {
            freqControl.RefreshParam();
        }

        private void btnImageCal_Click(object sender, RoutedEventArgs e)
        {
            if (this.ProcessStabileImageCal != null) this.ProcessStabileImageCal();
        }

        /// <summary>
        /// A missing or empty selection, or no data source, passes an empty array so the chart
        /// shows no signals. Otherwise the selected rows become their Signal objects in selection
        /// order, are plotted, and the checked indicator curves are recomputed.
        /// </summary>
        private void dgMeasureInfo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.dgMeasureInfo.SelectItems == null || this.dgMeasureInfo.SelectItems.Count == 0 || this.dataSource == null)
            {
                this.freqControl.AddSignal(new Signal[0]);
            }
            else
            {
                Signal[] selectSignalArray = new Signal[this.dgMeasureInfo.SelectItems.Count];
                for (int i = 0; i < selectSignalArray.Length; ++i)
                {
                    selectSignalArray[i] = (this.dgMeasureInfo.SelectItems[i] as SignalModel).Signal;
                }
                this.freqControl.AddSignal(selectSignalArray);
                if (this.chkSum.IsChecked == true) this.chkSum_Checked(null, null);
                if (this.chkMif.IsChecked == true) this.chkMif_Checked(null, null);
                if (this.chkCmif.IsChecked == true) this.chkCmif_Checked(null, null);
            }
        }

        /// <summary>
        /// Selects the first row when any row is selected, otherwise clears the selection.
        /// </summary>
        private void SetDefaultSelectedOfDataGrid(DataGrid dg)
        {
            if (dg.SelectedItems != null && dg.SelectedItems.Count > 0) dg.SelectedIndex = 0;
            else dg.SelectedIndex = -1;
        }

        /// <summary>
        /// Serves as the Checked handler and is also called directly. It reloads all block data,
        /// and when GetParam yields three values and data exists, asks DH_FRFSum for the sum curve;
        /// an unchecked box, missing data or a false return passes null to clear the sum curve.
        /// </summary>
        private void chkSum_Checked(object sender, RoutedEventArgs e)
        {
            bool res = false;
            if (this.chkSum.IsChecked == true)
            {
                this.GetCalData();
                int[] param = this.GetParam();
                if (param != null && param.Length == 3 && yData != null && yData.Length > 0)
                {
                    double[] retData = null;
                    if (Algorithm.Polylscf.DH_FRFSum(param, yData, out retData))
                    {
                        freqControl.SetSumData(xData, retData);
                        res = true;
                    }
                    retData = null;
                }
                param = null;
            }
            if (!res)
            {
                freqControl.SetSumData(xData, null);
            }
        }

        /// <summary>
        /// Same flow as chkSum_Checked, using DH_MIF and the MIF curve.
        /// </summary>
        private void chkMif_Checked(object sender, RoutedEventArgs e)
        {
            bool res = false;
            if (this.chkMif.IsChecked == true)
            {
                this.GetCalData();
                int[] param = this.GetParam();
                if (param != null && param.Length == 3 && yData != null && yData.Length > 0)
                {
                    double[] retData = null;
                    if (Algorithm.Polylscf.DH_MIF(param, yData, out retData))
                    {
                        freqControl.SetMIFData(xData, retData);
                        res = true;
                    }
                    retData = null;
                }
                param = null;
            }
            if (!res)
            {
                freqControl.SetMIFData(xData, null);
            }
        }

        /// <summary>
        /// Same flow as chkSum_Checked with DH_CMIF, except that success is judged by a non-empty
        /// result array instead of a return value; the rank output is not used here.
        /// </summary>
        private void chkCmif_Checked(object sender, RoutedEventArgs e)
        {
            bool res = false;
            if (this.chkCmif.IsChecked == true)
            {
                this.GetCalData();
                int[] param = this.GetParam();
                if (param != null && param.Length == 3 && yData != null && yData.Length > 0)
                {
                    int rank = 0;
                    double[] retData = null;
                    Algorithm.Polylscf.DH_CMIF(param, yData, ref rank, out retData);
                    if (retData != null && retData.Length > 0)
                    {
                        freqControl.SetCMIFData(xData, retData);
                        res = true;
                    }
                    retData = null;
                }
                param = null;
            }
            if (!res)
            {
                freqControl.SetCMIFData(xData, null);
            }
        }

        /// <summary>
        /// Writes the chart's selected range to DataPosition, then reloads xData and yData from all
        /// blocks, passing count = (int)(blockSize / 2.56) + 1 from the first signal; a block size
        /// of 1000 gives (int)390.625 + 1 = 391. The float axis is converted to double for the
        /// chart.
        /// </summary>
        private void GetCalData()
        {
            if (dataSource == null || dataSource.Count == 0)
            {
                return;
            }

            PelviFen.ModelService.ST.ModalResourceData.DataPosition = this.freqControl.GetSelectDataPosition();
            int count = (int)(dataSource[0].Signal.GetAnalysisBlockSize() / 2.56f) + 1;
            float[] xDatai = null;
            Util.GetAllBlockData(dataSource, 0, count, out xDatai, out yData);
            xData = ObdeVio.ExtFun.ToDouble(xDatai);
        }

        /// <summary>
        /// Builds the three-value array used by the Polylscf calls: the smaller and larger of the
        /// input and output node counts, then (int)(block size / 2.56) + 1. With 4 input nodes, 2
        /// output nodes and block size 2048 the result is {2, 4, 801}.
        /// </summary>
        private int[] GetParam()
        {
            int yBeg = Util.InputNodeCount(dataSource);
            int yEnd = Util.OutputNodeCount(dataSource);
            if (yBeg > yEnd)
            {
                int temp = yBeg;
                yBeg = yEnd;
                yEnd = temp;
            }
            PelviFen.ModelService.ST.ModalResourceData.DataPosition = this.freqControl.GetSelectDataPosition();
            int[] res = new int[] { yBeg, yEnd, (int)(Util.GetBlockSize(dataSource) / 2.56f) + 1 };
            return res;
        }

        /// <summary>
        /// Clears the grid's child elements and item binding, then disposes the chart.
        /// </summary>
        public void Dispose()
        {
            this.grid1.Children.Clear();
            this.dgMeasureInfo.ItemsSource = null;
            this.freqControl.Dispose();
        }
    }
}
