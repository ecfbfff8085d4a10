/*
 * Coordinates sensor frequency-response calibration. It loads the frequency template and its
 * extended parameters, sets up a FreqResponseHandler with them, builds the result grid, and
 * supplies the standard and calibrated channel signals before a run. InitializeTemplate has to run
 * first, because it is the only place the handler is created, and both ShowConfig and DoDemarcate
 * use the handler. ShowConfig edits and saves the template through a modal window and pushes the
 * new extended parameters into the handler. DoDemarcate re-registers events, picks the two
 * channels and hands their signals to the handler, whose Demarcated event is passed on as this
 * helper's own completion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DORVAREN.Demarcate;

namespace DORVAREN.Demarcate.SensorFreqResponse
{
    /// <summary>
    /// 频响校准帮助类，相当于多个实例化类的控制中心
    /// </summary>
    public sealed class FreqResponseHelper:ADemarcateHelper
    {
        /// <summary>
        /// Replaced by a new instance on each InitializeTemplate call, and null before the first
        /// call.
        /// </summary>
        FreqResponseHandler m_eventHandler;
        /// <summary>
        /// 与网格对应被激发频率列索引值
        /// </summary>
        public const int COL_INPUT_FREQ = 0;
        /// <summary>
        /// 激励幅值列索引
        /// </summary>
        public const int COL_INPUT_MAG=1;
        /// <summary>
        /// 参考值列索引
        /// </summary>
        public const int COL_REFERENCE_VALUE = 2;
        /// <summary>
        /// These indexes follow the column order added in InitializeGrid. The reference and
        /// calibrated columns (2 and 3) are hidden there, so sensor magnitude and response error
        /// show in 4 and 5.
        /// </summary>
        public const int COL_CALIBRATE_VALUE = 3;
        public const int COL_SENSOR_MAG = 4;
        public const int COL_FREQ_RESPONSE = 5;

        FreqResponseControl m_paramCtrl = new FreqResponseControl();
        /// <summary>
        /// Frequency ranges read in InitializeTemplate. The SensorStandards of each range become
        /// grid rows, and when this is null or empty the grid has columns only.
        /// </summary>
        List<MeasureRange<float, int>> m_Template;
        string m_sTemplateName=string.Empty;

        /// <summary>
        /// 项目名称
        /// </summary>
        protected override string ItemName
        {
            get 
            {
                // Used together with the default instrument's machine id as the key for reading
                // and saving the template.
                return "SensorFreqResponse";
            }
        }

        /// <summary>
        /// 当前模板的名称，如果还没有模板则显示空字符串
        /// </summary>
        public override string TemplateName
        {
            get { return m_sTemplateName; }
        }

        /// <summary>
        /// 加载用于本项校准任务的事件处理程序
        /// </summary>
        protected override ADemarcateEventHandler EventHandler
        {
            get { return m_eventHandler; }
        }

        FreqResponseTemplateExtendParameter m_extendParameter;

        /// <summary>
        /// 返回此校准任务的参数控件
        /// </summary>
        public override ADemarcateParameterControl ParameterControl
        {
            get { return m_paramCtrl; }
        }


        /// <summary>
        /// 选择信号处理方式
        /// </summary>
        /// <remarks>频响校准必须与通道关联，所以不能上溯单个采集信号</remarks>
        /// <returns></returns>
        public override bool SelectSignalSource()
        {
            // Returns true without asking the user, because the signals are picked by channel in
            // DoDemarcate.
            return true;
        }

        /// <summary>
        /// 进行本任务相关设置
        /// </summary>
        public override bool ShowConfig()
        {
            // The base settings come first, and if they fail no template window opens.
            if (!base.ShowConfig())
            {
                return false;
            }
            //获取默认仪器ID
            int machId = 0;
            int mcId = 0;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out machId, out mcId);

            FreqResponseTemplateWnd wnd = new FreqResponseTemplateWnd();
            wnd.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            wnd.SetParam(m_eventHandler.CurrentDemarcateItem);

            DecmarcateTemplateHelper<float, int> helper = new DecmarcateTemplateHelper<float, int>();
            // Template text is parsed with Convert using the current culture: scope values as
            // float and standard values as int.
            helper.ScopeConverter = new Converter<string, float>(Convert.ToSingle);
            helper.StandardConverter = new Converter<string, int>(Convert.ToInt32);

            bool isDefault = false;
            string templateName = string.Empty;
            ExtendTemplateParameter extendParameter;
            //读取模板
            wnd.MeasureRanges = helper.ReadTemplate(machId, ItemName, ref templateName, ref isDefault, out extendParameter);
            // The template name that was read is stored even if the window is later cancelled. An
            // empty name is replaced by the item description only in the window, not in
            // m_sTemplateName.
            wnd.TemplateName = m_sTemplateName = templateName;
            if (wnd.TemplateName.Length < 1)
            {
                //模板名为空则采用任务描述作为模板名
                wnd.TemplateName = CurrentItem == null ? string.Empty : CurrentItem.Description;
            }
            // The extended fields are copied only when the stored parameter is a
            // FreqResponseTemplateExtendParameter; otherwise the window keeps its own defaults.
            FreqResponseTemplateExtendParameter fxParam=extendParameter as FreqResponseTemplateExtendParameter;
            if (fxParam != null)
            {
                wnd.DefaultMagnitude = fxParam.DefaultMag;
                wnd.BaseVoltage = fxParam.BaseVoltage;
                wnd.RefPeriodicity = fxParam.RefPeriodicity;
                wnd.MeasurePrecision = fxParam.MeasurePrecision;
                wnd.ResultPrecision = fxParam.ResultPrecision;
                wnd.Precision = fxParam.Precision;
                wnd.MaxVoltage = fxParam.MaxVoltage;
                wnd.DefaultFreq = fxParam.DefaultFreq;
            }

            // The WPF dialog is owned by the application main window. ShowDialog returns a
            // nullable bool, so only an explicit true saves, and false or null returns false.
            wnd.Owner = System.Windows.Application.Current.MainWindow;
            //弹出模板配置窗口
            if (wnd.ShowDialog() == true)
            {
                // A fresh parameter object collects the edited values. It is saved with the ranges
                // as a non-default template and then given to the handler, whose standard value
                // takes the magnitude cast to int, which drops any fraction.
                fxParam = new FreqResponseTemplateExtendParameter();
                fxParam.DefaultMag = wnd.DefaultMagnitude;
                fxParam.BaseVoltage = wnd.BaseVoltage;
                fxParam.RefPeriodicity = wnd.RefPeriodicity;
                fxParam.MeasurePrecision = wnd.MeasurePrecision;
                fxParam.ResultPrecision = wnd.ResultPrecision;
                fxParam.Precision = wnd.Precision;
                fxParam.MaxVoltage = wnd.MaxVoltage;
                fxParam.DefaultFreq = wnd.DefaultFreq;

                //保存模板
                helper.SaveTemplate(machId, ItemName, wnd.TemplateName, false, wnd.MeasureRanges, fxParam);
                m_sTemplateName = wnd.TemplateName;
                wnd.ExtendParameter = fxParam;
                m_eventHandler.ExtendParameter = wnd.ExtendParameter;
                m_eventHandler.DemarcatingStandardValue = (int)wnd.DefaultMagnitude;
                m_eventHandler.DefaultFreq = wnd.DefaultFreq;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 初始化模板内容
        /// </summary>
        public override void InitializeTemplate()
        {
            int machId;
            int mcId;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out machId, out mcId);
            // Unsubscribing the previous handler keeps a replaced handler from still setting off
            // this helper's completion.
            if (m_eventHandler != null)
            {
                m_eventHandler.Demarcated -= OnDemarcated;
            }
            m_eventHandler = new FreqResponseHandler();
            m_eventHandler.Demarcated += OnDemarcated;
            //默认事件处理程序的配置模板名和当前任务描述相同，但在模板配置后可以修改
            m_sTemplateName = CurrentItem.Description;
            base.InitializeTemplate();
            DecmarcateTemplateHelper<float, int> tempHelper = new DecmarcateTemplateHelper<float, int>();
            tempHelper.ScopeConverter = new Converter<string, float>(Convert.ToSingle);
            tempHelper.StandardConverter = new Converter<string, int>(Convert.ToInt32);
            bool isDefault = false;
            ExtendTemplateParameter extendParameter;

            //读取模板
            m_Template = tempHelper.ReadTemplate(machId, ItemName, ref m_sTemplateName, ref isDefault, out extendParameter);
            m_extendParameter = extendParameter as FreqResponseTemplateExtendParameter;
            // Without a stored extended parameter a default instance is used, so the handler setup
            // below always has a non-null ExtendParameter.
            if (m_extendParameter == null)
            {
                m_extendParameter = new FreqResponseTemplateExtendParameter();
            }

            m_eventHandler.CurrentDemarcateItem = CurrentItem;
            // Gives the item handed to the handler a Delay of 300.
            m_eventHandler.CurrentDemarcateItem.Delay = 300;
            m_eventHandler.Template = m_Template;
            m_eventHandler.ExtendParameter = m_extendParameter;
            m_eventHandler.DataGrid = DataGrid;
            m_eventHandler.Precision = Precision;
            m_eventHandler.DemarcatingStandardValue = (int)m_extendParameter.DefaultMag;
            m_eventHandler.DefaultFreq = m_extendParameter.DefaultFreq;

            // The grid is built last, so it shows the template that was just read.
            InitializeGrid();
        }
        /// <summary>
        /// 校准完成时的响应
        /// </summary>
        /// <param name="sender">事件参数带入此参数，如果事件处理程序不支持则此参数看作this</param>
        /// <param name="e">事件参数</param>
        private void OnDemarcated(object sender, EventArgs e)
        {
            // Passes the handler's completion on to the base OnDemarcated(EventArgs), dropping the
            // sender.
            OnDemarcated(e);
        }
        //执行校准
        public override void DoDemarcate()
        {
            //频响依赖硬信号源，所以调校方式为手工时，没有校准意义
            if (SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Unknown)
            {
                // An Unknown source means there is no hardware generator to drive the frequencies,
                // so the item is forced into manual mode.
                CurrentItem.Mode = DemarcateMode.Manual;
            }

            //先解除再绑定数据处理事件，防止重复绑定
            DemarcateEnv.Instance.ProcessChatEvent.processChatDelEvent(this,new Algorithm.ChatChangeEventArgs(this));
            DemarcateEnv.Instance.ProcessChatEvent.processChatAddEvent(this, new Algorithm.ChatChangeEventArgs(this));

            EventHandler.DemarcatePaused -= OnDemarcateEventPaused;
            EventHandler.DemarcatePaused += OnDemarcateEventPaused;

            // The reset, precision and signal source come before Start, while grid orientation and
            // scope are set after it.
            EventHandler.Reset();
            EventHandler.Precision = Precision;
            EventHandler.SetSignalHandleSource();
            EventHandler.Start();
            EventHandler.IsHorizontalGrid = IsHorizontalGrid;
            EventHandler.DemarcateScope = this.DemarcateScope;
            //设置采样频率
            FreqResponseParameter tempParam = m_paramCtrl.Parameter as FreqResponseParameter;
            if (tempParam != null)
            {
                m_eventHandler.SampleFrequency = tempParam.SampleFrequency;
            }
            else
            {
                m_eventHandler.SampleFrequency = DemarcateEnv.Instance.HardWare.GetSampleFreq();
            }

            List<Channel.Channel_Key> lstSeledChannel = new List<Channel.Channel_Key>();
            // Only the first selected channel whose ID equals StandardChannel is taken, then the
            // first that equals CalibrateChannel, so the list order is standard then calibrated.
            // If both IDs are equal, the same key is added twice.
            foreach (Channel.Channel_Key i in SelectedChannel)
            {
                if (i.m_nChannelID == CurrentItem.StandardChannel)
                {
                    lstSeledChannel.Add(i);
                    break;
                }
            }
            foreach (Channel.Channel_Key i in SelectedChannel)
            {
                if (i.m_nChannelID == CurrentItem.CalibrateChannel)
                {
                    lstSeledChannel.Add(i);
                    break;
                }
            }
            EventHandler.SelectedChannel = lstSeledChannel;
            List<Algorithm.Signal> lstSignal = new List<Algorithm.Signal>();
            List<Channel.HardChannel> lstHardChn = DemarcateEnv.Instance.UsefullChannels();

            foreach (Channel.Channel_Key i in lstSeledChannel)
            {
                // Each key is matched to a usable hardware channel by machine ID and machine
                // channel ID. A key with no match adds no signal, so lstSignal can end up with
                // fewer than two entries.
                foreach (Channel.HardChannel j in lstHardChn)
                {
                    if (i.m_nMacChnID == j.m_nMacChnID && i.m_nMachineID == j.m_nMachineID)
                    {
                        Algorithm.Signal signal = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(j);
                        EventHandler.AppendSignal(signal);
                        lstSignal.Add(signal);
                        break;
                    }
                }
            }

            EventHandler.SetProcessSourceSignal(lstSignal);
            EventHandler.ReSetProcessSource();

            //激发通道为数组第1个元素，计算通道为数组第2个元素
            if (lstSignal.Count >= 2)
            {
                // With fewer than two signals, these two handler properties are not assigned here.
                m_eventHandler.StandardSignal = lstSignal[0];
                m_eventHandler.CalibrateSignal = lstSignal[1];
            }

            //必须放在信号源初始化后
            m_eventHandler.InitDemarcateParam();
        }



        /// <summary>
        /// 初始化网格界面,如果带入了模板则根据模板显示
        /// </summary>
        void InitializeGrid()
        {
            // Rows, stored merge spans and columns are all cleared, so rebuilding for a new
            // template does not add to the old spans.
            this.DataGrid.Rows.Clear();
            this.DataGrid.DictorySpanRows.Clear();
            DataGrid.Columns.Clear();
            string colName = ObdeVio.MultiLanguage.GetText(35689);
            DataGrid.Columns.Add(CreateTextBoxColumn("ColFrequency", colName));
            colName = ObdeVio.MultiLanguage.GetText(35690);
            DataGrid.Columns.Add(CreateTextBoxColumn("ColAcceleration", colName));
            colName = ObdeVio.MultiLanguage.GetText(35691);
            DataGrid.Columns.Add(CreateTextBoxColumn("ColReferenceValue", colName));
            colName = ObdeVio.MultiLanguage.GetText(35692);
            DataGrid.Columns.Add(CreateTextBoxColumn("ColCalibrateValue", colName));
            colName = ObdeVio.MultiLanguage.GetText(35531);
            DataGrid.Columns.Add(CreateTextBoxColumn("ColCalSensor", colName));
            colName = ObdeVio.MultiLanguage.GetText(35693);
            DataGrid.Columns.Add(CreateTextBoxColumn("ColFreqError", colName));
            //同一个激励幅值合并列
            this.DataGrid.AddMergeColumnName("ColAcceleration");
            //设置为自动列宽
            for(int i=0;i<this.DataGrid.Columns.Count;i++)
            {
                // Every one of the six columns is registered for automatic width; ResizeColumn at
                // the end applies it.
                DataGrid.AddAutoWidthColumn(i);
            }
            if (m_Template != null && m_Template.Count > 0)
            {
                foreach (MeasureRange<float, int> wr in m_Template)
                {
                    int rowIndex = DataGrid.Rows.Count;

                    foreach (CalibParam cp in wr.SensorStandards)
                    {
                        string sp = cp.ToString();
                        // Each CalibParam becomes one row, with frequency in column 0 and
                        // amplitude in column 1, and the row Tag holds the frequency as text. Rows
                        // from all ranges follow one another in template order.
                        DataGrid.Rows.Add(cp.Freq,cp.Amp);
                        DataGrid.Rows[DataGrid.RowCount - 1].Tag = cp.Freq.ToString();
                    }
                }
            }
            //隐藏标量值及校准值的显示
            DataGrid.Columns[2].Visible = false;
            // Only the hidden state changes, so values written to these columns stay in the rows.
            DataGrid.Columns[3].Visible = false;

            //合并网格中同一个激励幅值的单元格,必须放在所有的操作之后
            if (m_Template != null && m_Template.Count > 0)
            {
                // The starting amplitude text comes from the first standard of the first range,
                // which is row 0. Amplitudes are compared as strings produced by the same ToString
                // as the cell values.
                string curVol = m_Template[0].SensorStandards[0].Amp.ToString();
                int startIndex = 0;
                // Runs of equal amplitude text are merged. For amplitudes 10, 10, 20: at row 2 the
                // span 0..1 is merged, and since row 2 is also last, the one-row span 2..2 is
                // passed and ignored.
                for (int i = 0; i < DataGrid.Rows.Count; i++)
                {
                    string rowStr = DataGrid.Rows[i].Cells[COL_INPUT_MAG].Value.ToString();
                    if (curVol != rowStr)
                    {
                        DataGrid.AddMergeColumn(COL_INPUT_MAG, startIndex, i - 1);
                        startIndex = i;
                        curVol = rowStr;
                    }
                    if (i == DataGrid.Rows.Count - 1)
                    {
                        DataGrid.AddMergeColumn(COL_INPUT_MAG, startIndex, i);
                    }
                }
            }
            //调整列宽自适应
            DataGrid.ResizeColumn();
            // Leaves no row selected after the rebuild.
            DataGrid.ClearSelection();
        }
    }
}
