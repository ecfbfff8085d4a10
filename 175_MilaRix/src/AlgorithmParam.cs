/*
 * Models configurable algorithm parameters. Each one carries an id, a name, a value kind, a unit,
 * a default value and a current value, all stored as strings. The constructor stores the given
 * default as both the default and the current value. CheckDefaultValue then replaces a default
 * that does not fit the value kind and resets the current value to match. The drop-down subclass
 * keeps name/value pairs and maps between integer item values (compared as text), list indexes and
 * display names.
 */
using System.Collections.Generic;
using System.Linq;

namespace MilaRix
{
    /// <summary>
    /// 参数类型
    /// </summary>
    public enum ValueType
    {
        FuDian = 0,//浮点
        ZhengShu = 1,//整数
        ZiFu = 2,//字符串
        XuanXiang = 3,//下拉框
    }

    public class AlgorithmParam
    {
        public const int FilterParamId = 0;
        public const int LowPassFreqParamId = 1;

        public int m_ParamId;//参数ID,从0开始
        public string m_Name;
        public ValueType m_ValueType;
        public string m_Fix;//单位
        public string m_DefaultValue;//默认值
        /// <summary>
        /// Held as a string whatever m_ValueType is; SetDefaultValue overwrites it with the
        /// default.
        /// </summary>
        public string m_Value;//当前值

        public AlgorithmParam(int paramId, string name, ValueType valType, string fix, string defaultValue)
        {
            m_ParamId = paramId;
            m_Name = name;
            m_ValueType = valType;
            m_Fix = fix;
            // No validation happens here; a malformed default stays until CheckDefaultValue runs.
            SetDefaultValue(defaultValue);
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        /// <param name="defaultValue"></param>
        protected void SetDefaultValue(string defaultValue)
        {
            // Also overwrites the current value, so any value set before this call is lost.
            m_DefaultValue = defaultValue;
            m_Value = defaultValue;
        }

        /// <summary>
        /// Replaces an unusable default with a fallback and writes it to both fields. For example,
        /// FuDian "abc" becomes "0", and ZiFu null becomes "". XuanXiang falls through unchanged
        /// here; the drop-down override handles it.
        /// </summary>
        public virtual void CheckDefaultValue()
        {
            string defaultValue = m_DefaultValue;
            switch (m_ValueType)
            {
                case ValueType.FuDian:
                    {
                        float value;
                        // A null default also fails TryParse and becomes "0"; parsing follows the
                        // current culture.
                        if (!float.TryParse(defaultValue, out value))
                        {
                            defaultValue = "0";
                        }
                    }
                    break;
                case ValueType.ZhengShu:
                    {
                        int value;
                        if (!int.TryParse(defaultValue, out value))
                        {
                            defaultValue = "0";
                        }
                    }
                    break;
                case ValueType.ZiFu:
                    {
                        if (defaultValue == null)
                        {
                            defaultValue = "";
                        }
                    }
                    break;
                default:
                    break;
            }
            SetDefaultValue(defaultValue);
        }
    }

    /// <summary>
    /// Pairs a display name with the integer that the parameter's string value refers to.
    /// </summary>
    struct DropDownItem
    {
        public string m_Name;
        public int m_Value;

        public DropDownItem(string name, int val)
        {
            m_Name = name;
            m_Value = val;
        }
    }

    /// <summary>
    /// 下拉框参数
    /// </summary>
    class DropDownAlgorithmParam : AlgorithmParam
    {
        public List<DropDownItem> m_lstDropDownItem;

        /// <summary>
        /// Names and values are paired by index over lstName.Count, so lstVal needs at least as
        /// many entries as lstName.
        /// </summary>
        public DropDownAlgorithmParam(int paramId, string name, ValueType valType, string fix, string val,
            List<string> lstName, List<int> lstVal)
            : base(paramId, name, valType, fix, val)
        {
            m_lstDropDownItem = new List<DropDownItem>();
            for (int i = 0; i < lstName.Count; i++)
            {
                DropDownItem item = new DropDownItem(lstName[i], lstVal[i]);
                m_lstDropDownItem.Add(item);
            }
        }

        /// <summary>
        /// Forces the default to be an existing item value. For items (Low,1),(High,2), a default
        /// of "5" becomes "1". With no items, only a null default is changed, to "".
        /// </summary>
        public override void CheckDefaultValue()
        {
            string defaultValue = m_DefaultValue;
            if (defaultValue == null)
            {
                defaultValue = "";
            }
            if (m_lstDropDownItem.Count > 0)
            {
                bool matched = false;
                foreach (DropDownItem item in m_lstDropDownItem)
                {
                    // Compared as text, so "01" or " 1" does not match the item value 1.
                    if (item.m_Value.ToString() == defaultValue)
                    {
                        matched = true;
                        break;
                    }
                }
                if (!matched)
                {
                    defaultValue = m_lstDropDownItem[0].m_Value.ToString();
                }
            }
            SetDefaultValue(defaultValue);
        }

        /// <summary>
        /// Names are returned in item order, so a position in this list lines up with the indexes
        /// from GetSelectIndex.
        /// </summary>
        public List<string> GetDropDownItems()
        {
            return m_lstDropDownItem.Select(s => s.m_Name).ToList();
        }

        public int GetDefaultSelectIndex()
        {
            return GetSelectIndex(m_DefaultValue);
        }

        public int GetCurrentSelectIndex()
        {
            return GetSelectIndex(m_Value);
        }

        /// <summary>
        /// Returns -1 when no item value's text equals val; with duplicate values the first index
        /// wins.
        /// </summary>
        private int GetSelectIndex(string val)
        {
            int index = -1;
            for (int i = 0; i < m_lstDropDownItem.Count; i++)
            {
                DropDownItem item = m_lstDropDownItem[i];
                if (item.m_Value.ToString() == val)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Returns -1 when no item has this display name; with duplicate names the first item's
        /// value is returned.
        /// </summary>
        public int GetValue(string selectItem)
        {
            int val = -1;
            for (int i = 0; i < m_lstDropDownItem.Count; i++)
            {
                DropDownItem item = m_lstDropDownItem[i];
                if (item.m_Name == selectItem)
                {
                    val = item.m_Value;
                    break;
                }
            }
            return val;
        }
    }
}
