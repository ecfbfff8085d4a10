/*
 * Bindable row holding an ID and a CalibrationHeavy value; only CalibrationHeavy raises
 * PropertyChanged.
 */
using System.ComponentModel;

namespace ViewControl
{
    public class WPFCalibrationHeavy : INotifyPropertyChanged
    {
        /// <summary>
        /// A plain auto-property, so changing ID after binding does not refresh the view.
        /// </summary>
        public int ID { get; set; }  // 序列号值 加载第一级还是第二级  ...........
        private int m_CalibrationHeavy;
        public int CalibrationHeavy
        {
            set
            {
                m_CalibrationHeavy = value;
                OnPropertyChanged("CalibrationHeavy");
            }
            get { return m_CalibrationHeavy; }

        }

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
