// No part of the tree holds BasePluginInterface.ImageAttribute or ChatImage_WPF, which ChatPlugin names as
// [Image(typeof(ChatImage_WPF))]: the attribute records the type that stands for the chat's picture (WPF kind).
// The host takes the picture itself from ViewControlPluginInterface.Icon, so only the names are needed here.
namespace BasePluginInterface
{
    using System;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ImageAttribute : Attribute
    {
        public ImageAttribute(Type imageType)
        {
            ImageType = imageType;
        }

        public Type ImageType { get; private set; }
    }
}

namespace ViewControl
{
    /// <summary>
    /// 图谱的WPF图片类型
    /// </summary>
    public class ChatImage_WPF
    {
    }
}
