/*
 * Grid row for one phase point: Id, Freq and Phase each raise a change notification under their
 * own name when set, so bound cells update.
 */
using ObdeVio;
using System.Windows.Controls;

namespace CalibrateSystem
{
    public class StandardSensorPhaseData : NotifyPropertyChanged
    {
        private int id;
        /// <summary>
        /// Source point for the row; set without notification.
        /// </summary>
        public PhaseData PhaseData { get; set; }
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

        private float phase;
        public float Phase
        {
            get { return phase; }
            set { phase = value; OnPropertyChanged("Phase"); }
        }
    }
}
