/*
 * Holds one set of sensor calibration values (gear, frequency, coefficient, sensitivity, sample
 * frequency, range, upper-frequency text, linear flag, selection, voltage). It saves and loads
 * them as child elements of an XML element through ExtFun. Every setter skips unchanged values,
 * but only IsSelect raises a change notification, so bound views refresh only for selection
 * changes. LoadLayOut writes the backing fields directly, so loading raises no notification at
 * all, not even for IsSelect.
 */
using System;
using System.Xml;
using ObdeVio;

namespace DORVAREN.Demarcate
{
    /// <summary>
    /// 传感器检定参数
    /// </summary>
    public class SensorCalibrationParam : NotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields, which LoadLayOut also fills by reference.
        /// </summary>
        string _gear;
        float _freq;
        float _coief;
        float _sensitive;
        float _sampleFreq;
        float _range;
        string _upfreq;
        bool _isLiner;
        bool _isSelect;
        float _voltage;

        #region 属性

        /// <summary>
        /// Like the other setters except IsSelect, this one assigns silently without raising
        /// PropertyChanged.
        /// </summary>
        public string Gear
        {
            get { return _gear; }
            set
            {
                if (value != _gear)
                {
                    _gear = value;
                }
            }
        }

        public float Freq
        {
            get { return _freq; }
            set
            {
                if (value != _freq)
                {
                    _freq = value;
                }
            }
        }

        public float Coief
        {
            get { return _coief; }
            set
            {
                if (value != _coief)
                {
                    _coief = value;
                }
            }
        }

        public float Sensitive
        {
            get { return _sensitive; }
            set
            {
                if (value != _sensitive)
                {
                    _sensitive = value;
                }
            }
        }

        public float SampleFreq
        {
            get { return _sampleFreq; }
            set
            {
                if (value != _sampleFreq)
                {
                    _sampleFreq = value;
                }
            }
        }

        public float Range
        {
            get { return _range; }
            set
            {
                if (value != _range)
                {
                    _range = value;
                }
            }
        }

        public string Upfreq
        {
            get { return _upfreq; }
            set
            {
                if (value != _upfreq)
                {
                    _upfreq = value;
                }
            }
        }

        public bool IsLiner
        {
            get { return _isLiner; }
            set
            {
                if (value != _isLiner)
                {
                    _isLiner = value;
                }
            }
        }

        public bool IsSelect
        {
            get { return _isSelect; }
            set
            {
                if (value != _isSelect)
                {
                    _isSelect = value;
                    // The notified name is the constant "IsSelect", which matches the property
                    // name, so bindings on IsSelect update.
                    base.OnPropertyChanged(Xml_IsSelect);
                }
            }
        }

        public float Voltage
        {
            get { return _voltage; }
            set
            {
                if (value != _voltage)
                {
                    _voltage = value;
                }
            }
        }

        #endregion
        /// <summary>
        /// The only public key; the child keys below are private to this class.
        /// </summary>
        public const string Xml_SensorCalibrationParam = "Template";
        const string Xml_Gear = "Gear";
        const string Xml_Freq = "Freq";
        const string Xml_Coief = "Coief";
        const string Xml_Sensitive = "Sensitive";
        const string Xml_SampleFreq = "SampleFreq";
        const string Xml_Range = "Range";
        const string Xml_Upfreq = "Upfreq";
        const string Xml_IsLiner = "IsLiner";
        const string Xml_IsSelect = "IsSelect";
        const string Xml_Voltage = "Voltage";

        /// <summary>
        /// Adds ten child values to the given element in a fixed order, using ExtFun.AddChild with
        /// the string, float and bool values as they are.
        /// </summary>
        public void SaveLayOut(XmlElement element)
        {
            ExtFun.AddChild(element, SensorCalibrationParam.Xml_Gear, Gear);
            ExtFun.AddChild(element, SensorCalibrationParam.Xml_Freq, Freq);
            ExtFun.AddChild(element, SensorCalibrationParam.Xml_Coief, Coief);
            ExtFun.AddChild(element, SensorCalibrationParam.Xml_Sensitive, Sensitive);
            ExtFun.AddChild(element, SensorCalibrationParam.Xml_SampleFreq, SampleFreq);
            ExtFun.AddChild(element, SensorCalibrationParam.Xml_Range, Range);
            ExtFun.AddChild(element, SensorCalibrationParam.Xml_Upfreq, Upfreq);
            ExtFun.AddChild(element, SensorCalibrationParam.Xml_IsLiner, IsLiner);
            ExtFun.AddChild(element, SensorCalibrationParam.Xml_IsSelect, IsSelect);
            ExtFun.AddChild(element, SensorCalibrationParam.Xml_Voltage, Voltage);
        }

        /// <summary>
        /// Reads the same ten keys back into the fields through ExtFun.GetValue. Because it skips
        /// the property setters, a changed IsSelect raises no PropertyChanged after a load.
        /// </summary>
        public void LoadLayOut(XmlNode root)
        {

            ExtFun.GetValue(root, SensorCalibrationParam.Xml_Gear, ref _gear);
            ExtFun.GetValue(root, SensorCalibrationParam.Xml_Freq, ref _freq);
            ExtFun.GetValue(root, SensorCalibrationParam.Xml_Coief, ref _coief);
            ExtFun.GetValue(root, SensorCalibrationParam.Xml_Sensitive, ref _sensitive);
            ExtFun.GetValue(root, SensorCalibrationParam.Xml_SampleFreq, ref _sampleFreq);
            ExtFun.GetValue(root, SensorCalibrationParam.Xml_Range, ref _range);
            ExtFun.GetValue(root, SensorCalibrationParam.Xml_Upfreq, ref _upfreq);
            ExtFun.GetValue(root, SensorCalibrationParam.Xml_IsLiner, ref _isLiner);
            ExtFun.GetValue(root, SensorCalibrationParam.Xml_IsSelect, ref _isSelect);
            ExtFun.GetValue(root, SensorCalibrationParam.Xml_Voltage, ref _voltage);

        }
    }
}
