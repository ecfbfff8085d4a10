/*
 * Bundles callbacks for adding, removing, validating and mapping Algorithm.Signal objects. Only
 * the validity check has a default, which accepts every signal; the other fields stay null until
 * assigned.
 */
namespace AnalysisStable
{
    using Algorithm;
    using System;

    public class SignalDelegate
    {
        public SignalDelegate()
        {
            this.m_IsValid = new Func<Algorithm.Signal, bool>(this.IsValid);
        }

        private bool IsValid(Algorithm.Signal siganl)
        {
            return true;
        }

        public Action<Algorithm.Signal> m_AddSignal;
        public Func<Algorithm.Signal, Algorithm.Signal> GetDesSiganl;
        public Func<Algorithm.Signal, bool> m_IsValid;
        public Action<Algorithm.Signal> m_RemoveSignal;
    }
}
