/*
 * Records where one measurement node's channel lives (machine, channel and cell ids). Every field
 * starts at -1 until it is set, and the fields are public as well as reachable through the getters
 * and setters.
 */
namespace MilaRix
{
    public class PurityChannelItem
    {
        /// <summary>
        /// Sentinel for an unassigned id; a getter returning -1 means the matching setter was never
        /// called.
        /// </summary>
        private const int InValidId = -1;
        public int m_MachineId;
        public int m_ChannnelId;
        public int m_CellId;
        public int m_MeaNode;

        public PurityChannelItem()
        {
            m_MachineId = InValidId;
            m_ChannnelId = InValidId;
            m_CellId = InValidId;
            m_MeaNode = InValidId;
        }

        public void SetMeaNode(int meaNode)
        {
            m_MeaNode = meaNode;
        }

        public int GetMeaNode()
        {
            return m_MeaNode;
        }

        public void SetMachineId(int machineId)
        {
            m_MachineId = machineId;
        }

        public int GetMachineId()
        {
            return m_MachineId;
        }

        public void SetChannnelId(int channelId)
        {
            m_ChannnelId = channelId;
        }

        public int GetChannelId()
        {
            return m_ChannnelId;
        }

        public void SetCellId(int cellId)
        {
            m_CellId = cellId;
        }

        public int GetCellId()
        {
            return m_CellId;
        }
    }
}
