/*
 * A dialog that adds one sensor. The factory list comes from the sensor-type manager, picking a
 * factory fills the model list, and the add button turns the chosen factory and model into a new
 * Sensor held by the sensor manager before the window closes. Both managers are read from the
 * CalibrateMgr singleton in the constructor, before Init uses them. Dispose unhooks the factory
 * handler that Init attached.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using FenbeVel;
using System;

namespace CalibrateSystem
{
    public partial class AddSensorWindow : Window, IDisposable
    {
        private List<WpfSensor> m_SelectedSensors = new List<WpfSensor>();
        private List<WpfSensor> m_WpfSensorParams = new List<WpfSensor>();
        private List<Sensor> m_WpfSensors = new List<Sensor>();

        private SensorMgr m_SensorMgr;
        private SensorTypeMgr m_SensorTypeMgr;

        public AddSensorWindow()
        {
            this.InitializeComponent();

            m_SensorMgr = CalibrateMgr.Instance.SensorMgr;
            m_SensorTypeMgr = CalibrateMgr.Instance.SensorTypeMgr;

            Init();
        }

        public void Init()
        {
            cmbFactory.ItemsSource = m_SensorTypeMgr.GetAllFactory();
            AddEvent();
        }

        private void AddEvent()
        {
            cmbFactory.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(cmbFactory_SelectionChanged);
        }

        private void RemoveEvent()
        {
            cmbFactory.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(cmbFactory_SelectionChanged);
        }

        private void cmbFactory_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when the selection is cleared, and the model list then keeps its
            // previous items.
            if (cmbFactory.SelectedIndex != -1)
            {
                string strFactory = cmbFactory.SelectedItem.ToString();
                List<SensorType> typeList = m_SensorTypeMgr.GetSensorTypesByFactory(strFactory);
                List<WpfSensorType> wpfTypeList = new List<WpfSensorType>();
                foreach (SensorType type in typeList)
                {
                    wpfTypeList.Add(new WpfSensorType(type));
                }
                // The model list holds WpfSensorType wrappers, which the add handler casts back to
                // read Model.
                cmbModel.ItemsSource = wpfTypeList;
            }
        }

        private void btnSensorAdd_Click(object sender, RoutedEventArgs e)
        {
            // Unless both a factory and a model are chosen, nothing is created and the window
            // stays open after the message.
            if (cmbFactory.SelectedItem == null || cmbModel.SelectedItem == null)
            {
                DHMsgBox.Show(38005, default(DHMsgBoxIcon), null, false, 9);
                return;
            }

            string factory = cmbFactory.SelectedItem.ToString();
            string model = (cmbModel.SelectedItem as WpfSensorType).Model;
            // The base data stored for this factory and model is copied into a fresh Sensor, which
            // is then registered with the sensor manager.
            SensorBase sb = m_SensorTypeMgr.GetSensorBaseByInfo(factory, model);
            Sensor sensor = new Sensor();
            sensor.CopyData(sb);
            m_SensorMgr.AddSensor(sensor);


            this.Close();
        }


        private void btnSensorCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        public void Dispose()
        {
            RemoveEvent();
        }
    }
}
