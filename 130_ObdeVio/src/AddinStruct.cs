/*
 * Plain data types for add-in menu entries, with small list and dictionary helpers and an
 * interpolation point record. AddinStruct inherits change notification from NotifyPropertyChanged,
 * but only ShowType raises it, so data bindings to its other properties do not refresh when those
 * properties change. KeyValueList stores key/value pairs in insertion order and exposes their keys
 * and values as sequences. KeyValueDict maps such a pair to a list of pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObdeVio
{
    public class NotifyPropertyChanged : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when at least one handler is subscribed; with no subscribers
        /// the null check makes the call a no-op.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    /// <summary>
    /// 插件结构体
    /// </summary>
    public class AddinStruct : NotifyPropertyChanged
    {
        private MenuShowType showType;

        /// <summary>
        /// The setter notifies on every assignment, even when the new value equals the old one.
        /// </summary>
        public MenuShowType ShowType
        {
            get { return showType; }
            set { showType = value; OnPropertyChanged("ShowType"); }
        }

        int m_Id;

        public int ID
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        int m_GroupId;

        public int GroupId
        {
            get { return m_GroupId; }
            set { m_GroupId = value; }
        }

        private bool m_IsShow;

        public bool IsShow
        {
            get { return m_IsShow; }
            set { m_IsShow = value; }
        }

        private bool m_IsProjectChat;

        public bool IsProjectChat
        {
            get { return m_IsProjectChat; }
            set { m_IsProjectChat = value; }
        }

        string m_Key;

        public string Key
        {
            get { return m_Key; }
            set { m_Key = value; }
        }

        string m_Name;

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        string m_Image;

        public string Image
        {
            get { return m_Image; }
            set { m_Image = value; }
        }

        string m_Path;

        public string Path
        {
            get { return m_Path; }
            set { m_Path = value; }
        }

        /// <summary>
        /// 菜单项key值
        /// </summary>
        private string m_MenuKey;

        public string MenuKey
        {
            get { return m_MenuKey; }
            set { m_MenuKey = value; }
        }

        /// <summary>
        /// 版本 格式：B1804.5、B1701.1.2等
        /// </summary>
        private string m_Version;

        /// <summary>
        /// The value is stored as given; nothing here parses or checks it against the documented
        /// format.
        /// </summary>
        public string Version
        {
            get { return m_Version; }
            set { m_Version = value; }
        }

        /// <summary>
        /// 专业代码
        /// </summary>
        public string ProjectKey { get; set; }

        /// <summary>
        /// No initializer, so this is null until a caller assigns a list.
        /// </summary>
        public StrList ListProjectpath { get; set; }

        public string TipType { get; set; }

        public string TipTitle { get; set; }

        public string TipContent { get; set; }

        /// <summary>
        /// 创建次数
        /// </summary>
        public int CreateCount { get; set; }
    }

    /// <summary>
    /// 字符串列表
    /// </summary>
    public class StrList : List<string> { }

    /// <summary>
    /// 键值
    /// </summary>
    public struct KeyValue
    {
        /// <summary>
        /// Because KeyValue is a struct, its default Equals compares Key and Value, so two
        /// separately built pairs with equal strings select the same KeyValueDict entry.
        /// </summary>
        string m_Key;

        public string Key
        {
            get { return m_Key; }
            set { m_Key = value; }
        }

        string m_Value;

        public string Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }
    }
    /// <summary>
    /// 列表对象
    /// </summary>
    public class KeyValueList : List<KeyValue>
    {
        /// <summary>
        /// Duplicate keys are accepted, since the underlying list does no lookup before appending.
        /// </summary>
        public void Add(string key, string value)
        {
            this.Add(new KeyValue { Key = key, Value = value });
        }
        /// <summary>
        /// Lazy: the list is read when the sequence is enumerated, and changing the list during
        /// that enumeration makes the List enumerator throw.
        /// </summary>
        public IEnumerable<string> Keys { get { foreach (KeyValue item in this) yield return item.Key; } }

        /// <summary>
        /// Unlike Keys, ToArray runs when this property is read, so the sequence reflects the list
        /// at that moment and later changes do not affect it.
        /// </summary>
        public IEnumerable<string> Values { get { return from x in this.ToArray() select x.Value; } }


    }
    /// <summary>
    /// 日志字典
    /// </summary>
    public class KeyValueDict : Dictionary<KeyValue, KeyValueList> { }



    /// <summary>
    /// Fields only, with no constructor; the coordinate expressions are kept as text and nothing
    /// here evaluates them.
    /// </summary>
    public class InterpolationPoint
    {
        public CoordSystem Coord;
        public string NodeId;
        public string NodeIndex;
        public string ExpressionX;
        public string ExpressionY;
        public string ExpressionZ;

    }
}
