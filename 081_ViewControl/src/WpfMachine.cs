/*
 * A bindable group row standing for one machine or for all machines, holding a channel list and a
 * checked flag. Only IsChecked raises PropertyChanged; the name and the all-machine flag are fixed
 * at construction.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace ViewControl
{
    /// <summary>
    /// 大类：机号或全部
    /// </summary>
    public class WpfMachine : INotifyPropertyChanged
    {
        private bool _IsAllMachine;

        private string _MachineName;

        private bool _IsChecked;

        /// <summary>
        /// Copies the given channels into a new list and drops null items; a null or empty list
        /// gives an empty group, and later changes to the caller's list are not seen.
        /// </summary>
        public WpfMachine(bool isAllMachine, string machineName, bool isCheck, List<BaseChannel> lst)
        {
            this._IsAllMachine = isAllMachine;

            this._MachineName = machineName;

            this._IsChecked = isCheck;

            this.Channles = new List<BaseChannel>();

            if (lst != null && lst.Count > 0)
            {
                foreach (var item in lst)
                {
                    if (item != null)
                    {
                        this.Channles.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// 下面属性
        /// </summary>
        public List<BaseChannel> Channles { get; set; }

        public bool IsAllMachine
        {
            get { return _IsAllMachine; }
        }

        public string MachineName
        {
            get { return _MachineName; }
        }

        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                this._IsChecked = value;

                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached, passing the given property name.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// PropertyChanged 事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }

}
