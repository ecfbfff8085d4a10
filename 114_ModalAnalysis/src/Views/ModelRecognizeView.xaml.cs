/*
 * Shows EFDD results for an EFDDParamsIn taken from the DataContext and lets the user pick
 * frequencies on a chart. The constructor collects the four legend rectangles, legend texts and
 * value texts into arrays indexed by channel. It also subscribes to dbChat's SelectFreq and
 * RemoveFreq events, which add or remove FreqencyNode entries in FreqSelection by spectrum index.
 * On load, Draw returns early until eigenvalues are calculated. It then sets legend colours for up
 * to four channels and hands per-channel slices of DB to ControlHelper.AddLineForSelectFreq. The
 * remaining handlers forward to the model: computing vectors, saving parameters, deleting, showing
 * SVD values for the current frequency, and showing phase details. The two Action fields let the
 * host switch to other views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using FenbeVel;

namespace ModalAnalysis.Views
{
    /// <summary>
    /// ModelRecognizeView.xaml 的交互逻辑
    /// </summary>
    public partial class ModelRecognizeView
    {
        /// <summary>
        /// Four slots, because at most four channels are ever displayed; slot i belongs to channel
        /// i.
        /// </summary>
        private readonly Rectangle[] rectLegends = new Rectangle[4];
        private readonly TextBlock[] legendTextBlocks = new TextBlock[4];
        private readonly TextBlock[] fftValues = new TextBlock[4];
        public ModelRecognizeView()
        {
            InitializeComponent();
            rectLegends[0] = legendRectangle0;
            rectLegends[1] = legendRectangle1;
            rectLegends[2] = legendRectangle2;
            rectLegends[3] = legendRectangle3;
            legendTextBlocks[0] = legendTextBlock0;
            legendTextBlocks[1] = legendTextBlock1;
            legendTextBlocks[2] = legendTextBlock2;
            legendTextBlocks[3] = legendTextBlock3;

            fftValues[0] = fftValue0;
            fftValues[1] = fftValue1;
            fftValues[2] = fftValue2;
            fftValues[3] = fftValue3;

            this.dbChat.SelectFreq += dbChat_SelectFreq;
            this.dbChat.RemoveFreq += dbChat_RemoveFreq;
        }
        void dbChat_RemoveFreq(int obj)
        {
            QUANOFEN.FreqencyNode selected = null;
            // Linear search by spectrum index. Only the first match is removed, and nothing
            // happens if no node has that index.
            foreach (var item in this.EFDDModel.FreqSelection)
            {
                if(item.Index == obj)
                {
                    selected = item;
                    break;
                }
            }
            if(selected != null)
            {
                this.EFDDModel.FreqSelection.Remove(selected);
            }
        }

        //已选中的频率不重复添加
        void dbChat_SelectFreq(int obj)
        {
            // Ignores indices outside XFFTData. For example, with 1024 frequency points an index
            // of 1024 or -1 is rejected.
            if(obj < 0 || obj >= this.EFDDModel.XFFTData.Length)
            {
                return;
            }
            // A frequency already selected at this index is not added a second time.
            foreach (var item in this.EFDDModel.FreqSelection)
            {
                if(item.Index == obj)
                {
                    return;
                }
            }
            double freq = this.EFDDModel.XFFTData[obj];
            // The node stores both the spectrum index and the frequency value at that index.
            var selected = new QUANOFEN.FreqencyNode { Index = obj, Freqency = freq };
            this.EFDDModel.FreqSelection.Add(selected);
        }
        public void ClearChart()
        {
        }
        /// <summary>
        /// 模型数据，从父窗口传递
        /// </summary>
        private EFDDParamsIn EFDDModel
        {
            get
            {
                // Read from DataContext on every access and null when DataContext is not an
                // EFDDParamsIn. The handlers below use it without a null check, so DataContext
                // must be set before they run.
                return this.DataContext as EFDDParamsIn;
            }
        }
        public void ParamChange(Display.StyleParamter styleParam)
        {
            this.dbChat.SetStyleParamter(styleParam);
        }

        private void btnSelfRelation_Click(object sender, RoutedEventArgs e)
        {
            // Invoked only when the host has attached a handler; otherwise the click does nothing.
            if (this.ChangeToSelfRelation != null)
            {
                this.ChangeToSelfRelation();
            }
        }

        private void btnDampingValidation_Click(object sender, RoutedEventArgs e)
        {
            if (this.ChangeToDampingValidation != null)
            {
                this.ChangeToDampingValidation();
            }
        }

        /// <summary>
        /// Public delegates that the host assigns to switch views when the corresponding button is
        /// clicked.
        /// </summary>
        public Action ChangeToSelfRelation;
        public Action ChangeToDampingValidation;

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Draw();
        }

        private void Draw()
        {
            // Nothing is drawn and the legends keep their initial state until the model reports
            // its eigenvalues as calculated.
            if (!this.EFDDModel.IsEigValueCalculated)
            {
                return;
            }
            var serials = new List<QUANOFEN.SerialData>();
            var pens = new List<Pen>();

            // Runs over the first min(SignalsCount, 4) channels. DB holds the channels end to end,
            // each SingleOutDataLength long. For example, with length 513, channel 2 starts at
            // offset 1026.
            for (int channelId = 0; channelId < this.EFDDModel.SignalsCount && channelId < 4; channelId++)
            {
                long len = this.EFDDModel.SingleOutDataLength;
                var yValues = new double[len];
                Array.Copy(this.EFDDModel.DB, channelId * len, yValues, 0, len);
                var dataSerial = new QUANOFEN.SerialData(this.EFDDModel.XFFTData, yValues, 512);
                serials.Add(dataSerial);
                // The channel's SignalColors entry selects the brush through
                // ElriTix.GetColorBrush. Only that brush is used afterwards, to fill the legend
                // rectangle.
                int ch = this.EFDDModel.SignalColors[channelId];
                var pen = new Pen(ElriTix.GetColorBrush(ch), 1);
                pens.Add(pen);
            }
            for (int i = 0; i < 4; i++)
            {
                Rectangle rect = this.rectLegends[i];
                TextBlock tb = this.legendTextBlocks[i];
                // ReSharper disable once ComplexConditionExpression
                if(pens.Count < i + 1)
                {
                    tb.Visibility = rect.Visibility = Visibility.Hidden;
                }
                else
                {
                    rect.Visibility = tb.Visibility = Visibility.Visible;
                    rect.Fill = pens[i].Brush;
                }
            }

            var tunnels = new List<Tunnel>();
            List<float[]> xFFTData, yFFTData;
            // If no consistent set of lines is produced, the chart receives no lines.
            if (!this.GetDisplayLines(out tunnels,out xFFTData,out yFFTData))
            {
                return;
            }
            ControlHelper.AddLineForSelectFreq(this.dbChat, tunnels, xFFTData, yFFTData, this.EFDDModel.FFTSize);
        }
        bool GetDisplayLines(out List<Tunnel> tunnels, out List<float[]> xData, out List<float[]> yData)
        {
            tunnels = new List<Tunnel>();
            xData = new List<float[]>();
            yData = new List<float[]>();
            // Slices DB the same way as Draw and converts each slice to float with
            // ExtFun.ToSingle. Tunnel i of the current data file is paired with channel i, and
            // every channel gets its own converted copy of XFFTData.
            for (int i = 0; i < this.EFDDModel.SignalsCount && i < 4; i++)
            {
                tunnels.Add(this.EFDDModel.CurrentDataFile.Tunnels[i]);
                xData.Add(ObdeVio.ExtFun.ToSingle(this.EFDDModel.XFFTData));
                long len = this.EFDDModel.SingleOutDataLength;
                var yValues = new double[len];
                Array.Copy(this.EFDDModel.DB, i * len, yValues, 0, len);
                yData.Add(ObdeVio.ExtFun.ToSingle(yValues));
            }
            // True only when at least one channel was added and all three lists have the same
            // count. With SignalsCount 0 the result is false.
            return tunnels.Count > 0 && tunnels.Count == xData.Count && yData.Count == xData.Count;
        }
        private void getVecButton_Click(object sender, RoutedEventArgs e)
        {
            // A message is shown only when TryGetVec reports failure.
            if(!this.EFDDModel.TryGetVec())
            {
                DHMsgBox.Show(ObdeVio.MultiLanguage.GetText(19572));
            }
        }

        private void saveParamsFileButton_Click(object sender, RoutedEventArgs e)
        {
            ZalneBex.ModelParamFileInfo paramFileInfo = this.EFDDModel.GetParams();
            // Without parameters from the model there is nothing to save, so no dialog is opened.
            if (paramFileInfo == null)
            {
                return;
            }
            string newFilePath = null;
            // The suggested location combines MAGlobal.ST.ProjectPath with a localized file name.
            // The file is written, and a message shown, only if SaveFile leaves newFilePath
            // non-null.
            WpfUtil.SaveFile(4814,System.IO.Path.Combine(MAGlobal.ST.ProjectPath,ObdeVio.MultiLanguage.GetText(4438)),ref newFilePath);
            if(newFilePath != null)
            {
                ZalneBex.ModelParamFile.Write(newFilePath, paramFileInfo);
                DHMsgBox.Show(7002);
            }
        }

        private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                // The Delete key is forwarded to the model. e.Handled is not set, so the key event
                // continues its normal routing.
                this.EFDDModel.Delete();
            }
        }

        private void freq_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no current frequency, the details panel is hidden and no values are updated.
            if(this.EFDDModel.FreqSelecting == null)
            {
                this.freqDetailsUG.Visibility = Visibility.Hidden;
                return;
            }
            this.freqDetailsUG.Visibility = Visibility.Visible;
            for (int i = 0; i < 4; i++)
            {
                TextBlock tb = this.fftValues[i];
                // ReSharper disable once ComplexConditionExpression
                if (i + 1 > this.EFDDModel.SignalsCount)
                {
                    tb.Visibility = Visibility.Hidden;
                }
                else
                {
                    tb.Visibility = Visibility.Visible;
                    // Looks up the value at the selected node's index for channel i and formats it
                    // to three decimals, e.g. "SVD 1#: -12.345". The frequency text is rewritten
                    // on each visible pass with the same value and stays untouched when there are
                    // no channels.
                    double db = this.EFDDModel.GetDBValue(this.EFDDModel.FreqSelecting.Index, i);
                    string fmt = "f3";
                    tb.Text = string.Format("SVD {0}#: {1}", i + 1, db.ToString(fmt));
                    this.freqTextBlock.Text = string.Format("Frequency: {0}", this.EFDDModel.FreqSelecting.Freqency.ToString(fmt));
                }
            }
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Fetches parameters afresh on every double-click and needs ModeScfcPhase. The
            // selected row index and the row count of dgPhase are passed along with the
            // parameters.
            ZalneBex.ModelParamFileInfo paramFileInfo = this.EFDDModel.GetParams();
            if(paramFileInfo == null || paramFileInfo.ModeScfcPhase == null)
            {
                return;
            }
            ControlHelper.ShowPhaseDetial(paramFileInfo.ModeScfcPhase, paramFileInfo.ModelExperMethod, paramFileInfo.Nii,
                paramFileInfo.Noo, this.dgPhase.SelectedIndex, this.dgPhase.Items.Count);
        }
    }
}
