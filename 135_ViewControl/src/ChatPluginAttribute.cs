// No part of the tree holds the attribute that ChatPlugin carries as [ChatPlugin]: it marks the class
// the chart manager creates. Nothing reads it back, so it holds nothing.
namespace ViewControl
{
    using System;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ChatPluginAttribute : Attribute
    {
    }
}
