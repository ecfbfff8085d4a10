/*
 * Fills the calibration parameter combos from the hardware and from a saved template node, then
 * applies and saves the user's choices. Initialize reads the saved parameter first, so saved
 * values win over hardware defaults, and it stores the raw sample frequency array in
 * cbSampleFreq.Tag. Download and the index-changed handler both read that array back by
 * SelectedIndex, so Initialize must run before either of them. Download stops sampling, applies
 * the frequency, writes each control into the show-parameter list and sets up the hardware. It
 * then restarts scope sampling and copies the control texts into m_AntiFilterParameter, which it
 * saves.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;


using DORVAREN.Demarcate;
using Channel;
using ObdeVio;

namespace DORVAREN.Demarcate.AntiFilter
{
    /// <summary>
    /// 抗混滤波标定参数设置界面
    /// 可修改放大倍数和上限频率以及信号范围
    /// </summary>
    internal partial class AntiFilterParameterControl : ADemarcateParameterControl
    {
        /// <summary>
        /// 抗混滤波标定参数
        /// </summary>
        private AntiFilterParameter m_AntiFilterParameter;

        /// <summary>
        /// Only builds the designer layout; the combos stay empty until Initialize fills them.
        /// </summary>
        public AntiFilterParameterControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes the base value through unchanged; Initialize copies it into Enabled, so it turns
        /// the whole control on or off.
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
        /// 初始化箱体和放大器参数；
        /// 1、初始化参数（控制模式，测量类型等静态参数）；
        /// 2、绑定放大器参数（控制模式，设置方式，放大倍数）；
        /// </summary>
        public override void Initialize()
        {
            //设置界面为否；
            this.Enabled = DisplayMode;
            

            // The saved parameter is loaded first so each later step can let it override the
            // hardware value; with no saved node the field keeps its previous value, which is null
            // on first use.
            ReadParameterFromTemplate();


            int sampleMode = DemarcateEnv.Instance.HardWare.GetSampleMode();
            if (sampleMode == 2)
            {
                cbSampleMode.SelectedIndex = 1;
            }
            // Maps the hardware sample mode to a list position: 1 gives index 0, 3 gives index 2,
            // and 2 or any other value gives index 1. For example, mode 3 selects the third item.
            switch (sampleMode)
            {
                case 1:
                    cbSampleMode.SelectedIndex = 0;
                    break;
                case 3:
                    cbSampleMode.SelectedIndex = 2;
                    break;
                case 2:
                default:
                    cbSampleMode.SelectedIndex = 1;
                    break;
              
            }
            // The mode is display-only here; Download converts the index back to 1, 2 or 3.
            cbSampleMode.Enabled = false;
            //采样频率；
            float[] frequencys = DemarcateEnv.Instance.HardWare.GetSampleFreqList();
            // The items are formatted strings, so the raw floats are kept in Tag; Download and
            // OnCombox_SelectedIndexChanged map SelectedIndex back into this array, which has the
            // same order as the items.
            cbSampleFreq.Tag = frequencys;
            // Stays -1, so nothing is selected, when neither the hardware's current frequency nor
            // the saved one appears in the list.
            int index = -1;
            cbSampleFreq.Items.Clear();
            for (int i = 0; i < frequencys.Length; i++)
            {
                float freq = frequencys[i];
                cbSampleFreq.Items.Add(DemarcateEnv.Instance.ToFrequenceString(freq));
                if (freq == DemarcateEnv.Instance.HardWare.GetSampleFreq())
                    index = i;
            }
            // The saved frequency overrides the hardware's, and only an exact float match counts.
            // Example: with the list {1000, 2000, 5000}, hardware at 2000 and a saved 5000, index
            // ends at 2.
            if (m_AntiFilterParameter != null && m_AntiFilterParameter.SampleFrequency > 0)
            {
                for (int i = 0; i < frequencys.Length; i++)
                {
                    if (m_AntiFilterParameter.SampleFrequency == frequencys[i])
                    {
                        index = i;
                        break;
                    }
                }
            }
            // Setting the index raises SelectedIndexChanged through the designer-wired handler,
            // which can raise SampleFrequenceChanged during initialization.
            cbSampleFreq.SelectedIndex = index;
            //测量类型；
            cbMeasureType.Items.Clear();
            cbMeasureType.Items.Add(ObdeVio.MultiLanguage.GetText(35467));
            // Only one measure type is offered; Download always stores MeasureType as 0.
            cbMeasureType.SelectedIndex = 0;

            //获取抗混滤波通道
            List<HardChannel> AntiChannels = DemarcateEnv.Instance.UsefullChannels(0);

            // With no channel returned, the input, filter, coefficient, range and upper-frequency
            // controls stay unbound.
            if (AntiChannels.Count < 1)
                return;

            //输入方式；
            BindCombobox(cbInputMode, AntiChannels[0], 12);
            // Each combo is first bound from the first channel with a numeric key, and then its
            // Text is replaced by the saved string when one exists.
            if (m_AntiFilterParameter != null && !string.IsNullOrEmpty(m_AntiFilterParameter.InputMode))
            {
                cbInputMode.Text = m_AntiFilterParameter.InputMode;
            }


            //抗混滤波类型；
            BindCombobox(cbAntiFilter, AntiChannels[0], 14);
            if (m_AntiFilterParameter != null && !string.IsNullOrEmpty(m_AntiFilterParameter.AntiFilter))
            {
                cbAntiFilter.Text = m_AntiFilterParameter.AntiFilter;
            }

            //放大系数；
            if (m_AntiFilterParameter != null && !string.IsNullOrEmpty(m_AntiFilterParameter.Coefficient))
            {
                // Unlike the combos, the coefficient box is bound from the channel only when no
                // coefficient is saved.
                txtCoffie.Text = m_AntiFilterParameter.Coefficient;
            }
            else
            {
                BindTextBox(txtCoffie, AntiChannels[0], 6);
            }
            //量程；
            BindCombobox(cbScope, AntiChannels[0], 90);
            if (m_AntiFilterParameter != null && !string.IsNullOrEmpty(m_AntiFilterParameter.Scope))
            {
                cbScope.Text = m_AntiFilterParameter.Scope;
            }
            //上限频率；
            BindCombobox(cbUpperFreqs, AntiChannels[0], 10);
            if (m_AntiFilterParameter != null && !string.IsNullOrEmpty(m_AntiFilterParameter.UpperFrequency))
            {
                cbUpperFreqs.Text = m_AntiFilterParameter.UpperFrequency;
            }
        }


        /// <summary>
        /// 下载箱体、放大器参数；
        /// 1、改变采样频率（引起全局数据修改）
        /// 2、修改当前选择的参数
        /// </summary>
        public override void Download()
        {
            int sampleMode = DemarcateEnv.Instance.HardWare.GetSampleMode();
            int mainSN, subSN;
            // The main serial fetched here selects the show-parameter list and is also the key the
            // parameter is saved under at the end.
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out mainSN, out subSN);
            List<ShowParamInfo> infolist = DemarcateEnv.Instance.GetShowParamList(mainSN, subSN, 0);

            // Sampling is stopped before the frequency and channel parameters change;
            // ForceScopeSample below starts scope sampling again once the hardware is set up.
            DemarcateEnv.Instance.SysMainController.StopSample(false);
            //修改采样频率；
            float[] sampFreqs = cbSampleFreq.Tag as float[];
            // Depends on the array that Initialize put in Tag; SelectedIndex indexes it directly.
            if (sampFreqs.Length > 0)
            {
                float selectedSampleFreq = sampFreqs[cbSampleFreq.SelectedIndex];
                DemarcateEnv.Instance.HardWare.ChangeSampleFreq(selectedSampleFreq);
            }

            //修改界面参数；

            ModifyParameter(cbInputMode, 12, infolist);
            // Each control is written under the same numeric key it was bound with in Initialize,
            // so the keys here and there must stay paired.
            ModifyParameter(cbAntiFilter, 14, infolist);
            ModifyParameter(txtCoffie, 6, infolist);
            ModifyParameter(cbScope, 90, infolist);
            ModifyParameter(cbUpperFreqs, 10, infolist);
            //下载参数；
            DemarcateEnv.Instance.HardWare.SetupHardWare(SelectedChannel);
            // Listeners are notified only after SetupHardWare has pushed the parameters for
            // SelectedChannel.
            OnParameterDownloaded(this, EventArgs.Empty);
            DemarcateEnv.Instance.SysMainController.ForceScopeSample();

            //保存参数到本对象参数
            if (m_AntiFilterParameter == null)
                m_AntiFilterParameter = new AntiFilterParameter();
            // The frequency is read back from the hardware after ChangeSampleFreq rather than
            // taken from the combo.
            m_AntiFilterParameter.SampleFrequency = DemarcateEnv.Instance.HardWare.GetSampleFreq();
            // This is the reverse of the mapping in Initialize: index 0 gives 1, 1 gives 2, and 2
            // gives 3. Any other index leaves SampleMode unchanged.
            switch (cbSampleMode.SelectedIndex)
            {
                case 0:
                    m_AntiFilterParameter.SampleMode = 1;
                    break;
                case 1:
                    m_AntiFilterParameter.SampleMode = 2;
                    break;
                case 2:
                    m_AntiFilterParameter.SampleMode = 3;
                    break;
            }
            m_AntiFilterParameter.MeasureType = 0;
            // Display texts are stored, and Initialize writes them straight back into each
            // control's Text on the next load.
            m_AntiFilterParameter.InputMode = cbInputMode.Text;
            m_AntiFilterParameter.AntiFilter = cbAntiFilter.Text;
            m_AntiFilterParameter.Coefficient = txtCoffie.Text;
            m_AntiFilterParameter.Scope = cbScope.Text;
            m_AntiFilterParameter.UpperFrequency = cbUpperFreqs.Text;
            DecmarcateParameterHelper.ReadParameter(mainSN, DecmarcateItemName);
            // Saved under DecmarcateItemName, the same item name that ReadParameterFromTemplate
            // reads.
            DecmarcateParameterHelper.SaveParameter(mainSN,
                DecmarcateItemName, m_AntiFilterParameter);
        }




        /// <summary>
        /// 从模板数据库中获取参数；
        /// </summary>
        private void ReadParameterFromTemplate()
        {
            int mainSN, subSN;
            DemarcateEnv.Instance.SysMainController.GetDefaultInstrumentInfo(out mainSN, out subSN);
            System.Xml.XmlNode node = DecmarcateParameterHelper.ReadParameter(mainSN, DecmarcateItemName);
            // Only a node that is found replaces m_AntiFilterParameter; otherwise the field is
            // left as it is.
            if (node != null)
            {
                m_AntiFilterParameter = new AntiFilterParameter();

                m_AntiFilterParameter.FromXmlNode(node);
            }
        }

        /// <summary>
        /// 当前的标定参数
        /// </summary>
        public override ADemarcateDeviceParameter Parameter
        {
            get
            {
                // Null until a saved node has been read or Download has run once.
                return m_AntiFilterParameter;
            }
        }


        /// <summary>
        /// 采样频率改变事件
        /// </summary>
        public event EventHandler<StrainNonlinear.SelectedSampleFrequenceChangedEventArgs> SampleFrequenceChanged;

        /// <summary>
        /// Any wired control change is reported as a parameter change. Only cbSampleFreq also
        /// raises SampleFrequenceChanged, carrying the raw float from Tag; for example, index 1 of
        /// {1000, 2000} sends 2000.
        /// </summary>
        private void OnCombox_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnParameterChanged(this, e);

            if (sender.Equals(cbSampleFreq) && SampleFrequenceChanged != null)
            {
                StrainNonlinear.SelectedSampleFrequenceChangedEventArgs ee = new StrainNonlinear.SelectedSampleFrequenceChangedEventArgs();
                float[] sampFreqs = cbSampleFreq.Tag as float[];
                ee.SampleFrequence = sampFreqs[cbSampleFreq.SelectedIndex];
                SampleFrequenceChanged(this, ee);
            }
        }

        private void OnCoffie_TextChanged(object sender, EventArgs e)
        {
            OnParameterChanged(this, e);
        }

        private void OnCheckedChanged(object sender, EventArgs e)
        {
            OnParameterChanged(this, e);
        }
    }
}
