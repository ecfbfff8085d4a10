/*
 * Ties spoilage gene analysis into the project framework. The constructor installs a
 * SpoilageGeneControl. SetChat builds the SpoilageGeneView, whose constructor stores its
 * SpoilageGeneParam into m_Param. CreateDHAlgorithm(1) builds a GeneAlgorithm and registers it
 * with the group. The view's buttons later fetch cursor data through GetDoubleCursorData, which
 * reads the first registered algorithm.
 */
using Algorithm;
using ProjectChat;
using System.Xml;
using ViewControl;

namespace ProjectModel
{
    public class GeneGroup : ProjectGroup
    {
        /// <summary>
        /// Shared with the view; it stays null until SetChat creates a SpoilageGeneView, which
        /// assigns it.
        /// </summary>
        public SpoilageGeneParam m_Param = null;

        public GeneGroup()
            : base()
        {
            projectControl = new SpoilageGeneControl();
            m_GroupType = 1;
            projectShortName = "SpoilageGene";
        }

        public string GetSignalName()
        {
            // With no output signal, an empty name is returned instead of indexing the list.
            if (lstoutSignal.Count == 0)
            {
                return "";
            }
            return lstoutSignal[0].GetName();
        }

        #region 其他信息重写

        public override void DelSignal(object sender, SignalEventArgs e)
        {
            // Base handling runs first, then the control drops its current result item.
            base.DelSignal(sender, e);

            (projectControl as SpoilageGeneControl).RemoveCurrentResultItem();
        }

        #endregion

        #region 算法创建函数
        public GeneAlgorithm CreateGeneAlgorithm()
        {
            GeneAlgorithm geneAlgorithm = new GeneAlgorithm();
            InitialAlgorithm(geneAlgorithm);
            AddAlgorithm(geneAlgorithm);

            return geneAlgorithm;
        }
        public override Algorithm.DHAlgorithm CreateDHAlgorithm(int type)
        {
            Algorithm.DHAlgorithm dhalgorithm = null;
            // Only type 1 is recognised; any other type returns null.
            switch (type)
            {
                case 1:
                    {
                        dhalgorithm = CreateGeneAlgorithm();
                        break;
                    }
            }
            return dhalgorithm;
        }

        #endregion
        #region 加载函数
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }
        #endregion
        #region 保存函数
        public override void SaveGroup(XmlElement node)
        {
            // An empty GeneParam element is appended to the node before the base writes its own
            // content.
            XmlElement geneNode = node.OwnerDocument.CreateElement("GeneParam");
            node.AppendChild(geneNode);
            base.SaveGroup(node);
        }
        #endregion

        public override void SetChat(Display.Chat chat)
        {
            // The view must exist before base.SetChat, and its constructor also fills m_Param.
            SpoilageGeneView spoilageGeneParamView = new SpoilageGeneView(this);
            projectParamControl = spoilageGeneParamView;
            base.SetChat(chat);
        }

        public bool GetDoubleCursorData(out float[] yValue, out float[] xValue)
        {
            yValue = null;
            xValue = null;

            bool result = false;
            if (Algorithms.Count > 0)
            {
                // Only the first algorithm is read; with none, both arrays stay null and false is
                // returned.
                result = (Algorithms[0] as GeneAlgorithm).GetDoubleCursorData(out yValue, out xValue);
            }
            return result;
        }
    }


}
