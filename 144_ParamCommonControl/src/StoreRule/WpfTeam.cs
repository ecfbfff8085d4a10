/*
 * Read-only pair of a name and a team id for WPF binding; both values are fixed by the
 * constructor, and notifications are raised only when outside code calls OnPropertyChanged.
 */
using System.ComponentModel;

namespace ParamCommonControl.StoreRule
{
    class WpfTeam:INotifyPropertyChanged
    {
        #region 属性
        private string m_Name;
        public string Name
        {
            get{return m_Name;}
        }
        private int m_TeamId;
        public int TeamId
        {
            get{return m_TeamId;}
        }
        #endregion
        public WpfTeam(string name,int teamId)
        {
			m_Name = name;
			m_TeamId = teamId;
        }
        /// <summary>
        /// 公开方法把事件抛给外部调用
        /// </summary>
        /// <param name="propertyName"></param>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #region 接口
        /// <summary>
        /// 接口中定义的事件，由第三方对象调用
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
