/*
 * Holds a node number, a direction value and an entity name, which are set together and read back
 * together through ref parameters. The entity name defaults to "NONE" when it is left out.
 */
namespace ExportDatas
{
    internal class NODEINFO
    {
        private string m_EntityName;//目标名称
        private int m_NodeID;//节点号
        private int m_Dir;//自由度

        //获取节点信息
        public void GetNodeInfo(ref int nID, ref int nDir, ref string Entity)
        {
            nID = m_NodeID;
            nDir = m_Dir;
            Entity = m_EntityName;
        }

        //设置节点信息
        public void SetNodeInfo(int nID, int nDir, string Entity = "NONE")
        {
            m_NodeID = nID;
            m_Dir = nDir;
            m_EntityName = Entity;
        }

    }
}
