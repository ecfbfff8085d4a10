using System.Collections.Generic;
using Algorithm;

namespace ModalAnalysis
{
    /// <summary>
    /// Hands the modal export the raw input signals of a run.
    /// </summary>
    internal static class InputProvider
    {
        /// <summary>
        /// The run's time-domain (acquired) signals that are switched on.
        /// </summary>
        public static IList<Signal> GetSignals(Project.Run run)
        {
            List<Signal> signals = new List<Signal>();
            if (run != null)
            {
                run.FindSignal(new List<int> { SIGNAL_TYPE.SIGNAL_TYPE_TIME }, ref signals);
            }
            return signals;
        }
    }
}
