/*
 * Group for the dump plug-in. It sets up its display control, group type and short name, and
 * creates dump algorithms on request. Each algorithm is handed the group's chat object so that it
 * can query the chart.
 */
using Display;
using Algorithm;
using ProjectChat;
using System.Xml;

namespace ProjectModel
{
    public class FreqDumpGroup : ProjectGroup
    {
        public FreqDumpGroup()
        {
            projectControl = new FreqDumpControl();
            m_GroupType = FreqDumpDefine.Dump_Group;
            projectShortName = FreqDumpDefine.ShortName;
        }

        #region ProjectGroup Impl

        public FreqDumpAlgorithm CreateDumpAlgorithm()
        {
            FreqDumpAlgorithm dump = new FreqDumpAlgorithm();
            // The algorithm queries the chart through this chat object on every data update.
            dump.chat = chat;
            InitialAlgorithm(dump);
            AddAlgorithm(dump);

            return dump;
        }

        
        public override void LoadGroup(System.Xml.XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        public override void SaveGroup(XmlElement node)
        {
            // Writes an empty DumpParam marker before the base group content.
            XmlElement ndMain = node.OwnerDocument.CreateElement(FreqDumpDefine.Xml_DumpParam);
            node.AppendChild(ndMain);

            base.SaveGroup(node);
        }

        public override DHAlgorithm CreateDHAlgorithm(int type)
        {
            DHAlgorithm dilgorithm = null;
            switch (type)
            {
                // Only the dump algorithm type is recognised, and any other type returns null.
                case FreqDumpDefine.DUMP_ALGORITHM:
                    dilgorithm = CreateDumpAlgorithm();
                    break;

            }
            return dilgorithm;
        }
        #endregion
    }
}
