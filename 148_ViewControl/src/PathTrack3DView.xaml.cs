/*
 * WPF parameter panel that reaches its PathTrack3DViewModel through DataContext; its buttons set
 * the model's orientation flags and its Loaded handler notifies the model. Most IParamControl
 * members do nothing: GetParamControl returns the panel itself, SetChat only stores the chat, and
 * GetViewSyncCheckBox returns null.
 */
using System.Windows;
using System.Windows.Controls;
using Display;

namespace ViewControl
{
    public partial class PathTrack3DView : UserControl, IParamControl
    {
            public PathTrack3DView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null until DataContext holds a PathTrack3DViewModel; the handlers below use it without a
        /// check.
        /// </summary>
        private PathTrack3DViewModel VM
        {
            get
            {
                return this.DataContext as PathTrack3DViewModel;
            }
        }
        public UserControl GetParamControl()
        {
            return this;
        }

        Chat m_chat;
        public void SetChat(Chat chat, CommonControl control)
        {
            m_chat = chat;
        }

        public void ResetParam()
        {
           
        }

        public void SetViewSync(bool bSync)
        {
        }

        public void AddChildControl(System.Windows.Controls.UserControl control)
        {
        }

        public CheckBox GetViewSyncCheckBox()
        {
            return null;
        }



        public void DisposeControl()
        {
        }


        #region 横坐标，纵坐标
        private void Button_Click_Horizontal(object sender, RoutedEventArgs e)
        {
            VM.IsHorizontal = true;
        }

        private void Button_Click_Vertical(object sender, RoutedEventArgs e)
        {
            // Sets IsVertical rather than clearing IsHorizontal, so the model decides how the two
            // flags relate.
            VM.IsVertical = true;
        }
        #endregion

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.VM.OnUserControl_Loaded();
        }
    }
}
