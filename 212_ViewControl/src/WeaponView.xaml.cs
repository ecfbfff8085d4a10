/*
 * Acts as the Weapon view's parameter panel and returns itself as the panel control. Apart from
 * SetChat and GetParamControl, its IParamControl members do nothing, and GetViewSyncCheckBox
 * returns null.
 */
using System.Windows.Controls;
using Display;

namespace ViewControl
{
    public partial class WeaponView : UserControl, IParamControl
    {
        private Chat chat;
        private ParamControlUtil pcUtil;
        public WeaponView()
        {
            InitializeComponent();
        }

        #region IParamControl 成员

        public UserControl GetParamControl()
        {
            return this;
        }

        public void SetChat(Chat chat, CommonControl control)
        {
            this.chat = chat;
            // The ParamControlUtil is created on the first SetChat and then reused, so later calls
            // only rebind it to the new chat.
            if (pcUtil == null)
            {
                pcUtil = new ParamControlUtil();
            }
            pcUtil.SetChat(chat);
            // ReloadParam has an empty body, so this call changes nothing.
            ReloadParam();
        }

        public void ResetParam()
        {
        }

        /// <summary>
        /// 视图模块与视图参数模块的数据同步按钮，由视图系统调用
        /// </summary>
        /// <param name="bSync"></param>
        public void SetViewSync(bool bSync)
        {
        }

        /// <summary>
        /// 添加子视图参数控件，由视图系统调用
        /// </summary>
        /// <param name="control"></param>
        public void AddChildControl(UserControl control)
        {
        }

        /// <summary>
        /// 得到数据同步按钮
        /// </summary>
        /// <returns></returns>
        public CheckBox GetViewSyncCheckBox()
        {
            // There is no sync check box, so callers receive null.
            return null;
        }

        /// <summary>
        /// 销毁窗口和控件
        /// </summary>
        public void DisposeControl()
        {
        }
        
        #endregion

        /// <summary>
        /// 当有视图加载时触发该消息
        /// </summary>

        private void ReloadParam()
        {
        }
    }
}
