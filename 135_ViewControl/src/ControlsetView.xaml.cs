/*
 * A WPF user control that shows two charts, one for input and one for output spectrum signals,
 * driven by the NormalModesModel passed to the constructor. On load it finishes the model's
 * parameter setup and subscribes to its events. Only if both sides have a selected spectrum signal
 * does it clear data, prepare sampling and bind the two multi-select combo boxes. Any combo-box
 * selection change, and any model change named InputSelected or OutputSelected, goes through
 * DisplaySignal, which maps the chosen items to signals and redraws the matching chart. The read
 * button writes the model's output response to a timestamped .DHMP file, and unloading detaches
 * from the model instance captured on load.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using ZalneBex;
using FenbeVel;
using Display;
using ObdeVio;
using System.Linq;
using Algorithm;
using System.ComponentModel;

namespace ViewControl
{
    /// <summary>
    /// ControlSetView.xaml 的交互逻辑
    /// </summary>
    public partial class ControlSetView : UserControl, IDisposable
    {
        #region 2016年3月17日
        private const int MaxCount = 20;
        #endregion

        /// <summary>
        /// Index into nmm.InputSignals used on load for the initial input selection; no code in
        /// this class assigns it, so it stays 0 and picks the first entry.
        /// </summary>
        private int inIdx;
        /// <summary>
        /// Same as inIdx, for nmm.OutputSignals on load.
        /// </summary>
        private int outIdx;

        #region 2016年3月17日
        /// <summary>
        /// One-pixel pen whose brush RefreshChart keeps matched to the colour of the model's
        /// selected output signal.
        /// </summary>
        System.Windows.Media.Pen drawingPen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.White, 1);
        #endregion
        /// <summary>
        /// The model is only stored here; UserControl_Loaded is what uses it, so it depends on nmm
        /// being set by this constructor.
        /// </summary>
        public ControlSetView(NormalModesModel model)
        {
            InitializeComponent();



            // InitChat reads each hosted control's Handle and ClientRectangle, so it has to run
            // after InitializeComponent has created wfInputControl and wfOutputControl.
            InitChat(wfInputControl);
            InitChat(wfOutputControl);
            nmm = model;
        }

        /// <summary>
        /// Write-only; the same analysis flag is set on both charts so they always agree.
        /// </summary>
        public bool IsAnalysis
        {
            set
            {
                this.wfInputControl.GetChat().m_isAnalysisChat = value;
                this.wfOutputControl.GetChat().m_isAnalysisChat = value;
            }
        }

        /// <summary>
        /// A null style is ignored; otherwise both charts get the style and this control's
        /// foreground takes the style's X-axis colour.
        /// </summary>
        public void OnStyleChanged(Display.StyleParamter sp)
        {
            if (sp != null)
            {
                this.wfInputControl.GetChat().SetStyleParam(sp);
                this.wfOutputControl.GetChat().SetStyleParam(sp);
                this.Foreground = ElriTix.GetColorBrush(sp.ClrXAxis);
            }
        }


        /// <summary>
        /// Prepares only the two charts, not their host controls; the result is true whether or not
        /// either control exists.
        /// </summary>
        public bool PrepareSampleChart(Sample_Info sampleinfo)
        {
            if (wfInputControl != null)
            {
                wfInputControl.GetChat().PrepareSample(sampleinfo);
            }
            if (wfOutputControl != null)
            {
                wfOutputControl.GetChat().PrepareSample(sampleinfo);
            }
            return true;
        }
        /// <summary>
        /// Unlike PrepareSampleChart, this prepares each host control and then its chart, and it
        /// also returns true unconditionally.
        /// </summary>
        public bool PrepareSampleControl(Sample_Info sampleinfo)
        {
            if (wfInputControl != null)
            {
                wfInputControl.PrepareSample(sampleinfo);
                this.wfInputControl.GetChat().PrepareSample(sampleinfo);
            }
            if (wfOutputControl != null)
            {
                wfOutputControl.PrepareSample(sampleinfo);
                this.wfOutputControl.GetChat().PrepareSample(sampleinfo);
            }

            return true;
        }
        /// <summary>
        /// Passes the same freeze state to both charts so input and output always freeze or resume
        /// together.
        /// </summary>
        public void Freeze(bool bFreeze)
        {

            if (wfInputControl != null)
            {
                wfInputControl.Freeze(bFreeze);
            }
            if (wfOutputControl != null)
            {
                wfOutputControl.Freeze(bFreeze);
            }
        }

        public bool EndSample()
        {
            if (wfInputControl != null)
            {
                this.wfInputControl.EndSample();
            }
            if (wfOutputControl != null)
            {
                this.wfOutputControl.EndSample();
            }
            return true;
        }

        private void OnTimer(object sender, EventArgs e)
        {

        }

        #region 按键操作

        /// <summary>
        /// Without an output response there is nothing to save, so nothing happens; otherwise
        /// InitQualityAnalisys runs before the folder dialog, even if the user then cancels.
        /// </summary>
        private void btnDataRead_Click(object sender, RoutedEventArgs e)
        {
            if (nmm.OutputResponse == null)
            {
                return;
            }
            nmm.InitQualityAnalisys();

            string path = FenbeVel.WpfUtil.FolderBrowser(0, string.Empty, false);
            if (!string.IsNullOrEmpty(path))
            {
                // The file name is the current local time as yyyyMMddHHmmss digits plus .DHMP,
                // placed in the chosen folder.
                SaveToFile(string.Format("{0}\\{1}.DHMP", path, DateTime.Now.ToString("yyyyMMddHHmmss")));
            }
        }
        private void btnResultDelete_Click(object sender, RoutedEventArgs e)
        {
            nmm.DeleteCurrentResult();
        }


        #endregion

        #region UI事件
        /// <summary>
        /// FinishParameterSet runs on every load, even when the early return below leaves the
        /// charts empty.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            nmm.FinishParameterSet();


            // The instance is cached so that UserControl_Unloaded detaches from exactly the model
            // subscribed to here.
            cacheNMM = nmm;
            cacheNMM.FFTAmpDataChanged += this.RefreshChart;
            cacheNMM.PropertyChanged += cacheNMM_PropertyChanged;

            // Item sources are cleared first so that, when the check below returns early, both
            // combo boxes are left empty rather than showing old signals.
            cbbInput.ItemsSource = null;
            cbbOuput.ItemsSource = null;

            int iInCount = nmm.InputSpectrumSignals.Count(F => F.SelectedSignal != null);
            int iOutCount = nmm.OutputSpectrumSignals.Count(F => F.SelectedSignal != null);
            // Both sides need at least one spectrum signal with a SelectedSignal; with zero on
            // either side no sampling is prepared.
            if (iInCount <= 0 || iOutCount <= 0)
            {
                return;
            }
            // Data is cleared before PrepareStartSample so the new sample starts from an empty
            // model.
            nmm.ClearData();
            nmm.PrepareStartSample();
            cbbInput.ItemsSource = nmm.InputSignals;
            cbbOuput.ItemsSource = nmm.OutputSignals;
            // Selected signals are set only after ItemsSource is bound; the PropertyChanged
            // handler subscribed above redraws a chart when it sees these property names.
            nmm.InputSelected = nmm.InputSignals[inIdx];
            nmm.OutputSelected = nmm.OutputSignals[outIdx];

            // One list holding index 0 is handed to both combo boxes, so each starts with its
            // first item selected.
            List<int> idxs = new List<int>();
            idxs.Add(0);
            this.cbbInput.SelectedIndexes = idxs;
            this.cbbOuput.SelectedIndexes = idxs;

        }

        /// <summary>
        /// Model properties other than InputSelected and OutputSelected are ignored.
        /// </summary>
        void cacheNMM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "InputSelected")
            {
                DisplaySignal(this.cbbInput, this.wfInputControl, this.nmm.InputSpectrumSignals);
            }
            else if (e.PropertyName == "OutputSelected")
            {
                DisplaySignal(this.cbbOuput, this.wfOutputControl, this.nmm.OutputSpectrumSignals);
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            cacheNMM.ReleaseTrigProcessor();
            cacheNMM.FFTAmpDataChanged -= this.RefreshChart;
            cacheNMM.PropertyChanged -= cacheNMM_PropertyChanged;
        }

        /// <summary>
        /// The array arguments come from the model's FFTAmpDataChanged event; the pen brush is
        /// refreshed only when the model has output signals.
        /// </summary>
        private void RefreshChart(float[] xData, float[] imagdata, float[] ampdata, float[] realdata)
        {

            if (nmm != null && nmm.OutputSignals != null && nmm.OutputSignals.Count > 0)
            {
                System.Windows.Media.Brush brush = FenbeVel.ElriTix.GetColorBrush(nmm.GetOutputSelectedSignal().GetColor());
                // Reference comparison, so the pen's brush is replaced only when GetColorBrush
                // returns a different brush object.
                if (brush != drawingPen.Brush)
                {
                    drawingPen.Brush = brush;
                }
            }
            FillData(xData, realdata, imagdata);
        }

        /// <summary>
        /// A null control is ignored, and every existing line is cleared before the empty-selection
        /// check, so an empty selection leaves a blank chart.
        /// </summary>
        private void ChangeSignal(PreviewControl.CommonChart control, params Algorithm.Signal[] sourceSignal)
        {
            if (control == null)
            {
                return;
            }

            ExtFun.SendCmd(control.GetChat(), Algorithm.ACEnum.CHAT_CLEAR_ALL_LINE, null, null);

            if (sourceSignal == null || sourceSignal.Length == 0)
            {
                return;
            }

            List<PreviewControl.CursorInfo> cursors = new List<PreviewControl.CursorInfo>();
            foreach (var item in sourceSignal)
            {
                PreviewControl.CursorInfo cur = new PreviewControl.CursorInfo();
                // Each shown signal gets its own single-type cursor, so cursors and signals stay
                // in one-to-one order for ShowMultiLine.
                cur.cursortype = (int)Display.CURSOR_TYPE.CURSOR_TYPE_SINGLE;
                cursors.Add(cur);

                // Removing the handler before adding it keeps each signal subscribed exactly once,
                // even when the same signal is shown again.
                item.EventDataChanged -= UpdataSource;
                item.EventDataChanged += UpdataSource;
            }

            control.ShowMultiLine(sourceSignal.ToList(), cursors);
        }

        /// <summary>
        /// 信号数据更新，直接刷新图表
        /// 暂时只刷新图形
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UpdataSource(object sender, Algorithm.DataChangedEventArgs e)
        {
            //图表刷新
            if (e.datachangesignal != null)
            {
                // Both charts are flagged and redrawn for any changed signal, input or output,
                // since the handler does not check which one fired.
                this.wfInputControl.GetChat().m_bRefresChat = true;
                this.wfOutputControl.GetChat().m_bRefresChat = true;
                this.wfInputControl.RefreshChat();
                this.wfOutputControl.RefreshChat();
            }
        }

        private void FillData(float[] xData, float[] realData, float[] magData)
        {
            if (xData == null)
            {
                return;
            }
        }

        private void cbbInput_SelectedItemsChanged(object sender, RoutedEventArgs e)
        {
            // Only a MultiComboBox sender is handled; any other sender is ignored.
            var comboBox = sender as MultiComboBox;
            if (comboBox != null)
            {
                DisplaySignal(comboBox, this.wfInputControl, nmm.InputSpectrumSignals);
            }
        }

        private void cbbOuput_SelectedItemsChanged(object sender, RoutedEventArgs e)
        {
            var comboBox = sender as MultiComboBox;
            if (comboBox != null)
            {
                DisplaySignal(comboBox, this.wfOutputControl, nmm.OutputSpectrumSignals);
            }
        }

        private void DisplaySignal(MultiComboBox mcb, PreviewControl.CommonChart control, List<SpectrumSignal> signalList)
        {
            // The chart is updated only when SelectedItems is non-null, but the display text is
            // updated either way.
            System.Collections.IList items = mcb.SelectedItems;
            if (items != null)
            {
                Signal[] sigs = GetSelectSignal(signalList, items);
                ChangeSignal(control, sigs);
            }
            SetDisplayText(mcb);
        }

        #endregion
        #region 设置图表信号
        /// <summary>
        /// 根据切除的信号设置图表图表显示信号
        /// </summary>
        /// <param name="source"></param>
        /// <param name="selectItems"></param>
        /// <returns></returns>
        private Signal[] GetSelectSignal(List<SpectrumSignal> source, System.Collections.IList selectItems)
        {
            // Only KeyValue entries are kept; anything else in the selection is skipped.
            List<KeyValue> sourceItems = new List<KeyValue>();
            foreach (var item in selectItems)
            {
                if (item is KeyValue)
                {
                    sourceItems.Add((KeyValue)item);
                }
            }

            // Join on Key against the signal ID as text; results follow selection order and
            // unmatched keys drop out. For example, selected keys "3","5" against IDs 5,3 give the
            // signals of 3 then 5.
            Signal[] sourceSignal = (from item in sourceItems
                                     join sourceItem in source
                                     on item.Key equals sourceItem.ID.ToString()
                                     select sourceItem.SelectedSignal).ToArray();
            return sourceSignal;
        }

        /// <summary>
        /// Builds a compact label: the first item's text up to its first '-' is a prefix that is
        /// removed wherever it appears. For example, "A-1","A-2" gives prefix "A-", joins "A-1,A-2"
        /// to "1,2", and shows "A-1,2". An empty selection leaves the text unchanged.
        /// </summary>
        private void SetDisplayText(MultiComboBox mcb)
        {
            System.Collections.IList items = mcb.SelectedItems;
            if (items.Count > 0)
            {
                string preValue = ((KeyValue)items[0]).Value.Split('-')[0] + "-";
                string others = string.Join(",", items.Cast<KeyValue>().Select(F => F.Value));
                mcb.DisplayText = string.Format("{0}{1}", preValue, others.Replace(preValue, ""));
            }
        }
        #endregion
        #region 初始化
        /// <summary>
        /// The chat is drawn on the control's window handle and area, is linked back through
        /// m_Parent, and is marked as sampling. Cursor commands are sent only after SetChat has
        /// attached it.
        /// </summary>
        private void InitChat(CommonControl control)
        {
            Display.DisplayFacade df = new Display.DisplayFacade();
            Chat chat = df.CreateCommonChat(control.Handle, control.ClientRectangle);
            chat.m_Parent = control;
            chat.m_bSampling = true;
            control.SetChat(chat);
            ExtFun.SendCmd(chat, Algorithm.ACEnum.CHAT_SET_CURSOR_IN_ONLINE_SHOW, true, null);
            ExtFun.SendCmd(chat, Algorithm.ACEnum.CHAT_SET_CURSOR_DRAGGING, false, null);
        }
        #endregion
        #region 最终结果
        /// <summary>
        /// Describes one input, every output spectrum signal, and one mode at the model's current
        /// frequency with damping ratio 0. After the write the model keeps both the info and the
        /// path.
        /// </summary>
        private void SaveToFile(string path)
        {
            ModelParamFileInfo info = new ModelParamFileInfo();
            info.Nii = 1;
            info.Noo = nmm.OutputSpectrumSignals.Count;
            info.Nm = 1;
            ModelParam modelParam = new ModelParam();
            modelParam.DampingRatio = 0;
            modelParam.Frequency = nmm.CurrentFrequency;
            modelParam.Model = 1;
            info.Params.Add(modelParam);

            // CombinVec sizes its value array from info.Noo, so it must run after Noo is set
            // above.
            this.CombinVec(info);
            info.FitData = new List<string>();
            info.Coord = new List<int>();

            // Mac, Mov and Msf are flat square matrices of zeros over the outputs; for example, 4
            // outputs give 16 entries each.
            info.Mac = new double[nmm.OutputSpectrumSignals.Count * nmm.OutputSpectrumSignals.Count];
            info.Mov = new double[nmm.OutputSpectrumSignals.Count * nmm.OutputSpectrumSignals.Count];
            info.Msf = new double[nmm.OutputSpectrumSignals.Count * nmm.OutputSpectrumSignals.Count];
            // Coord and FitData get one entry per output, in OutputSpectrumSignals order; each
            // FitData entry is the test number followed by the direction value.
            foreach (var sig in nmm.OutputSpectrumSignals)
            {
                info.Coord.Add(ObdeVio.ExtFun.ToInt(sig.Coordinate.Key));
                info.FitData.Add(string.Format("{0}{1}",sig.TestNumber,sig.Direction.Value));
            }
            this.CombinModelPhase(info);

            ModelParamFile.Write(path, info);
            nmm.CurrentParamInfo = info;
            nmm.CurrentParamInfoPath = path;
        }

        /// <summary>
        /// Writes a single Vec entry keyed by the first input signal's test number and direction,
        /// with rate 0 and file.Noo default complex values. It needs at least one input spectrum
        /// signal.
        /// </summary>
        private void CombinVec(ModelParamFileInfo file)
        {
            file.Vec = new List<ItemKeyValue>();
            ItemKeyValue item = new ItemKeyValue();
            item.Key = string.Format("{0}{1}", nmm.InputSpectrumSignals[0].TestNumber, nmm.InputSpectrumSignals[0].Direction.Value);
            item.Rate = 0;
            item.Value = new Algorithm.dcomplex[file.Noo];
            file.Vec.Add(item);
        }

        /// <summary>
        /// 组织模态参数
        /// </summary>
        /// <param name="file"></param>
        private void CombinModelPhase(ModelParamFileInfo file)
        {
            // Each output-response row covers three consecutive output signals: row i maps to
            // outputs 3i, 3i+1 and 3i+2, so row 1 uses outputs 3, 4 and 5. An item is written only
            // when both its amplitude and phase are present, so the list can hold fewer than three
            // entries per row. Every entry pairs with the first input signal.
            file.ModeScfcPhase = new List<ModeScfcPhase>();
            for (int i = 0; i < nmm.OutputResponse.Count; i++)
            {
                SpecialDisplayRow row = nmm.OutputResponse[i];
                if (row.Item_1_Amp != null && row.Item_1_Pha != null)
                {
                    file.ModeScfcPhase.Add(SetModeValue(nmm.InputSpectrumSignals[0], nmm.OutputSpectrumSignals[i * 3], row.Item_1_Pha.Value, row.Item_1_Amp.Value));
                }
                if (row.Item_2_Amp != null && row.Item_2_Pha != null)
                {
                    file.ModeScfcPhase.Add(SetModeValue(nmm.InputSpectrumSignals[0], nmm.OutputSpectrumSignals[i * 3 + 1], row.Item_2_Pha.Value, row.Item_2_Amp.Value));
                }
                if (row.Item_3_Amp != null && row.Item_3_Pha != null)
                {
                    file.ModeScfcPhase.Add(SetModeValue(nmm.InputSpectrumSignals[0], nmm.OutputSpectrumSignals[i * 3 + 2], row.Item_3_Pha.Value, row.Item_3_Amp.Value));
                }
            }

        }

        /// <summary>
        /// Direction and OutputDirection both take the output's direction, and TestNumber and
        /// OutputTestNumber both take the output's test number.
        /// </summary>
        private ModeScfcPhase SetModeValue(SpectrumSignal inputSignal, SpectrumSignal outputSignal, double phase, double mag)
        {
            ModeScfcPhase modeGSU = new ModeScfcPhase();
            modeGSU.Direction = outputSignal.Direction.Value;
            modeGSU.InputDirection = inputSignal.Direction.Value;
            modeGSU.InputTestNumber = inputSignal.TestNumber;
            modeGSU.OutputTestNumber = outputSignal.TestNumber;
            modeGSU.OutputDirection = outputSignal.Direction.Value;
            modeGSU.TestNumber = outputSignal.TestNumber;
            modeGSU.ScfcPhase = phase;
            modeGSU.ScfcMag = mag;
            return modeGSU;
        }

        #endregion

        #region 2016年3月17日
        /// <summary>
        /// Model given to the constructor; all chart, selection and saving logic reads from it.
        /// </summary>
        NormalModesModel nmm;
        /// <summary>
        /// Same model, captured on load so that unload removes exactly those subscriptions.
        /// </summary>
        NormalModesModel cacheNMM;
        #endregion
        /// <summary>
        /// Each chart is closed before the host that contains its control is disposed.
        /// </summary>
        public void Dispose()
        {
            this.wfInputControl.CloseChat();
            this.host1.Dispose();
            this.wfOutputControl.CloseChat();
            this.host2.Dispose();
        }
    }
}
