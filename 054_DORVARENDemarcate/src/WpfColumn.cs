/*
 * One grid cell for WPF binding, holding a display string and a background brush. Setting
 * DisplayString raises PropertyChanged, so bound views update. Brush is a plain auto-property, so
 * changes to it are not announced.
 */
using System.ComponentModel;
using System.Windows.Media;

namespace DORVAREN.Demarcate
{
    /// <summary>
    /// 通用Grid单元
    /// </summary>
    public class WpfColumn : INotifyPropertyChanged
    {
        private string _DisplayString;//通用Grid单元值
        
        public string DisplayString
        {
            get { return _DisplayString; }
            set 
            {
                _DisplayString = value; OnPropertyChanged("DisplayString"); 
            }
        }

        
        /// <summary>
        /// 单元背景颜色
        /// </summary>
        public System.Windows.Media.Brush Brush
        {
            get;
            set;
        }

        public WpfColumn(string str, System.Windows.Media.Brush brush)
        {

            DisplayString = str;
            Brush = brush;
        }

        public void OnPropertyChanged(string name)
        {
            // Checks for subscribers first, because raising an event with no handlers would throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
