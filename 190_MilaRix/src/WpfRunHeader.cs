/*
 * A table content cell that also carries a run's serial and name, and adds both to the layout it
 * saves.
 */
namespace MilaRix
{
    class WpfRunHeader : WpfContent
    {
        protected string m_RunSerial;
        protected string m_RunName;
        public WpfRunHeader(int id, CellType cellType, string content, bool isCanModify, string runSerial, string runName)
            : base(id, cellType, content, isCanModify)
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

        /// <summary>
        /// The base cell fields are written first. The run serial and run name are then added as
        /// child elements of the same element.
        /// </summary>
        public override void SaveLayOut(System.Xml.XmlElement element)
        {
            base.SaveLayOut(element);
            ObdeVio.ExtFun.AddChild(element, XML_RUNSERIAL, m_RunSerial);
            ObdeVio.ExtFun.AddChild(element, XML_RUNNAME, m_RunName);
        }
    }
}
