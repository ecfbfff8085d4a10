/*
 * Keeps one shared registry that maps function names to entries holding a target name, accepted
 * parameter counts, body text, description and label. Init fills it first with built-in Math
 * entries and then with user-defined entries read from an XML file under the imports directory.
 * Callers get the instance through GetFuntion and then query or edit entries by name. ReInitFunc
 * rebuilds the registry, which discards earlier RemoveSysDict and SetFunStr changes. Most lookups
 * index the dictionary directly, so an unknown name throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.IO;
using ObdeVio;
namespace FuntionLib
{
    public class Funtion
    {
        /// <summary>
        /// One registry entry; m_isSysfun defaults to true, so only entries loaded from XML are
        /// marked false.
        /// </summary>
        private class fun_tag
        {
            public string m_name;
            public StringBuilder m_funstr;
            public List<int> m_paramCount;
            public bool       m_isSysfun;
            public string     m_depict;
            public int      m_label;
            /// <summary>
            /// The setter appends rather than replaces, so each assignment adds one more accepted
            /// parameter count.
            /// </summary>
            public int 	m_count{ set { m_paramCount.Add(value); } }
            public fun_tag(){
                m_funstr = new StringBuilder();
                m_isSysfun = true;
                m_paramCount = new List<int>();	
                m_depict = "";
            }
        }
        
        /// <summary>
        /// Equals the number of built-in entries that Init adds.
        /// </summary>
        public const int SYSTEM_FUN_COUNT = 15;
        private static Funtion _fun;
        private string m_path;
        private XDocument m_xdoc;
        Dictionary<string, fun_tag> m_SysDict;
        private Funtion()
        {
            m_SysDict = new Dictionary<string, fun_tag>();
            Init();

        }
        void Init()
        {
            // Clearing first lets a repeated Init call re-add the built-ins without Add throwing
            // on duplicate keys.
            m_SysDict.Clear();
            fun_tag 		funtag;
            m_SysDict.Add("Sin", new fun_tag { m_name = "Math.Sin", m_count = 1 });
            m_SysDict.Add("Cos", new fun_tag { m_name = "Math.Cos", m_count = 1 });
            m_SysDict.Add("Asin", new fun_tag { m_name = "Math.Asin", m_count = 1 });
            m_SysDict.Add("Acos", new fun_tag { m_name = "Math.Acos", m_count = 1 });
            m_SysDict.Add("Sqrt", new fun_tag { m_name = "Math.Sqrt", m_count = 1 });
            m_SysDict.Add("Abs", new fun_tag { m_name = "Math.Abs", m_count = 1 });
            m_SysDict.Add("Exp", new fun_tag { m_name = "Math.Exp", m_count = 1 });
            m_SysDict.Add("Tan", new fun_tag { m_name = "Math.Tan", m_count = 1 });
            m_SysDict.Add("Atan", new fun_tag { m_name = "Math.Atan", m_count = 1 });
            // Assigning 1 and then 2 leaves Log with counts [1, 2], so it accepts either arity.
            funtag = new fun_tag { m_name = "Math.Log", m_count = 1 }; 
            funtag.m_count = 2;
            m_SysDict.Add("Log", funtag);
            // ln targets the same Math.Log but accepts only two parameters.
            m_SysDict.Add("ln", new fun_tag { m_name = "Math.Log", m_count = 2 });
            m_SysDict.Add("Log10", new fun_tag { m_name = "Math.Log10", m_count = 1 });
            funtag = new fun_tag { m_name = "Math.Max", m_count = 1 }; 
            funtag.m_count = 2;
            m_SysDict.Add("Max", funtag);
            funtag = new fun_tag { m_name = "Math.Min", m_count = 1 }; 
            funtag.m_count = 2;
            m_SysDict.Add("Min", funtag);
            m_SysDict.Add("Pow", new fun_tag { m_name = "Math.Pow", m_count = 2 });

            m_path = System.IO.Path.Combine(Utility.ImportsDir, "fun");
            m_path = System.IO.Path.Combine(m_path, "fun.xml");
            // Without the file, the registry holds only the built-in entries.
            if (!File.Exists(m_path))
                return;
            m_xdoc = XDocument.Load(m_path);

            var users = from user in m_xdoc.Root.Elements()
                        select user;
            foreach (XElement p in users)
            {
                string name;
                // Every element must carry name, depict and label attributes; a missing one makes
                // .Value throw NullReferenceException.
                name = p.Attribute("name").Value;
                fun_tag temp = new fun_tag{
                     m_isSysfun = false,
                     m_name = name,
                     m_depict = p.Attribute("depict").Value,
                     m_label = ExtFun.ToInt(p.Attribute("label").Value)
                };
                // Each child element adds one parameter count and one body line in document order,
                // so the counts and lines line up by position.
                foreach (XElement child in p.Elements())
                {
                    temp.m_paramCount.Add(ExtFun.ToInt(child.Attribute("count").Value));
                    temp.m_funstr.AppendLine(child.Value);
                }
                // A name already present, whether built-in or from an earlier element, keeps its
                // first entry, and the later element is dropped.
                if(!m_SysDict.Keys.Contains(name))
                    m_SysDict.Add(name, temp);
            }
        }

        /// <summary>
        /// The instance is created on the first call, which also runs Init and reads the XML file.
        /// </summary>
        public static Funtion GetFuntion()
        {
            if (_fun == null)
            {
                _fun = new Funtion();
            }
            return _fun;
        }
        public List<string> GetFunNamelist()
        {
            return m_SysDict.Keys.ToList();
        }
        public string GetDepict(string funname)
        {
            return m_SysDict[funname].m_depict;
        }
        public bool IsSystemfun(string funname)
        {
            return m_SysDict[funname].m_isSysfun;
        }
        public bool ContainsFun(string funname)
        {
            return m_SysDict.ContainsKey(funname);
        }
        public List<int> GetParamCount(string funName)
        {
            // Returns the entry's own list, so changes the caller makes to it alter the registry.
            return m_SysDict[funName].m_paramCount;
        }
        public string GetFunName(string funName)
        {
            return m_SysDict[funName].m_name;
        }
        public string GetFunStr(string funName)
        {
            return m_SysDict[funName].m_funstr.ToString();
        }
        public void RemoveSysDict(string funName)
        {
            // Removing a name that is absent does nothing and does not throw.
            if(m_SysDict != null)
                m_SysDict.Remove(funName);
        }
        public void SetFunStr(string funName, string str)
        {
            // The new text lives only in memory; Init does not write it back to the file.
            m_SysDict[funName].m_funstr = new StringBuilder(str);
        }
        public void ReInitFunc()
        {
            Init();
        }
        /// <summary>
        /// Returns the first accepted count, or 0 when the list is empty; for example, Log gives 1
        /// and ln gives 2.
        /// </summary>
        public int GetPerParamCount(string funName)
        {
            int label;
            label = 0;
            if (m_SysDict[funName].m_paramCount.Count > 0)
            {
                label = m_SysDict[funName].m_paramCount[0];
            }

            return label;
        }
    }
}
