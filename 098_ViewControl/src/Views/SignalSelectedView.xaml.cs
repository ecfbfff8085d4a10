/*
 * Lets the user choose the incident and transmitted signals for a bar analysis, and shows each one
 * in its own hosted preview chart. UpdateData binds the view to a HopkinsonModel, fills both
 * signal lists from the active run and pushes the model's stored options into the controls. Each
 * user change writes to the model, asks it to recalculate the affected signal, and then sends
 * display commands to the matching preview. Event handlers are detached while the controls are
 * filled from code, and reattached afterwards. Dispose detaches from the model and closes both
 * previews.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using System.Windows.Forms.Integration;

using Display;
using Algorithm;
using PreviewControl;

namespace ViewControl.Views
{
    public partial class SignalSelectedView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// The WinForms previews live inside panels; they are created in the constructor and
        /// released in Dispose.
        /// </summary>
        CommonPreview m_IncidentPreview = null;
        CommonPreview m_PenetrablePreview = null;

        /// <summary>
        /// The currently selected time range. It is reapplied every time a preview is redrawn.
        /// </summary>
        ChatMaxMinEventArgs m_Area = null;

        HopkinsonModel hopkinson;

        /// <summary>
        /// Only signals of these types are offered in the two selection lists.
        /// </summary>
        List<int> signalTypes = new List<int>() { (int)SignalType.ST_BAR_SG1, (int)SignalType.ST_BAR_SG2, (int)SignalType.ST_BAR_SG3, (int)SignalType.ST_BAR_SG4, (int)SignalType.ST_BAR_ACCUP, (int)SignalType.ST_POST_PROCESS };

        /// <param name="iQuery">预览窗口请求数据接口</param>
        /// <param name="area">选定区域</param>
        public SignalSelectedView(IQuery iQuery, ChatMaxMinEventArgs area)
        {
            // InitializeComponent must run first, because CreateChart adds previews to panels
            // declared in XAML.
            InitializeComponent();
            m_Area = area;

            // 初始化图形
            CreateChart(iQuery);
        }

        #region 图形设置
        /// <summary>
        /// Both previews are built the same way against the same query interface and fill their
        /// panels.
        /// </summary>
        private void CreateChart(IQuery iQuery)
        {
            m_IncidentPreview = new CommonPreview();
            m_IncidentPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            m_IncidentPreview.InitChat(iQuery);

            m_IncidentPanel.Controls.Add(m_IncidentPreview);

            m_PenetrablePreview = new CommonPreview();
            m_PenetrablePreview.Dock = System.Windows.Forms.DockStyle.Fill;
            m_PenetrablePreview.InitChat(iQuery);

            m_PenetrablePanel.Controls.Add(m_PenetrablePreview);
        }
        #endregion

        #region // 接口 用于设置界面显示
        /// <summary>
        /// The model must be assigned before InitUI, because InitUI reads and writes it throughout.
        /// </summary>
        public void UpdateData(IProject project, HopkinsonModel hopkinsonModel)
        {
            hopkinson = hopkinsonModel;
            // This subscription lets the penetrable controls be hidden or shown whenever the
            // model's calculation method changes.
            hopkinsonModel.MethodChanged += UpdateControls;
            // 初始化界面
            InitUI(project);
            UpdateControls(hopkinson.CalculateMethod);
        }
        #endregion

        #region 选取区域
        /// <summary>
        /// Called when the selected range changes. Both previews receive the new area.
        /// </summary>
        public void UpdateChatMaxMin(ChatMaxMinEventArgs cmm)
        {
            // 发生变化时，数据恢复
            m_Area = cmm;
            // A range change sends the workflow back to signal selection, unless results are
            // already on display.
            if (hopkinson.HopkinsonStep != HopkinsonStep.ResultDisplay)
            {
                hopkinson.HopkinsonStep = HopkinsonStep.SignalSelect;
            }
            // 修改选取区域 Start
            m_IncidentPreview.GetChat().SendCmd((int)WaveFormPreview.TransCmd.RTTRANS_CHANGE_WAVE_AREA, m_Area, null);
            // 修改选取区域 End
            // 发送重绘显示区域消息 Start
            m_PenetrablePreview.GetChat().SendCmd((int)WaveFormPreview.TransCmd.RTTRANS_CHANGE_WAVE_AREA, m_Area, null);
            // 发送重绘显示区域消息 End
        }
        #endregion

        // 方法改变处理
        private void UpdateControls(CalculateMethod method)
        {
            // A method change resets the step in the same way as a range change.
            if (hopkinson.HopkinsonStep != HopkinsonStep.ResultDisplay)
            {
                hopkinson.HopkinsonStep = HopkinsonStep.SignalSelect;
            }
            // The incidence-reflect method uses one signal for both roles, so the penetrable
            // group, label and list are collapsed.
            gbPenetrable.Visibility = tbPenetrableSignals.Visibility = cbPenetrableSignals.Visibility = method == CalculateMethod.IncidenceReflect ? Visibility.Collapsed : Visibility.Visible;
        }

        #region 界面操作
        /// <summary>
        /// Handlers are removed first, so setting ItemsSource and SelectedItem below does not
        /// trigger them. The selection handlers are then called once, explicitly, so each signal is
        /// calculated and drawn exactly one time.
        /// </summary>
        private void InitUI(IProject project)
        {
            RemoveEvent();

            List<Signal> signals = new List<Signal>();

            try
            {
                signals.Clear();
                project.FindActiveRunSignal(signalTypes, ref signals, true, false);
                if (signals.Count > 0)
                {
                    // The model takes its initial information from the first signal found. With no
                    // signals, this step is skipped.
                    hopkinson.InitInfo(signals[0]);
                }

                // Both lists share the same collection, so either role can use any matching
                // signal.
                cbIncidentSignals.ItemsSource = signals;
                cbIncidentSignals.SelectedItem = hopkinson.IncidentSourceSignal;
                cbIncidentSignals_SelectionChanged(null, null);

                cbPenetrableSignals.ItemsSource = signals;
                cbPenetrableSignals.SelectedItem = hopkinson.PenetrableSourceSignal;
                cbPenetrableSignals_SelectionChanged(null, null);

                // The run serial number is copied into both calculated signals.
                string serialNum = project.GetActiveRunInfo().RunSerialNumber;
                hopkinson.IncidentSignal.SetRunSerialNum(serialNum);
                hopkinson.PenetrableSignal.SetRunSerialNum(serialNum);
            }
            catch
            {
                // Any failure while loading leaves both lists empty. The checkbox and filter
                // values below are still applied.
                cbIncidentSignals.ItemsSource = null;
                cbPenetrableSignals.ItemsSource = null;
            }


            cbSignalReverse.IsChecked = hopkinson.IsSignalReverse;
            cbFilter.IsChecked = hopkinson.IsFilter;
            nbPassLow.Value = hopkinson.PassLowFreq;
            // Handlers are reattached only after every control holds the model's values.
            AddEvent();
        }


        private void AddEvent()
        {
            cbIncidentSignals.SelectionChanged += cbIncidentSignals_SelectionChanged;
            cbPenetrableSignals.SelectionChanged += cbPenetrableSignals_SelectionChanged;
            cbSignalReverse.Click += cbSignalReverse_Click;
            cbFilter.Click += cbFilter_Click;
            nbPassLow.ValueChanged += nbPassLow_ValueChanged;
        }

        private void cbSignalReverse_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox has no third state here, so IsChecked.Value holds a value.
            hopkinson.IsSignalReverse = cbSignalReverse.IsChecked.Value;
            CalAndShowSignal();
        }

        private void cbFilter_Click(object sender, RoutedEventArgs e)
        {
            hopkinson.IsFilter = cbFilter.IsChecked.Value;
            CalAndShowSignal();
        }

        private void nbPassLow_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Zero or negative cutoff frequencies are ignored, and the model keeps its previous
            // value.
            if (nbPassLow.Value <= 0)
            {
                return;
            }
            // The model stores the frequency as a float, so the value is narrowed here.
            hopkinson.PassLowFreq = (float)nbPassLow.Value;
            CalAndShowSignal();
        }

        /// <summary>
        /// Loads the calculated incident signal, then restores the original X scale, disables the
        /// cursor, hides the Y axis, reapplies the selected range if one exists, and sets the digit
        /// counts for both axes from the model.
        /// </summary>
        private void ShowIncidentSignal()
        {
            Signal selSignal = hopkinson.IncidentCalSignal;
            m_IncidentPreview.ChangeSelectLine(selSignal, selSignal.IsRealTime());
            // 按照原图的缩放方式进行调整 Start
            m_IncidentPreview.GetChat().SendCmd((int)WaveFormPreview.TransCmd.RTTRANS_CHANGE_X_SCALE, Display.SCALE_TYPE.SCALE_ORIGIN, null);
            // 按照原图的缩放方式进行调整 End
            // 坐标按照选择指示类型
            m_IncidentPreview.GetChat().SendCmd((int)WaveFormPreview.TransCmd.RTTRANS_VERIFY_CURSOR_MODE, Display.CURSOR_TYPE.PREVIEW_MODE_NO, null);
            // 只显示横坐标
            m_IncidentPreview.GetChat().SendCmd((int)WaveFormPreview.TransCmd.RTTRANS_SHOW_YAXIS, false, null);
            // 修改选取区域 Start
            if (m_Area != null)
            {
                m_IncidentPreview.GetChat().SendCmd((int)WaveFormPreview.TransCmd.RTTRANS_CHANGE_WAVE_AREA, m_Area, null);
            }
            // 修改选取区域 End
            m_IncidentPreview.GetChat().SendCmd((int)WaveFormPreview.TransCmd.RTTRANS_CHANGE_X_DIGIT_COUNT, hopkinson.m_XDigitalCount, null);
            m_IncidentPreview.GetChat().SendCmd((int)WaveFormPreview.TransCmd.RTTRANS_CHANGE_Y_DIGIT_COUNT, hopkinson.m_YDigialCount, null);
        }

        /// <summary>
        /// Mirrors ShowIncidentSignal for the transmitted signal's preview.
        /// </summary>
        private void ShowPenetrableSignal()
        {
            Signal selSignal = hopkinson.PenetrableCalSignal;
            m_PenetrablePreview.ChangeSelectLine(selSignal, selSignal.IsRealTime());
            // 按照原图的缩放方式进行调整 Start
            m_PenetrablePreview.GetChat().SendCmd((int)WaveFormPreview.TransCmd.RTTRANS_CHANGE_X_SCALE, Display.SCALE_TYPE.SCALE_ORIGIN, null);
            // 按照原图的缩放方式进行调整 End
            // 坐标按照选择指示类型
            m_PenetrablePreview.GetChat().SendCmd((int)WaveFormPreview.TransCmd.RTTRANS_VERIFY_CURSOR_MODE, Display.CURSOR_TYPE.PREVIEW_MODE_NO, null);
            // 只显示横坐标
            m_PenetrablePreview.GetChat().SendCmd((int)WaveFormPreview.TransCmd.RTTRANS_SHOW_YAXIS, false, null);
            // 修改选取区域 Start
            if (m_Area != null)
            {
                m_PenetrablePreview.GetChat().SendCmd((int)WaveFormPreview.TransCmd.RTTRANS_CHANGE_WAVE_AREA, m_Area, null);
            }
            // 修改选取区域 End
            m_PenetrablePreview.GetChat().SendCmd((int)WaveFormPreview.TransCmd.RTTRANS_CHANGE_X_DIGIT_COUNT, hopkinson.m_XDigitalCount, null);
            m_PenetrablePreview.GetChat().SendCmd((int)WaveFormPreview.TransCmd.RTTRANS_CHANGE_Y_DIGIT_COUNT, hopkinson.m_YDigialCount, null);
        }

        /// <summary>
        /// Reverse, filter and cutoff settings affect both signals, so both are recalculated and
        /// redrawn.
        /// </summary>
        private void CalAndShowSignal()
        {
            hopkinson.CalIncidentCalSignalData();
            ShowIncidentSignal();

            hopkinson.CalPenetrableCalSignal();
            ShowPenetrableSignal();
        }

        private void RemoveEvent()
        {
            cbIncidentSignals.SelectionChanged -= cbIncidentSignals_SelectionChanged;
            cbPenetrableSignals.SelectionChanged -= cbPenetrableSignals_SelectionChanged;
            cbSignalReverse.Click -= cbSignalReverse_Click;
            cbFilter.Click -= cbFilter_Click;
            nbPassLow.ValueChanged -= nbPassLow_ValueChanged;
        }

        /// <summary>
        /// This runs for user changes and also when InitUI calls it with null arguments. An empty
        /// selection does nothing.
        /// </summary>
        private void cbIncidentSignals_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Signal signal = cbIncidentSignals.SelectedItem as Signal;
            if (signal == null)
            {
                return;
            }
            // 输入信号设置
            hopkinson.IncidentSignal.ChangeSourceSignal(signal);
            hopkinson.CalIncidentCalSignalData();
            ShowIncidentSignal();
            // 三波法则输入输出信号相同
            if (hopkinson.CalculateMethod == CalculateMethod.IncidenceReflect)
            {
                hopkinson.PenetrableSignal.ChangeSourceSignal(signal);
                hopkinson.CalPenetrableCalSignal();
                ShowPenetrableSignal();
            }
        }

        private void cbPenetrableSignals_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Signal signal = cbPenetrableSignals.SelectedItem as Signal;
            if (signal == null)
            {
                return;
            }
            // 输出信号设置
            hopkinson.PenetrableSignal.ChangeSourceSignal(signal);
            hopkinson.CalPenetrableCalSignal();
            ShowPenetrableSignal();
        }

        // 横坐标数字个数改变
        public void ChangeXDigitalCount(int digitalCount)
        {
            // 3501设置<横>坐标格式
            m_IncidentPreview.GetChat().SendCmd((int)WaveFormPreview.TransCmd.RTTRANS_CHANGE_X_DIGIT_COUNT, digitalCount, null);
            m_PenetrablePreview.GetChat().SendCmd((int)WaveFormPreview.TransCmd.RTTRANS_CHANGE_X_DIGIT_COUNT, digitalCount, null);
        }
        // 纵坐标数字个数改变
        public void ChangeYDigitalCount(int digitalCount)
        {
            // 3501设置<纵>坐标格式
            m_IncidentPreview.GetChat().SendCmd((int)WaveFormPreview.TransCmd.RTTRANS_CHANGE_Y_DIGIT_COUNT, digitalCount, null);
            m_PenetrablePreview.GetChat().SendCmd((int)WaveFormPreview.TransCmd.RTTRANS_CHANGE_Y_DIGIT_COUNT, digitalCount, null);
        }
        #endregion

        #region // 释放chat
        /// <summary>
        /// Unsubscribes from the model first, so a later method change cannot reach controls that
        /// have been released, and then clears and closes each preview and its host.
        /// </summary>
        public void Dispose()
        {
            if (hopkinson != null)
            {
                hopkinson.MethodChanged -= UpdateControls;
            }
            m_IncidentPanel.Controls.Clear();
            m_IncidentHost.Dispose();
            m_IncidentHost.Child = null;
            if (m_IncidentPreview != null)
            {
                m_IncidentPreview.CloseChat();
                m_IncidentPreview = null;
            }

            m_PenetrablePanel.Controls.Clear();
            m_PenetrableHost.Dispose();
            m_PenetrableHost.Child = null;
            if (m_PenetrablePreview != null)
            {
                m_PenetrablePreview.CloseChat();
                m_PenetrablePreview = null;
            }

        }
        #endregion
        #region 主框设置参数

        /// <summary>
        /// The same style is applied to both previews.
        /// </summary>
        public void SetStyleParamter(StyleParamter param)
        {
            m_IncidentPreview.GetChat().SetStyleParam(param);
            m_PenetrablePreview.GetChat().SetStyleParam(param);
        }

        #endregion
    }
}
