/*
 * Restores the frequency-response calibration settings saved for the default instrument, fills the
 * sample-rate combo and the input-mode, scope and anti-alias combos from the hardware, and on
 * download writes the chosen values to the hardware and saves them back. Initialize must run
 * before Download, because it stores the sample-rate array in the combo's Tag, and Download
 * indexes that array by selection. The field m_LowerFreqParameter is shared state: Initialize
 * reads it to preselect items, Download creates it if absent and overwrites its fields, and
 * Parameter returns it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Channel;
using DORVAREN.Demarcate;

namespace DORVAREN.Demarcate.FreqResponse
{
    /// <summary>
    /// 幅频特性标定参数控件
    /// </summary>
    public partial class FreqResponseParameterControl : ADemarcateParameterControl
    {
        /// <summary>
        /// Null until a saved parameter node is found or Download first runs, so Parameter can
        /// return null.
        /// </summary>
        private FrequenceResponseParameter m_LowerFreqParameter = null;

        public FreqResponseParameterControl():base()
        {
            InitializeComponent();
        }
        

   

        /// <summary>
        /// Saved values are read first so they can override the hardware's current sample rate and
        /// the option defaults that the channel bindings below set.
        /// </summary>
        public override void Initialize()
        {
            this.Enabled = DisplayMode;
            //读取已有的参数
            ReadParameterFromTemplate();

            // The float array goes into Tag because the combo items are only formatted strings,
            // and Download maps SelectedIndex back to a frequency through this array.
            float[] lstSampleFreq = DemarcateEnv.Instance.HardWare.GetSampleFreqList();
            cbSampleFreq.Tag = lstSampleFreq;
            int idxSel = -1;
            cbSampleFreq.Items.Clear();
            for (int iFreq = 0; iFreq < lstSampleFreq.Length; iFreq++)
            {
                float fFreq = lstSampleFreq[iFreq];
                cbSampleFreq.Items.Add(DemarcateEnv.Instance.ToFrequenceString(fFreq));
                // The hardware's current rate is the default selection; if no list entry equals it
                // exactly, idxSel stays -1 and nothing is selected.
                if (fFreq == DemarcateEnv.Instance.HardWare.GetSampleFreq())
                {
                    idxSel = iFreq;
                }
            }

            // A saved positive rate wins: with list {1000, 2000, 5000}, hardware at 1000 and saved
            // 5000, idxSel becomes 2; a saved rate that is not in the list keeps the hardware
            // choice.
            if (m_LowerFreqParameter != null && m_LowerFreqParameter.SampleFrequency > 0)
            {
                for (int iFreq = 0; iFreq < lstSampleFreq.Length; iFreq++)
                {
                    if (m_LowerFreqParameter.SampleFrequency == lstSampleFreq[iFreq])
                    {
                        idxSel = iFreq;
                        break;
                    }
                }
            }

            cbSampleFreq.SelectedIndex = idxSel;


            //测量方式
            cbMeasureType.Items.Clear();
            // Only one measure-type entry exists, at index 0, and Download saves the strain-gauge
            // type whatever is shown.
            cbMeasureType.Items.Add(ObdeVio.MultiLanguage.GetText(35467));
            cbMeasureType.SelectedIndex = 0;



            // Option lists come from the first usable channel of these four measure types; with
            // none, the three channel combos stay unbound and the method returns early.
            List<Channel.MEASURE_TYPE> lstMeasure = new List<MEASURE_TYPE>();
            lstMeasure.Add(MEASURE_TYPE.MEASURE_TYPE_STRAINMETER);
            lstMeasure.Add(MEASURE_TYPE.OUTSIDE_VOLTAGE);
            lstMeasure.Add(MEASURE_TYPE.MEASURE_TYPE_CURRENT);
            lstMeasure.Add(MEASURE_TYPE.GENERAL_CHARGE);
            List<Channel.HardChannel> lstHardChannel = DemarcateEnv.Instance.UsefullChannels(lstMeasure);
            if (lstHardChannel.Count < 1)
            {
                return;
            }
            //输入方式
            BindCombobox(cbInputMode, lstHardChannel[0], ChnIdxDef.CHNINDEX_INPUT_TYPE);
            // Saved text is applied after binding so it overrides the bound default; an empty
            // saved string keeps that default.
            if (m_LowerFreqParameter != null && !string.IsNullOrEmpty(m_LowerFreqParameter.InputMode))
            {
                cbInputMode.Text = m_LowerFreqParameter.InputMode;
            }

            //量程
            BindCombobox(cbFullScope, lstHardChannel[0], ChnIdxDef.CHNINDEX_SCOPE_VALUE);
            if (m_LowerFreqParameter != null && !string.IsNullOrEmpty(m_LowerFreqParameter.ScopeRange))
            {
                cbFullScope.Text = m_LowerFreqParameter.ScopeRange;
            }

            //抗混叠
            BindCombobox(cbAntiFilter, lstHardChannel[0], ChnIdxDef.CHNINDEX_ANTI_ALIASEMENT);
            if (m_LowerFreqParameter != null && !string.IsNullOrEmpty(m_LowerFreqParameter.AntiFilter))
            {
                cbAntiFilter.Text = m_LowerFreqParameter.AntiFilter;
            }
        }

        /// <summary>
        /// Sampling is stopped before any change; the method then sets the sample rate, writes the
        /// combo values into the show-parameter list, applies the hardware setup to the selected
        /// channels, raises the downloaded event, forces scope sampling and finally persists the
        /// values.
        /// </summary>
        public override void Download()
        {
            int instrumentID, testID;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out instrumentID, out testID);

            //获取到显示的参数
            List<Channel.ShowParamInfo> lstShowInfo = DemarcateEnv.Instance.GetShowParamList(instrumentID, testID, 0 );
            DemarcateEnv.Instance.SysMainController.StopSample(false);

            //采样频率
            float[] lstSampleFreq = cbSampleFreq.Tag as float[];
            // The rate change is skipped when nothing is selected (index -1).
            if (lstSampleFreq.Length > 0 && cbSampleFreq.SelectedIndex >= 0)
            {
                // Relies on Initialize having stored the list in Tag.
                float fFreq = lstSampleFreq[cbSampleFreq.SelectedIndex];
                DemarcateEnv.Instance.HardWare.ChangeSampleFreq(fFreq);
            }

            //输入方式
            ModifyParameter(cbInputMode, ChnIdxDef.CHNINDEX_INPUT_TYPE, lstShowInfo);

            //量程
            ModifyParameter(cbFullScope, ChnIdxDef.CHNINDEX_SCOPE_VALUE, lstShowInfo);

            //抗混叠
            ModifyParameter(cbAntiFilter, ChnIdxDef.CHNINDEX_ANTI_ALIASEMENT, lstShowInfo);

            //设置到硬件
            DemarcateEnv.Instance.HardWare.SetupHardWare(SelectedChannel);

            //激发参数改变，提示参数下载完成
            OnParameterDownloaded(this, new EventArgs());


            //需要切到下位机的波形视图页面上
            DemarcateEnv.Instance.SysMainController.ForceScopeSample();


            //保持该参数
            if (null == m_LowerFreqParameter)
            {
                m_LowerFreqParameter = new FrequenceResponseParameter();
            }

            // The rate is read back from the hardware instead of the combo, so the saved value is
            // what the hardware reports after the change.
            m_LowerFreqParameter.SampleFrequency = DemarcateEnv.Instance.HardWare.GetSampleFreq();
            m_LowerFreqParameter.MeasureType = (int)MEASURE_TYPE.MEASURE_TYPE_STRAINMETER;
            m_LowerFreqParameter.ScopeRange = this.cbFullScope.Text;
            m_LowerFreqParameter.InputMode = this.cbInputMode.Text;
            m_LowerFreqParameter.AntiFilter = this.cbAntiFilter.Text;

            DecmarcateParameterHelper.ReadParameter(instrumentID, DecmarcateItemName);
            DecmarcateParameterHelper.SaveParameter(instrumentID, DecmarcateItemName, m_LowerFreqParameter);
        }

        /// <summary>
        /// Leaves m_LowerFreqParameter as it is when no node is stored for this item.
        /// </summary>
        private void ReadParameterFromTemplate()
        {
            int instrumentID, testID;
            DemarcateEnv.Instance.SysMainController.GetDefaultInstrumentInfo(out instrumentID, out testID);
            XmlNode nodeParam = DecmarcateParameterHelper.ReadParameter(instrumentID, DecmarcateItemName);
            if (nodeParam != null)
            {
                m_LowerFreqParameter = new FrequenceResponseParameter();
                m_LowerFreqParameter.FromXmlNode(nodeParam);
            }
        }

        /// <summary>
        /// 参数
        /// </summary>
        public override ADemarcateDeviceParameter Parameter
        {
            get { return m_LowerFreqParameter; }
        }


        /// <summary>
        /// All five combos share this handler, so any selection change raises one parameter-changed
        /// event.
        /// </summary>
        private void OnSelectedParamChanged(object sender, EventArgs e)
        {
            OnParameterChanged(sender, e);
        }
    }
}
