/*
 * Provides an empty WPF parameter control for IParamControl. GetParamControl hands back the
 * control itself and GetViewSyncCheckBox returns null. The chart, reset, sync, child and dispose
 * members do nothing, and only the constructor does work, loading the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Channel;
using DisplayCommon;
using Common;
using ObdeVio;
using Algorithm;
using Display;

namespace ViewControl
{
    /// <summary>
    /// ScaleCliqueView.xaml 的交互逻辑
    /// </summary>
    public partial class ScaleCliqueView : UserControl, IParamControl
    {
        #region IParamControl 成员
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
            // Callers get null, so this control offers no view-sync checkbox.
            return null;
        }

        public void DisposeControl()
        {

        }

        #endregion

        public ScaleCliqueView()
        {
            this.InitializeComponent();
        }
    }
}
