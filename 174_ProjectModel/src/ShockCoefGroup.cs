using ProjectChat;
using System.Xml;
using Algorithm;

namespace ProjectModel
{
    /// <summary>
    /// 冲击系数画面工程组：持有冲击系数算法和显示控件
    /// </summary>
    public class ShockCoefGroup : ProjectGroup
    {
        public ShockCoefGroup()
        {
            projectControl = new ChockCoefControl();
            m_GroupType = ShockCoefDefine.ShockCoef_Group;
            projectShortName = ShockCoefDefine.ShortName;
        }

        public ShockCoefAlgorithm CreateShockCoefAlgorithm()
        {
            ShockCoefAlgorithm alg = new ShockCoefAlgorithm();
            alg.chat = chat;
            InitialAlgorithm(alg);
            AddAlgorithm(alg);
            return alg;
        }

        public override DHAlgorithm CreateDHAlgorithm(int type)
        {
            DHAlgorithm alg = null;
            switch (type)
            {
                case ShockCoefDefine.ShockCoef_ALGORITHM:
                    alg = CreateShockCoefAlgorithm();
                    break;
            }
            return alg;
        }

        public override void SaveGroup(XmlElement node)
        {
            node.AppendChild(node.OwnerDocument.CreateElement(ShockCoefDefine.Xml_ShockCoefParam));
            base.SaveGroup(node);
        }
    }
}
