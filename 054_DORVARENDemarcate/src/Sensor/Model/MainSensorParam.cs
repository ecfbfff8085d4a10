/*
 * Groups one sensor's settings: the basic sensor parameters, the calibration frequency, linear and
 * shock amplitude parts, and the selectable sensitivity units, plus an index and an id that starts
 * as a new GUID. UpdateParamSelect rebuilds the unit choices from the sensor type and output type
 * and resets the chosen unit, and the constructor calls it once. CheckParamRight joins the
 * messages from three sub-checks and shows them in one box. Load hands each XML child to the
 * matching part by its name.
 */
using System;
using System.Xml;

namespace DORVAREN.Demarcate.Sensor.Model
{
    public class MainSensorParam
    {
        #region static variable
        #endregion

        #region protected variable
        /// <summary>
        /// Child element names that SetValue matches when loading.
        /// </summary>
        protected const string SENSORID = "SensorId";
        protected const string SENSORPARAM = "SensorParam";
        protected const string CALIBRATIONFREQPARAM = "CalibrationFreqParam";
        protected const string SHOCKPARAM = "ShockAmplitudeParam";
        protected const string LINEARPARAM = "LinearAmplitudeParam";
        #endregion

        #region Private variable

        private int m_Index;
        private string m_SensorId;

        private SensorParam m_SensorParam;

        private CalibrationFreqParam m_CalibrationFreqParam;

        private LinearAmplitudeParam m_LinearAmplitudeParam;

        private ShockAmplitudeParam m_ShockAmplitudeParam;

        private SensorParamSelect m_SensorParamSelect;

        #endregion

        #region property

        public int Index
        {
            get { return m_Index; }
            set { m_Index = value; }
        }

        public string SensorId
        {
            get { return m_SensorId; }
            set { m_SensorId = value; }
        }

        public SensorParam SensorParam
        {
            get { return m_SensorParam; }
            set { m_SensorParam = value; }
        }

        public CalibrationFreqParam CalibrationFreqParam
        {
            get { return m_CalibrationFreqParam; }
            set { m_CalibrationFreqParam = value; }
        }

        public LinearAmplitudeParam LinearAmplitudeParam
        {
            get { return m_LinearAmplitudeParam; }
            set { m_LinearAmplitudeParam = value; }
        }

        public ShockAmplitudeParam ShockAmplitudeParam
        {
            get { return m_ShockAmplitudeParam; }
            set { m_ShockAmplitudeParam = value; }
        }

        public SensorParamSelect SensorParamSelect
        {
            get { return m_SensorParamSelect; }
            set { m_SensorParamSelect = value; }
        }

        #endregion

        #region constructor
        public MainSensorParam()
        {
            m_SensorParam = new SensorParam();
            m_CalibrationFreqParam = new CalibrationFreqParam();
            m_LinearAmplitudeParam = new LinearAmplitudeParam();
            m_ShockAmplitudeParam = new ShockAmplitudeParam();
            m_SensorParamSelect = SensorParamSelect.CreateSensorParamSelect();
            // Each new instance gets a fresh GUID. Load does not set this id, so a loaded sensor
            // keeps the one made here unless SensorId is assigned.
            m_SensorId = Guid.NewGuid().ToString();
            // This must run after SensorParam is created, because the unit list depends on its
            // type and output type.
            UpdateParamSelect();
        }
        #endregion

