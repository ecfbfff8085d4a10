/*
 * Data holders for parameter choices: CItemValue is one selectable item, and CSpecialItem groups
 * such items with the integer IDs it supports.
 */
using System.Collections.Generic;

namespace Channel
{
    public class CItemValue
    {
        public string m_strName;
        public string m_strValue;
        public int m_nValue; //用整数值表示时为序列
        public float m_fltValue;//非序列时为一个范围
        public bool m_bDefault;
        public CItemValue() 
        {
            m_bDefault = false;
            m_nValue = 0;
            m_fltValue = 0.0f;
        }

 
    }
    class CSpecialItem   //每一个参数 分为特殊项中的各项的描述
    {
        /// <summary>
        /// The null initializers are replaced by the constructor, so both lists start empty, not
        /// null.
        /// </summary>
        public List<int> m_vecSupportID = null;
        public bool m_bDefault;
        public List<CItemValue> m_vecItem = null;

        public CSpecialItem()
        {
            m_vecSupportID = new List<int>();
            m_bDefault = false;
            m_vecItem = new List<CItemValue>();
          
        }
    }



}
