/*
 * Pairs a Signal with an integer digit value, both set once by the constructor and exposed only
 * through getters, so changing either needs a new instance.
 */
using Algorithm;

namespace ViewControl
{
    public class BottomTableSignal
    {
        private Signal _Signal;
        private int _Digital;

        public Signal Signal
        {
            get { return _Signal; }
        }
        public int Digital
        {
            get { return _Digital; }
        }

         public BottomTableSignal(Signal signal, int digital)
        {
            _Signal = signal;
            _Digital = digital;
        }
        
    }
}
