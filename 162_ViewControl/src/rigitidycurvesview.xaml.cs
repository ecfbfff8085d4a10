/*
 * An IParamControl container that stacks the controls handed to SetParam in a panel. Only three
 * members do anything. SetParam adds a control to the panel, GetParamControl returns this view,
 * and DisposeControl empties the panel. Every other interface member has no effect, and
 * GetViewSyncCheckBox returns null.
 */
using System.Windows;
using System.Windows.Controls;
using Display;
using Algorithm;
using Common;

namespace ViewControl
{
    /// <summary>
    /// RigitidyCurvesView.xaml 的交互逻辑
    /// </summary>
    public partial class RigitidyCurvesView : UserControl, IParamControl
    {

        public RigitidyCurvesView()
        {
            InitializeComponent();
        }
        #region 成员方法

        public void SetParam(IParamControl control)
        {
            // Each call adds one more child, so calling it repeatedly stacks controls in the order
            // they were given.
            m_Stackpanel.Children.Add(control as UIElement);
        }

        public UserControl GetParamControl()
        {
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
