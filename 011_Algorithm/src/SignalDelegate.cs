using System;

namespace Algorithm
{
    public class SignalDelegate
    {
        /// <summary>
        /// These callbacks are null until assigned, so callers must check before invoking them;
        /// IsSignalValid alone starts set, taking every signal.
        /// </summary>
        public Action<Signal> AddSignal;
        public Action<Signal> RemoveSignal;
        public Func<Signal, Signal> GetDesSiganl;
        public Func<Signal, bool> IsSignalValid;
        public SignalDelegate()
        {
            this.IsSignalValid = new Func<Signal, bool>(this.GetIsValid);
        }
        //--------------------------------------------------------------------------------
        private bool GetIsValid(Signal siganl)
        {
            return true;
        }
        //------------------------------------------------------------------------------
    }
}
