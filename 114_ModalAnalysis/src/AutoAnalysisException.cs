/*
 * Exception type that adds a settable Description string to the standard exception.
 */
using System;

namespace ModalAnalysis
{
    /// <summary>
    /// 自动分析异常
    /// </summary>
    public class AutoAnalysisException : Exception
    {
        public string Description
        {
            get;
            set;
        }
    }
}
