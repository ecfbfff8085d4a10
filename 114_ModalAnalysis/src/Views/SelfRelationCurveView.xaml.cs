/*
 * User control that pairs freqDataGrid, a grid of frequency nodes, with the corrDataChat chart.
 * Selecting a node asks the EFDDParamsIn held in DataContext to compute that node's correlation
 * data and then draws it. Clearing the selection calls ClearChart instead. The selected node's
 * ParametersChanged event is subscribed while it stays selected, so editing its parameters
 * recomputes and redraws the chart. RenderChart is virtual, so subclasses can plot other series
 * from the same node.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using ObdeVio;
using QUANOFEN;
using System.Windows.Media.Media3D;

namespace ModalAnalysis.Views
{
    public partial class SelfRelationCurveView : UserControl
    {
        protected SerialDataChat drawingChart;
        public SelfRelationCurveView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 清空视图
        /// </summary>
        public virtual void ClearChart()
        {
        }

        /// <summary>
        /// Null when DataContext is not an EFDDParamsIn, and then Update and RenderChart throw. The
        /// DataContext must therefore be set before a node is selected.
        /// </summary>
        protected EFDDParamsIn EFDDModel
        {
            get{ return this.DataContext as EFDDParamsIn; }
        }
        
        /// <summary>
        /// 调整视图样式
        /// </summary>
        /// <param name="styleParam"></param>
        public virtual void ParamChange(Display.StyleParamter styleParam)
        {
            this.corrDataChat.SetStyleParamter(styleParam);
        }

        protected string FreqTitle
        {
            get { return this.tbFreq.Text; }
            set 
            {
                this.tbFreq.Text = value;
            }
        }

        protected string ParamTitle
        {
            get { return this.tbParam.Text; }
            set { this.tbParam.Text = value; }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
             // Draws whatever row is selected once the control has loaded. The null arguments skip
             // the subscription bookkeeping.
             freq_SelectionChanged(null,null);
        }

        /// <summary>
        /// 绘制图形
        /// </summary>
        /// <param name="fn"></param>
        protected virtual void RenderChart(FreqencyNode fn)
        {
            // Skips drawing until eigenvalues are calculated and the node has correlation data,
            // and leaves the chart as it is.
            if (!this.EFDDModel.IsEigValueCalculated ||
                fn == null ||
                fn.CorrData == null)
                return;

            double[] dXData = this.EFDDModel.XFFTData;
            double[] dCorrData = fn.CorrData;

            SerialData sd = new SerialData(dXData, dCorrData, 1024);
            Pen pen = new Pen(Brushes.Red, 1);

            List<Tunnel> tunnels = new List<Tunnel>();
            List<float[]> xDataList = new List<float[]>();
            List<float[]> yDataList = new List<float[]>();

            tunnels.Add(this.EFDDModel.CurrentDataFile.Tunnels[0]);
            xDataList.Add(ExtFun.ToSingle(dXData));
            yDataList.Add(ExtFun.ToSingle(dCorrData));
            // Plots the first tunnel's correlation against the FFT x data, and passes FFTSize and
            // the node's start and end time indices along with it.
            ControlHelper.AddLineForGrid(this.corrDataChat
                , tunnels, xDataList, yDataList, this.EFDDModel.FFTSize, fn.TimeStartIndex, fn.TimeEndIndex);
        }

        private void freq_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Subscriptions are kept up to date even before load, so a node selected early can
            // still trigger redraws later.
            ProcessParametersChangedEvent(e);

            if (this.IsLoaded == false)
                return;
            FreqencyNode fn = this.freqDataGrid.SelectedItem as FreqencyNode;
            this.Update(fn);
        }

        private void Update(FreqencyNode fn)
        {
            if (fn != null)
            {
                bool ret = this.EFDDModel.CaculateCorrData(fn);
                // When the calculation reports failure, nothing is drawn and the chart keeps what
                // it showed.
                if (!ret)
                    return;

                this.RenderChart(fn);
            }
            else
            {
                ClearChart();
            }
        }

        private void ProcessParametersChangedEvent(SelectionChangedEventArgs e)
        {
            if (e == null)
                return;
            // Handlers come off nodes that are no longer selected, so only the selected node can
            // trigger a redraw.
            foreach (FreqencyNode fn in e.RemovedItems)
            {
                fn.ParametersChanged -= new Action(OnParametersChanged);
            }
            foreach (FreqencyNode fn in e.AddedItems)
            {
                fn.ParametersChanged += new Action(OnParametersChanged);
            }
        }

        private void OnParametersChanged()
        {
            FreqencyNode fn = this.freqDataGrid.SelectedItem as FreqencyNode;
            this.Update(fn);
        }
    }
}
