// Written from its caller (OrderGroup.InitOrderHelper, for source signals that are already resampled): no file holds it.
namespace Algorithm
{
    /// <summary>
    /// 重采样数据的转速处理：the sources hold resampled blocks one after another, so no key phase is sought; each
    /// speed point found hands on the next block (OrderUpLimit * OrderResolution * 2 points).
    /// </summary>
    public class RenneliaResampleHelper : RenneliaHelper
    {
        public override bool AnalysisModeDeal(Signal signal, OrderAnalysisModel mode)
        {
            if (!base.AnalysisModeDeal(signal, mode))
            {
                return false;
            }
            resultParam.EffectiveSpeedValue = resultParam.WillDealSpeedValue;
            resultParam.EffectiveTime = resultParam.WillSpeedTime;
            resultParam.Postion = resultParam.LastSerialXPosition < 0 ? 0 : resultParam.LastSerialXPosition;
            resultParam.LastSerialXPosition = resultParam.Postion + OrderAlgParam.OrderUpLimit * OrderAlgParam.OrderResolution * 2;
            resultParam.nStep = 1;
            resultParam.SerialDataIndex = 0;
            resultParam.DealStep = OrderDealStep.DealTimeSignal;
            return true;
        }
    }
}
