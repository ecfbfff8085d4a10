/*
 * Declares the wizard's step order and an IParamControl implementation that gives the host this
 * control and otherwise does nothing: its other members are empty, and the view-sync checkbox
 * getter returns null.
 */
using System.Windows;
using System.Windows.Controls;
using System.CodeDom.Compiler;

using FenbeVel;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// 设置参数的Page步骤
    /// </summary>
    public enum StepType
    {
        /// <summary>
        /// The values are consecutive, so SoundStatMgr moves between steps by adding or subtracting
        /// one, and Non marks that no step has been shown yet.
        /// </summary>
        Non = -1,
        AlgorithmSet = 0,
        Cal = 1,     
    }

    /// <summary>
    /// Interaction logic for SoundStatView.xaml
    /// </summary>
    public partial class SoundStatView : UserControl, IParamControl
    {
        public SoundStatView()
        {
            InitializeComponent();
        }

        #region IParamControl 成员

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

        }

        #endregion
    }
}
