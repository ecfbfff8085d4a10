/*
 * Collects parameter controls passed to SetParam in m_Stackpanel and implements IParamControl,
 * with most members left empty. GetParamControl returns the view itself, and DisposeControl
 * removes every collected control.
 */
using System.Windows;
using System.Windows.Controls;
using Display;
using Common;


namespace ViewControl
{
    /// <summary>
    /// VibrationShockView.xaml 的交互逻辑
    /// </summary>
    public partial class VibrationShockView : UserControl, IParamControl
    {
        public VibrationShockView()
        {
            InitializeComponent();
        }
        public void SetParam(IParamControl control)
        {
            // A control that is not a UIElement becomes null through the as cast, and WPF's
            // UIElementCollection rejects a null child.
            m_Stackpanel.Children.Add(control as UIElement);
        }
        public UserControl GetParamControl()
        {
            return this;
        }
        public void SetChat(Display.Chat chat, CommonControl control)
        {
           
        }
        public void ResetParam()
        {
           
        }
        public void SetViewSync(bool bSync)
        { }
        
        public void AddChildControl(UserControl control)
        {

        }

        public CheckBox GetViewSyncCheckBox()
        {
            // There is no sync checkbox, so callers receive null.
            return null;
        }

        public void DisposeControl()
        {
            m_Stackpanel.Children.Clear();
        }
    }
}
