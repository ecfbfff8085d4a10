/*
 * Builds a non-reference SignalModel from a reference model, a destination model and new spectrum
 * data.
 */
using System;
using Algorithm;

namespace MilaRix
{
    /// <summary>
    /// 信号数据处理助手类。
    /// </summary>
    public static class SignalModelHelper
    {
        /// <summary>
        /// Returns null when either model lacks a signal. The block signal is built on the
        /// reference signal with the given axis and values; coordinate and input fields come from
        /// the reference model, output and channel fields from desModel, and each call gets a new
        /// GUID serial number.
        /// </summary>
        public static SignalModel CombinSignal(SignalModel refSignalModel, SignalModel desModel, int analysisBlockSize, float[] xData, dcomplex[] yData)
        {
            if (refSignalModel.Signal == null || desModel.Signal == null)
            {
                return null;
            }

            var t1 = Util.ToFloat(yData);

            var signal = PelviFen.ModalData.BuildBlockSignal(refSignalModel.Signal, xData, t1);
            var signalModel = new SignalModel(signal)
            {
                BatchNumber = desModel.BatchNumber,
                ChannelID = desModel.ChannelID,
                Coordinate = refSignalModel.Coordinate,
                Direction = desModel.Direction,
                InputDirection = refSignalModel.InputDirection,
                InputMeasureNumber = refSignalModel.InputMeasureNumber,
                IsReference = false,
                MeasureNumber = desModel.MeasureNumber,
                OutputDirection = desModel.OutputDirection,
                OutputMeasureNumber = desModel.OutputMeasureNumber,
                SerialNumber = Guid.NewGuid().ToString(),
                AnalysisBlockSize = analysisBlockSize,
            };
            return signalModel;
        }
    }
}
