/*
 * Event data pairing an algorithm instance with a signal, both set once by the constructor.
 */
using System;

namespace Algorithm
{
    public class SignalChangeEventArgs:EventArgs
    {
        private  DHAlgorithm changealgo;//改变的算法的实例
        private Signal changesignal;//改变的信号的实例

        /// <summary>
        /// Both arguments are stored as given, without checks.
        /// </summary>
        public SignalChangeEventArgs(DHAlgorithm algo, Signal signal)
        {
            changealgo = algo;
            changesignal = signal;
        }
    }
}
