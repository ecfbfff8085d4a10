/*
 * A media view control that passes a selected signal line straight to DelOrAndLine and adds an
 * export-to-image entry to its context menu, which sends a command to the attached chat.
 */
using System;
using System.Windows.Forms;
using Algorithm;

namespace ViewControl
{
    public class MediaControl : BaseControl
    {
        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            DelOrAndLine(signainfo);
        }

        protected override void InitPopMenu()
        {
            m_ViewPopMenu = new ContextMenuStrip();

            base.InitPopMenu();

            // 画面导出为图片
            SetMenuForExport(10005, "10505", new EventHandler(PopMenuItemClick));
        }

        /// <summary>
        /// 菜单单击事件.
        /// </summary>
        private void PopMenuItemClick(Object sender, EventArgs e)
        {
            // With no attached chat, clicking the menu item does nothing.
            if (m_Chat != null)
            {
                // 导出为图片
                ExtFun.SendCmd(m_Chat, 197, null, null);
            }
        }
    }
}
