using System.Collections.Generic;
using System.IO;

namespace MilaRix
{
    /// <summary>
    /// Root of the imported-data tree: one Valrolor root folder holding its tests.
    /// </summary>
    public class ValrolorTreeItem
    {
        public string m_ValrolorName = "Valrolor";
        public string m_ValrolorDataRootPath;
        public List<TestItem> m_lstTestItem;

        public ValrolorTreeItem()
        {
            m_lstTestItem = new List<TestItem>();
        }
    }

    /// <summary>
    /// One test run. The Valrolor, Hand and fast-data parts are always created, so callers need no null
    /// checks on them.
    /// </summary>
    public class TestItem
    {
        public string m_TestName;
        public string m_RunSerial;
        public string m_TestPath;
        public ValrolorItem m_ValrolorItem;
        public HandItem m_HandItem;
        public FastDataItem m_FastDataItem;

        public TestItem()
        {
            m_ValrolorItem = new ValrolorItem();
            m_HandItem = new HandItem();
            m_FastDataItem = new FastDataItem();
        }
    }

    public class ValrolorItem
    {
        public List<EventItem> m_lstEventItem;

        public ValrolorItem()
        {
            m_lstEventItem = new List<EventItem>();
        }
    }

    public class HandItem
    {
        public List<EventItem> m_lstEventItem;

        public HandItem()
        {
            m_lstEventItem = new List<EventItem>();
        }
    }

    /// <summary>
    /// Fast data has at most one event; null means the test has none.
    /// </summary>
    public class FastDataItem
    {
        public EventItem m_FastDataEventItem;

        public FastDataItem()
        {
            m_FastDataEventItem = null;
        }
    }

    /// <summary>
    /// Files of one kind within an event; the kind stays Non until it is assigned.
    /// </summary>
    public class EventItem
    {
        public ValrolorFileType m_ValrolorFileType;    
        public List<FileInfo> m_lstFileInfo;

        public EventItem()
        {
            m_ValrolorFileType = ValrolorFileType.Non;       
            m_lstFileInfo = new List<FileInfo>();
        }
    }
}
