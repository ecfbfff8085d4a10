/*
 * Bindable row of a result table: an id, a center frequency and its sound time, each raising
 * PropertyChanged when set. The XML tag constants double as the property names passed to
 * OnPropertyChanged. They must therefore keep matching Id, CenterFreq and SoundTime, or bound
 * views stop refreshing. SaveLayOut writes the three values as children of one element. LoadLayOut
 * reads them back into a new instance, starting each value from 0.
 */
using System.ComponentModel;
using System.Xml;

namespace ViewControl
{
    public class WpfResult : INotifyPropertyChanged
    {
        public const string XML_WPFRESULT = "WpfResult";
        private const string XML_ID = "Id";
        private const string XML_CENTERFREQ = "CenterFreq";
        private const string XML_SOUNDTIME = "SoundTime";

        private int _Id;

        public int Id
        {
            get { return _Id; }
            set
            {
                _Id = value;
                OnPropertyChanged(XML_ID);
            }
        }

        private double _centerFreq;

        public double CenterFreq
        {
            get { return _centerFreq; }
            set
            {
                _centerFreq = value;
                OnPropertyChanged(XML_CENTERFREQ);
            }
        }

        private float _SoundTime;

        public float SoundTime
        {
            get { return _SoundTime; }
            set
            {
                _SoundTime = value;
                OnPropertyChanged(XML_SOUNDTIME);
            }
        }

        /// <summary>
        /// Both constructors set the fields directly, so no change notification is raised while the
        /// object is built.
        /// </summary>
        public WpfResult(int id, SoundStatResult result)
        {
            _Id = id;
            _centerFreq = result.m_CenterFreq;
            _SoundTime = result.m_SoundTime;
        }

        public WpfResult(int id, double centerFrq, float soundTime)
        {
            _Id = id;
            _centerFreq = centerFrq;
            _SoundTime = soundTime;
        }

        public void SaveLayOut(XmlElement element)
        {
            ObdeVio.ExtFun.AddChild(element, XML_ID, _Id);
            ObdeVio.ExtFun.AddChild(element, XML_CENTERFREQ, _centerFreq);
            ObdeVio.ExtFun.AddChild(element, XML_SOUNDTIME, _SoundTime);
        }

        public static WpfResult LoadLayOut(XmlNode node)
        {
            int id = 0;
            ObdeVio.ExtFun.GetValue(node, XML_ID, ref id);

            double centerFreq = 0;
            ObdeVio.ExtFun.GetValue(node, XML_CENTERFREQ, ref centerFreq);

            float soundTime = 0;
            ObdeVio.ExtFun.GetValue(node, XML_SOUNDTIME, ref soundTime);

            var wpfRet = new WpfResult(id, centerFreq, soundTime);
            return wpfRet;
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
