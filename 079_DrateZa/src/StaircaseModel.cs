/*
 * One staircase run: value range, step height, starting data index and point count.
 */
namespace DrateZa
{
    internal struct StaircaseModel
    {
        public int ModelIndex;
        public float StartValue;
        public float EndValue;
        public float StepHeight;
        public long StartDataIndex;
        public long DataCount;
    }
}
