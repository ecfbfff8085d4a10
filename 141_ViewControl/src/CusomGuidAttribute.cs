// No part of the tree holds Drawing.CusomGuidAttribute, which ChatPlugin carries as [CusomGuid] (its file
// names the namespace Drawing for it): it marks a plug-in class that gives its own GUID (ChatGUID).
// Nothing reads it back, so it holds nothing.
namespace Drawing
{
    using System;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CusomGuidAttribute : Attribute
    {
    }
}
