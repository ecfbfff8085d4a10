/*
 * Defines MTSSignal as a Signal subclass that adds no state or behavior.
 */
namespace Algorithm
{
    public class MTSSignal : Signal
    {
        public MTSSignal()
            : base()
        {
        }
    }
}
