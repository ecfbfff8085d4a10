/*
 * Dialog that edits a sensor type through four panels working on a clone, so the original changes
 * only when Save passes validation. Setparam hands the clone to every panel, wires two events from
 * the base panel to the calibration-frequency panel and initialises all four. Save collects the
 * panels' check messages, copies the clone back and adds the type to the manager when it is new.
 * Exit drops the clone.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;

namespace CalibrateSystem
{
    /// <summary>
    /// SensorTypeParamWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SensorTypeParamWindow : Window, IDisposable
    {
        private SensorType m_SensorType;
        private SensorType m_CloneSensorType;

        private SensorTypeMgr m_SensorTypeMgr;
        private bool m_IsAdd;

        public SensorTypeParamWindow()
        {
            InitializeComponent();
        }

        public void Setparam(SensorType sp, bool _isAdd, SensorTypeMgr _SensorTypeMgr)
        {
            m_SensorTypeMgr = _SensorTypeMgr;
            m_SensorType = sp;
            m_IsAdd = _isAdd;
            // The panels edit this copy; m_SensorType stays untouched until CopyData runs on save.
            m_CloneSensorType = m_SensorType.Clone();
            sensorTypeBase.SetParam(m_CloneSensorType);
            sensorTypeCalibrateFreq.SetParam(m_CloneSensorType);
            sensorTypeLineMage.SetParam(m_CloneSensorType);
            sensorTypeShockMage.SetParam(m_CloneSensorType);

            sensorTypeBase.SensorTypeChanged += SensorTypeChanged;
            sensorTypeBase.RefFreqChanged += RefFreqChanged;
            Init();
        }

        private void SensorTypeChanged()
        {
            sensorTypeCalibrateFreq.ResetUnit();
        }

        private void RefFreqChanged()
        {
            // Keeps the calibration-frequency panel in step with the reference frequency entered
            // in the base panel.
            sensorTypeCalibrateFreq.ResetRefFreq((float)sensorTypeBase.txtRefFreq.Value);
        }

        public void Init()
        {
            sensorTypeBase.Init();
            sensorTypeCalibrateFreq.Init();
            sensorTypeLineMage.Init();
            sensorTypeShockMage.Init();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            string checkInfo = sensorTypeBase.CheckParam();
            checkInfo += sensorTypeCalibrateFreq.CheckParam((float)sensorTypeBase.txtRefFreq.Value);
            checkInfo += sensorTypeLineMage.CheckParam();
            checkInfo += sensorTypeShockMage.CheckParam();

            // Messages are ';'-separated. At most the first three pieces are shown and empty ones
            // are skipped, e.g. "a;b;;c;" shows only a and b.
            string[] checkArr = checkInfo.Split(';');
            string showInfo = "";
            if (checkArr.Length > 0)
            {
                int count = 3 < checkArr.Length ? 3 : checkArr.Length;
                for (int i = 0; i < count; i++)
                {
                    if(!string.IsNullOrEmpty(checkArr[i]))
                    {
                        showInfo += checkArr[i] + Environment.NewLine;
                    }
                }
            }

            if (!string.IsNullOrEmpty(showInfo))
            {
                FenbeVel.DHMsgBox.Show(showInfo);
                return;
            }
            // The base and calibration-frequency panels write their inputs into the clone before
            // it is copied back.
            sensorTypeBase.SaveParam();
            sensorTypeCalibrateFreq.SaveParam();

            m_SensorType.CopyData(m_CloneSensorType);

            if(m_IsAdd)
            {
                // A new type is registered only after the edited data has been copied into it.
                m_SensorTypeMgr.AddSensorType(m_SensorType);
            }
            Dispose();
            Close();
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            Dispose();
            Close();
        }

        /// <summary>
        /// Releases the panels and detaches the two base-panel events attached in Setparam; both
        /// the Save and Exit paths call it before closing.
        /// </summary>
        public void Dispose()
        {
            sensorTypeBase.Dispose();
            sensorTypeCalibrateFreq.Dispose();
            sensorTypeLineMage.Dispose();
            sensorTypeShockMage.Dispose();
            sensorTypeBase.SensorTypeChanged -= SensorTypeChanged;
            sensorTypeBase.RefFreqChanged -= RefFreqChanged;
        }
    }
}
