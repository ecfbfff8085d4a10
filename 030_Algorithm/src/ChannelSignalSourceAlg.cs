/*
 * Signal-source algorithm that differs from its base only in the algorithm type it reports.
 */
namespace Algorithm
{
    public class ChannelSignalSourceAlg : SignalSourceAlgorithm
    {
        public ChannelSignalSourceAlg()
            : base()
        {
            m_AlgorithmType = (int)DHAlgorithmType.AlgType_ChannelSignalSource;
        }
    }
}
