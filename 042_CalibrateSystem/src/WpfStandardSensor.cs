/*
 * Display wrapper for a StandardSensor: the constructor copies the sensor's text fields once, so
 * later changes to the sensor do not appear here, and only IsUse raises a change notification.
 */
using ObdeVio;
using System;

namespace CalibrateSystem
{
    public class WpfStandardSensor : NotifyPropertyChanged
    {
        public WpfStandardSensor(StandardSensor ss)
        {
            StandardSensor = ss;
            Factory = ss.GetFactory();
            Model = ss.GetModel();
            SensorId = ss.GetSensorId();
            SensorType = ss.GetSensorType();
            OutPutType = ss.GetOutPutType();
            CalibrateTime = ss.GetCalibrateTime();
            // The used flag becomes 1 or 0 for binding.
            IsUse = ss.GetIsUse() ? 1 : 0;
        }

        public StandardSensor StandardSensor
        {
            get;
            set;
        }

        /// <summary>
        /// Not set by the constructor, so it stays 0 until assigned.
        /// </summary>
        public int Index
        {
            get;
            set;
        }

        public string Factory
        {
            get;
            set;
        }

        public string Model
        {
            get;
            set;
        }

        public string SensorId
        { 
            get; 
            set; 
        }

        public string SensorType
        {
            get; 
            set;
        }

        public string OutPutType
        {
            get;
            set;
        }

        public string CalibrateTime
        {
            get;
            set;
        }

        private int isUse { get; set; }
        public int IsUse
        {
            get
            {
                return isUse;
            }
            set
            {
                isUse = value;
                OnPropertyChanged("IsUse");
            }
        }
    }
}
