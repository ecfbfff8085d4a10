/*
 * Produces the same random offsets as Potentiostatic6 over the requested range and then passes
 * that range to MultiplyNegativeOne.
 */
using Algorithm;
using ObdeVio;

namespace DrateZa
{

    /// <summary>
    /// 恒电位6电流
    /// </summary>
    internal class Potentiostatic6_Negative : Potentiostatic6
    {
        public Potentiostatic6_Negative(float initVol)
            : base(initVol)
        { }

        public override void DealData(int dataCount, int offset, ref float[] lstVol)
        {
            base.DealData(dataCount, offset, ref lstVol);

            PotentiostaticAlg.MultiplyNegativeOne(dataCount, offset, ref lstVol);
        }
    }
}
