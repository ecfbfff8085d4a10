/*
 * Hosts the bridge plugin's analysis. The constructor tags it with the bridge analysis type. When
 * asked for the bridge group type, CreateGroup builds, initialises and registers a BridgeGroup.
 * GetBridgeGroup hands back the first registered group cast to BridgeGroup.
 */
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// UDP 发送真实算法分析仪
    /// </summary>
    public class AnalysisBridge : Analysis
    {

        /// <summary>
        /// 构造函数
        /// </summary>
        public AnalysisBridge()
            : base()
        {
            m_AnalysisMethodType = BridgeDefine.ANALYSIS_BRIDGE;
        }

        /// <summary>
        /// 获取文件名
        /// </summary>
        /// <returns></returns>
        public override string GetFileName()
        {
            return "AnalysisBridge";
        }

        public BridgeGroup GetBridgeGroup()
        {
            // With no groups there is nothing to cast; when the first group is not a BridgeGroup,
            // the as-cast also yields null.
            if (Groups.Count == 0)
                return null;
            return Groups[0] as BridgeGroup;
        }

        public override Group CreateGroup(int grouptype)
        {
            switch (grouptype)
            {
                case BridgeDefine.BRIDGE_GROUP:
                    return CreateBridgeGroup();
            }
            return null;
        }

        private BridgeGroup CreateBridgeGroup()
        {
            BridgeGroup group = new BridgeGroup();
            InitGroup(group);
            AddGroup(group);
            return group;
        }
    }
}
