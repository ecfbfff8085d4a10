/*
 * A modal dialog that edits the reference settings of a calibration template. The caller sets the
 * properties before showing it, and DHWindow_Loaded copies the backing fields into text boxes.
 * btnSubmit_Click checks three required boxes, converts every box back into the fields with
 * fallback values, rebuilds MeasureRanges from the reference frequency and acceleration, and sets
 * DialogResult to true. SensorValueTemplateExtendParameter holds similar values for storage. It
 * writes them into, or reads them from, a Standard child element of a template XML node.
 */
using System;
using System.Windows;
using System.Windows.Input;
using ObdeVio;
using System.Collections.Generic;
using DH.Xml;
using DH;

namespace DORVAREN.Demarcate.SensorValue
{
    /// <summary>
    ///     模拟量标定 模板装置
    /// </summary>
    public partial class SensorValueTemplateWnd : Window
    {
        /// <summary>
        /// These backing fields are both the dialog's input, shown by DHWindow_Loaded, and its
        /// output after a successful submit; the properties pass them through with no checks.
        /// </summary>
        private bool m_showStat = false;
        private SensorValueTemplateExtendParameter m_extendParameter;

        /// <summary>
        /// Replaced rather than modified on submit, so a list the caller passed in keeps its old
        /// contents.
        /// </summary>
        private List<MeasureRange<int, float>> m_measureRanges = new List<MeasureRange<int, float>>();
        private string m_sTemplateName = string.Empty;
        private int m_RefFrequency = 160;
        private float m_RefAcceleration = 1.0f;
        private int m_BaseVoltage = 100;
        private int m_MaxVoltage = 7000;
        private int m_RefPeriodicity = 10;
        private int m_MeasurePrecision = 3;
        private int m_ResultPrecision = 4;
        private int m_Precision = 5;
        public SensorValueTemplateWnd()
        {
            InitializeComponent();
        }
        /// <summary>
        ///     获取或设置测量范围
        /// </summary>
        public List<MeasureRange<int, float>>   MeasureRanges
        {
            get { return m_measureRanges; }
            set { m_measureRanges = value; }
        }

        /// <summary>
        ///     获取或设置模板名
        /// </summary>
        public string TemplateName
        {
            get { return m_sTemplateName; }
            set { m_sTemplateName = value; }
        }

        public bool ShowStat
        {
            get { return m_showStat; }
            set { m_showStat = value; }
        }

        /// <summary>
        /// 基准频率
        /// </summary>
        public int RefFrequency
        {
            get { return m_RefFrequency; }
            set { m_RefFrequency = value; }
        }

        /// <summary>
        /// 标准加速度
        /// </summary>
        public float RefAcceleration
        {
            get { return m_RefAcceleration; }
            set { m_RefAcceleration = value; }
        }

        /// <summary>
        /// 信号基准电压
        /// </summary>
        public int BaseVoltage
        {
            get { return m_BaseVoltage; }
            set { m_BaseVoltage = value; }
        }

        /// <summary>
        /// 量程最大电压
        /// </summary>
        public int MaxVoltage
        {
            get { return m_MaxVoltage; }
            set { m_MaxVoltage = value; }
        }

        /// <summary>
        /// 电压超差暂停判定周期数
        /// </summary>
        public int RefPeriodicity
        {
            get { return m_RefPeriodicity; }
            set { m_RefPeriodicity = value; }
        }

        /// <summary>
        /// 测量参考精度
        /// </summary>
        public int MeasurePrecision
        {
            get { return m_MeasurePrecision; }
            set { m_MeasurePrecision = value; }
        }

        /// <summary>
        /// 标定结果精度
        /// </summary>
        public int ResultPrecision
        {
            get { return m_ResultPrecision; }
            set { m_ResultPrecision = value; }
        }

        /// <summary>
        /// 单次测试小于此精度则提示调整标准加速度
        /// </summary>
        public int Precision
        {
            get { return m_Precision; }
            set { m_Precision = value; }
        }

