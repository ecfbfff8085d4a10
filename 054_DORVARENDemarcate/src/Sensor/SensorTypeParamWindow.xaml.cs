/*
 * A WPF editor for one MainSensorParam. The caller passes in the sensor, whether it is new, and
 * the shared sensor list through Setparam. Setparam must run before any handler, because every
 * handler uses m_MainSensorParam. The XAML binds to the sensor through DataContext. The handlers
 * validate counts and ranges on lost focus or Enter, and they ask the calibration-frequency,
 * linear-amplitude and shock-amplitude sub-objects to rebuild, generate or sort their lists.
 * Saving replaces or appends the sensor in the shared list, rewrites the whole sensor file from
 * that list, then disposes the sensor and hides the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using DORVAREN.Demarcate.Sensor.Model;
using ObdeVio;

namespace DORVAREN.Demarcate.Sensor
{
    /// <summary>
    ///     Interaction logic for SensorTypeParamWindow.xaml
    /// </summary>
    public partial class SensorTypeParamWindow : Window, IDisposable
    {
        /// <summary>
        /// Element names for the per-sensor child nodes that SaveMainSensorParam writes.
        /// </summary>
        public const string XML_SENSORPARAM = "SensorParam";
        public const string XML_CALIBRATIONFREQPARAM = "CalibrationFreqParam";
        public const string XML_LINEARAMPLITUDEPARAM = "LinearAmplitudeParam";
        public const string XML_SHOCKAMPLITUDEPARAM = "ShockAmplitudeParam";

        /// <summary>
        /// Shared with the caller, not copied: SaveMainSensorParam removes and adds entries in this
        /// same list, so the caller sees the edited collection afterwards.
        /// </summary>
        private List<MainSensorParam> Sensors;
        private MainSensorParam m_MainSensorParam;
        /// <summary>
        /// True when the sensor is new; false means an entry with the same SensorId is replaced on
        /// save.
        /// </summary>
        private bool m_IsAdd;


        public SensorTypeParamWindow()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
        }


        // 设置当前传感器参数信息
        public void Setparam(MainSensorParam sp, bool _isAdd, List<MainSensorParam> _sensors)
        {
            // Binding the sensor as DataContext lets the XAML fields write into its properties
            // directly, so the handlers below read values the bindings have already stored.
            DataContext = sp;
            m_MainSensorParam = sp;
            Sensors = _sensors;
            m_IsAdd = _isAdd;
        }


        // 根据选择的传感器类型设置传感器通用参数
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_MainSensorParam.UpdateParamSelect();
        }

        // 保存传感器参数
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is saved or hidden when the model reports invalid parameters, so the window
            // stays open for correction.
            var bRight = m_MainSensorParam.CheckParamRight();
            if (bRight)
            {
                SaveMainSensorParam();
                // Dispose comes after the save because SaveMainSensorParam still reads the sensor;
                // Hide rather than Close keeps this window instance alive for the caller.
                m_MainSensorParam.Dispose();
                Hide();
            }
        }

        // 退出传感器主界面
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            // Leaves without saving; edits that bindings already pushed into the sensor are not
            // undone here.
            m_MainSensorParam.Dispose();
            Close();
        }

        // 保存XML文件
        public void SaveMainSensorParam()
        {
            // For an edit, the loop keeps the last entry whose SensorId matches. If none matches,
            // oldSensor stays a fresh instance that is not in the list, Remove finds nothing, and
            // the sensor is simply appended.
            if (!m_IsAdd)
            {
                var oldSensor = new MainSensorParam();
                for (int i = 0; i < Sensors.Count; i++)
                {
                    if (Sensors[i].SensorId == m_MainSensorParam.SensorId)
                    {
                        oldSensor = Sensors[i];
                    }
                }
                Sensors.Remove(oldSensor);
            }
            // The sensor always goes to the end, so an edited entry moves from its old position to
            // the last place in the file.
            Sensors.Add(m_MainSensorParam);
            // The whole file is rebuilt from the list each time, so every sensor in Sensors is
            // rewritten, not only the edited one.
            var node = new XmlDocument();

            var root = node.CreateElement("Sensors");
            foreach (var sensor in Sensors)
            {
                var sensorNode = root.OwnerDocument.CreateElement("Sensor");
                var attr = node.CreateAttribute("SensorId");
                attr.Value = sensor.SensorId;
                sensorNode.Attributes.Append(attr);

                var paramNode = root.OwnerDocument.CreateElement(XML_SENSORPARAM);
                sensor.SensorParam.Save(paramNode);
                sensorNode.AppendChild(paramNode);

                paramNode = root.OwnerDocument.CreateElement(XML_CALIBRATIONFREQPARAM);
                sensor.CalibrationFreqParam.Save(paramNode);
                sensorNode.AppendChild(paramNode);

                paramNode = root.OwnerDocument.CreateElement(XML_LINEARAMPLITUDEPARAM);
                sensor.LinearAmplitudeParam.Save(paramNode);
                sensorNode.AppendChild(paramNode);
                root.AppendChild(sensorNode);
            }

            node.AppendChild(root);
            // Overwrites the sensor file; the confirmation below appears only if Save returns
            // without throwing.
            node.Save(DemarcateCfgFile.DemarcateSensor);

            FenbeVel.DHMsgBox.Show(7002, FenbeVel.DHMsgBoxIcon.Information, null);
        }

        #region 频率
        private void tbFreqNum_LostFocus(object sender, RoutedEventArgs e)
        {
            // A count of 0 or 24 is refused and reset to the current list length; for example,
            // with 10 frequencies listed, FreqNum goes back to 10. Any other count makes the model
            // resize its list.
            if (m_MainSensorParam.CalibrationFreqParam.FreqNum == 0 || m_MainSensorParam.CalibrationFreqParam.FreqNum == 24)
            {
                FenbeVel.WpfUtil.WinMsgBox(37953, FenbeVel.DHMsgBoxIcon.Warning);
                m_MainSensorParam.CalibrationFreqParam.FreqNum = m_MainSensorParam.CalibrationFreqParam.CalibrationFreqList.Count;
                return;
            }

            m_MainSensorParam.CalibrationFreqParam.UpdateCalibrationFreqList();
        }

        private void tbEndFreq_LostFocus(object sender, RoutedEventArgs e)
        {
            if (m_MainSensorParam.CalibrationFreqParam.EndFreq <= m_MainSensorParam.CalibrationFreqParam.StartFreq)
            {
                FenbeVel.WpfUtil.WinMsgBox(MultiLanguage.GetText(37954), FenbeVel.DHMsgBoxIcon.Warning);
                // An end frequency that is not above the start frequency is reset to 5000; for
                // example, start 100 with end 80 becomes end 5000.
                m_MainSensorParam.CalibrationFreqParam.EndFreq = 5000;
            }
        }

        private void btnCaliBrationFreqCreate_Click(object sender, RoutedEventArgs e)
        {
            // The same count rule as on lost focus, so generation never runs with a count of 0 or
            // 24.
            if (m_MainSensorParam.CalibrationFreqParam.FreqNum == 0 || m_MainSensorParam.CalibrationFreqParam.FreqNum == 24)
            {
                FenbeVel.WpfUtil.WinMsgBox(37954, FenbeVel.DHMsgBoxIcon.Warning);
                m_MainSensorParam.CalibrationFreqParam.FreqNum = m_MainSensorParam.CalibrationFreqParam.CalibrationFreqList.Count;
                return;
            }
            m_MainSensorParam.CalibrationFreqParam.CreateCaliBrationFreq();
        }

        private void Image_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Each frequency row's image carries its CalibrationFreq as DataContext. A click flips
            // IsUse: 1 becomes 0, and any other value becomes 1.
            Image img = sender as Image;
            CalibrationFreq freq = img.DataContext as CalibrationFreq;
            if (freq.IsUse == 1)
            {
                freq.IsUse = 0;
            }
            else
            {
                freq.IsUse = 1;
            }
        }

        private void tbFreq_LostFocus(object sender, EventArgs e)
        {
            // Re-sorting after a single frequency is edited keeps the list in the model's order.
            m_MainSensorParam.CalibrationFreqParam.SortCalibrationFreqList();
        }
        #endregion

        #region 线性幅值
        private void tbLinearAmplitudeNum_LostFocus(object sender, RoutedEventArgs e)
        {
            m_MainSensorParam.LinearAmplitudeParam.UpdateLinearAmplitudeList();
        }

        private void btnLinearAmplitudeCreate_Click(object sender, RoutedEventArgs e)
        {
            m_MainSensorParam.LinearAmplitudeParam.CreateLinearAmplitude();
        }

        private void tbLinearAmplitudeM_LostFocus(object sender, RoutedEventArgs e)
        {
            // MaxM and MaxG are kept in step by the factor 9.8. MaxM 19.6 gives MaxG 2.0, and the
            // handler below reverses it, so 2.0 gives back 19.6.
            m_MainSensorParam.LinearAmplitudeParam.MaxG = m_MainSensorParam.LinearAmplitudeParam.MaxM / 9.8f;
        }

        private void tbLinearAmplitudeG_LostFocus(object sender, RoutedEventArgs e)
        {
            m_MainSensorParam.LinearAmplitudeParam.MaxM = m_MainSensorParam.LinearAmplitudeParam.MaxG * 9.8f;
        }

        private void tbAmp_LostFocus(object sender, EventArgs e)
        {
            // Re-sorts after a single amplitude entry is edited.
            m_MainSensorParam.LinearAmplitudeParam.SortLinearAmplitudeList();
        }
        #endregion
        #region 冲击幅值

        private void tbShockAmplitudeNum_LostFocus(object sender, RoutedEventArgs e)
        {
            m_MainSensorParam.ShockAmplitudeParam.UpdateShockAmplitudeList();
        }

        private void btnShockAmplitudeCreate_Click(object sender, RoutedEventArgs e)
        {
            m_MainSensorParam.ShockAmplitudeParam.CreateShockAmplitude();
        }

        private void tbShockAmplitudeM_LostFocus(object sender, RoutedEventArgs e)
        {
            // The same 9.8 conversion as the linear pair, applied to the shock amplitude limits.
            m_MainSensorParam.ShockAmplitudeParam.MaxG = m_MainSensorParam.ShockAmplitudeParam.MaxM / 9.8f;
        }

        private void tbShockAmplitudeG_LostFocus(object sender, RoutedEventArgs e)
        {
            m_MainSensorParam.ShockAmplitudeParam.MaxM = m_MainSensorParam.ShockAmplitudeParam.MaxG * 9.8f;
        }
        #endregion


        private void tbFreqNum_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter runs the lost-focus check, so the count is validated and applied without
            // leaving the box.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                tbFreqNum_LostFocus(sender, e);
            }
        }

        private void tbLinearAmplitudeNum_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                tbLinearAmplitudeNum_LostFocus(sender, e);
            }
        }
    }
}
