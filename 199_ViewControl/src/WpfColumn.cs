/*
 * Row model for one table column: an id, the chosen signal and its number of decimal places. Each
 * property raises PropertyChanged when set, so bound controls update, and DotList holds the
 * choices offered for Dot.
 */
using System.Collections.Generic;
using System.ComponentModel;
using ObdeVio;
using Algorithm;
namespace ViewControl
{
    class WpfColumn : INotifyPropertyChanged
    {
        /// <summary>
        /// 默认小数位
        /// </summary>
        public const int DefaultDot = 3;

        /// <summary>
        /// 序号
        /// </summary>
        private string _Id;
        /// <summary>
        /// Stays null until set, because the constructor does not assign it.
        /// </summary>
        public string Id
        {
            get { return _Id; }
            set 
            { 
                _Id = value;
                OnPropertyChanged("Id");
            }
        }

        private Signal _SelectSignal;
        /// <summary>
        /// 选中的信号
        /// </summary>
        /// <value>The name of the signal.</value>
        public Signal SelectSignal
        {
            get { return _SelectSignal; }
            set 
            { 
                _SelectSignal = value;
                OnPropertyChanged("SelectSignal");
            }
        }
        
        private int _Dot;
        /// <summary>
        /// 小数位
        /// </summary>
        /// <value>The dot.</value>
        public int Dot
        {
            get { return _Dot; }
            set 
            { 
                _Dot = value;
                OnPropertyChanged("Dot");
            }
        }

        public WpfColumn(Signal selectSignal, int dot)
        {
            // The list is 0 followed by 1 to DefaultDot, so with DefaultDot 3 it holds 0, 1, 2, 3.
            this.DotList = new List<int>();
            this.DotList.Add(0);
            for (int i = 0; i < DefaultDot; i++)
            {
                DotList.Add(i + 1);
            }
            
            // Backing fields are set directly, so construction raises no change events, and Dot is
            // not checked against DotList.
            _SelectSignal = selectSignal;
            _Dot = dot;
        }

        /// <summary>
        /// 小数位列表
        /// </summary>
        public List<int> DotList { get; set; }

        /// <summary>
        /// Raises PropertyChanged with the given name; with no subscribers it does nothing.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
