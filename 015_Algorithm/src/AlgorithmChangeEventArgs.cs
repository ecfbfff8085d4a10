/*
 * Event arguments for an algorithm change that carry the affected group and algorithm to handlers;
 * the constructor stores both references as given, without checks.
 */
using System;

namespace Algorithm
{
    /// <summary>
    /// 算法发生改变时触发事件的参数类
    /// </summary>
    public class AlgorithmChangeEventArgs : EventArgs
    {
        public Group m_ChangeGroup;
        public DHAlgorithm m_ChangeAlgorithm;

        public AlgorithmChangeEventArgs(Group group, DHAlgorithm algorithm)
        {
            this.m_ChangeGroup = group;
            this.m_ChangeAlgorithm = algorithm;
        }
    }
}
