/*
 * Event data giving a sample position and a count, both set by the constructor.
 */
using System;
using ObdeVio;

namespace Algorithm
{
    public class MTSDataChangedEventArgs : EventArgs
    {
        public long m_Pos = 0;
        public int m_Count = 0;

        public MTSDataChangedEventArgs(long pos, int count)
        {
            m_Pos = pos;
            m_Count = count;
        }
    }
}
