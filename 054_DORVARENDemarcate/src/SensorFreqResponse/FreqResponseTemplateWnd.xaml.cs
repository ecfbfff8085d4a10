/*
 * Edits a frequency-response calibration template in a dialog. SetParam picks the sensor whose id
 * matches the calibration item, takes its used calibration frequencies from the sensor XML
 * configuration and binds them to the grid. Loaded then copies the template fields into the text
 * boxes. Submit validates the name, copies the boxes back into the fields and turns the frequency
 * list into one MeasureRange, closing with DialogResult true only when that list contains the
 * default frequency. SetParam must run before the window loads, because Loaded reads the list's
 * count.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using DORVAREN.Demarcate.Sensor.Model;
using System.Xml;
using System.Windows.Controls;
using System.Windows.Input;
using ObdeVio;
using DH;

namespace DORVAREN.Demarcate.SensorFreqResponse
{
    /// <summary>
    /// Interaction logic for FreqResponseTemplateWnd.xaml
    /// </summary>
    public partial class FreqResponseTemplateWnd : Window
    {
        /// <summary>
        /// 当前标定参数
        /// </summary>
        public DemarcateItem m_CurrentDemarcateItem = null;

        #region properties

        /// <summary>
        /// 测量量程
        /// </summary>
        private List<MeasureRange<float, int>> m_measureRanges = new List<MeasureRange<float, int>>();

        /// <summary>
        /// 获取或设置预估任务所有测量量程
        /// </summary>
        public List<MeasureRange<float, int>> MeasureRanges 
        { 
            get { return m_measureRanges; } 
            set { m_measureRanges = value; } 
        }

        /// <summary>
        /// 灵敏度模板名
        /// </summary>
        private string m_sTemplateName = string.Empty;

        /// <summary>
        /// 获取或设置灵敏度模板名
        /// </summary>
        public string TemplateName 
        {
            get { return m_sTemplateName; }
            set { m_sTemplateName = value; }
        }

        /// <summary>
        /// 传感器默认倍数值
        /// </summary>
        private float m_DefaultMagnitude = 1.0f;

        /// <summary>
        /// 获取或设置传感器默认倍数值
        /// </summary>
        public float DefaultMagnitude 
        { 
            get { return m_DefaultMagnitude; } 
            set { m_DefaultMagnitude = value; } 
        }

        /// <summary>
        /// 标定默认频率
        /// </summary>
        private int m_DefaultFreq = 160;

        /// <summary>
        /// 获取或设置标定默认频率
        /// </summary>
        public int DefaultFreq 
        { 
            get { return m_DefaultFreq; } 
            set { m_DefaultFreq = value; } 
        }

        /// <summary>
        /// 电压基准
        /// </summary>
        private int m_BaseVoltage = 100;

        /// <summary>
        /// 获取或设置电压基准
        /// </summary>
        public int BaseVoltage 
        { 
            get { return m_BaseVoltage; } 
            set { m_BaseVoltage = value; } 
        }

        /// <summary>
        /// 参考周期
        /// </summary>
        private int m_RefPeriodicity = 10;

        /// <summary>
        /// 获取或设置参考周期
        /// </summary>
        public int RefPeriodicity 
        { 
            get { return m_RefPeriodicity; } 
            set { m_RefPeriodicity = value; } 
        }

        /// <summary>
        /// 测量精度
        /// </summary>
        private int m_MeasurePrecision = 3;

        /// <summary>
        /// 获取或设置测量精度
        /// </summary>
        public int MeasurePrecision 
        { 
            get { return m_MeasurePrecision; } 
            set { m_MeasurePrecision = value; } 
        }

        /// <summary>
        /// 结果精度
        /// </summary>
        private int m_ResultPrecision = 4;

        /// <summary>
        /// 获取或设置结果精度
        /// </summary>
        public int ResultPrecision 
        { 
            get { return m_ResultPrecision; } 
            set { m_ResultPrecision = value; } 
        }

        /// <summary>
        /// 标定精度
        /// </summary>
        private int m_Precision = 5;

        /// <summary>
        /// 获取或设置标定精度
        /// </summary>
        public int Precision 
        { 
            get { return m_Precision; } 
            set { m_Precision = value; } 
        }

        /// <summary>
        /// 最大电压
        /// </summary>
        private int m_MaxVoltage = 7000;

        /// <summary>
        /// 获取或设置最大电压
        /// </summary>
        public int MaxVoltage 
        { 
            get { return m_MaxVoltage; } 
            set { m_MaxVoltage = value; } 
        }
 

        /// <summary>
        /// 扩展参数
        /// </summary>
        private FreqResponseTemplateExtendParameter m_extendParameter;

        /// <summary>
        /// 获取或设置扩展参数
        /// </summary>
        public FreqResponseTemplateExtendParameter ExtendParameter 
        { 
            get { return m_extendParameter; } 
            set { m_extendParameter = value; } 
        }
        #endregion

        /// <summary>
        /// 初始化 DORVAREN.Demarcate.SensorFreqResponse.FreqResponseTemplateWnd 类的新实例.
        /// </summary>
        public FreqResponseTemplateWnd()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 界面初始化
        /// </summary>
        private void DHWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Fields are copied into the boxes only here, so property values set after the window
            // has loaded are not shown.
            tbTemplateName.Text = m_sTemplateName;
            tbDefaultMag.Text = DefaultMagnitude.ToString();
            tbDefaultFreq.Text = DefaultFreq.ToString();
            tbBaseVoltage.Text = BaseVoltage.ToString();
            tbRefPeriodicity.Text = RefPeriodicity.ToString();
            tbMeasurePrecision.Text = MeasurePrecision.ToString();
            tbResultPrecision.Text = ResultPrecision.ToString();
            tbPre.Text = Precision.ToString();
            tbMaxVoltage.Text = MaxVoltage.ToString();
            // Shows how many frequencies the selected sensor has; m_CalibrationFreqList is
            // assigned only by SetParam.
            tbFreqCount.Text = m_CalibrationFreqList.Count.ToString();
        }

        /// <summary>
        /// 退出对话框
        /// </summary>
        private void OnPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape closes the dialog only after the user confirms with OK; Cancel keeps it
                // open, and no range is built either way.
                if (MessageBox.Show(MultiLanguage.GetText(35698), MultiLanguage.GetText(35333), MessageBoxButton.OKCancel,
                    MessageBoxImage.Asterisk) == MessageBoxResult.OK)
                {
                    Close();
                }
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void btncancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to false lets the caller of ShowDialog tell a cancel from a
            // successful submit.
            DialogResult = false;
            Close();
        }

        private int ReadFrequence(string frequence)
        {
            return (int)DemarcateEnv.Instance.FromFreqString(frequence);
        }

        /// <summary>
        ///  提交
        /// </summary>
        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // A name made only of whitespace is rejected, but an accepted name is stored as typed,
            // without trimming.
            if (tbTemplateName.Text.Trim().Length < 1)
            {
                MessageBox.Show(MultiLanguage.GetText(35484), MultiLanguage.GetText(35333) ,MessageBoxButton.OK,
                   MessageBoxImage.Asterisk);
                return;
            }

            bool isContaindefaultFreq = false;

            // The old ranges are replaced before any validation. If the default-frequency check
            // below fails, MeasureRanges is left empty and the fields keep the edited values while
            // the dialog stays open.
            List<MeasureRange<float, int>> temp = new List<MeasureRange<float, int>>();
            m_measureRanges = temp;

            m_sTemplateName = tbTemplateName.Text;
            m_DefaultMagnitude = tbDefaultMag.Text.ToSingle(1.0f);
            m_DefaultFreq = tbDefaultFreq.Text.ToInt32(160);
            m_BaseVoltage = tbBaseVoltage.Text.ToInt32(100);
            m_RefPeriodicity = tbRefPeriodicity.Text.ToInt32(10);
            m_MeasurePrecision = tbMeasurePrecision.Text.ToInt32(3);
            m_ResultPrecision = tbResultPrecision.Text.ToInt32(4);
            m_MaxVoltage = tbMaxVoltage.Text.ToInt32(100);
            m_Precision = tbPre.Text.ToInt32(5);

            // All calibration frequencies go into one range whose Scope is the default magnitude.
            // Standards holds the frequencies, and SensorStandards pairs each frequency with its
            // amplitude in the same order.
            MeasureRange<float, int> range = new MeasureRange<float, int>();
            range.Scope = m_DefaultMagnitude;
            for (int i = 0; i < m_CalibrationFreqList.Count; i++)
            {
                // The frequency is truncated to an int, so a listed 31.5 would be stored as 31 and
                // compared with DefaultFreq as 31.
                int freq=(int)m_CalibrationFreqList[i].Freq;
                float magnitude=m_CalibrationFreqList[i].Amplitude;
                range.Standards.Add(freq);
                CalibParam calibParam = new CalibParam();
                calibParam.Freq = freq;
                calibParam.Amp = magnitude;
                range.SensorStandards.Add(calibParam);
                // Example: with frequencies 80, 160 and 315 and DefaultFreq 160, the flag turns
                // true once 160 is added and stays true. An empty list leaves it false.
                if (range.Standards.Contains(m_DefaultFreq))
                {
                    isContaindefaultFreq = true;
                }

            }
            // Submission is refused unless the default frequency is one of the calibration
            // frequencies, which also rejects an empty frequency list.
            if (!isContaindefaultFreq)
            {
                MessageBox.Show(MultiLanguage.GetText(35700),MultiLanguage.GetText(35333), MessageBoxButton.OK,MessageBoxImage.Asterisk);
                return;
            }
            // The range is kept only if it has frequencies; after the check above this always
            // holds.
            if (range.Standards.Count > 0)
            {
                temp.Add(range);
            }

            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Sets the parameter.传感器频响计算参数预置
        /// </summary>
        /// <param name="_item"></param>
        public void SetParam(DemarcateItem _item)
        {
            // Keeps the item so that its CalibrateSensor id selects the sensor; the whole sensor
            // file is read again on each call.
            m_CurrentDemarcateItem = _item;
            string calibrateSensor = m_CurrentDemarcateItem.CalibrateSensor;
            List<MainSensorParam> sensors = GetSensorsFromXml();
            foreach (var sensor in sensors)
            {
                // When several sensors share the id, the last match wins; with no match
                // m_CurrentSensor stays unset and the frequency list is left empty.
                if (sensor.SensorId == calibrateSensor)
                {
                    m_CurrentSensor = sensor;
                }
            }
            // The grid and the submit loop share this one collection, so only frequencies returned
            // by GetUsedFreqList are shown and submitted.
            m_CalibrationFreqList = m_CurrentSensor != null
                ? m_CurrentSensor.CalibrationFreqParam.GetUsedFreqList()
                : new ObservableCollection<CalibrationFreq>();
            calibrationGrid.ItemsSource = m_CalibrationFreqList;
        }

        /// <summary>
        /// Gets the sensors from XML.
        /// </summary>
        /// <returns></returns>
        private List<MainSensorParam> GetSensorsFromXml()
        {
            var sensors = new List<MainSensorParam>();
            // The file needs a root Sensors element; without one, SelectSingleNode returns null
            // and the chained SelectNodes call throws.
            XmlDocument doc = Utility.NewXmlDoc(DemarcateCfgFile.DemarcateSensor);
            XmlNodeList rootNode = doc.SelectSingleNode("Sensors").SelectNodes("Sensor");
            int i = 1;
            foreach (XmlNode childNode in rootNode)
            {
                // Each Sensor node must carry a SensorId attribute. Index numbers the sensors from
                // 1 in document order.
                string sensorId = childNode.Attributes["SensorId"].Value;
                MainSensorParam sensor = new MainSensorParam();
                sensor.SensorId = sensorId;
                sensor.Index = i;
                sensor.Load(childNode);
                i++;
                sensors.Add(sensor);
            }
            return sensors;
        }

        #region 校准频率表

        /// <summary>
        /// 传感器参数
        /// </summary>
        public MainSensorParam m_CurrentSensor;

        /// <summary>
        /// 校准频率表
        /// </summary>
        private ObservableCollection<CalibrationFreq> m_CalibrationFreqList;
        #endregion


        /// <summary>
        /// 检测最大电压值
        /// </summary>
        private void tbMaxVoltage_LostFocus(object sender, RoutedEventArgs e)
        {
            // Values above 10000 are refused and the box reverts to the last stored MaxVoltage.
            // Non-numeric text and values up to 10000 stay in the box for Submit to convert.
            TextBox ctl = sender as TextBox;
            int maxVoltage;
            if (int.TryParse(ctl.Text.ToString(), out maxVoltage) && maxVoltage > 10000)
            {
                MessageBox.Show(MultiLanguage.GetText(35740));
                ctl.Text = m_MaxVoltage.ToString();
            }
        }

        /// <summary>
        /// 检测最大电压值
        /// </summary>
        private void tbMaxVoltage_KeyDown(object sender, KeyEventArgs e)
        {
            // Return runs the same limit check as leaving the box, so the check also applies when
            // focus does not move.
            if (e.Key == Key.Return)
                tbMaxVoltage_LostFocus(sender, e);
        }

      
    }
}
