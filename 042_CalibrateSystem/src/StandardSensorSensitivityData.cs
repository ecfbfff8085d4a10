/*
 * Grid row for one sensitivity point: Id, Freq and Sensitivity each raise a change notification
 * under their own name when set, so bound cells update.
 */
using ObdeVio;
using System.Windows.Controls;

namespace CalibrateSystem
{
    public class StandardSensorSensitivityData : NotifyPropertyChanged
    {
        private int id;
        /// <summary>
        /// Source point for the row; set without notification.
        /// </summary>
        public SensitivityData SensiData { get; set; }
        public int Id
        {
            get { return id; }
            set { id = value; OnPropertyChanged("Id"); }
        }


        private float freq;
        public float Freq
        {
            get { return freq; }
            set { freq = value; OnPropertyChanged("Freq"); }
        }

        private float sensitivity;
        public float Sensitivity
        {
            get { return sensitivity; }
            set { sensitivity = value; OnPropertyChanged("Sensitivity"); }
        }
    }
}
