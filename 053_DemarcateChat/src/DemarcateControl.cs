/*
 * Hosts a DemarcateMain page as this control's content and relays host events to it. SetParam
 * hands the page the lookup signal and the inherited m_MainController, resizes pass the chart
 * rectangle's size, and style changes raised by the attached Chat are forwarded as clones. Closing
 * unlocks the view, disposes the page and detaches the style handler, in that order.
 */
using System;
using Display;
using ViewControl;
using Algorithm;
using Common;
using Microsoft.Win32.SafeHandles;

namespace DemarcateChat
{
    /// <summary>
    /// 标定Control
    /// </summary>
    public class DemarcateControl : WpfControl
    {
        #region 属性
        /// <summary>
        /// 判断是否是在线查询
        /// </summary>
        private ILookupSignal m_OnLineQuery;
        #endregion

        #region 初始化
        /// <summary>
        /// 标定页面控件
        /// </summary>
        DemarcateMain demarcateMain1 = new DemarcateMain();
        /// <summary>
        /// 标定Control
        /// </summary>
        public DemarcateControl() : base()
        {
            this.Content = demarcateMain1;

        }
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="_OnLineQuery"></param>
        public void SetParam(ILookupSignal _OnLineQuery)
        {
            m_OnLineQuery = _OnLineQuery;

            // The inherited m_MainController must already be set, because the page immediately
            // calls GetHardWareCtrl on it.
            demarcateMain1.SetParam(m_OnLineQuery, m_MainController);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            System.Drawing.Rectangle rect = GetChartRect();

            double height = rect.Height;
            double width = rect.Width;

            // The page's ResetSize takes height first and width second, the reverse of the usual
            // width-height order.
            demarcateMain1.ResetSize(height, width);
            
        }

        /// <summary>
        /// 颜色刷新
        /// </summary>
        /// <param name="chat"></param>
        public override void SetChat(Chat chat)
        {
            base.SetChat(chat);
            if (chat != null)
            {
                // Removing before adding keeps exactly one subscription when SetChat is called
                // again with the same Chat.
                chat.EventSetProjectInfoWindowStyle -= new Action<StyleParamter>(chat_EventSetProjectInfoWindowStyle);
                chat.EventSetProjectInfoWindowStyle += new Action<StyleParamter>(chat_EventSetProjectInfoWindowStyle);
            }
        }
        void chat_EventSetProjectInfoWindowStyle(StyleParamter obj)
        {
            if (obj == null) return;
            // Null style parameters are ignored; otherwise the page receives a clone rather than
            // the instance the event raised.
            demarcateMain1.SetStyleParam(obj.Clone());
        }

        #endregion

        #region 窗口关闭函数
        /// <summary>
        /// 窗口关闭函数
        /// </summary>
        public override void CloseChat()
        {
            if (m_MainController != null)
            {
                //更改显示view为原视图界面
                m_MainController.ChangeLockViewStatus(false);
            }

            // The base close runs before the page is disposed, and the page's Dispose calls
            // SetOrigionDataToHardChannel on its control manager.
            base.CloseChat();

            if (demarcateMain1 != null)
                demarcateMain1.Dispose();

            if (m_Chat != null)
            {
                // Detaching here stops style events from reaching the disposed page.
                m_Chat.EventSetProjectInfoWindowStyle -= new Action<StyleParamter>(chat_EventSetProjectInfoWindowStyle);
            }

        }
        #endregion
    }
}
