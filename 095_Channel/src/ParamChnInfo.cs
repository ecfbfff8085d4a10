/*
 * Plain data holder pairing a name with a measure type and channel count.
 */
namespace Channel
{
    public class ParamChnInfo
    {
        public int MeasureType;
        public int ChnCount;
        public string Name;

        public ParamChnInfo() { }
    }
}
