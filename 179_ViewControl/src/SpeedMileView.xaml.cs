/*
 * Parameter panel for the speed and mileage chart that only shows the recorder chart's own
 * parameter view. AddRecorderView stacks that view in stackPanel. The other IParamControl members
 * do nothing: GetParamControl returns the panel itself and GetViewSyncCheckBox returns null, so no
 * sync check box is offered.
 */
using System.Windows;
using System.Windows.Controls;
using ObdeVio;
using Display;

namespace ViewControl
{
    /// <summary>
    /// 速度里程参数视图
    /// </summary>
    public partial class SpeedMileView : UserControl, IParamControl
    {
        public SpeedMileView()
        {
            InitializeComponent();
        }

        #region IParamControl Members

        public UserControl GetParamControl()
        {
            return this;
        }

        public void SetChat(Display.Chat chat, CommonControl control)
        {
        }

        public void AddRecorderView(IParamControl control)
        {
            // Called from ChatPlugin.GetBaseControl with the recorder's parameter view.
            stackPanel.Children.Add(control as UserControl);
        }

        public void ResetParam()
        {
        }

        public void SetViewSync(bool bSync)
        {
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="control"></param>
        public void AddChildControl(UserControl control)
        {

        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public CheckBox GetViewSyncCheckBox()
        {
            return null;
        }

        public void DisposeControl()
        {
        }

        #endregion
    }
}
