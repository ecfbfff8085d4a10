using System.Windows.Controls;

namespace Algorithm
{
    /// <summary>
    /// 外部调用插件信息结构
    /// </summary>
    public class PluginInfo
    {
        /// <summary>
        /// 算法唯一标识
        /// </summary>
        public System.Guid Key;

        /// <summary>
        /// 插件所在绝对路径
        /// </summary>
        public string Icon;

        /// <summary>
        /// 名称
        /// </summary>
        public string Name;

        /// <summary>
        /// 作者
        /// </summary>
        public string Author = "ExampleAuthor";

        /// <summary>
        /// 描述
        /// </summary>
        public string Detail;

        /// <summary>
        /// 版本
        /// </summary>
        public string Version = "1.0.0.0";

        /// <summary>
        /// 是否通过验证
        /// </summary>
        public bool Validated;
    }

    /// <summary>
    /// Event payload that carries the chart that was added or removed; IProcessChatEvent handlers
    /// receive it.
    /// </summary>
    public class ChatChangeEventArgs : System.EventArgs
    {
        /// <summary>
        /// The chart this event concerns. It is assigned only by the constructor.
        /// </summary>
        public IChat m_changeChat;

        /// <summary>
        /// The chart is stored as given. A null reference is not rejected here.
        /// </summary>
        public ChatChangeEventArgs(IChat chat)
        {
            m_changeChat = chat;
        }
    }
}
