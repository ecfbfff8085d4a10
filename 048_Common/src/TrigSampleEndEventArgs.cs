/*
 * Event data whose instance index is set at construction; bNeedStart and startparam keep their
 * defaults until assigned.
 */
using System;
using ObdeVio;

namespace Common
{
    public class TrigSampleEndEventArgs : EventArgs
    {
        public int m_nInstantIndex;
        public bool bNeedStart;
        public START_SAMPLE_PARAM startparam;
        public TrigSampleEndEventArgs(int nInstantIndex)
        {
            m_nInstantIndex = nInstantIndex;
        }
    }
}
