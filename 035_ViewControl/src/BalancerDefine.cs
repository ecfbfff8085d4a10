/*
 * Holds three public string constants, each equal to its own name.
 */
using System.Windows;


namespace ViewControl
{
    public  class BalancerDefine
    {
        public const string Restart = "Restart";
        public const string ReadData = "ReadData";
        public const string OutputReport = "OutputReport";
    }
}
