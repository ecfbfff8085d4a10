/*
 * Bindable row of calibration figures for one level. Each setter stores the raw value and raises
 * PropertyChanged with the property's name. The ThreeSigma, LowValue and HighValue getters pass
 * the stored float through AlgorithmCal.RountToFloat3 on every read. JieCi is a plain
 * auto-property and raises no notification.
 */
using System.ComponentModel;
using Algorithm;

namespace ViewControl
{
    public class WPFAdjustValue : INotifyPropertyChanged
    {
        public int JieCi { get; set; }
        public int CalibrationHeavy
        {
            set
            {
                m_CalibrationHeavy = value;
                OnPropertyChanged("CalibrationHeavy");
            }
            get { return m_CalibrationHeavy; }
        }

        /// <summary>
        /// Unlike the three properties below, AveYBValue is returned exactly as stored.
        /// </summary>
        public float AveYBValue
        {
            set
            {
                m_AveYBValue = value;
                OnPropertyChanged("AveYBValue");
            }
            get { return m_AveYBValue; }
        }

        public float ThreeSigma
        {
            set
            {
                m_ThreeSigma = value;
                OnPropertyChanged("ThreeSigma");
            }
            // The backing field is never changed on read, so the value read back can differ from
            // the value that was set.
            get { return AlgorithmCal.RountToFloat3(m_ThreeSigma); }
        }

        public float LowValue
        {
            set
            {
                m_LowValue = value;
  
                OnPropertyChanged("LowValue");
            }
            get { return AlgorithmCal.RountToFloat3(m_LowValue); }
        }

        public float HighValue
        {
            set
            {
                m_HighValue = value;
                OnPropertyChanged("HighValue");
            }
            get { return AlgorithmCal.RountToFloat3(m_HighValue); }
        }


        private int m_CalibrationHeavy;
        private float m_AveYBValue;
        private float m_ThreeSigma;
        private float m_LowValue;
        private float m_HighValue;

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
