/*
 * Builds the fixed option lists for the sensor parameter editor. Sensor type, output type,
 * direction and calibration unit entries are localized text fetched through MultiLanguage.GetText.
 * Sensitivity units, range units, temperature units and multiplier choices are literal strings.
 * Each list is exposed as a property whose setter raises a change notification through the
 * NotifyPropertyChanged base, so a bound view refreshes when a whole list is replaced. Instances
 * are meant to come from CreateSensorParamSelect; an instance built with the plain constructor has
 * every list null.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ObdeVio;

namespace DORVAREN.Demarcate.Sensor.Model
{
    /// <summary>
    /// 传感器定标模块中传感器参数组合列表包装类
    /// </summary>
    public class SensorParamSelect:NotifyPropertyChanged
    {
        private List<string> _SensorTypeList;
        private List<string> _OutputTypeList;
        private List<string> _DirectionList;
        /// <summary>
        /// This list, the range unit list and the multiplier list are ObservableCollections, so
        /// adding or removing their items notifies a binding. For the List-typed lists, only
        /// assigning a new list through the property raises a notification.
        /// </summary>
        private  ObservableCollection<string> _SensiUnitList;
        private ObservableCollection<string> _rangeUnitList;
        private List<string> _TemperatureUnitList;
        private List<string> _CalibrationUnitList;
        private ObservableCollection<string> _MultipleList;

        public List<string> SensorTypeList
        {
            get { return _SensorTypeList; }
            // The notification fires only when the whole list is reassigned; calling Add on the
            // existing List raises nothing.
            set { _SensorTypeList = value; OnPropertyChanged("SensorTypeList"); }
        }

        public List<string> OutputTypeList
        {
            get { return _OutputTypeList; }
            set { _OutputTypeList = value; OnPropertyChanged("OutputTypeList"); }
        }

        public List<string> DirectionList
        {
            get { return _DirectionList; }
            set { _DirectionList = value; OnPropertyChanged("DirectionList"); }
        }
        public ObservableCollection<string> SensiUnitList
        {
            get { return _SensiUnitList; }
            set { _SensiUnitList = value; OnPropertyChanged("SensiUnitList"); }
        }
        public ObservableCollection<string> RangeUnitList {
            get { return _rangeUnitList; }
            set { _rangeUnitList=value; OnPropertyChanged("RangeUnitList"); }
        }
      
        public List<string> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set { _TemperatureUnitList = value; OnPropertyChanged("TemperatureUnitList"); }
        }
        public List<string> CalibrationUnitList {
            get { return _CalibrationUnitList; }
            set { _CalibrationUnitList = value; OnPropertyChanged("CalibrationUnitList"); }
        }
        public ObservableCollection<string> MultipleList
        {
            get { return _MultipleList; }
            set { _MultipleList = value; OnPropertyChanged("MultipleList"); }
        }
        /// <summary>
        /// Creates an instance and fills every list in a fixed order, so an entry's position in
        /// each list is the same on every call. The localized entries are looked up each time this
        /// runs.
        /// </summary>
        public static SensorParamSelect CreateSensorParamSelect()
        { 
              SensorParamSelect param=new SensorParamSelect();
             // Assigning through the property raises SensorTypeList's notification while the list
             // is still empty; the items are added afterwards without further notification.
             param.SensorTypeList=new List<string>();
             param.SensorTypeList.Add(ObdeVio.MultiLanguage.GetText(37958));
             param.SensorTypeList.Add(ObdeVio.MultiLanguage.GetText(37959));
             param.SensorTypeList.Add(ObdeVio.MultiLanguage.GetText(37960));

             param.OutputTypeList=new List<string>();
             param.OutputTypeList.Add(MultiLanguage.GetText(37961));
             param.OutputTypeList.Add(MultiLanguage.GetText(39182));
             param.OutputTypeList.Add(MultiLanguage.GetText(39183));
             param.OutputTypeList.Add(MultiLanguage.GetText(39184));
             param.OutputTypeList.Add(MultiLanguage.GetText(37963));

             param.DirectionList=new List<string>();
             param.DirectionList.Add(MultiLanguage.GetText(37964));
             param.DirectionList.Add(MultiLanguage.GetText(37965));

             param.SensiUnitList=new ObservableCollection<string>();
             // Sensitivity units pair charge output (pC) and voltage output (mV) with acceleration
             // (m/s2, g) or velocity (m/s, mm/s) units.
             param.SensiUnitList.Add("pC/m/s2");
             param.SensiUnitList.Add("pC/g");
             param.SensiUnitList.Add("pC/m/s");
             param.SensiUnitList.Add("pC/mm/s");
             param.SensiUnitList.Add("mV/m/s2");
             param.SensiUnitList.Add("mV/g");
             param.SensiUnitList.Add("mV/m/s");
             param.SensiUnitList.Add("mV/mm/s");

             param.RangeUnitList=new ObservableCollection<string>();
             param.RangeUnitList.Add("m/s2");
             param.RangeUnitList.Add("g");
             param.RangeUnitList.Add("mm/s");
             param.TemperatureUnitList=new List<string>();
             // Celsius and Fahrenheit.
             param.TemperatureUnitList.Add("℃");
             param.TemperatureUnitList.Add("F");
             param.CalibrationUnitList=new List<string>();
             param.CalibrationUnitList.Add(ObdeVio.MultiLanguage.GetText(37967));
             param.CalibrationUnitList.Add(ObdeVio.MultiLanguage.GetText(37968));
             param.CalibrationUnitList.Add(ObdeVio.MultiLanguage.GetText(37969));
             param.MultipleList=new ObservableCollection<string>();
             // Multiplier choices are stored as text, so a consumer has to parse the selected item
             // to get a number.
             param.MultipleList.Add("1");
             param.MultipleList.Add("3");
             param.MultipleList.Add("6");
             param.MultipleList.Add("12");
             return param;
        }
    }
}
