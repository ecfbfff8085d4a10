using System;

namespace Algorithm
{
    /// <summary>
    /// 标注分析组件的名称和说明
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DHComponentAttribute : Attribute
    {
        public string Name { get; private set; }
        public string Description { get; private set; }
        public Type ComponentType { get; set; }             //组件类型
        public Type RelationComponentType { get; set; }     //关联的组件类型

        public DHComponentAttribute()
        {
        }

        public DHComponentAttribute(string name, string description)
        {
            Name = name;
            Description = description;
        }
    }
}
