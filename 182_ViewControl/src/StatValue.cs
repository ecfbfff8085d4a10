/*
 * One statistics cell of the stability table; only m_fltVal raises PropertyChanged, so bound views
 * update when the text value changes.
 */
using System.ComponentModel;
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// 稳定性管理统计数据
    /// </summary>
    public class StatValue : INotifyPropertyChanged
    {
        public string m_fltVal { get { return _fltVal; } set { _fltVal = value; OnPropertyChanged("m_fltVal"); } }
        public int m_LineIndex;
        public float m_Speed;
        public Algorithm.Signal m_DesSignal;
        public bool m_IsMax;
        public bool m_IsAve;

        private string _fltVal = "0";

        /// <summary>
        /// Shallow copy: all fields are copied, and m_DesSignal stays shared with the original.
        /// </summary>
        public StatValue Clone()
        {
            return this.MemberwiseClone() as StatValue;
        }

        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
