/*
 * Drives the voltage-balance calibration item: it loads the standard-voltage template for the
 * default instrument, lays out a result grid with rows for each channel, standard and sign, and
 * passes full scope, sample rate and standards to its event handler before calibration starts. The
 * parameter control supplies scope and sample rate, and its scope-change event rewrites the scope
 * column. InitializeTemplate must run before DoDemarcate, since it fills m_Template and gives the
 * handler its item, grid and precision. Completion reported by the handler is raised again as this
 * item's own Demarcated event.
 */
using System;
using System.Collections.Generic;

using Algorithm;
using Channel;
using DORVAREN.Demarcate;

namespace DORVAREN.Demarcate.VoltageBalanceScope
{
    class VoltageBalanceHelper : ADemarcateStrainSourceHelper
    {
        /// <summary>
        /// These indices must match the order of Columns.Add in InitializeTemplate.
        /// </summary>
        public const int COL_CHANNEL_NAME = 0;
        public const int COL_SCOPE = 1;
        public const int COL_INPUT_VOLTAGE = 2;
        public const int COL_RESULT = 3;

        /// <summary>
        /// Filled only by InitializeTemplate; ShowConfig reads and saves a template without
        /// updating this list.
        /// </summary>
        private List<MeasureRange<int, float>> m_Template = null;
        private VoltageBalanceEventHandler m_eventHandler;
        private string m_sTemplateName = string.Empty;
        /// <summary>
        /// Created once with the helper, and its scope event is subscribed in the constructor.
        /// </summary>
        private VoltageBalanceControl m_ParameterCtrl = new VoltageBalanceControl();

        public VoltageBalanceHelper()
            : base()
        {
            m_eventHandler = new VoltageBalanceEventHandler();
            m_eventHandler.Demarcated += new EventHandler(OnHanderCompleted);

            m_ParameterCtrl.SelectedScopeChanged += new EventHandler<VoltageBalanceControl.ScopeChangedEventArgs>(OnSelectedScopeChanged);
        }

        private void OnHanderCompleted(object sender, EventArgs e)
        {
            OnDemarcated(e);
        }

        protected override string ItemName
        {
            get { return "VoltageBalanceScope"; }
        }

        public override string TemplateName
        {
            get { return m_sTemplateName; }
        }

        protected override ADemarcateEventHandler EventHandler
        {
            get { return m_eventHandler; }
        }

        /// <summary>
        /// 获取参数设置控件
        /// </summary>
        public override ADemarcateParameterControl ParameterControl
        {
            get { return m_ParameterCtrl; }
        }


        /// <summary>
        /// Returns false without a dialog when the base check fails; otherwise the template is
        /// saved, and true returned, only when the dialog closes with true.
        /// </summary>
        public override bool ShowConfig()
        {
            if (!base.ShowConfig())
            {
                return false;
            }

            int nInstrumentID;
            int nTestID;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out nInstrumentID, out nTestID);
            //显示配置界面
            VoltageBalanceWnd strainSourceWnd = new VoltageBalanceWnd();
            strainSourceWnd.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            DecmarcateTemplateHelper<int, float> tmpHelper = new DecmarcateTemplateHelper<int, float>();
            // Scope keys are parsed as int and standards as float; Convert throws on text that is
            // not numeric.
            tmpHelper.ScopeConverter = delegate(string obj) { return Convert.ToInt32(obj); };
            tmpHelper.StandardConverter = delegate(string obj) { return Convert.ToSingle(obj); };
            string sTmpName = string.Empty;
            bool bAutoUse = false;
            strainSourceWnd.MeasureRanges = tmpHelper.ReadTemplate(nInstrumentID, ItemName, ref sTmpName, ref bAutoUse);
            // m_sTemplateName takes the stored name even if the dialog is later cancelled.
            strainSourceWnd.TemplateName = m_sTemplateName = sTmpName;
            // An empty stored name shows the item description in the dialog, while m_sTemplateName
            // stays empty unless the dialog is confirmed.
            if (strainSourceWnd.TemplateName.Length < 1)
            {
                strainSourceWnd.TemplateName = CurrentItem.Description;
            }

            strainSourceWnd.Owner = System.Windows.Application.Current.MainWindow;
            bool? vValue = strainSourceWnd.ShowDialog();
            // A null dialog result counts as cancel.
            if (vValue != null && true == vValue.Value)
            {
                tmpHelper.SaveTemplate(nInstrumentID, ItemName, strainSourceWnd.TemplateName, bAutoUse, strainSourceWnd.MeasureRanges);
                m_sTemplateName = strainSourceWnd.TemplateName;
            }

            return (vValue == null ? false : vValue.Value);
        }


        public override void InitializeTemplate()
        {
            int nInstrumentID;
            int nTestID;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out nInstrumentID, out nTestID);
            base.InitializeTemplate();
            //从模板中读取相应的信息
            DecmarcateTemplateHelper<int, float> tmpHelper = new DecmarcateTemplateHelper<int, float>();
            tmpHelper.ScopeConverter = delegate(string obj) { return Convert.ToInt32(obj); };
            tmpHelper.StandardConverter = delegate(string obj) { return Convert.ToSingle(obj); };
            bool bAutoUse = false;
            m_Template = tmpHelper.ReadTemplate(nInstrumentID, ItemName, ref m_sTemplateName, ref bAutoUse);
            // With no template, or an empty one, the item description becomes the template name.
            if (m_Template == null || m_Template.Count < 1)
            {
                m_sTemplateName = CurrentItem.Description;
            }

