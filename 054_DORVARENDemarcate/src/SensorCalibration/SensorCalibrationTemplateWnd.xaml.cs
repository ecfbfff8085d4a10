/*
 * Dialog that edits a sensor calibration template. On construction it loads sensor sheet templates
 * and per-gear calibration data from XML files. When no rows were supplied, it builds the grid's
 * rows from the data for the selected gear and sensor type. Change handlers are attached only
 * after Loaded has copied the properties into the controls. On submit it parses every field back
 * into the properties and turns the selected rows into MeasureRanges. It closes with a true result
 * only when some row, or the last saved calibration result, covers the reference frequency.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace DORVAREN.Demarcate.SensorCalibration
{
    /// <summary>
    /// SensorCalibrationTemplateWnd.xaml 的交互逻辑
    /// </summary>
    public partial class SensorCalibrationTemplateWnd : Window
    {
        #region 属性
        /// <summary>
        /// Rebuilt on submit: one entry per selected row, whose Scope holds the row's Freq and
        /// IsLiner and whose Standards holds its Coief.
        /// </summary>
        public List<MeasureRange<SensorRangeValue, float>> MeasureRanges
        {
            get { return m_measureRanges; }
            set { m_measureRanges = value; }
        }

        public string TemplateName
        {
            get { return m_sTemplateName; }
            set { m_sTemplateName = value; }
        }
        
        public int Gear
        {
            get { return m_Gear; }
            set { m_Gear = value; }
        }        

        public int SensorType
        {
            get { return m_SensorType; }
            set { m_SensorType = value; }
        }        

        public int BaseVoltage
        {
            get { return m_BaseVoltage; }
            set { m_BaseVoltage = value; }
        }

        /// <summary>
        /// Committed value: it changes only on submit, and the reference-frequency box falls back
        /// to it when the entered text is rejected.
        /// </summary>
        public int ReferenceFreq
        {
            get { return m_ReferenceFreq; }
            set { m_ReferenceFreq = value; }
        }        

        public int ResultPrecision
        {
            get { return m_ResultPrecision; }
            set { m_ResultPrecision = value; }
        }        

        public int RefPeriodicity
        {
            get { return m_RefPeriodicity; }
            set { m_RefPeriodicity = value; }
        }

        public int DelayTime
        {
            get { return m_DelayTime; }
            set { m_DelayTime = value; }
        }        

        public int StablePrecision
        {
            get { return m_StablePrecision; }
            set { m_StablePrecision = value; }
        }        

        public float CalibrationPrecision
        {
            get { return m_CalibrationPrecision; }
            set { m_CalibrationPrecision = value; }
        }

        public int MaxVoltage
        {
            get { return m_MaxVoltage; }
            set { m_MaxVoltage = value; }
        }        

        public float LinerMax
        {
            get { return m_LinerMax; }
            set { m_LinerMax = value; }
        }        

        public float ResponseUp
        {
            get { return m_ResponseUp; }
            set { m_ResponseUp = value; }
        }        

        public float ResponseLow
        {
            get { return m_ResponseLow; }
            set { m_ResponseLow = value; }
        }

        public bool UseLastData
        {
            get { return m_UseLastData; }
            set { m_UseLastData = value; }
        }   

        public SensorCalibrationExtendTemplate ExtendParameter
        {
            get { return m_extendParameter; }
            set { m_extendParameter = value; }
        }

        #endregion

        #region 私有变量
        private List<MeasureRange<SensorRangeValue, float>> m_measureRanges = new List<MeasureRange<SensorRangeValue, float>>();
        private string m_sTemplateName = string.Empty;
        private int m_Gear = 0;
        private int m_SensorType = 0;
        private int m_BaseVoltage = 400;
        private int m_ReferenceFreq = 4;
        private int m_ResultPrecision = 4;
        private int m_RefPeriodicity = 10;
        private int m_DelayTime = 1;
        private int m_StablePrecision = 2;
        private float m_CalibrationPrecision = 1.0f;
        private int m_MaxVoltage = 7000;
        private float m_LinerMax = 1.0f;
        private float m_ResponseUp = 10.0f;
        private float m_ResponseLow = -29.0f;
        private bool m_UseLastData = false;
        private SensorCalibrationExtendTemplate m_extendParameter;
        /// <summary>
        /// Written only by GetBaseSensi when last-data use is on and a matching result exists;
        /// otherwise it keeps its earlier value.
        /// </summary>
        public float m_BaseSensi;
        private List<SensorExcelTemplate> m_lstSensorExcelTemplate;
        private List<CalibrationDataTemplate> m_lstCalibrationDataTemplate;
        /// <summary>
        /// Bound to the grid in the constructor, so code changes its contents and never replaces
        /// the instance.
        /// </summary>
        public ObservableCollection<SensorCalibrationParam> m_lstSensorCalibrationParam;
        #endregion
        public SensorCalibrationTemplateWnd()
        {
            // Must run first: the controls it creates, such as dataGrid, are used right below.
            this.InitializeComponent();

            m_lstSensorExcelTemplate = new List<SensorExcelTemplate>();
            m_lstCalibrationDataTemplate = new List<CalibrationDataTemplate>();
            m_lstSensorCalibrationParam = new ObservableCollection<SensorCalibrationParam>();
            dataGrid.ItemsSource = m_lstSensorCalibrationParam;
            InitImportData();
        }

        /// <summary>
        /// Copies the properties into the controls before AddEvent, so setting SelectedIndex here
        /// does not pass through the handlers AddEvent attaches.
        /// </summary>
        private void DHWindow_Loaded(object sender, RoutedEventArgs e)
        {
            tbTemplateName.Text = m_sTemplateName;
            cmbGear.SelectedIndex = Gear;
            cmbSensorType.SelectedIndex = SensorType;
            tbBaseVoltage.Text = this.BaseVoltage.ToString();
            tbReferenceFreq.Text = this.ReferenceFreq.ToString();
            tbResultPrecision.Text = this.ResultPrecision.ToString();
            tbRefPeriodicity.Text = this.RefPeriodicity.ToString();
            tbDelayTime.Text = this.DelayTime.ToString();
            tbStablePrecision.Text = this.StablePrecision.ToString();
            tbCalibrationPrecision.Text = this.CalibrationPrecision.ToString();
            tbMaxVoltage.Text = this.MaxVoltage.ToString();
            tbLinerMax.Text = this.LinerMax.ToString();
            tbResponseUp.Text = this.ResponseUp.ToString();
            tbResponseLow.Text = this.ResponseLow.ToString();
            cbUseLastData.IsChecked = this.UseLastData;
            AddEvent();
            // An empty list means SetCalibrationParam supplied no rows, so the rows are built from
            // the loaded templates for the current gear; the handler ignores its null arguments.
            if (m_lstSensorCalibrationParam.Count == 0)
            {
                cmbGear_SelectionChanged(null, null);
            }
            // The select-all box ends up ticked only if every row is selected, and also when there
            // are no rows at all.
            bool isSelectedAll = true;
            foreach (SensorCalibrationParam param in m_lstSensorCalibrationParam)
            {
                if (param.IsSelect == false)
                {
                    isSelectedAll = false;
                    break;
                }
            }
            cbAllSelect.IsChecked = isSelectedAll;
        }

        /// <summary>
        /// Refills the bound collection in place, so the grid keeps showing it; the caller's list
        /// is copied item by item, and the items themselves are shared.
        /// </summary>
        public void SetCalibrationParam(List<SensorCalibrationParam> lstSource)
        {
            m_lstSensorCalibrationParam.Clear();
            foreach (SensorCalibrationParam item in lstSource)
            {
                m_lstSensorCalibrationParam.Add(item);
            }
        }
        
        /// <summary>
        /// 导入数据和模板
        /// </summary>
        private void InitImportData()
        {
            #region 导入振动传感器校正试验模板
            // Each file stops the whole method when it is missing, lacks its root node or has no
            // Template nodes. A problem with the sensor file therefore also skips the calibration
            // data.
            string strPath = DemarcateCfgFile.SensorCalibration;
            //判断模板文件存在   
            if (!System.IO.File.Exists(strPath))
            {
                return;
            }
            System.Xml.XmlNode nodeRoot = ObdeVio.Utility.GetXmlNode(strPath, "SensorExcelTemplate");
            if (nodeRoot == null)
            {
                return;
            }
            //加载所有模板
            System.Xml.XmlNodeList nodes = nodeRoot.SelectNodes("Template");
            if (nodes == null || nodes.Count == 0)
            {
                return;
            }
            for (int i = 0; i < nodes.Count; i++)
            {
                System.Xml.XmlNode node = nodes[i];
                SensorExcelTemplate template = new SensorExcelTemplate();
                template.LoadLayOut(node);
                m_lstSensorExcelTemplate.Add(template);
            }
            #endregion

            #region 导入校正数据
            strPath = DemarcateCfgFile.CalibrationData;
            //判断模板文件存在   
            if (!System.IO.File.Exists(strPath))
            {
                return;
            }
            nodeRoot = ObdeVio.Utility.GetXmlNode(strPath, "CalibrationDataTemplate");
            if (nodeRoot == null)
            {
                return;
            }
            //加载所有模板
            nodes = nodeRoot.SelectNodes("Template");
            if (nodes == null || nodes.Count == 0)
            {
                return;
            }
            for (int i = 0; i < nodes.Count; i++)
            {
                System.Xml.XmlNode node = nodes[i];
                CalibrationDataTemplate template = new CalibrationDataTemplate();
                template.LoadLayOut(node);
                m_lstCalibrationDataTemplate.Add(template);
            }
            #endregion
        }

        /// <summary>
        /// Escape asks for confirmation, then closes without setting DialogResult or calling
        /// RemoveEvent.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                //是否退出？
                if (MessageBox.Show(ObdeVio.MultiLanguage.GetText(35706), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
                {
                    Close();
                }
            }
        }

        private void btncancel_Click(object sender, RoutedEventArgs e)
        {
            // Handlers are removed before closing so that control changes during teardown do not
            // rebuild the rows.
            DialogResult = false;
            RemoveEvent();
            Close();
        }

        private float ReadFreq(string frequence)
        {
            // Rounds to one decimal, e.g. "12.34" gives 12.3; text that double.Parse cannot read
            // throws.
            return (float)Math.Round(double.Parse(frequence), 1);
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            if (tbTemplateName.Text.Trim().Length < 1)
            {
                //名称不能为空
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(35484), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            // Every field is overwritten before the reference-frequency check below. A rejected
            // submit therefore still leaves the properties, including an empty or partial
            // MeasureRanges, holding the entered values.
            bool bHasReferFreq = false;
            List<MeasureRange<SensorRangeValue, float>> lstMeasureRange = new List<MeasureRange<SensorRangeValue, float>>();
            m_measureRanges = lstMeasureRange;
            m_sTemplateName = tbTemplateName.Text;
            m_Gear = cmbGear.SelectedIndex;
            m_SensorType = cmbSensorType.SelectedIndex;
            m_BaseVoltage = DH.StringExtension.ToInt32(tbBaseVoltage.Text, 200);
            m_ReferenceFreq = DH.StringExtension.ToInt32(tbReferenceFreq.Text, 4);
            m_ResultPrecision = DH.StringExtension.ToInt32(tbResultPrecision.Text, 3);
            m_RefPeriodicity = DH.StringExtension.ToInt32(tbRefPeriodicity.Text, 10);
            m_DelayTime = DH.StringExtension.ToInt32(tbDelayTime.Text, 1);
            m_StablePrecision = DH.StringExtension.ToInt32(tbStablePrecision.Text, 2);
            m_CalibrationPrecision = DH.StringExtension.ToSingle(tbCalibrationPrecision.Text, 1);
            m_MaxVoltage = DH.StringExtension.ToInt32(tbMaxVoltage.Text, 100);
            m_LinerMax = DH.StringExtension.ToSingle(tbLinerMax.Text, (float)0.1);
            m_ResponseUp = DH.StringExtension.ToSingle(tbResponseUp.Text, 1);
            m_ResponseLow = DH.StringExtension.ToSingle(tbResponseLow.Text, -3);
            m_UseLastData = cbUseLastData.IsChecked == true;
            for (int i = 0; i < m_lstSensorCalibrationParam.Count; i++)
            {
                if (m_lstSensorCalibrationParam[i].IsSelect == false)
                {
                    continue;
                }
                MeasureRange<SensorRangeValue, float> item = new MeasureRange<SensorRangeValue, float>();
                item.Scope = new SensorRangeValue();
                item.Scope.Freq = m_lstSensorCalibrationParam[i].Freq;
                item.Scope.IsLiner = m_lstSensorCalibrationParam[i].IsLiner;
                float fCoief = m_lstSensorCalibrationParam[i].Coief;
                item.Standards.Add(fCoief);
                // Linear rows count here too. An accepted reference frequency copies its value
                // into every linear row's Freq, so a selected linear row also satisfies this test,
                // e.g. Freq 4.0 against ReferenceFreq 4.
                if (m_lstSensorCalibrationParam[i].Freq == m_ReferenceFreq)
                {
                    bHasReferFreq = true;
                }
                lstMeasureRange.Add(item);
            }
            // With last-data use on, a saved amplitude result at the reference frequency is enough
            // even if no selected row matches.
            if (m_UseLastData == true)
            {
                if (GetBaseSensi())
                {
                    bHasReferFreq = true;
                }
            }
            // With no match the dialog stays open and shows the message; the properties were
            // already updated above.
            if (bHasReferFreq == false)
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(35708), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            RemoveEvent();
            this.DialogResult = true;
            Close();
        }

        /// <summary>
        /// 从灵敏度校正数据获取灵敏度值
        /// </summary>
        private bool GetBaseSensi()
        {
            // Returns true if any amplitude result for the current gear has Freq equal to the
            // reference frequency. The loop does not stop, so with several matches the last one's
            // Sensi wins. A missing result file returns false.
            bool bRet = false;
            //读取校正数据
            List<CalibrationResult> lstResult = LoadCalbrationResult();
            if (lstResult == null)
            {
                return bRet;
            }
            foreach (CalibrationResult result in lstResult)
            {
                //只需要取出对应档位的数据,且只需要取出参考频率对应的灵敏度
                if (result.IsLiner == false && result.Freq == m_ReferenceFreq)
                {
                    m_BaseSensi = result.Sensi;
                    bRet = true;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Returns null when the result file is missing, and an empty list when it has no Result
        /// node for this gear. A malformed file makes XmlDocument.Load throw.
        /// </summary>
        private List<CalibrationResult> LoadCalbrationResult()
        {
            string sCalibrationResult = DemarcateCfgFile.CalibrationResult;
            if (!System.IO.File.Exists(sCalibrationResult))
            {
                return null;
            }    
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.Load(sCalibrationResult);

            List<CalibrationResult> lstCalculate = new List<CalibrationResult>();
            //查询当前档位数据
            string sSql = "descendant::Results/Result[@Gear=" + Gear + "]";
            System.Xml.XmlNode root = doc.SelectSingleNode(sSql);
            if (root == null)
            {
                return lstCalculate;
            }
            System.Xml.XmlNodeList nodeList = root.SelectNodes("CalibrationResult");
            foreach (System.Xml.XmlNode node in nodeList)
            {
                CalibrationResult result = new CalibrationResult(); result.LoadLayOut(node);
                lstCalculate.Add(result);
            }
            return lstCalculate;
        }        

        /// <summary>
        /// Gear and sensor type share one handler, so changing either rebuilds the rows. Enter in
        /// the reference-frequency box runs the same check as leaving it.
        /// </summary>
        private void AddEvent()
        {
            cmbGear.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(cmbGear_SelectionChanged);
            cmbSensorType.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(cmbGear_SelectionChanged);
            tbReferenceFreq.LostFocus += new System.Windows.RoutedEventHandler(tbReferenceFreq_LostFocus);
            tbReferenceFreq.KeyDown += new KeyEventHandler(tbReferenceFreq_KeyDown);
        }

        private void RemoveEvent()
        {
            // Removing with a new delegate instance works because delegates compare equal by
            // target object and method.
            cmbGear.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(cmbGear_SelectionChanged);
            cmbSensorType.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(cmbGear_SelectionChanged);
            tbReferenceFreq.LostFocus -= new System.Windows.RoutedEventHandler(tbReferenceFreq_LostFocus);
            tbReferenceFreq.KeyDown -= new KeyEventHandler(tbReferenceFreq_KeyDown);
        }

        private void tbReferenceFreq_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter triggers the check, so typing characters does not.
            if (e.Key != Key.Enter)
            {
                return;
            }
            tbReferenceFreq_LostFocus(sender, e);
        }

        /// <summary>
        /// The entered frequency is accepted only if it parses and equals the Freq of some
        /// amplitude row. Otherwise a message is shown and the text reverts to the committed
        /// ReferenceFreq, e.g. 7 with amplitude rows at 4 and 8 reverts to 4.
        /// </summary>
        private void tbReferenceFreq_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            float fReferenceFreq;
            //检查频率是否在校正数据内，如果不在内更改为初始值
            bool bHasFreq = false;
            if (float.TryParse(tb.Text.ToString(), out fReferenceFreq))
            {
                foreach (SensorCalibrationParam param in m_lstSensorCalibrationParam)
                {
                    //只需要和幅值对比
                    if (param.IsLiner == false && param.Freq == fReferenceFreq)
                    {
                        bHasFreq = true;
                    }
                }
            }
            if (!bHasFreq)
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(50336));
                tb.Text = m_ReferenceFreq.ToString();
                return;
            }
            //设置对应的线性参考频率
            foreach (SensorCalibrationParam param in m_lstSensorCalibrationParam)
            {
                //只需要改变线性
                if (param.IsLiner == true)
                {
                    param.Freq = fReferenceFreq;
                }
            }
            // Refresh re-reads the rows so the changed Freq values show in the grid.
            dataGrid.Items.Refresh();
        }

        /// <summary>
        /// Text that is not a number is reset to the last committed value.
        /// </summary>
        private void tbMaxVoltage_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            int nMaxVoltage;
            if (!int.TryParse(tb.Text.ToString(), out nMaxVoltage))
            {
                tb.Text = m_MaxVoltage.ToString();
                return;
            }
            //大于10000V，则值还原
            if (nMaxVoltage > 10000)
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(35740));
                tb.Text = m_MaxVoltage.ToString();
            }
        }

        private void tbMaxVoltage_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter)
            {
                return;
            }
            // Enter runs the same check as leaving the box.
            tbMaxVoltage_LostFocus(sender, e);
        }

        private void cmbGear_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An index outside 0–3, such as -1 when nothing is selected, leaves sGear empty. Only
            // templates whose Gear is an empty string then match.
            int nSelect = cmbGear.SelectedIndex;
            string sGear = "";
            // Gear 0 uses one column title and every other gear uses another.
            columnCoief.Header = nSelect == 0 ? ObdeVio.MultiLanguage.GetText(50324) : ObdeVio.MultiLanguage.GetText(50329);
            switch (nSelect)
            {
                case 0: sGear = GearCommonDefine.Gear0; break;
                case 1: sGear = GearCommonDefine.Gear1; break;
                case 2: sGear = GearCommonDefine.Gear2; break;
                case 3: sGear = GearCommonDefine.Gear3; break;
            }
            //先清除
            m_lstSensorCalibrationParam.Clear();
            //根据模板数据以及档位添加数据(有线性参数)   
            foreach (CalibrationDataTemplate item in m_lstCalibrationDataTemplate)
            {
                if (item.IsLiner == false)
                    continue;
                //只处理线性
                // 如果档位一致   
                if (item.Gear == sGear)
                {
                    SensorCalibrationParam lin = new SensorCalibrationParam();
                    lin.Gear = sGear + ObdeVio.MultiLanguage.GetText(50334);
                    lin.Freq = item.Freq;
                    lin.Coief = item.Coief;
                    lin.IsLiner = item.IsLiner;
                    GetExcelTemplate(item, lin, nSelect);
                    m_lstSensorCalibrationParam.Add(lin);
                }
            }
            //根据模板数据以及档位添加数据(有幅值参数)
            foreach (CalibrationDataTemplate item in m_lstCalibrationDataTemplate)
            {
                if (item.IsLiner == true)
                    continue;
                //只处理幅值
                // 如果档位一致   
                if (item.Gear == sGear)
                {
                    SensorCalibrationParam lin = new SensorCalibrationParam();
                    lin.Gear = sGear + ObdeVio.MultiLanguage.GetText(50335);
                    lin.Freq = item.Freq;
                    lin.Coief = item.Coief;
                    lin.IsLiner = item.IsLiner;
                    GetExcelTemplate(item, lin, nSelect);
                    m_lstSensorCalibrationParam.Add(lin);
                }
            }
            // Applies the select-all box to the new rows, overriding the IsSelect that
            // GetExcelTemplate set.
            CheckBox_Click(null, null);
        }

        /// <summary>
        /// Fills sensitivity, sample frequency, range and Upfreq from the sensor templates whose
        /// Freq text equals the row's frequency. With several matches, the last one wins.
        /// </summary>
        private void GetExcelTemplate(CalibrationDataTemplate cdTemplate, SensorCalibrationParam param, int gearindex)
        {
            //根据类别   
            int nSensorType = cmbSensorType.SelectedIndex;
            //根据频率
            foreach (SensorExcelTemplate sensorExcelTemplate in m_lstSensorExcelTemplate)
            {
                // This is a string comparison, so a float 4 becomes "4" and would not match a
                // template written as "4.0". float.ToString also follows the current culture.
                if (sensorExcelTemplate.Freq == param.Freq.ToString())
                {
                    //根据类型
                    string sSensitive = nSensorType == 0 ? sensorExcelTemplate.VerticalSensi : sensorExcelTemplate.HorizontalSensi;
                    //灵敏度   
                    param.Sensitive = float.Parse(sSensitive);

                    // The gear index picks which numbered column set to read; an index outside 0–3
                    // leaves SampleFreq, Range and Upfreq unchanged.
                    switch (gearindex)
                    {
                        case 0:
                            param.SampleFreq = float.Parse(sensorExcelTemplate.Freq_0);
                            param.Range = float.Parse(sensorExcelTemplate.Range_0);
                            param.Upfreq = sensorExcelTemplate.Upfreq_0;
                            break;
                        case 1:
                            param.SampleFreq = float.Parse(sensorExcelTemplate.Freq_1);
                            param.Range = float.Parse(sensorExcelTemplate.Range_1);
                            param.Upfreq = sensorExcelTemplate.Upfreq_1;
                            break;
                        case 2:
                            param.SampleFreq = float.Parse(sensorExcelTemplate.Freq_2);
                            param.Range = float.Parse(sensorExcelTemplate.Range_2);
                            param.Upfreq = sensorExcelTemplate.Upfreq_2;
                            break;
                        case 3:
                            param.SampleFreq = float.Parse(sensorExcelTemplate.Freq_3);
                            param.Range = float.Parse(sensorExcelTemplate.Range_3);
                            param.Upfreq = sensorExcelTemplate.Upfreq_3;
                            break;
                    }
                }
                //默认选中
                param.IsSelect = true;
            }
        }

        /// <summary>
        /// Also called with null arguments after the rows are rebuilt; every row takes the box's
        /// state, and an unset box counts as unticked.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            bool isSelect = cbAllSelect.IsChecked == true;
            foreach (SensorCalibrationParam param in m_lstSensorCalibrationParam)
            {
                param.IsSelect = isSelect;
            }
        }
    }
}
