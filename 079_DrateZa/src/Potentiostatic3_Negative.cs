/*
 * Runs Potentiostatic3's DealData over the range and then negates the same range, so 50 becomes
 * -50.
 */
namespace DrateZa
{
    internal class Potentiostatic3_Negative : Potentiostatic3
    {
        public Potentiostatic3_Negative(float initVol)
            : base(initVol)
        {
        }

        public override void DealData(int dataCount, int offset, ref float[] lstVol)
        {
            base.DealData(dataCount, offset, ref lstVol);
            PotentiostaticAlg.MultiplyNegativeOne(dataCount, offset, ref lstVol);
        }
    }
}
