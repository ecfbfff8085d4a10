/*
 * Wraps a Windows Forms screen together with its position in the system screen array, for display
 * in a selection list. ScreenName fills format text from ObdeVio.MultiLanguage with the one-based
 * index, so index 1 is shown as 2.
 */
using System.ComponentModel;
using System.Xml;

namespace MilaRix
{
    internal class WpfScreen : INotifyPropertyChanged
    {
        #region 成员变量

        public XmlElement m_XmlElement;
        public System.Windows.Forms.Screen m_Screen;

        private int _ScreenIndex;
        private string _ScreenName;

        #endregion

        #region 构造

        public int ScreenIndex
        {
            get { return _ScreenIndex; }
        }

        public string ScreenName
        {
            get { return _ScreenName; }
        }

        public WpfScreen(System.Windows.Forms.Screen screen,int screenIndex)
        {
            m_Screen = screen;
            _ScreenIndex = screenIndex;
            _ScreenName = string.Format(ObdeVio.MultiLanguage.GetText(27230), screenIndex + 1);
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The only way PropertyChanged is raised; ScreenIndex and ScreenName are read-only, and
        /// nothing shown here calls it.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }  
    }
}