            m_eventHandler.CurrentDemarcateItem = CurrentItem;
            m_eventHandler.DataGrid = DataGrid;
            m_eventHandler.Precision = Precision;
            // Rows, merge spans and columns are cleared so a repeated call rebuilds the grid
            // instead of adding to it.
            DataGrid.Rows.Clear();
            DataGrid.DictorySpanRows.Clear();
            //绑定对应的表格
            DataGrid.Columns.Clear();
            DataGrid.Columns.Add(CreateTextBoxColumn("ColChnName", ObdeVio.MultiLanguage.GetText(35450)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColScope", ObdeVio.MultiLanguage.GetText(35610)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColInputStrainGuage", ObdeVio.MultiLanguage.GetText(35611)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColResult", ObdeVio.MultiLanguage.GetText(35540)));

            // Channel-name and scope cells are merged into spans; columns from the input-voltage
            // column onward auto-size.
            DataGrid.AddMergeColumnName("ColChnName");
            DataGrid.AddMergeColumnName("ColScope");
            for (int index = COL_INPUT_VOLTAGE; index < DataGrid.Columns.Count; index++)
            {
                DataGrid.AddAutoWidthColumn(index);
            }

            List<HardChannel> lstChannel = DemarcateEnv.Instance.UsefullChannels();
            int nFullScope = m_ParameterCtrl.FullScope;
            foreach (Channel_Key key in this.SelectedChannel)
            {
                // The default name is "CH" plus the channel ID; it is replaced by the signal name
                // when a usable hardware channel matches on machine ID and machine channel ID.
                string sChnName = string.Format("CH{0}", key.m_nChannelID);
                foreach (HardChannel hc in lstChannel)
                {
                    if (key.m_nMachineID == hc.m_nMachineID && key.m_nMacChnID == hc.m_nMacChnID)
                    {
                        Signal sg = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(hc);
                        sChnName = sg.GetName();
                    }
                }

                // Each standard gives a positive and a negative row: standards {2.5, 5} give rows
                // 2.5, -2.5, 5.0, -5.0 in F1 format, each tagged with the channel key.
                if (m_Template != null)
                {
                    int beginIndex = DataGrid.Rows.Count;
                    foreach (MeasureRange<int, float> item in m_Template)
                    {
                        foreach (float stand in item.Standards)
                        {
                            float fStandard = (float)stand;
                            DataGrid.Rows.Add(new object[] { sChnName, nFullScope });
                            DataGrid.Rows[DataGrid.Rows.Count - 1].Cells[VoltageBalanceHelper.COL_INPUT_VOLTAGE].Value = string.Format("{0:F1}", fStandard);
                            DataGrid.Rows[DataGrid.Rows.Count - 1].Tag = key;

                            DataGrid.Rows.Add(new object[] { sChnName, nFullScope });
                            DataGrid.Rows[DataGrid.Rows.Count - 1].Cells[VoltageBalanceHelper.COL_INPUT_VOLTAGE].Value = string.Format("{0:F1}", fStandard * -1);
                            DataGrid.Rows[DataGrid.Rows.Count - 1].Tag = key;
                        }
                    }

                    // Merges the channel-name cells over this channel's rows, from beginIndex to
                    // the last row added.
                    DataGrid.AddMergeColumn(VoltageBalanceHelper.COL_CHANNEL_NAME, beginIndex, DataGrid.Rows.Count - 1);
                }
            }
            // One scope span covers every row, since all rows show the same full scope.
            DataGrid.AddMergeColumn(VoltageBalanceHelper.COL_SCOPE, 0, DataGrid.Rows.Count);

            DataGrid.ResizeColumn();
        }

        public override void DoDemarcate()
        {
            //设置当前量程
            m_eventHandler.FullValue = m_ParameterCtrl.FullScope;
            m_eventHandler.SampleFrequence = m_ParameterCtrl.Parameter.SampleFrequency;
            List<float> target = new List<float>();
            // m_Template is loaded by InitializeTemplate and is null when no template is saved.
            // The target holds each standard once, as stored, while the grid holds plus/minus pairs.
            foreach (MeasureRange<int, float> item in m_Template ?? new List<MeasureRange<int, float>>())
            {
                target.AddRange(item.Standards);
            }
            // The handler receives a flat list of standards; with no template it is empty.
            m_eventHandler.Template = target;
            m_eventHandler.DataStorageFolder = DataStorageFolder;
            m_eventHandler.Precision = Precision;
            m_eventHandler.StrainSourceMeasureType = StrainSourceMeasureType.Voltage;

            base.DoDemarcate();
        }

        /// <summary>
        /// Every row gets the new full value, matching the single scope that InitializeTemplate
        /// wrote into all rows.
        /// </summary>
        public virtual void OnSelectedScopeChanged(object sender, VoltageBalanceControl.ScopeChangedEventArgs args)
        {
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                DataGrid.Rows[i].Cells[COL_SCOPE].Value = args.FullValue;
            }
        }
    }
}
