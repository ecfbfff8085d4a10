namespace Algorithm
{
    public partial class SweptAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// The rennelia is the rotate-speed channel (type 18) that the swept window links.
        /// </summary>
        private static bool IsRenneliaSignal(Signal signal)
        {
            return signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_ORIGIN_ROTATE_SPEED_VALUE;
        }

        /// <summary>
        /// Measured channels are the sources other than the rennelia.
        /// </summary>
        private static bool IsSourceSignal(Signal signal)
        {
            return !IsRenneliaSignal(signal);
        }

        private bool CanAlg(Signal signal)
        {
            return IsExistSourceSignal(signal) || IsExistDesSignal(signal);
        }

        /// <summary>
        /// A swept output takes the sweep settings of the algorithm, keeping its own calculation method.
        /// </summary>
        private void AddFreqSignalAttri(Signal signal)
        {
            SweptSignal sweptSignal = signal as SweptSignal;
            if (sweptSignal != null)
            {
                sweptSignal.SetAlgParam(m_SweptAlgParam);
            }
        }
    }
}
