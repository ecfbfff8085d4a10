/*
 * Runs the "SensorCalibration" item on top of ADemarcateHelper. InitializeTemplate reads the
 * stored template for the default instrument, which holds measure ranges plus a
 * SensorCalibrationExtendTemplate. It creates a fresh SensorCalibrationHandler, hands it the
 * template, the grid and the precision, and builds the result grid from the selected calibration
 * parameters. ShowConfig edits and saves that template, and DoDemarcate registers the task,
 * restarts the handler and subscribes it to the standard channel's and the calibrated channel's
 * signals. Save reads the filled grid back and writes it into an XML result file, grouped by gear.
 * ShowConfig, DoDemarcate and Save all dereference the handler or the extended parameters, so
 * InitializeTemplate has to run first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml;
using Algorithm;
using Channel;
using CommonInterface;
using DORVAREN.Demarcate;
using ObdeVio;
using DH.Xml;

namespace DORVAREN.Demarcate.SensorCalibration
{
    public sealed class SensorCalibrationHelper : ADemarcateHelper
    {
        #region 窗体控件
        /// <summary>
        /// Grid column positions in the order InitializeGrid adds the columns. Save reads cells by
        /// the literal indices 1 to 5, which match COL_FREQ through COL_ERROR.
        /// </summary>
        public const Int32 COL_GEAR = 0;
        public const Int32 COL_FREQ = 1;
        public const Int32 COL_COIEF = 2;
        public const Int32 COL_REALCOIEF = 3;
        public const Int32 COL_SENSITY = 4;
        public const Int32 COL_ERROR = 5;
        #endregion 窗体内控件


        #region 全局变量
        /// <summary>
        /// InitializeTemplate seeds this with the item description, and ReadTemplate may then
        /// replace it through its ref parameter. ShowConfig also overwrites it with the name loaded
        /// for the dialog and, if the dialog is accepted, with the saved name.
        /// </summary>
        private String m_sTemplateName = String.Empty;//当前定标模板名称
        private SensorCalibrationHandler m_eventHandler;
        /// <summary>
        /// Read in InitializeTemplate and shared with the handler. InitializeGrid adds rows only
        /// when this is non-null and non-empty.
        /// </summary>
        private List<MeasureRange<SensorRangeValue, Single>> m_Template;//量程和标准值
        private SensorCalibrationExtendTemplate m_extendParameter;//定标扩展参数
        /// <summary>
        /// Created once per helper and returned unchanged by ParameterControl.
        /// </summary>
        private SensorCalibrationControl m_paramCtrl = new SensorCalibrationControl();//定标参数设置控件
        #endregion 全局变量

        #region ADemarcateHelper成员

        protected override String ItemName
        {
            get { return "SensorCalibration"; }
        }

        public override String TemplateName
        {
            get { return m_sTemplateName; }
        }

        protected override ADemarcateEventHandler EventHandler
        {
            get { return m_eventHandler; }
        }
        public override ADemarcateParameterControl ParameterControl
        {
            get { return m_paramCtrl; }
        }
        /// <summary>
        /// Always returns true; this item has no separate signal-source selection step.
        /// </summary>
        public override bool SelectSignalSource()
        {
            return true;
        }
        /// <summary>
        /// Opens the template editor for the default instrument. If the dialog is accepted, the
        /// entered values are saved as the item's template and pushed to the running handler. The
        /// base check can cancel before the window opens. The return value is the dialog result,
        /// with null treated as false.
        /// </summary>
        public override Boolean ShowConfig()
        {
            if (!base.ShowConfig())
            {
                return false;
            }
            Int32 nMachineId;
            Int32 nTargetId;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out nMachineId, out nTargetId);
            SensorCalibrationTemplateWnd settingWnd = new SensorCalibrationTemplateWnd();
            settingWnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            DecmarcateTemplateHelper<SensorRangeValue, Single> templateHelper =
                new DecmarcateTemplateHelper<SensorRangeValue, float>();
            // Converters used while reading the template: range text becomes a SensorRangeValue,
            // and standard values go through Convert.ToSingle.
            templateHelper.ScopeConverter = SensorRangeValueConverter.ToSensorValueRange;
            templateHelper.StandardConverter = Convert.ToSingle;
            Boolean hasUIExtendInfo = false;
            String template = String.Empty;
            ExtendTemplateParameter defaultExtendParam;

            settingWnd.MeasureRanges = templateHelper.ReadTemplate(nMachineId,
                ItemName, ref template, ref hasUIExtendInfo, out defaultExtendParam);
            settingWnd.TemplateName = template;
            m_sTemplateName = template;
            // If no template name is stored, the item's description is proposed; it is empty when
            // there is no current item.
            if (settingWnd.TemplateName.Length < 1)
            {
                settingWnd.TemplateName = CurrentItem == null ? String.Empty : CurrentItem.Description;
            }
            // The cast yields null when the stored extended parameter is missing or is another
            // type. In that case the window keeps its own defaults.
            SensorCalibrationExtendTemplate temp = defaultExtendParam as SensorCalibrationExtendTemplate;
            if (temp != null)
            {
                settingWnd.Gear = temp.Gear;
                settingWnd.SensorType = temp.SensorType;
                settingWnd.BaseVoltage = temp.BaseVoltage;
                settingWnd.ReferenceFreq = temp.ReferenceFreq;
                settingWnd.RefPeriodicity = temp.RefPeriodicity;
                settingWnd.DelayTime = temp.DelayTime;
                settingWnd.ResultPrecision = temp.ResultPrecision;
                settingWnd.StablePrecision = temp.StablePrecision;
                settingWnd.CalibrationPrecision = temp.CalibrationPrecision;
                settingWnd.MaxVoltage = temp.MaxVoltage;
                settingWnd.LinerMax = temp.LinerMax;
                settingWnd.ResponseUp = temp.ResponseUp;
                settingWnd.ResponseLow = temp.ResponseLow;
                settingWnd.UseLastData = temp.UseLastData;

                // Passes the stored per-gear parameter list so the window can show which rows were
                // selected.
                settingWnd.SetCalibrationParam(temp.m_lstSensorCalibrationParam); ;
            }
            // Setting the main window as owner is what makes the CenterOwner startup location take
            // effect.
            settingWnd.Owner = Application.Current.MainWindow;
            if (settingWnd.ShowDialog() ?? false)
            {
                // A new parameter object is built entirely from the window's values, so every
                // field in the saved template reflects the dialog.
                temp = new SensorCalibrationExtendTemplate();

                temp.Gear = settingWnd.Gear;
                temp.SensorType = settingWnd.SensorType;
                temp.BaseVoltage = settingWnd.BaseVoltage;
                temp.ReferenceFreq = settingWnd.ReferenceFreq;
                temp.RefPeriodicity = settingWnd.RefPeriodicity;
                temp.DelayTime = settingWnd.DelayTime;
                temp.ResultPrecision = settingWnd.ResultPrecision;
                temp.StablePrecision = settingWnd.StablePrecision;
                temp.CalibrationPrecision = settingWnd.CalibrationPrecision;
                temp.MaxVoltage = settingWnd.MaxVoltage;
                temp.LinerMax = settingWnd.LinerMax;
                temp.ResponseUp = settingWnd.ResponseUp;
                temp.ResponseLow = settingWnd.ResponseLow;
                temp.UseLastData = settingWnd.UseLastData;

                // ToList stores a separate list instance in the template.
                temp.m_lstSensorCalibrationParam = settingWnd.m_lstSensorCalibrationParam.ToList();
                templateHelper.SaveTemplate(nMachineId, ItemName,
                    settingWnd.TemplateName, false, settingWnd.MeasureRanges, temp);
                m_sTemplateName = settingWnd.TemplateName;
                settingWnd.ExtendParameter = temp;
                // Only the handler receives the new parameters and reference frequency.
                // m_extendParameter, m_Template and the grid keep their old values until
                // InitializeTemplate runs again.
                m_eventHandler.ExtendParameter = settingWnd.ExtendParameter;
                m_eventHandler.DemarcateFreq = settingWnd.ReferenceFreq;
            }
            // The current item is saved whether the dialog was accepted or cancelled.
            DemarcateItemFactory.Save(CurrentItem);
            return settingWnd.DialogResult ?? false;
        }
        /// <summary>
        /// Rebuilds the handler and the grid from the stored template. The old handler is unhooked
        /// first so it can no longer raise Demarcated into this helper. The name is seeded before
        /// base initialization and template reading, which may replace it.
        /// </summary>
        public override void InitializeTemplate()
        {
            Int32 nMachineId, nTargetId;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out nMachineId, out nTargetId);

            if (m_eventHandler != null)
            {
                m_eventHandler.Demarcated -= OnDemarcated;
            }

            m_eventHandler = new SensorCalibrationHandler();
            m_eventHandler.Dispatcher = Application.Current.MainWindow.Dispatcher;
            m_eventHandler.Demarcated += OnDemarcated;
            m_sTemplateName = CurrentItem.Description;
            base.InitializeTemplate();

            DecmarcateTemplateHelper<SensorRangeValue, Single> templateHelper = new
                DecmarcateTemplateHelper<SensorRangeValue, Single>();
            templateHelper.ScopeConverter = SensorRangeValueConverter.ToSensorValueRange;
            templateHelper.StandardConverter = Convert.ToSingle;
            Boolean hasUIExtendInfo = false;
            ExtendTemplateParameter ep = null;
            m_Template = templateHelper.ReadTemplate(nMachineId,
                ItemName, ref m_sTemplateName, ref hasUIExtendInfo, out ep);
            m_extendParameter = ep as SensorCalibrationExtendTemplate;
            // Falls back to a default parameter object so the later reads of Gear, ReferenceFreq
            // and the parameter list always have a target.
            if (m_extendParameter == null)
            {
                m_extendParameter = new SensorCalibrationExtendTemplate();
            }
            m_eventHandler.CurrentDemarcateItem = CurrentItem;
            // Every initialization sets the item's Delay to 300, overriding whatever value the
            // item carried.
            m_eventHandler.CurrentDemarcateItem.Delay = 300;
            m_eventHandler.Template = m_Template;
            m_eventHandler.ExtendParameter = m_extendParameter;
            m_eventHandler.DataGrid = DataGrid;
            m_eventHandler.Precision = Precision;
            m_eventHandler.DemarcateFreq = m_extendParameter.ReferenceFreq;

            // Runs last because it reads both m_Template and m_extendParameter.
            InitializeGrid();
        }

        /// <summary>
        /// Adapts the handler's event signature to the base OnDemarcated(EventArgs).
        /// </summary>
        private void OnDemarcated(object sender, EventArgs e)
        {
            OnDemarcated(e);
        }

        #region DoDemarcate

        /// <summary>
        /// 开始定标
        /// </summary>
        public override void DoDemarcate()
        {
            // With no recognizable signal source, the run falls back to manual acquisition.
            if (SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Unknown)
            {//手动采集定标
                CurrentItem.Mode = DemarcateMode.Manual;
            }
            //将任务添加到系统主控
            DemarcateEnv.Instance.ProcessChatEvent.processChatDelEvent(this, new ChatChangeEventArgs(this));
            DemarcateEnv.Instance.ProcessChatEvent.processChatAddEvent(this, new ChatChangeEventArgs(this));

            // Unsubscribing first keeps a repeated start from attaching the pause handler twice.
            EventHandler.DemarcatePaused -= OnDemarcateEventPaused;
            EventHandler.DemarcatePaused += OnDemarcateEventPaused;//暂停定标必须得到设备的支持

            EventHandler.Reset();
            EventHandler.Precision = Precision;
            EventHandler.SetSignalHandleSource();//预处理信号源
            EventHandler.Start();//开始监听
            EventHandler.IsHorizontalGrid = IsHorizontalGrid;//指示列表显示的方向
            EventHandler.DemarcateScope = this.DemarcateScope;

            // Builds an ordered pair: the standard channel first, then the calibrated channel,
            // each taken from the first matching selected key. A channel that is not among
            // SelectedChannel is simply absent.
            List<Channel_Key> selectedChannel = new List<Channel_Key>();
            foreach (Channel_Key key in SelectedChannel)
            {
                if (key.m_nChannelID == this.CurrentItem.StandardChannel)
                {
                    selectedChannel.Add(key);
                    break;
                }
            }
            foreach (Channel_Key key in SelectedChannel)
            {
                if (key.m_nChannelID == this.CurrentItem.CalibrateChannel)
                {
                    selectedChannel.Add(key);
                    break;
                }
            }
            EventHandler.SelectedChannel = selectedChannel;//指定所监听的通道的序列

            //订阅源信号
            Algorithm.Signal sqsignal;
            List<Algorithm.Signal> afterList = new List<Algorithm.Signal>();
            List<HardChannel> allHardChannel = DemarcateEnv.Instance.UsefullChannels();
            // Each chosen key is matched to a hardware channel by machine ID and machine channel
            // ID. The signal for that channel is both appended to the handler and collected,
            // keeping the same standard-then-calibrated order.
            foreach (Channel_Key key in selectedChannel)
            {
                foreach (HardChannel Chn in allHardChannel)
                {
                    if ((key.m_nMacChnID == Chn.m_nMacChnID) && (key.m_nMachineID == Chn.m_nMachineID))
                    {
                        sqsignal = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(Chn);
                        EventHandler.AppendSignal(sqsignal);
                        afterList.Add(sqsignal);
                        break;
                    }
                }
            }
            EventHandler.SetProcessSourceSignal(afterList);
            EventHandler.ReSetProcessSource();
            // Standard and calibrated signals are assigned only when at least two signals were
            // found. Otherwise the handler keeps whatever it already had.
            if (afterList.Count >= 2)
            {
                m_eventHandler.StandardSignal = afterList[0];
                m_eventHandler.CalibrateSignal = afterList[1];
            }
        }

        #endregion

        #endregion ADemarcateHelper成员

        /// <summary>
        /// 初始化定标表格（量程，标准值及定标统数）
        /// </summary>
        private void InitializeGrid()
        {
            // Clears rows, merged-row spans and columns, so the grid is rebuilt from scratch on
            // each initialization.
            DataGrid.Rows.Clear();
            DataGrid.DictorySpanRows.Clear();
            DataGrid.Columns.Clear();

            Int32 nGrear = m_extendParameter.Gear;
            // Gear 0 selects one set of header texts for the coefficient, actual-coefficient and
            // sensitivity columns; any other gear selects the alternate set.
            Boolean isStrain = nGrear == 0;

            DataGrid.Columns.Add(CreateTextBoxColumn("ColGear", MultiLanguage.GetText(50330)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColFreq", MultiLanguage.GetText(50323)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColCoief", isStrain ? MultiLanguage.GetText(50324) : MultiLanguage.GetText(50329)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColRealCoief", isStrain ? MultiLanguage.GetText(50350) : MultiLanguage.GetText(50351)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColSensity", isStrain ? MultiLanguage.GetText(50331) : MultiLanguage.GetText(50332)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColError", MultiLanguage.GetText(50333)));
            for (Int32 i = 0; i < DataGrid.Columns.Count; i++)
            {
                DataGrid.AddAutoWidthColumn(i);
            }

            List<SensorCalibrationParam> lstSensorCalibrationParam = m_extendParameter.m_lstSensorCalibrationParam;
            // Rows are added only when a template exists and the extended parameters list at least
            // one calibration parameter.
            if (m_Template != null && m_Template.Count > 0 && lstSensorCalibrationParam.Count > 0)
            {
                Int32 vIndex = 0;
                Int32 xIndex = 0;

                // Only selected parameters become rows, and only gear, frequency (2 decimals) and
                // coefficient (4 decimals) are filled in. Rows whose gear text contains one
                // particular localized string are counted in vIndex, and all others in xIndex.
                foreach (SensorCalibrationParam lstvalue in lstSensorCalibrationParam)
                {
                    if (lstvalue.IsSelect)
                    {
                        if (lstvalue.Gear.Contains(MultiLanguage.GetText(50334)))
                        {
                            vIndex++;
                        }
                        else
                        {
                            xIndex++;
                        }
                        DataGrid.Rows.Add(lstvalue.Gear,
                                          string.Format("{0:F2}", lstvalue.Freq),
                                          string.Format("{0:F4}", lstvalue.Coief)
                                         );
                        // The parameter is kept on the row; Save reads IsLiner back from this Tag.
                        DataGrid.Rows[DataGrid.RowCount - 1].Tag = lstvalue;
                    }

                }
                // Merges rows 0 to vIndex-1 in the gear and frequency columns, then rows vIndex to
                // the end in the gear column. For example, 3 matching rows followed by 2 others
                // merge rows 0 to 2 in columns 0 and 1, and rows 3 to 4 in column 0. The ranges
                // assume the matching rows come first in list order.
                DataGrid.AddMergeColumn(0, 0, vIndex - 1);
                DataGrid.AddMergeColumn(1, 0, vIndex - 1);

                {
                    DataGrid.AddMergeColumn(0, vIndex, DataGrid.Rows.Count - 1);
                }

            }
            DataGrid.ResizeColumn();
            DataGrid.ClearSelection();
        }

        /// <summary>
        /// 保存定标结果
        /// </summary>
       
        public override void Save(ReportComment reportHeader,string fileName)
        { 
            // Results are written to the configured calibration result file, which is created with
            // an empty skeleton if it does not exist yet.
            String fileName1 = DemarcateCfgFile.CalibrationResult;
            XmlDocument document = new XmlDocument();

            if (!File.Exists(fileName1))
            {
                CreateEmptyFile(document, m_extendParameter.Gear);
            }
            else
            {
                document.Load(fileName1);
            }
            // Finds the Result element whose Gear attribute equals the current gear. If there is
            // none, a new one is created and appended under Results.
            String strPool = "descendant::Results/Result[@Gear=" + m_extendParameter.Gear.ToString() + "]";
            Object node = document.SelectSingleNode(strPool);
            if (node == null)
            {
                XmlNode results = document.SelectSingleNode("descendant::Results");

                XmlNode section = document.CreateElement("Result");
                section.WriteValue("Gear", m_extendParameter.Gear);
                results.AppendChild(section);
                node = section;
            }

            List<CalibrationResult> calibrationResults = new List<CalibrationResult>();
            // Builds one result per grid row from the numeric cells, taking the gear from the
            // current parameters and IsLiner from the row's Tag.
            for (Int32 rowIndex = 0; rowIndex < DataGrid.Rows.Count; rowIndex++)
            {
                SensorCalibrationParam p = DataGrid.Rows[rowIndex].Tag as SensorCalibrationParam;
                CalibrationResult result = new CalibrationResult();
                result.Gear = m_extendParameter.Gear;
                result.Freq = GetCellValue(rowIndex, 1);
                result.Coief = GetCellValue(rowIndex, 2);
                result.RealCoief = GetCellValue(rowIndex, 3);
                result.Sensi = GetCellValue(rowIndex, 4);
                result.Error = GetCellValue(rowIndex, 5);
                result.IsLiner = p.IsLiner; ;
                calibrationResults.Add(result);
            }

            // Existing entries under this gear that match a new result on gear, frequency,
            // coefficient and IsLiner are collected and then removed. Saving the same rows again
            // therefore replaces them instead of adding copies.
            XmlNodeList nodelist = ((XmlNode)node).SelectNodes("CalibrationResult");
            List<XmlNode> deleteList = new List<XmlNode>();
            foreach (XmlNode xnode in nodelist)
            {
                SensorCalibrationParam p = new SensorCalibrationParam();
                p.LoadLayOut(xnode);

                foreach (CalibrationResult v in calibrationResults)
                {
                    if (v.Gear.ToString() == p.Gear && v.Freq == p.Freq
                        && v.Coief == p.Coief && v.IsLiner == p.IsLiner)
                    {
                        deleteList.Add(xnode);
                    }
                }
            }
            foreach (XmlNode v in deleteList)
            {
                ((XmlNode)node).RemoveChild(v);
            }

            // Every current row is appended as a new CalibrationResult element before the file is
            // saved and the completion message is shown.
            for (Int32 i = 0; i < calibrationResults.Count; i++)
            {
                XmlElement newsection = document.CreateElement("CalibrationResult");
                calibrationResults[i].SaveLayOut(newsection);
                ((XmlNode)node).AppendChild(newsection);
            }
            document.Save(fileName1);
            DemarcateEnv.Instance.SysMainController.HideTip();
            MessageBox.Show(MultiLanguage.GetText(50352));
        }

        /// <summary>
        /// Returns 0 for a null or empty cell; otherwise parses the text with Single.Parse. For
        /// example, "12.50" gives 12.5f, and non-numeric text throws.
        /// </summary>
        private float GetCellValue(int rowIndx, int colIndx)
        {
            if (DataGrid.Rows[rowIndx].Cells[colIndx].Value == null)
            {
                return 0.0f;
            }
            String strCell = DataGrid.Rows[rowIndx].Cells[colIndx].Value.ToString();
            if (String.IsNullOrEmpty(strCell))
            {
                return 0.0f;
            }
            return Single.Parse(strCell);
        }

        /// <summary>
        /// Builds the skeleton: an XML declaration, then a root element named CalibrationResult
        /// containing Results, which holds one Result for the given gear. Save's
        /// descendant::Results lookup finds that element under the root.
        /// </summary>
        private void CreateEmptyFile(XmlDocument document, Int32 gear)
        {
            XmlDeclaration xmldecl = document.CreateXmlDeclaration("1.0", "utf-8", "yes");
            document.InsertBefore(xmldecl, document.DocumentElement);
            //创建根节点微软的xml标准头语句和节点Section
            XmlNode newsection = document.CreateElement("CalibrationResult");
            XmlNode section = document.CreateElement("Results");
            newsection.AppendChild(section);

            XmlNode sectionofName = document.CreateElement("Result");
            sectionofName.WriteValue("Gear", gear.ToString());
            section.AppendChild(sectionofName);

            document.AppendChild(newsection);
        }
    }
}
