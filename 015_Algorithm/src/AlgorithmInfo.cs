/*
 * Holds an algorithm's name and its list of SignalInfo entries; the constructor starts the list
 * empty.
 */
using System.Collections.Generic; 

namespace Algorithm
{
    public class AlgorithmInfo
    {
        public string Name { get; set; } //算法名称
        public List<SignalInfo> m_lstSignal;

        public AlgorithmInfo()
        {
            m_lstSignal = new List<SignalInfo>();           
        }
    }
}
