/*
 * A UserControl that satisfies IParamControl by stacking other parameter controls: SetParam adds
 * each given control to m_Stackpanel and DisposeControl clears them all. GetParamControl returns
 * the view itself, GetViewSyncCheckBox returns null, and the chart, reset, sync and child-control
 * members do nothing.
 */
using System.Windows.Controls;
using ObdeVio;
using System.Windows;
using ViewControl;
using System.Security.Cryptography;


namespace ViewControl
{
    /// <summary>
    /// Interaction logic for StressLoadView.xaml
    /// </summary>
    public partial class StressLoadView : UserControl, IParamControl
    {
        public StressLoadView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The control is added as a UIElement, so it has to derive from one.
        /// </summary>
        public void SetParam(IParamControl control)
        {
            m_Stackpanel.Children.Add(control as UIElement);
        }
        #region IParamControl 成员

        public UserControl GetParamControl()
        {
            return this;
        }

        public void SetChat(Display.Chat chat,CommonControl control)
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
        public CheckBox GetViewSyncCheckBox()
        {
            return null;
        }
        public void DisposeControl()
        {
            m_Stackpanel.Children.Clear();
        }
        #endregion
    }
}
