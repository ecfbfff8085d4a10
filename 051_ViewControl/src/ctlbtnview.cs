/*
 * WPF parameter panel that shows and edits the button chat's colour and name. SetChat stores the
 * chat and fills the fields through ResetParam. Name edits are applied when the box loses focus or
 * Return is pressed. Colour edits go through ElriTix.GetColor and are written straight into the
 * chat's SignalItem.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Runtime.InteropServices;
using System.Drawing;
using Display;
using FenbeVel;
using Common;
namespace ViewControl
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public partial class CtlBtnView : UserControl,IParamControl
    {
        private CtlBtnChat m_CltChat = null;
        private IMainController m_MainControl = null;

        public CtlBtnView(IMainController mainControl)
        {
            this.InitializeComponent();

            m_MainControl = mainControl;
        }

        public void DisposeControl()
        {
            DeleteEvents();
        }

        /// <summary>
        /// 把控件自身传回去
        /// </summary>
        /// <returns></returns>
        public UserControl GetParamControl()
        {
            return this;
        }


        /// <summary>
        /// 设置控件的Chat
        /// </summary>
        /// <param name="chat"></param>
        public void SetChat(Chat chat, CommonControl control)
        {
            m_CltChat = chat as CtlBtnChat;
            ResetParam();
        }





        /// <summary>
        /// 显示多指针时用到。
        /// </summary>
        /// <param name="control"></param>
        public void AddChildControl(UserControl control)
        {
        }

        //强制控件把显示参数更新一次
        public void ResetParam()
        {
            // Detaching first keeps each handler attached exactly once however often ResetParam
            // runs. Removing a handler that is not attached has no effect.
            DeleteEvents();
           

           // color;
            tbColor.Background = ElriTix.GetColorBrush(m_CltChat.m_SignalItem.m_Color);
            // The fields read straight from the chat's SignalItem, so after an unbind the name
            // shows empty.
            tbName.Text = m_CltChat.m_SignalItem.m_Name;

            AddEvents();
        }


        private void AddEvents()
        {
            tbColor.MouseLeftButtonDown += new MouseButtonEventHandler(tbColor_MouseLeftButtonDown);
            tbName.LostFocus += new RoutedEventHandler(txtName_LostFocus);
            tbName.KeyDown += new KeyEventHandler(txtName_KeyDown);

        }
        private void DeleteEvents()
        {
            tbColor.MouseLeftButtonDown -= new MouseButtonEventHandler(tbColor_MouseLeftButtonDown);
            tbName.LostFocus -= new RoutedEventHandler(txtName_LostFocus);
            tbName.KeyDown -= new KeyEventHandler(txtName_KeyDown);
        }

        void txtName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key==Key.Return)
            {
                // Return reuses the lost-focus handler, so the name is applied without leaving the
                // box.
                txtName_LostFocus(sender, e);
            }

       
        }

        void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            // Unchanged text returns early, which also stops a Return followed by a focus loss
            // from renaming twice.
            if (m_CltChat.m_SignalItem.m_Name == tbName.Text)
            {
                return;
            }

            // Renaming is allowed only when not sampling or when sampling in scope mode. Otherwise
            // the edit stays in the box and the item keeps its old name.
            if (m_MainControl.IsSampling() == false || m_MainControl.IsScopeSample())
            {
                m_CltChat.m_SignalItem.m_Name = tbName.Text;
                // Both the displayed name and the signal's own name change, then RefreshChat
                // repaints the button.
                m_CltChat.m_SignalItem.m_Signal.ChangeSignalName(tbName.Text);
                m_CltChat.RefreshChat();
            }
            
        }


        void tbColor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Media.Color clr = ElriTix.GetColor(m_CltChat.m_SignalItem.m_Color.ToArgb());
            // Rebuilds a drawing colour from the returned channels. ResetParam then repaints the
            // swatch, and the button picks up the colour on its next repaint.
            m_CltChat.m_SignalItem.m_Color = System.Drawing.Color.FromArgb(clr.A, clr.R, clr.G, clr.B);
            ResetParam();
        }




        /// <summary>
        /// 返回是否后续视图和、当前视图同步的对象
        /// </summary>
        /// <returns></returns>
        public CheckBox GetViewSyncCheckBox()
        {
            return null;
        }

        /// <summary>
        /// 告诉控件是否后续视图和、当前视图同步
        /// </summary>
        /// <param name="bSync"></param>
        public void SetViewSync(bool bSync)
        {

        }
    }
}
