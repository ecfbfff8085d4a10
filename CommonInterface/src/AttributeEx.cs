using System;

namespace CommonInterface
{
    /// <summary>
    /// 插件类的扩展标记，携带一个整型标记值（如 [AttributeEx(16)]）
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class AttributeEx : Attribute
    {
        public AttributeEx(int value)
        {
            Value = value;
        }

        public int Value { get; private set; }
    }
}