        #region Public Function
        public void UpdateParamSelect()
        {
            // The list is cleared and refilled from one of six type and output pairs, each of
            // which also sets a default unit. If no pair matches, the list stays empty and
            // SensiUnit keeps its old value.
            this.m_SensorParamSelect.SensiUnitList.Clear();

            // Type and output are compared with localized texts, so stored values must be in the
            // same language as the current UI text.
            String strVelocity = ObdeVio.MultiLanguage.GetText(37961);
            // Each type offers pC units when the output equals the velocity text and mV units
            // otherwise. The second type offers m/s and mm/s with m/s as the default, and the
            // third offers mm and μm with μm as the default.
            if (m_SensorParam.SensorType == ObdeVio.MultiLanguage.GetText(37958) && m_SensorParam.OutputType == strVelocity)//acceleration
            {
                this.m_SensorParamSelect.SensiUnitList.Add("pC/g");
                m_SensorParam.SensiUnit = "pC/g";
            }
            else if (m_SensorParam.SensorType == ObdeVio.MultiLanguage.GetText(37959) && m_SensorParam.OutputType == strVelocity)
            {
                this.m_SensorParamSelect.SensiUnitList.Add("pC/m/s");
                this.m_SensorParamSelect.SensiUnitList.Add("pC/mm/s");
                m_SensorParam.SensiUnit = "pC/m/s"; 
            }
            else if (m_SensorParam.SensorType == ObdeVio.MultiLanguage.GetText(37958) && m_SensorParam.OutputType != strVelocity)//acceleration
            {
                this.m_SensorParamSelect.SensiUnitList.Add("mV/g");
                m_SensorParam.SensiUnit = "mV/g";
            }
            else if (m_SensorParam.SensorType == ObdeVio.MultiLanguage.GetText(37959) && m_SensorParam.OutputType != strVelocity)
            {
                this.m_SensorParamSelect.SensiUnitList.Add("mV/m/s");
                this.m_SensorParamSelect.SensiUnitList.Add("mV/mm/s");
                m_SensorParam.SensiUnit = "mV/m/s";
            }
            else if (m_SensorParam.SensorType == ObdeVio.MultiLanguage.GetText(37960) && m_SensorParam.OutputType == strVelocity)
            {
                this.m_SensorParamSelect.SensiUnitList.Add("pC/mm");
                this.m_SensorParamSelect.SensiUnitList.Add("pC/μm");
                m_SensorParam.SensiUnit = "pC/μm";
            }
            else if (m_SensorParam.SensorType == ObdeVio.MultiLanguage.GetText(37960) && m_SensorParam.OutputType != strVelocity)
            {
                this.m_SensorParamSelect.SensiUnitList.Add("mV/mm");
                this.m_SensorParamSelect.SensiUnitList.Add("mV/μm");
                m_SensorParam.SensiUnit = "mV/μm";
            }
        }

        /// <summary>
        /// Runs the sensor, calibration frequency and linear amplitude checks in that order and
        /// concatenates their messages. An empty total means all three passed. The calibration
        /// check receives the sensor's Freq, so that value must already be set.
        /// </summary>
        public bool CheckParamRight()
        {
            String strToalError = "";
            String sResult = this.SensorParam.CheckSensorParam();
            strToalError += sResult;
            sResult = this.CalibrationFreqParam.CheckCalibrationFreqParam(this.SensorParam.Freq);
            strToalError += sResult;
            sResult = this.LinearAmplitudeParam.CheckLinearAmplitudeParam();
            strToalError += sResult;

            if (!String.IsNullOrEmpty(strToalError))
            {
                FenbeVel.WpfUtil.WinMsgBox(strToalError, FenbeVel.DHMsgBoxIcon.Information);
                return false;
            }
            else
            {
                return true;
            }

        }

        /// <summary>
        /// Visits every direct child node, including non-element nodes such as comments, whose
        /// names match no case and are skipped. A repeated name is loaded again into the same
        /// object.
        /// </summary>
        public void Load(System.Xml.XmlNode node)
        {
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i], node.ChildNodes[i].Name);
            }
        }

        protected void SetValue(XmlNode node, String strName)
        {
            switch (strName)
            {
                case SENSORPARAM:
                    this.SensorParam.Load(node);
                    break;
                case CALIBRATIONFREQPARAM:
                    this.CalibrationFreqParam.Load(node);
                    break;
                case LINEARPARAM:
                    this.LinearAmplitudeParam.Load(node);
                    break;
                case SHOCKPARAM:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// This drops references rather than freeing anything. Afterwards, members that reach
        /// SensorParam, such as UpdateParamSelect and CheckParamRight, cannot be used, so this must
        /// be the last call on the object.
        /// </summary>
        public void Dispose()
        {
            m_SensorParam = null;
            m_CalibrationFreqParam.CalibrationFreqList = null;
            m_LinearAmplitudeParam.LinearAmplitudeList = null;
            m_ShockAmplitudeParam.ShockAmplitudeList = null;
        }
        #endregion
    }
}
