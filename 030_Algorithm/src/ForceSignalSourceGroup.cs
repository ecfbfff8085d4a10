/*
 * Groups force signal source algorithms and creates them with this group's ID, machine IP and
 * instrument association. New algorithms are initialised and added to the group, and they can be
 * found again by channel ID.
 */
namespace Algorithm
{
    //强震信号：通道强震信号组
    public class ForceSignalSourceGroup : HardWareGroup
    {
        public ForceSignalSourceGroup()
        {
            m_GroupType = (int)DataConvert.DHAlgorithmType.ForceSignal;
        }

        override public DHAlgorithm CreateDHAlgorithm(int type)
        {
            // Only the force signal source type is created, with machine and channel 0; any other
            // type returns null.
            DHAlgorithm pAlg = null;
            switch (type)
            {
                case (int)ALG_TYPE.ALG_TYPE_FORCE_SIGNALSOURCE:
                    pAlg = CreatChanneleSignalSourceAlgorithm(0 , 0);
                    break;
            }
            return pAlg;
        }

        /// <summary>
        /// Returns the first force signal source algorithm whose channel ID matches, or null if
        /// none does.
        /// </summary>
        public ForceSignalSourceAlgorithm FindSignalSourceAlgo(int nChannelID)
        {
            foreach (DHAlgorithm alg in m_Algorithms)
            {
                ForceSignalSourceAlgorithm pSignalSourceAlg = alg as ForceSignalSourceAlgorithm;
                if (pSignalSourceAlg != null && pSignalSourceAlg.GetChannelID() == nChannelID)
                {
                    return pSignalSourceAlg;
                } 
            }
            return null;
        }

        public ForceSignalSourceAlgorithm CreatChanneleSignalSourceAlgorithm(int nMachineID,int nChannelID)
        {
            ForceSignalSourceAlgorithm pSignalSourceAlg = new ForceSignalSourceAlgorithm();
            pSignalSourceAlg.SetChannelGroupID(this.m_nChannelGroupID, nMachineID, this.m_strMachineIP, nChannelID, m_bAssicateInstr);
            // The algorithm is initialised before it is added to the group's list.
            InitialAlgorithm(pSignalSourceAlg);
            AddAlgorithm(pSignalSourceAlg);

            return pSignalSourceAlg;
        }
    }
}
