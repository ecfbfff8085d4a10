/*
 * Acts as a row model for WPF binding. Level numbers the row and Datas holds its values. Assigning
 * Datas raises PropertyChanged so that bound views refresh, while Level raises nothing.
 */
using System.ComponentModel;

namespace ViewControl
{
    internal class WpfData : INotifyPropertyChanged
    {
        private float[] _Datas;

        public WpfData()
        {
            Datas = new float[0];
        }

        /// <summary>
        /// 行级数
        /// </summary>
        public int Level { get; set; } 
        /// <summary>
        /// 数据
        /// </summary>
        public float[] Datas
        {
            set
            {
                _Datas = value;
                // Only replacing the array notifies. Changing elements in place raises no event.
                OnPropertyChanged("Datas");
            }
            get { return _Datas; }
        }

        public static WpfData CreateWpfData(int level)
        {
            // Datas keeps the empty array set by the constructor.
            return new WpfData
                {
                    Level = level,
                };
        }

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(
                    this
                    , new PropertyChangedEventArgs(propertyName)
                    );
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
