/*
 * Creates a new detector for a TrigType, choosing the concrete class by comparing the value with
 * each supported member in turn.
 */
namespace DrateZa
{
    /// <summary>
    /// 探测工厂类
    /// </summary>
    public class TrigFactory
    {
        /// <summary>
        /// 创建探测
        /// </summary>
        public static BaseTrig CreateTrig(TrigType trigType)
        {
            BaseTrig trig = null;
            if (trigType == TrigType.OpenCircuit)
            {
                trig = new OpenCircuitTrig();
            }
            else if (trigType == TrigType.CyclicPolarization)
            {
                trig = new CyclicPolarizationTrig();
            }
            else if (trigType == TrigType.GreaterThanCapacity)
            {
                trig = new GreaterThanCapacityTrig();
            }
            else if (trigType == TrigType.SmallerThanCapacity)
            {
                trig = new SmallerThanCapacityTrig();
            }
            else if (trigType == TrigType.GreaterThanI)
            {
                trig = new GreaterThanITrig();
            }
            else if (trigType == TrigType.SmallerThanI)
            {
                trig = new SmallerThanITrig();
            }
            else if (trigType == TrigType.GreaterThanE)
            {
                trig = new GreaterThanETrig();
            }
            else if (trigType == TrigType.SmallerThanE)
            {
                trig = new SmallerThanETrig();
            }

            // Any TrigType not listed leaves trig null, so the caller gets null rather than an
            // exception. The returned detector still needs its settings, for example through
            // LoadLayOut, before CheckTrig.
            return trig;
        }
    }
}
