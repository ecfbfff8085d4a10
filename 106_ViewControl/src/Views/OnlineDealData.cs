/*
 * Adds nothing to DealData; WpfSignal creates one for each signal it wraps.
 */
using Algorithm;

namespace ViewControl.Views
{
    internal class OnlineDealData:DealData
    {
        public OnlineDealData(Signal signal):base(signal)
        { 
        }
    }
}
