/*
 * Data holders for a named parameter set: MeasureParam pairs ChnName descriptors with lists of
 * ChnValue cells, each cell keeping its text, its options and an optional machine and channel ID
 * pair.
 */
using System.Collections.Generic;

namespace MSOffice
{
    public class MeasureParam
    {
        public string Name;
        public bool IsValid = true;
        public List<ChnName> ChnNames = new List<ChnName>();
        public List<List<ChnValue>> ChnValues = new List<List<ChnValue>>();
    }
    public class ChnName
    {
        public string Name;
        public int ID;
        public bool IsCombox;
        public bool IsValid = true;
    }
    public class ChnValue
    {
        protected string m_Value;
        public string Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                // Null becomes an empty string, so Value never returns null.
                m_Value = value == null ? "" : value;
            }
        }
        public bool IsUsed = false;
        public List<string> Options = new List<string>();

        public bool IsSetID = false;
        public int MacID;
        public int ChnID;
        public void SetMacChnID(int macID, int chnID)
        {
            // IsSetID records that the IDs were assigned, since their default of 0 cannot be told
            // apart from a real ID.
            IsSetID = true;
            MacID = macID;
            ChnID = chnID;
        }
    }
}
