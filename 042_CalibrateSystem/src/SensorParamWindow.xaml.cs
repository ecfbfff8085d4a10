/*
 * Lets the user edit a sensor through a working copy. Setparam keeps the original, clones it and
 * gives that one clone to four child views. It also hooks two events from the parameter view so
 * the frequency view follows sensor-type and reference-frequency changes. Save collects every
 * view's check messages, and only when none remain does it save the views and copy the clone back
 * into the original. Exit drops the clone, and Setparam must run before any button is used.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CalibrateSystem
{
    /// <summary>
    /// SensorParamWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SensorParamWindow : Window
    {
        private Sensor m_Sensor;
        private Sensor m_CloneSensor;
        private SensorMgr m_SensorMgr;
        private Common.IMainController m_MainController;

        public SensorParamWindow()
        {
            InitializeComponent();
        }

        public void Setparam(Common.IMainController iMainController, Sensor sp, SensorMgr _SensorMgr )
        {
            m_MainController = iMainController;
            m_SensorMgr = _SensorMgr;
            m_Sensor = sp;
            // Edits go to this clone, so closing through Exit leaves the caller's sensor
            // unchanged.
            m_CloneSensor = m_Sensor.Clone();

            sensorParamView.SetParam(m_CloneSensor);
            sensorCalibrateFreqView.SetParam(m_CloneSensor);
            sensorLineMageView.SetParam(m_CloneSensor);
            sensorShockMageView.SetParam(m_CloneSensor);

            sensorParamView.SensorTypeChanged += new Action(SensorTypeChanged);
            sensorParamView.RefFreqChanged += new Action(RefFreqChanged);

            Init();


        }

        private void Init()
        {
            sensorParamView.Init();
            sensorCalibrateFreqView.Init();
            sensorLineMageView.Init();
            sensorShockMageView.Init();
        }

        private void SensorTypeChanged()
        {
            sensorCalibrateFreqView.ResetUnit();
        }

        private void RefFreqChanged()
        {
            sensorCalibrateFreqView.ResetRefFreq((float)sensorParamView.txtRefFreq.Value);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            string strMsg = sensorParamView.CheckParam();
            // The frequency table is checked against the reference frequency currently entered in
            // the parameter view.
            strMsg += sensorCalibrateFreqView.CheckParam((float)sensorParamView.txtRefFreq.Value);
            strMsg += sensorLineMageView.CheckParam();
            strMsg += sensorShockMageView.CheckParam();
            string[] errStr = strMsg.Split(';');
            string tipStr = "";
            if (errStr.Length > 0)
            {
                int maxShowErrCnt = 3;
                // At most three entries are shown: for "a;b;c;d;" the split gives five entries,
                // and only a, b and c appear. Empty entries among the first three still use up a
                // slot.
                int showCnt = maxShowErrCnt < errStr.Length ? maxShowErrCnt : errStr.Length;
                for (int i = 0; i < showCnt; ++i )
                {
                    if (!string.IsNullOrEmpty(errStr[i]))
                    {
                        tipStr += errStr[i] + System.Environment.NewLine;
                    }
                }
            }
            if(!string.IsNullOrEmpty(tipStr))
            {
                FenbeVel.DHMsgBox.Show(tipStr, FenbeVel.DHMsgBoxIcon.Error,null,false,9);
                return;
            }
          
            sensorParamView.SaveParam();
            sensorCalibrateFreqView.SaveParam();

            // This runs only after every check has passed, so the original never receives values
            // that failed a check.
            m_Sensor.CopyData(m_CloneSensor);

            Dispose();
            Close();
            
            
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            Dispose();
            Close();
            
        }

        public void Dispose()
        {
            this.sensorParamView.Dispose();
            this.sensorCalibrateFreqView.Dispose();
            this.sensorLineMageView.Dispose();
            this.sensorShockMageView.Dispose();
            // Removing a newly built delegate works because delegates compare equal by target and
            // method.
            sensorParamView.SensorTypeChanged -= new Action(SensorTypeChanged);
            sensorParamView.RefFreqChanged -= new Action(RefFreqChanged);
        }

        private void btnRes_Click(object sender, RoutedEventArgs e)
        {
            // This stops the window from opening results before Setparam has supplied a sensor.
            if (m_Sensor == null)
            {
                return;
            }
            CalibrateResultWindow res = new CalibrateResultWindow();
            res.Init(m_MainController, m_Sensor.GetFactory(), m_Sensor.GetModel(), m_Sensor.GetSensorId());
            res.Owner = this;
            res.ShowDialog();
        }
    }
}
