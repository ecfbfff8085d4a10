/*
 * Container view for the load-deviation screen. SetParam appends the given control to m_Stackpanel
 * through an as-cast to UIElement, and DisposeControl clears the panel again. SetChat, ResetParam,
 * SetViewSync and AddChildControl do nothing, and GetViewSyncCheckBox returns null.
 */
using System.Windows;
using System.Windows.Controls;
using Display;

namespace ViewControl
{
    public partial class LoadDeviationView : System.Windows.Controls.UserControl, IParamControl
    {
        public LoadDeviationView()
        {
            InitializeComponent();
        }

        public void SetParam(IParamControl control)
        {
            m_Stackpanel.Children.Add(control as UIElement);
        }

        public UserControl GetParamControl()
        {
            // The view itself is its parameter control.
            return this;
        }

        public void SetChat(Chat chat, CommonControl control)
        {
        }

        public void ResetParam()
        {
        }

        public void SetViewSync(bool bSync)
        {

        }

        public void AddChildControl(UserControl control)
        {
            
        }

        public System.Windows.Controls.CheckBox GetViewSyncCheckBox()
        {
            return null;
        }

        public void DisposeControl()
        {
            m_Stackpanel.Children.Clear();
        }
    }
}
