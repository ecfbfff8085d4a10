/*
 * Parameter panel for low-frequency precision demarcation, offering the sample rate, the measure
 * type and four channel parameters taken from the first usable channel. Initialize fills the lists
 * from the hardware, and values saved for the default instrument take precedence. Download writes
 * the selections to the hardware, notifies listeners and saves them back. Initialize must run
 * before Download, because Download reads the sample-rate list that Initialize stores in the combo
 * box's Tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Channel;
using DH.Xml;

namespace DORVAREN.Demarcate.LowerFreqPrecision
{
    /// <summary>
    /// 低频精度参数控件
    /// </summary>
    public partial class LowerFreqParameterControl : ADemarcateParameterControl
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public LowerFreqParameterControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 显示模式
        /// </summary>
        public override bool DisplayMode
        {
            get
            {
                return base.DisplayMode;
            }
            set
            {
                base.DisplayMode = value;
            }
        }

         /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            // The panel is enabled only in display mode, and saved values are loaded before the
            // lists are built so that they can override the defaults.
            this.Enabled = DisplayMode;
            ReadParameterFromTemplate();

            //采样频率
            float[] sampleFreqs = DemarcateEnv.Instance.HardWare.GetSampleFreqList();
            // The raw rates are kept in Tag so that Download can map the selected index back to a
            // number.
            cbSampleFreq.Tag = sampleFreqs;
            int selectedIndex = -1;
            cbSampleFreq.Items.Clear();
            for (int i = 0; i < sampleFreqs.Length; i++)
            {
                float sampleFreq = sampleFreqs[i];
                cbSampleFreq.Items.Add(DemarcateEnv.Instance.ToFrequenceString(sampleFreq));
                if (sampleFreq == DemarcateEnv.Instance.HardWare.GetSampleFreq())
                {
                    selectedIndex = i;
                }
            }
            // A saved rate takes precedence over the hardware's current rate when it matches a
            // list entry exactly; if neither matches, the index stays -1 and nothing is selected.
            if (m_LowerFreqParameter != null)
            {
                if (m_LowerFreqParameter.SampleFrequency > 0f)
                {
                    for (int i = 0; i < sampleFreqs.Length; i++)
                    {
                        if (m_LowerFreqParameter.SampleFrequency == sampleFreqs[i])
                        {
                            selectedIndex = i;
                            break;
                        }
                    }
                }
            }
            cbSampleFreq.SelectedIndex = selectedIndex;

            // Only one measure type is offered, and Download saves it as 0.
            cbMeasureType.Items.Clear();
            cbMeasureType.Items.Add(ObdeVio.MultiLanguage.GetText(35467));
            cbMeasureType.SelectedIndex = 0;

            //通道控制
            List<HardChannel> hardware = DemarcateEnv.Instance.UsefullChannels(0);
            // Without a usable channel the other four lists stay empty.
            if (hardware.Count < 1)
            {
                return;
            }
            // Each list is bound to a parameter ID of this channel (12, 90, 10, then 14), and a
            // saved non-empty text then replaces the bound selection.
            HardChannel hardChannel = hardware[0];

            //输入方式
            BindCombobox(cbInputMode, hardChannel, 12);
            if (m_LowerFreqParameter != null)
            {
                if (!string.IsNullOrEmpty(m_LowerFreqParameter.InputMode))
                {
                    cbInputMode.Text = m_LowerFreqParameter.InputMode;
                }
            }

            //满量程
            BindCombobox(cbFullScope, hardChannel, 90);
            if (m_LowerFreqParameter != null)
            {
                if (!string.IsNullOrEmpty(m_LowerFreqParameter.FullScope))
                {
                    cbFullScope.Text = m_LowerFreqParameter.FullScope;
                }
            }

            //上限频响
            BindCombobox(cbUpperFreqs, hardChannel, 10);
            if (m_LowerFreqParameter != null)
            {
                if (!string.IsNullOrEmpty(m_LowerFreqParameter.UpperFrequence))
                {
                    cbUpperFreqs.Text = m_LowerFreqParameter.UpperFrequence;
                }
            }

            //前置放大
            BindCombobox(cbAntiFilter, hardChannel, 14);
            if (m_LowerFreqParameter != null)
            {
                if (!string.IsNullOrEmpty(m_LowerFreqParameter.AntiFilter))
                {
                    cbAntiFilter.Text = m_LowerFreqParameter.AntiFilter;
                }
            }
        }

         /// <summary>
        /// 下载
        /// </summary>
        public override void Download()
        {
            // Sampling stops before anything is written, and ForceScopeSample is called only after
            // listeners are notified.
            int machineId = 0;
            int channelId = 0;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out machineId, out channelId);
            List<ShowParamInfo> showParamList = DemarcateEnv.Instance.GetShowParamList(machineId, channelId, 0);
            DemarcateEnv.Instance.SysMainController.StopSample(false);

            //采样频率
            float[] sampleFreqs = cbSampleFreq.Tag as float[];
            // Without a selection the hardware keeps its current sample rate.
            if (sampleFreqs.Length > 0 && cbSampleFreq.SelectedIndex >= 0)
            {
                float sampleFreq = sampleFreqs[cbSampleFreq.SelectedIndex];
                DemarcateEnv.Instance.HardWare.ChangeSampleFreq(sampleFreq);
            }

            //输入方式
            ModifyParameter(cbInputMode, 12, showParamList);
            //满量程
            ModifyParameter(cbFullScope, 90, showParamList);
            //上限频响
            ModifyParameter(cbUpperFreqs, 10, showParamList);
            //前置放大
            ModifyParameter(cbAntiFilter, 14, showParamList);
            //立刻下“硬件”，使状态指示灯指示正确
            DemarcateEnv.Instance.HardWare.SetupHardWare(SelectedChannel);

            OnParameterDownloaded(this, EventArgs.Empty);
            DemarcateEnv.Instance.SysMainController.ForceScopeSample();

            if (m_LowerFreqParameter == null)
            {
                m_LowerFreqParameter = new LowerFreqParameter();
            }
            // The saved rate is read back from the hardware rather than from the list, so it
            // records what was actually applied.
            m_LowerFreqParameter.SampleFrequency = DemarcateEnv.Instance.HardWare.GetSampleFreq();
            m_LowerFreqParameter.MeasureType = 0;
            m_LowerFreqParameter.FullScope = cbFullScope.Text;
            m_LowerFreqParameter.InputMode = cbInputMode.Text;
            m_LowerFreqParameter.UpperFrequence = cbUpperFreqs.Text;
            m_LowerFreqParameter.AntiFilter = cbAntiFilter.Text ;
            DecmarcateParameterHelper.ReadParameter(machineId, DecmarcateItemName);
            // Saved under the default instrument's machine ID and this item's name.
            DecmarcateParameterHelper.SaveParameter(machineId, DecmarcateItemName, m_LowerFreqParameter);
        }

        private void ReadParameterFromTemplate()
        {
            // The parameter is replaced only when a saved node exists; otherwise the previous
            // object, which is null at first, is kept.
            int machineId = 0;
            int channelId = 0;
            DemarcateEnv.Instance.SysMainController.GetDefaultInstrumentInfo(out machineId, out channelId);
            XmlNode node = DecmarcateParameterHelper.ReadParameter(machineId, DecmarcateItemName);
            if (node != null)
            {
                m_LowerFreqParameter = new LowerFreqParameter();
                m_LowerFreqParameter.FromXmlNode(node);
            }
        }

        private LowerFreqParameter m_LowerFreqParameter = null;

        /// <summary>
        /// 获取参数对象
        /// </summary>
        public override ADemarcateDeviceParameter Parameter
        {
            get
            {
                // Null until a saved node has been read or Download has run.
                return m_LowerFreqParameter;
            }
        }

        private void OnCombox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Every list shares this handler, so any selection change, including those made in
            // code during Initialize, calls OnParameterChanged.
            OnParameterChanged(this, e);
        }
    }
}
