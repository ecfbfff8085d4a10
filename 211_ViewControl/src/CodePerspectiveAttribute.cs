using System;

namespace ViewControl
{
    /// <summary>
    /// Marks the chart's entry class. No file defines or reads it; it carries no data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CodePerspectiveAttribute : Attribute
    {
    }
}
