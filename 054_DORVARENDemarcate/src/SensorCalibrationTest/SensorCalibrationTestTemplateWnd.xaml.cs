/*
 * Window for editing a sensor calibration template. The constructor loads sensitivity and
 * calibration-data templates from two XML config files and binds the grid to an observable
 * collection of calibration rows. On load, the stored fields are pushed into the controls. If no
 * rows were supplied through SetCalibrationParam, three default rows are generated, and each row's
 * sensitivity is looked up by frequency in the loaded templates. Changing the sensor type
 * regenerates the rows. Submit validates the name, copies the controls back into the fields and
 * turns each row into one MeasureRange.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.IO;
using DORVAREN.Demarcate.SensorCalibrationTest;
using DH;

namespace DORVAREN.Demarcate.SensorCalibrationTest
{
    /// <summary>
    /// SensorCalibrationTestTemplateWnd.xaml 的交互逻辑
    /// </summary>
    public partial class SensorCalibrationTestTemplateWnd : Window
    {
        /// <summary>
        /// 当前选中的传感器类型
        /// 0：速度 1：位移 2：角速度
        /// </summary>
        int m_SensorType = 0;

        /// <summary>
        /// Stays null unless a caller assigns ExtendParameter; nothing in this window fills it.
        /// </summary>
        SensorCalibrationTestExtendTemplate m_extendParameter = null;
        public SensorCalibrationTestTemplateWnd()
        {
            InitializeComponent();

            // Both lists must exist before InitImportData, which adds to them without null checks.
            m_lstSensorExcelTemplate = new List<SensorExcelTemplate>();
            m_lstCalibrationDataTemplate = new List<CalibrationDataTemplate>();

            m_lstSensorCalibrationParam = new ObservableCollection<SensorCalibrationParam>();
            // The grid is bound to this collection once, so later Clear/Add calls update it
            // directly.
            dataGrid.ItemsSource = m_lstSensorCalibrationParam;

            InitImportData();
        }

        #region 传感器EXCEL模版
        /// <summary>
        /// 传感器模版
        /// </summary>
        List<SensorExcelTemplate> m_lstSensorExcelTemplate;
        /// <summary>
        /// 校准数据模版
        /// </summary>
        List<CalibrationDataTemplate> m_lstCalibrationDataTemplate;
        /// <summary>
        /// Any early return also skips the calibration-data file, so m_lstCalibrationDataTemplate
        /// is only filled when the sensor file has at least one Template node.
        /// </summary>
        void InitImportData()
        {
            string file = DemarcateCfgFile.SensorCalibration;
            if (!File.Exists(file)) return;

            XmlNode xmlnode = ObdeVio.Utility.GetXmlNode(file, "SensorExcelTemplate");
            if (xmlnode == null) return;
            XmlNodeList policyNodes = xmlnode.SelectNodes("Template");
            if (policyNodes == null || policyNodes.Count == 0) return;

            for (int i = 0; i < policyNodes.Count; i++)
            {
                XmlNode policyNode = policyNodes[i];
                SensorExcelTemplate item = new SensorExcelTemplate();
                item.LoadLayOut(policyNode);
                m_lstSensorExcelTemplate.Add(item);
            }

            file = DemarcateCfgFile.CalibrationData;
            if (!File.Exists(file)) return;

            XmlNode curNode = ObdeVio.Utility.GetXmlNode(file, "CalibrationDataTemplate");
            if (curNode == null) return;
            XmlNodeList templateNodes = curNode.SelectNodes("Template");
            if (templateNodes == null || templateNodes.Count == 0) return;

            for (int i = 0; i < templateNodes.Count; i++)
            {
                XmlNode policyNode = templateNodes[i];
                CalibrationDataTemplate item = new CalibrationDataTemplate();
                item.LoadLayOut(policyNode);
                m_lstCalibrationDataTemplate.Add(item);
            }
        }
        #endregion

        #region Window
        void DHWindow_Loaded(object sender, RoutedEventArgs e)
        {
            tbTemplateName.Text         = m_sTemplateName;
            // Setting SelectedIndex happens before AddEvent, so it does not fire the handler and
            // wipe rows passed in through SetCalibrationParam.
            cmbSensorType.SelectedIndex = SensorType;

            tbResultPrecision.Text      = ResultPrecision.ToString();
            tbRefPeriodicity.Text       = RefPeriodicity.ToString();
            tbDelayTime.Text            = DelayTime.ToString();
            tbStablePrecision.Text      = StablePrecision.ToString();
            tbMaxVoltage.Text           = MaxVoltage.ToString();

            AddEvent();

            if (m_lstSensorCalibrationParam.Count == 0)
            {
                // Called with null arguments, which the handler ignores; rows supplied by the
                // caller are kept.
                cmbGear_SelectionChanged(null, null);
            }
        }


        public ObservableCollection<SensorCalibrationParam> m_lstSensorCalibrationParam;
        /// <summary>
        /// Refills the bound collection instead of replacing it, keeping the grid binding; a null
        /// list throws in the foreach.
        /// </summary>
        public void SetCalibrationParam(List<SensorCalibrationParam> lstSource)
        {
            m_lstSensorCalibrationParam.Clear();
            foreach (SensorCalibrationParam item in lstSource)
            {
                m_lstSensorCalibrationParam.Add(item);
            }
        }
        #endregion

        #region Event
        private void OnPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                if (MessageBox.Show(ObdeVio.MultiLanguage.GetText(35706),
                        ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OKCancel,
                        MessageBoxImage.Asterisk) == MessageBoxResult.OK)
                {
                    // Closes without setting DialogResult, so a ShowDialog caller gets false, as
                    // with cancel.
                    Close();
                }
            }
        }


        private void btncancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            RemoveEvent();
            Close();
        }

        private float ReadFreq(string frequence)
        {
            // Rounds to one decimal, for example "0.17" gives 0.2; Double.Parse throws on
            // non-numeric text and follows the current culture.
            return (float)Math.Round(Double.Parse(frequence), 1);
        }


        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // A name of only spaces is rejected, but the stored name at 275 keeps the untrimmed
            // text.
            if (tbTemplateName.Text.Trim().Length < 1)
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(35484),
                                ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);

                return;
            }

           
            List<MeasureRange<TestSensorRangeValue, float>> lstmeasureRanges = new List<MeasureRange<TestSensorRangeValue, float>>();
            // The field points to the new list before it is filled, so MeasureRanges holds exactly
            // the rows built below.
            m_measureRanges = lstmeasureRanges;

            m_sTemplateName = tbTemplateName.Text;
            m_Gear          = 3;
            m_SensorType    = cmbSensorType.SelectedIndex;

            m_ResultPrecision = tbResultPrecision.Text.ToInt32(3);
            m_RefPeriodicity  = tbRefPeriodicity.Text.ToInt32(10);
            m_DelayTime       = tbDelayTime.Text.ToInt32(1);
            m_StablePrecision = tbStablePrecision.Text.ToInt32(2);
            m_MaxVoltage      = tbMaxVoltage.Text.ToInt32(100);


            // Only Freq, IsLiner and Coief reach the range, with Coief as its single standard;
            // Gear, Voltage, SampleFreq and Sensitive are not carried over.
            for(int nIndex = 0;nIndex < m_lstSensorCalibrationParam.Count;nIndex++)
            {
                MeasureRange<TestSensorRangeValue, float> item = new MeasureRange<TestSensorRangeValue, float>();
                item.Scope = new TestSensorRangeValue();
                item.Scope.Freq = m_lstSensorCalibrationParam[nIndex].Freq;
                item.Scope.IsLiner = m_lstSensorCalibrationParam[nIndex].IsLiner;
                float nValue = m_lstSensorCalibrationParam[nIndex].Coief;
                item.Standards.Add(nValue);
                lstmeasureRanges.Add(item);
            }

            // The handler is detached before closing, as in btncancel_Click.
            RemoveEvent();
            DialogResult = true;
            Close();
        }


        private void AddEvent()
        {
            cmbSensorType.SelectionChanged += new SelectionChangedEventHandler(cmbGear_SelectionChanged);
        }

        private void RemoveEvent()
        {
            // Removing a new delegate instance works because delegates compare equal by target and
            // method.
            cmbSensorType.SelectionChanged -= new SelectionChangedEventHandler(cmbGear_SelectionChanged);
        }
        #endregion

        #region
        private void tbMaxVoltage_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            // Empty or non-numeric text is rejected like an out-of-range value.
            int maxVoltage;
            // Only an upper bound is checked. For example, 12000 shows the message and the text
            // reverts to the stored value, 7000 by default.
            if (!int.TryParse(txtBox.Text.ToString(), out maxVoltage) || maxVoltage > 10000)
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(35740));
                txtBox.Text = m_MaxVoltage.ToString();
            }
        }
        private void tbMaxVoltage_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key != System.Windows.Input.Key.Enter) return;
            // Enter runs the same check as losing focus.
            tbMaxVoltage_LostFocus(sender, e);
        }
        #endregion

        #region
        /// <summary>
        /// 设置参数
        /// </summary>
        void cmbGear_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores its arguments. The selected sensor type only changes which sensitivity
            // column GetExcelTemplate reads; the three rows are always the same frequencies 1,
            // 0.17 and 0.12 with gear 3, voltage 280 and sample frequency 200.
            m_lstSensorCalibrationParam.Clear();
            SensorCalibrationParam item = null;
            item = new SensorCalibrationParam();
            item.Gear        = GearCommonDefine.Gear3;
            item.Freq        = 1f;
            item.Voltage     = 280f;
            item.SampleFreq  = 200;
            GetExcelTemplate(item, 3);          
            m_lstSensorCalibrationParam.Add(item);

            item = new SensorCalibrationParam();
            item.Gear        = GearCommonDefine.Gear3;
            item.Freq        = 0.17f;
            item.Voltage     = 280f;
            item.SampleFreq  = 200;
            GetExcelTemplate(item, 3);
            m_lstSensorCalibrationParam.Add(item);

            item = new SensorCalibrationParam();
            item.Gear       = GearCommonDefine.Gear3;
            item.Freq       = 0.12f;
            item.Voltage    = 280f;
            item.SampleFreq = 200;
            GetExcelTemplate(item, 3);
            m_lstSensorCalibrationParam.Add(item);
        }

        /// <summary>
        /// 根据激励频率获取传感器灵敏度
        /// </summary>
        private void GetExcelTemplate(SensorCalibrationParam param, int gearindex)
        {
            //0:速度 1:位移 2:角速度
            int index = 0;
            // Index 0 reads VerticalSensi, and any other index reads HorizontalSensi.
            index = cmbSensorType.SelectedIndex;
            string nSenstive;
            foreach (var item in m_lstSensorExcelTemplate)
            {
                // Matches by string. 0.17f formats as "0.17", so the template must hold exactly
                // that text; "0.170" does not match, and the result depends on the culture's
                // decimal separator. If several templates match, the last one wins. If none match,
                // Sensitive is left unchanged, and float.Parse throws on bad text.
                if (item.Freq == param.Freq.ToString())
                {
                    nSenstive = index == 0 ? item.VerticalSensi : item.HorizontalSensi;
                    param.Sensitive = float.Parse(nSenstive);
                }
            }
        }
        #endregion
    }
}