        /// <summary>
        /// 获取或设置扩展信息
        /// </summary>
        public SensorValueTemplateExtendParameter ExtendParameter
        {
            get
            {
                return m_extendParameter;
            }
            set
            {
                m_extendParameter = value;
            }
        }
        /// <summary>
        ///     提交保存
        /// </summary>
        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // Only the template name, reference frequency and reference acceleration are required.
            // A blank one shows a message and keeps the dialog open before any field has been
            // changed.
            if (txtTemplateName.Text.Trim().Length < 1)
            {
                MessageBox.Show(MultiLanguage.GetText(35484), MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            if (txtRefFreq.Text.Trim().Length < 1)
            {
                MessageBox.Show(MultiLanguage.GetText(35532), MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            if (txtRefAcceleration.Text.Trim().Length < 1)
            {
                MessageBox.Show(MultiLanguage.GetText(35533), MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            // The name is stored as typed, including surrounding spaces, although the check above
            // trims it. Each conversion gets a fallback argument; MaxVoltage is given 100, so an
            // unparsable maximum voltage box stores 100 instead of the initial 7000.
            m_sTemplateName = txtTemplateName.Text;
            m_RefFrequency = txtRefFreq.Text.ToInt32(160);
            m_RefAcceleration = txtRefAcceleration.Text.ToSingle(1f);
            m_BaseVoltage = txtBaseVoltage.Text.ToInt32(100);
            m_RefPeriodicity = txtRefPeriodicity.Text.ToInt32(10);
            m_MeasurePrecision = txtMeasurePrecision.Text.ToInt32(3);
            m_ResultPrecision = txtResultPrecision.Text.ToInt32(4);
            m_Precision = txtPre.Text.ToInt32(5);
            m_MaxVoltage = txtMaxVoltage.Text.ToInt32(100);

            // The measure range list is rebuilt with one entry, parsed again from the text with
            // the same fallbacks. For example, frequency 160 and acceleration 1.0 give a single
            // range with Scope 160 and Standards [1.0].
            List<MeasureRange<int, float>> tempList = new List<MeasureRange<int, float>>();
            MeasureRange<int, float> mr = new MeasureRange<int, float>();
            mr.Scope = txtRefFreq.Text.ToInt32(160);
            float temp = txtRefAcceleration.Text.ToSingle(1f);
            mr.Standards.Add(temp);
            tempList.Add(mr);
            m_measureRanges = tempList;

            // A true DialogResult tells a ShowDialog caller that the properties now hold the
            // submitted values.
            DialogResult = true;
            Close();
        }

        /// <summary>
        ///     取消
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // The fields keep their prior values, because nothing is copied from the text boxes on
            // cancel.
            DialogResult = false;
            Close();
        }

        private void DHWindow_Loaded(object sender, RoutedEventArgs e)
        {
            int nGroup;
            int nItemIndex;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out nGroup, out nItemIndex);

            // The boxes are filled from the fields, so any property the caller set before the
            // window loaded is what the user sees.
            txtTemplateName.Text = m_sTemplateName;
            txtRefFreq.Text = m_RefFrequency.ToString();
            txtRefAcceleration.Text = m_RefAcceleration.ToString();
            txtBaseVoltage.Text = m_BaseVoltage.ToString();

            txtRefPeriodicity.Text = m_RefPeriodicity.ToString();
            txtMeasurePrecision.Text = m_MeasurePrecision.ToString();
            txtResultPrecision.Text = m_ResultPrecision.ToString();

            txtMaxVoltage.Text = m_MaxVoltage.ToString();
            txtPre.Text = m_Precision.ToString();
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // After confirmation, Escape closes without copying any text box into the fields
                // and without setting DialogResult.
                if (MessageBox.Show(MultiLanguage.GetText(35534), MultiLanguage.GetText(35333), MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
                {
                    this.Close();
                }
            }
        }

        private void tbMaxVoltage_LostFocus(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TextBox tb = (System.Windows.Controls.TextBox)sender;
            int nMaxVoltage;
            // Anything that does not parse as int, or exceeds 10000, is refused, and the box
            // reverts to the last committed m_MaxVoltage. For example, typing 12000 before any
            // submit restores 7000. Zero and negative numbers pass this check.
            if (!int.TryParse(tb.Text.ToString(), out nMaxVoltage) || nMaxVoltage > 10000)
            {
                MessageBox.Show(MultiLanguage.GetText(35740));
                tb.Text = m_MaxVoltage.ToString();
            }
        }

        private void tbMaxVoltage_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter runs the same maximum-voltage check without moving focus.
            if (e.Key != System.Windows.Input.Key.Return)
                return;
            tbMaxVoltage_LostFocus(sender, e);
        }
    }

    /// <summary>
    ///     管理扩展参数
    /// </summary>
    public sealed class SensorValueTemplateExtendParameter : ExtendTemplateParameter
    {
        public SensorValueTemplateExtendParameter()
        {
            // Constructor defaults. MaxVoltage and Precision are not set here and stay 0, and
            // ResultPrecision starts at 3.
            this.RefFrequency = 160;
            this.RefAcceleration = 1.0f;
            this.BaseVoltage = 100;
            this.RefPeriodicity = 10;
            this.MeasurePrecision = 3;
            this.ResultPrecision = 3;
            this.AutoFinished = true;

        }

        public int RefFrequency { get; set; }
        public float RefAcceleration { get; set; }
        public int BaseVoltage { get; set; }
        public int MaxVoltage { get; set; }
        public int RefPeriodicity { get; set; }
        public int MeasurePrecision { get; set; }
        public int ResultPrecision { get; set; }

        public int Precision { get; set; }

        public bool AutoFinished { get; set; }

        public override void FillXmlNode(ref System.Xml.XmlNode node)
        {
            // The base class writes its part of the node first; the values here then go into a new
            // Standard child appended after it.
            base.FillXmlNode(ref node);
            // Each of the nine values is written under the same name that FromXmlNode reads back.
            System.Xml.XmlElement refSetting = node.OwnerDocument.CreateElement("Standard");
            refSetting.WriteValue("RefFrequency", this.RefFrequency);
            refSetting.WriteValue("RefAcceleration", this.RefAcceleration);
            refSetting.WriteValue("BaseVoltage", this.BaseVoltage);
            refSetting.WriteValue("RefPeriodicity", this.RefPeriodicity);
            refSetting.WriteValue("MeasurePrecision", this.MeasurePrecision);
            refSetting.WriteValue("ResultPrecision", this.ResultPrecision);
            refSetting.WriteValue("Precision", this.Precision);
            refSetting.WriteValue("AutoFinished", this.AutoFinished);
            refSetting.WriteValue("MaxVoltage", this.MaxVoltage);
            node.AppendChild(refSetting);
        }

        public override void FromXmlNode(System.Xml.XmlNode node)
        {
            // If no Standard child exists, the values are read from the node itself, so both
            // nested and flat layouts load. A missing value becomes 0 or false, not the
            // constructor default; for example, a node without RefFrequency yields 0 rather than
            // 160.
            System.Xml.XmlNode refSetting = node.SelectSingleNode("Standard") ?? node;
            this.RefFrequency = refSetting.ReadInt32("RefFrequency", 0);
            this.RefAcceleration = refSetting.ReadSingle("RefAcceleration", 0f);
            this.BaseVoltage = refSetting.ReadInt32("BaseVoltage", 0);
            this.RefPeriodicity = refSetting.ReadInt32("RefPeriodicity", 0);
            this.MeasurePrecision = refSetting.ReadInt32("MeasurePrecision", 0);
            this.ResultPrecision = refSetting.ReadInt32("ResultPrecision", 0);
            this.Precision = refSetting.ReadInt32("Precision", 0);
            this.AutoFinished = refSetting.ReadBoolean("AutoFinished", false);
            this.MaxVoltage = refSetting.ReadInt32("MaxVoltage", 0);
        }
    }
}
