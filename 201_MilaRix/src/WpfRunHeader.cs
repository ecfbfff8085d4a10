/*
 * Cell content that also carries a run's serial and name, both fixed at construction and read
 * through getters. Its SaveLayOut writes the base fields first and then the two run keys, which
 * WpfContent.LoadLayOut reads back.
 */
using System.Xml;
using ObdeVio; 

namespace MilaRix
{
    class WpfRunHeader : WpfContent
    {
        protected string m_RunSerial;
        protected string m_RunName;

        public WpfRunHeader(int id, CellType cellType,string content,bool isCanModify
            , string runSerial, string runName)
            :base(id,cellType,content,isCanModify)
        {
            m_RunSerial = runSerial;
            m_RunName = runName;
        }

        public string GetRunSerial()
        {
            return m_RunSerial;
        }

        public string GetRunName()
        {
            return m_RunName;
        }

        public override void SaveLayOut(XmlElement element)
        {
            base.SaveLayOut(element);
            element.AddChild(XML_RUNSERIAL, m_RunSerial);
            element.AddChild(XML_RUNNAME, m_RunName);
        }
    }
}
