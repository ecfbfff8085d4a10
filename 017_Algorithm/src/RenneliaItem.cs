

/*
 * Pairs two Signal objects per item, each created at construction.
 */
namespace Algorithm
{
    class RenneliaItem
    {
        public Signal m_RenneliaSignal = new Signal();
        public Signal m_RenneliaKeySignal = new Signal();

    }
}
