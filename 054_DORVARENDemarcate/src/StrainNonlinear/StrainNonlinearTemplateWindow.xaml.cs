/*
 * A WPF dialog edits the sampling and precision settings of a strain nonlinear calibration
 * template, and the parameter class stores them in XML. The caller sets ExtendParameter and Mode
 * before showing the window, and Window_Loaded copies them into the controls. Submit reads the
 * text boxes back, creating a parameter object if none was given, and closes with DialogResult
 * true; Cancel closes with false. The defaults passed when reading the text (1000, 50, 0, 2) match
 * the field initializers and the XML defaults.
 */
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using DH;
using DH.Xml;

namespace DORVAREN.Demarcate.StrainNonlinear
{
    /// <summary>
    /// StrainNonlinearTemplateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class StrainNonlinearTemplateWindow : Window
    {
        /// <summary>
        /// Manual or Auto. It is read on load and overwritten on submit from the manual check box.
        /// </summary>
        private DemarcateMode _mode;

        public DemarcateMode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        public StrainNonlinearTemplateWindow()
        {
            InitializeComponent();
        }

        private StrainNonlinearExtendTemplateParameter _extendParameter;

        internal StrainNonlinearExtendTemplateParameter ExtendParameter
        {
            get { return _extendParameter; }
            set { _extendParameter = value; }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            if (_extendParameter == null)
            {
                // A parameter is created here when the caller supplied none, so ExtendParameter is
                // non-null after a successful submit.
                _extendParameter = new StrainNonlinearExtendTemplateParameter();
            }
            _extendParameter.DelayMilliseconds = txtDelay.Text.ToInt32(1000);
            _extendParameter.AverageBatchCount = txtAvgCount.Text.ToInt32(50);
            _extendParameter.ResultPrecision = txtResultPrecision.Text.ToInt32(0);
            _extendParameter.ErrorPrecision = txtErrorPrecision.Text.ToInt32(2);
            // Only an explicitly checked box (IsChecked true, not null) gives Manual.
            _mode = ckManual.IsChecked == true ? DemarcateMode.Manual : DemarcateMode.Auto;
            DialogResult = true;
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The sample-config row is 80 high in the inner version; otherwise height 0 hides it.
            RowSampleCfg.Height = new GridLength(DemarcateEnv.IsInnerVersion ? 80 : 0.0);

            if (_extendParameter == null)
            {
                // Without a parameter the fields keep their XAML values and the manual box is left
                // alone.
                return;
            }
            txtDelay.Text = _extendParameter.DelayMilliseconds.ToString();
            txtAvgCount.Text = _extendParameter.AverageBatchCount.ToString();
            txtErrorPrecision.Text = _extendParameter.ErrorPrecision.ToString();
            txtResultPrecision.Text = _extendParameter.ResultPrecision.ToString();

            ckManual.IsChecked = _mode == DemarcateMode.Manual;
        }
    }
}
namespace DORVAREN.Demarcate.StrainNonlinear
{
    /// <summary>
    /// 应变非线性标定输出模板
    /// </summary>
    internal sealed class StrainNonlinearExtendTemplateParameter : ExtendTemplateParameter
    {
        #region 采样参数

        /// <summary>
        /// These initial values equal the defaults used by FromXmlNode and by the dialog's Submit.
        /// </summary>
        private int _errorPrecision = 2;

        private int _mDelayMilliseconds = 1000;

        private int _mAverageBatchCount = 50;

        /// <summary>
        /// 延迟时间
        /// </summary>
        public int DelayMilliseconds
        {
            get { return _mDelayMilliseconds; }
            set { _mDelayMilliseconds = value; }
        }

        /// <summary>
        /// 采样次数
        /// </summary>
        public int AverageBatchCount
        {
            get { return _mAverageBatchCount; }
            set { _mAverageBatchCount = value; }
        }

        private int _resultPrecision;
        /// <summary>
        /// 结果精度
        /// </summary>
        public int ResultPrecision
        {
            get { return _resultPrecision; }
            set { _resultPrecision = value; }
        }

        /// <summary>
        /// 误差精度
        /// </summary>
        public int ErrorPrecision
        {
            get { return _errorPrecision; }
            set { _errorPrecision = value; }
        }

        #endregion

        #region 重写

        /// <summary>
        /// 设置xml文档节点
        /// </summary>
        /// <param name="node"></param>
        public override void FromXmlNode(XmlNode node)
        {
            //重写默认值
            XmlNode precisionNode = node.SelectSingleNode("Precision") ?? node;
            // Values come from a Precision child when one exists, otherwise from node itself.
            // Missing entries get the same defaults as the fields.
            _errorPrecision = precisionNode.ReadInt32("Error", 2);
            _resultPrecision = precisionNode.ReadInt32("Result", 0);

            // Sample data is located the same way, with node itself as the fallback.
            XmlNode sampleNode = node.SelectSingleNode("Sample") ?? node;
            _mAverageBatchCount = sampleNode.ReadInt32("AverageCount", 50);
            _mDelayMilliseconds = sampleNode.ReadInt32("Delay", 1000);
        }

        /// <summary>
        /// 将成员输出为xml节点
        /// </summary>
        public override void FillXmlNode(ref XmlNode node)
        {
            // An XmlDocument has no OwnerDocument, so nothing is written in that case.
            // CreateElement below needs the owner.
            if (node.OwnerDocument == null)
                return;

            //base必须先执行
            base.FillXmlNode(ref node);

            // Existing Precision and Sample children are reused, so filling the same node twice
            // adds no duplicates.
            XmlNode precisionNode = node.SelectSingleNode("Precision");
            if (precisionNode == null)
            {
                precisionNode = node.OwnerDocument.CreateElement("Precision");
                node.AppendChild(precisionNode);
            }
            precisionNode.WriteValue("Result", _resultPrecision);
            precisionNode.WriteValue("Error", _errorPrecision);

            XmlNode sampleNode = node.SelectSingleNode("Sample");
            if (sampleNode == null)
            {
                sampleNode = node.OwnerDocument.CreateElement("Sample");
                node.AppendChild(sampleNode);
            }
            sampleNode.WriteValue("AverageCount", _mAverageBatchCount);
            sampleNode.WriteValue("Delay", _mDelayMilliseconds);
        }

        #endregion
    }
}
