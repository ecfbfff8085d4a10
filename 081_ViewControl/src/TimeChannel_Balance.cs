/*
 * Makes the live reading show the stored balance value instead of the latest sample. When
 * balanced, it shows m_BalanceValue formatted to the digit count and keeps that value as the
 * backup; when unbalanced, it shows the marker. In both cases Y still comes from the newest buffer
 * sample.
 */
using Channel;
using Algorithm;

namespace ViewControl
{
    class TimeChannel_Balance : TimeChannel
    {
        public TimeChannel_Balance(Channel.HardChannel hard, Algorithm.Signal signal, NameType nameType,
            int digitalCount,
            long totalDataCount)
            : base(hard, signal, nameType,
            digitalCount,
            totalDataCount)
        {
        }

        protected override void GetShowStringFromBuffer(out string showString, out string backUpShowString, out float yValue)
        {
            if (IsBalance)
            {
                showString = GetValue(ObdeVio.ExtFun.ToFloat(m_BalanceValue));
                backUpShowString = m_BalanceValue;
                GetNewBufferData(out yValue);
            }
            else
            {
                showString = NoBalanceString;
                backUpShowString = NoBalanceString;
                GetNewBufferData(out yValue);
            }
        }
    }
}
