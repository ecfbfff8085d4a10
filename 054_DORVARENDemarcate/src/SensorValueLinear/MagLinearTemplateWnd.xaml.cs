/*
 * Dialog that edits a magnitude-linearity template. The caller sets the value properties, then
 * calls SetParam. SetParam loads the sensors from the sensor config XML, picks the one that
 * matches the item, and binds that sensor's amplitude list to the grid. When the window loads, the
 * values are copied into text boxes. On submit the text is parsed back, one MeasureRange is built
 * whose Scope is the reference frequency and whose Standards are the G values of the amplitude
 * rows, DefaultMag must be one of those values, and DialogResult is set to true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DORVAREN.Demarcate.Sensor.Model;
using System.Collections.ObjectModel;
using DH;
using DH.Windows.Forms;


namespace DORVAREN.Demarcate.SensorValueLinear
{
    /// <summary>
    /// 线位相通用要素模板窗口
    /// </summary>
    public partial class MagLinearTemplateWnd : Window
    {
        /// <summary>
        /// Replaced with a new list on each submit. The caller reads the single built range from
        /// here after the dialog returns true.
        /// </summary>
        private List<MeasureRange<int, float>> m_measureRanges = new List<MeasureRange<int, float>>();
        private String m_sTemplateName = string.Empty;
        public List<MeasureRange<int, float>> MeasureRanges
        {
            get
            {
                return m_measureRanges;
            }
            set
            {
                m_measureRanges = value;
            }
        }

        public String TemplateName
        {
            get
            {
                return m_sTemplateName;
            }
            set
            {
                m_sTemplateName = value;
            }
        }
        /// <summary>
        /// 参考频率
        /// </summary>
        int m_ReferenceFreq = 160;

        /// <summary>
        /// 参考频率
        /// </summary>
        public int ReferenceFreq
        {
            get
            {
                return m_ReferenceFreq;
            }
            set
            {
                m_ReferenceFreq = value;
            }
        }
        /// <summary>
        /// 默认幅值
        /// </summary>
        int m_DefaultMag = 1;
        /// <summary>
        /// 默认幅值
        /// </summary>
        public int DefaultMag
        {
            get
            {
                return m_DefaultMag;
            }
            set
            {
                m_DefaultMag = value;
            }
        }

        /// <summary>
        /// 基础电压
        /// </summary>
        int m_BaseVoltage = 100;

        /// <summary>
        /// 基础电压
        /// </summary>
        public int BaseVoltage
        {
            get
            {
                return m_BaseVoltage;
            }
            set
            {
                m_BaseVoltage = value;
            }
        }

        /// <summary>
        /// 最大电压
        /// </summary>
        int m_MaxVoltage = 7000;

        /// <summary>
        /// 最大电压
        /// </summary>
        public int MaxVoltage
        {
            get
            {
                return m_MaxVoltage;
            }
            set
            {
                m_MaxVoltage = value;
            }
        }
        /// <summary>
        /// 参考周波数
        /// </summary>
        int m_RefPeriodicity = 10;

        /// <summary>
        /// 参考周波数
        /// </summary>		
        public int RefPeriodicity
        {
            get
            {
                return m_RefPeriodicity;
            }
            set
            {
                m_RefPeriodicity = value;
            }
        }
        /// <summary>
        /// 计算精度
        /// </summary>
        int m_MeasurePrecision = 3;

        /// <summary>
        /// 计算精度
        /// </summary>
        public int MeasurePrecision
        {
            get
            {
                return m_MeasurePrecision;
            }
            set
            {
                m_MeasurePrecision = value;
            }
        }
        /// <summary>
        /// 结果精度
        /// </summary>
        int m_ResultPrecision = 4;

        /// <summary>
        /// 结果精度
        /// </summary>        
        public int ResultPrecision
        {
            get
            {
                return m_ResultPrecision;
            }
            set
            {
                m_ResultPrecision = value;
            }
        }
        int m_Precision = 5;
        public int Precision
        {
            get
            {
                return m_Precision;
            }
            set
            {
                m_Precision = value;
            }
        }
        #region 扩展要素信息
        /// <summary>
        /// 扩展要素信息集合
        /// </summary>
        private MagLinearTemplateExtendParameter m_extendParameter;
        public MagLinearTemplateExtendParameter ExtendParameter
        {
            get { return m_extendParameter; }
            set { m_extendParameter = value; }
        }


        #endregion

        #region 构造函数
        public MagLinearTemplateWnd()
        {
            InitializeComponent();
        }
        #endregion

        #region 窗体加载
        private void DHWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // SetParam must run before the window loads, because the amplitude count is read from
            // the list it assigns.
            tbTemplateName.Text = m_sTemplateName;
          
            tbDefaultMag.Text = this.DefaultMag.ToString();
            tbReferenceFreq.Text = this.ReferenceFreq.ToString();
            tbBaseVoltage.Text = this.BaseVoltage.ToString();
            tbRefPeriodicity.Text = this.RefPeriodicity.ToString();
            tbMeasurePrecision.Text = this.MeasurePrecision.ToString();
            tbResultPrecision.Text = this.ResultPrecision.ToString();
           
            tbMaxVoltage.Text = this.MaxVoltage.ToString();
            tbMagCount.Text = m_LinearAmplitudeList.Count.ToString();
            tbPre.Text = this.Precision.ToString();
        }
        #endregion


        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                // Closing here leaves DialogResult unset, so a modal ShowDialog returns false, the
                // same as Cancel.
                if (MessageBox.Show(ObdeVio.MultiLanguage.GetText(35706), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
                {
                    this.Close();
                }
            }
        }
        private void btncancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
        #region 读取频率
        private float ReadFreq(String frequence)
        {
            // Rounds to one decimal, e.g. "12.345" gives 12.3. Double.Parse throws on text that is
            // not a number.
            return (float)Math.Round(Double.Parse(frequence), 1);
        }
        #endregion

        #region 提交数据
        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            //模板名称不能为空
            if (tbTemplateName.Text.Trim().Length< 1)
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(35484), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            

            bool contains = false;
            List<MeasureRange<int, float>> measureRanges = new List<MeasureRange<int, float>>();
            // The property points to the new empty list from here on, even if a later check
            // returns before anything is added.
            m_measureRanges = measureRanges;

            this.m_sTemplateName = this.tbTemplateName.Text;
            // Text that cannot be parsed falls back to the default given in each call, e.g. "abc"
            // in the reference frequency becomes 160.
            this.m_DefaultMag = this.tbDefaultMag.Text.ToInt32(1);
            this.m_ReferenceFreq = this.tbReferenceFreq.Text.ToInt32(160);
            this.m_BaseVoltage = this.tbBaseVoltage.Text.ToInt32(100);
            this.m_RefPeriodicity = tbRefPeriodicity.Text.ToInt32(10);
            this.m_MeasurePrecision = tbMeasurePrecision.Text.ToInt32(3);
            this.m_ResultPrecision = tbResultPrecision.Text.ToInt32(4);
            this.m_MaxVoltage = tbMaxVoltage.Text.ToInt32(100);
            this.m_Precision = tbPre.Text.ToInt32(5);
		
            MeasureRange<int, float> measureRange = new MeasureRange<int, float>();
            measureRange.Scope = this.m_ReferenceFreq;
         
            // Every amplitude row's G value becomes a standard at the reference frequency.
            for (int i = 0; i < m_LinearAmplitudeList.Count; i++)
            {
                float mag = m_LinearAmplitudeList[i].G;
                measureRange.Standards.Add(mag);
                // DefaultMag is an int, so it can only match whole G values. Example: G values
                // 0.5, 1 and 2 with DefaultMag 1 pass, and a DefaultMag of 3 fails.
                if (measureRange.Standards.Contains(this.m_DefaultMag))
                {
                    contains = true;
                }
            }           

            // An empty amplitude list also ends here, because nothing can match.
            if (!contains)
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(35708), ObdeVio.MultiLanguage.GetText(35333), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            if (measureRange.Standards.Count > 0)
            {
                measureRanges.Add(measureRange);
            }            


            this.DialogResult = true;
            this.Close();
        }
        #endregion
       
        #region 设定参数
        public DemarcateItem m_CurrentDemarcateItem; //当前项目
        public MainSensorParam m_CurrentSensor; //当前传感器
        ObservableCollection<AmplitudeParam> m_LinearAmplitudeList = null;//电压编辑
        /// <summary>
        /// Picks the sensor whose SensorId matches the item's calibrate sensor. If several match,
        /// the last one wins. If none match, m_CurrentSensor stays null and the amplitude list is
        /// empty.
        /// </summary>
        public void SetParam(DemarcateItem _item)
        {
            this.m_CurrentDemarcateItem = _item;

            //当前传感器
            string currentSensorSelected = this.m_CurrentDemarcateItem.CalibrateSensor;
            List<MainSensorParam> sensors = GetSensorsFromXml();
            foreach (MainSensorParam sensor in sensors)
            {
                if (sensor.SensorId == currentSensorSelected)
                {
                    this.m_CurrentSensor = sensor;
                }
            }

            //线位相电压信息
            this.m_LinearAmplitudeList = this.m_CurrentSensor != null ? this.m_CurrentSensor.LinearAmplitudeParam.LinearAmplitudeList : new ObservableCollection<AmplitudeParam>();
            this.dataGrid.ItemsSource = m_LinearAmplitudeList;

        }

        private List<MainSensorParam> GetSensorsFromXml()
        {
            List<MainSensorParam> sensors = new List<MainSensorParam>();

            // Reads every Sensor under the root Sensors element of the sensor config file.
            System.Xml.XmlDocument doc = ObdeVio.Utility.NewXmlDoc(DemarcateCfgFile.DemarcateSensor);
            System.Xml.XmlNodeList nodeLst = doc.SelectSingleNode("Sensors").SelectNodes("Sensor");
            int index = 1;
            foreach (System.Xml.XmlNode node in nodeLst)
            {
                string sID = node.Attributes["SensorId"].Value;
                MainSensorParam sensor = new MainSensorParam();
                sensor.SensorId = sID;
                // Index is 1-based and follows document order. The SensorId comes from the
                // attribute, and the other fields are loaded by MainSensorParam.Load.
                sensor.Index = index;
                sensor.Load(node);
                index++;
                sensors.Add(sensor);
            }

            return sensors;
        }
        #endregion
        #region 扩交值事件

        private void tbMaxVoltage_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            // Text that cannot be parsed is treated as the last submitted maximum, so it gives no
            // message.
            int b = tb.Text.ToString().ToInt32(this.m_MaxVoltage);
            // A value above 10000 shows a message and puts back the last submitted maximum. The
            // value typed in is only stored on submit.
            if (b > 10000)
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(35740));
                tb.Text = this.m_MaxVoltage.ToString();
            }
            
        }

        private void tbMaxVoltage_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)//回车
                return;
            // Pressing Enter runs the same check as leaving the box.
            tbMaxVoltage_LostFocus(sender, e);
        }
        #endregion
    }
}
