/*
 * Contract for a parameter panel: it returns its WPF UserControl, takes a Chat and CommonControl,
 * resets, handles view sync and child controls, and disposes itself.
 */
using System.Windows.Controls;
using Display;

namespace ViewControl
{
    /// <summary>
    /// 参数控件接口
    /// </summary>
    public interface IParamControl
    {
        UserControl GetParamControl();

        void SetChat(Chat chat, CommonControl control);

        void ResetParam();

        void SetViewSync(bool bSync);

        void AddChildControl(UserControl control);

        CheckBox GetViewSyncCheckBox();

        void DisposeControl();
    }
}
