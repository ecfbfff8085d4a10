/*
 * A project group that builds its single kind of algorithm and writes an empty parameter element
 * when saved. CreateDHAlgorithm maps type code 1 to CreateDumpAlgorithm, while loading defers
 * entirely to the base group.
 */
using ProjectChat;
using System.Xml;
using Algorithm;
namespace ProjectModel
{
    public class DumpGroup : ProjectGroup
    {
		public DumpGroup()
		{
            this.projectControl = new DumpControl();
            m_GroupType = 1;
            this.projectShortName = "Dump";
		}

        /// <summary>
        /// 创建算法列表
        /// </summary>
        public DumpAlgorithm CreateDumpAlgorithm()
        {
            DumpAlgorithm alg = new DumpAlgorithm();
            // The new algorithm receives the group's chat before it is initialised and added to
            // the group.
            alg.chat = chat;

            this.InitialAlgorithm(alg);
            AddAlgorithm(alg);

            return alg;
        }

        public override DHAlgorithm CreateDHAlgorithm(int type)
        {
            DHAlgorithm alg = null;

            switch (type) {
                case 1:
                    alg = this.CreateDumpAlgorithm();
                    break;
                // Any other type code, such as 2, leaves alg null, so callers must check the
                // result.
                default:
                    break;
            }

            return alg;
        }
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }
        public override void SaveGroup(XmlElement node)
        {
            // The empty DumpParam element is appended before the base call runs, so it comes ahead
            // of anything the base appends to the node.
            XmlElement Nodecap1pm = node.OwnerDocument.CreateElement("DumpParam");
            node.AppendChild(Nodecap1pm);

            base.SaveGroup(node);
        }
    }

}
