/*
 * Handles data changes for batch nonlinear strain calibration. Each legal signal's stored buffer
 * is refreshed, signals outside the selection are ignored, and no calibration step runs in this
 * handler.
 */
using System.Windows.Forms;

using Algorithm;
using DisplayCommon;
using ObdeVio;
using ParamCommonControl;


namespace DORVAREN.Demarcate.StrainNonlinear
{
    /// <summary>
    /// 批量补偿单临桥
    /// </summary>
    internal class NonlinearEventBatchHandler : ANonlinearEventHandler
    {
        /// <summary>
        /// 处理标定信号
        /// </summary>
        /// <param name="sender">attchedline</param>
        /// <param name="e">信号参数</param>
        public override void OnSignalDataChanged(object sender, DataChangedEventArgs e)
        {
            if (!IsLegalSignal(e.datachangesignal))
            {
                return;
            }

            // 更新m_DataBuffer中保存的信号值
            ResetSignalBuffer(e.datachangesignal); 
        }
    }
}
