using System.Windows.Controls;
using System.Windows.Input;

namespace ViewControl
{
    /// <summary>
    /// 参数面板的右键菜单：剪切、复制、粘贴，作用于面板中获得焦点的输入框
    /// </summary>
    internal class CtrlContextMenu
    {
        public CtrlContextMenu(Control ctrl)
        {
            ContextMenu menu = new ContextMenu();
            menu.Items.Add(new MenuItem { Command = ApplicationCommands.Cut });
            menu.Items.Add(new MenuItem { Command = ApplicationCommands.Copy });
            menu.Items.Add(new MenuItem { Command = ApplicationCommands.Paste });
            ctrl.ContextMenu = menu;
        }
    }
}
