using System;

namespace ParamCommonControl
{
    /// <summary>
    /// 隐藏文本框接口
    /// </summary>
    public interface IHide
    {
        /// <summary>
        /// 隐藏其他控件文本框事件
        /// </summary>
        event Action<Object> HideAllControlTextboxBesideItesSelf;

        /// <summary>
        /// 隐藏所有文本控件
        /// </summary>
        void HideAll();
    }
}
