using System;

namespace Algorithm
{
    public class SignalDelegate
    {
        /// <summary>
        /// These callbacks are null until assigned, so callers must check before invoking them.
        /// </summary>
        public Action<Signal> AddSignal;
        public Action<Signal> RemoveSignal;
        public Func<Signal, Signal> GetDesSiganl;
        public Func<Signal, bool> IsSignalValid;
        //--------------------------------------------------------------------------------
        private bool GetIsValid(Signal siganl)
        {
            return true;
        }
        //------------------------------------------------------------------------------
    }
}
