/*
 * Carries one flag to rollback handlers. ShearWaveAveCountSignal sets it to true when a rollback
 * was applied and the count was lowered, and to false when the rollback was declined.
 */
using System;

namespace Algorithm
{
    /// <summary>
    /// 撤退事件参数
    /// </summary>
    public class ShearWaveReBackEventArgs : EventArgs
    {
        /// <summary>
        /// 是否撤退
        /// </summary>
        public bool bReback;

        public ShearWaveReBackEventArgs(bool isReback)
        {
            bReback = isReback;
        }
    }
}
