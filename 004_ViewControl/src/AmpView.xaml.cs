namespace ViewControl
{
    /// <summary>
    /// EtF[Ԃ̃C^[tF[X
    /// </summary>
    public partial class AmpView : System.Windows.Controls.UserControl, ViewControl.IParamControl
    {
        #region 

        /// <summary>
        ///  AmpView Xg̏
        /// </summary>
        public AmpView()
        {
            // Builds the WPF content declared in the XAML; the XAML defines no children, so the
            // view starts empty.
            this.InitializeComponent();
        }

        /// <summary>
        /// Z[W 
        /// </summary>
        /// <param name="chat"> Z[W̑Ώۂ</param>
        /// <param name="control">ݒ肷VcontrolAchatȍZbgKvȂꍇ</param>
        public void SetChat(Display.Chat chat, CommonControl control)
        {
        }

        /// <summary>
        /// J[\엶E^[
        /// </summary>
        /// <param name="bSync">邩ۂ</param>
        public void SetViewSync(bool bSync)
        {
        }

        /// <summary>
        /// NX݁̐FݒlZbg
        /// </summary>
        public void ResetParam()
        {
        }

        /// <summary>
        /// WPF^̃[UXgA{^qNXui
        /// </summary>
        /// <param name="control">Canvasɒǉ[UXg</param>
        public void AddChildControl(System.Windows.Controls.UserControl control)
        {
        }

        /// <summary>
        /// J[\쎞܂́AXN[쎞ɗNXS
        /// </summary>
        /// <returns></returns>
        public System.Windows.Controls.CheckBox GetViewSyncCheckBox()
        {
            // No sync checkbox is offered; callers must handle a null result.
            return null;
        }

        /// <summary>
        /// ͂Ă[UXgfj󂷂鎞ɌĂ
        /// </summary>
        public void DisposeControl()
        {
        }

        /// <summary>
        /// õ[UXg擾iCanvasɒǉKvK
        /// </summary>
        /// <returns>õ[UXg</returns>
        public System.Windows.Controls.UserControl GetParamControl()
        {
            // The view itself serves as the parameter control placed on the canvas.
            return this;
        }

        #endregion
    }
}
