/*
 * Mutable value type grouping a menu item's ID, type, plugin GUID, associated GUID and show type,
 * each exposed through a property over a private field.
 */
using System;


namespace Common
{
    /// <summary>
    /// As a struct it is copied on assignment and when passed by value, so changes made to a copy
    /// do not reach the original; a default instance has all four strings null and MenuShowType at
    /// its zero value.
    /// </summary>
    public struct PluginMenuIDInfo
    {
        private string m_ID;
        public string ID
        {
            get
            {
                return m_ID;
            }
            set
            {
                m_ID = value;
            }
        }

        private string m_Type;
        public string Type
        {
            get
            {
                return m_Type;
            }
            set
            {
                this.m_Type = value;
            }
        }

        private string m_PlugGuid;
        public string PlugGuid
        {
            get
            {
                return m_PlugGuid;
            }
            set
            {
                this.m_PlugGuid = value;
            }
        }

        private string m_AssicateGuid;
        public string AssicateGuid
        {
            get
            {
                return m_AssicateGuid;
            }
            set
            {
                this.m_AssicateGuid = value;
            }
        }

        private ObdeVio.MenuShowType m_MenuShowType;
        public ObdeVio.MenuShowType MenuShowType
        {
            get
            {
                return m_MenuShowType;
            }
            set
            {
                this.m_MenuShowType = value;
            }
        }
    }
}
