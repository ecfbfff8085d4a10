/*
 * Holds one amplitude point for the calibration lists: a sequence number Id, M and G. Each setter
 * stores its value and raises a change notification named after the property, even when the value
 * has not changed.
 */
using ObdeVio;

namespace DORVAREN.Demarcate.Sensor.Model
{
    /// <summary>
    /// 振幅点
    /// </summary>
    public class AmplitudeParam : NotifyPropertyChanged
    {
        private int id;
        private float m;
        private float g;

        /// <summary>
        /// 序号
        /// </summary>
        public int Id
        {
            get { return id; }
            set
            {
                id = value;
                OnPropertyChanged("Id");
            }
        }
        /// <summary>
        /// 施加速度
        /// </summary>
        public float M
        {
            get { return m; }
            set
            {
                m = value;
                OnPropertyChanged("M");
            }
        }

        //施加加速度
        public float G
        {
            get { return g; }
            set
            {
                g = value;
                OnPropertyChanged("G");
            }
        }

    }
}
