/*
 * Runs Potentiostatic2's DealData over the range and then negates the same range, so 800 becomes
 * -800.
 */
namespace DrateZa
{
    internal class Potentiostatic2_Negative : Potentiostatic2
    {
        public Potentiostatic2_Negative(float initVol)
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
