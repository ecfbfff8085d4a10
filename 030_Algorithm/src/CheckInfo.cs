/*
 * Two plain data classes with public fields and no logic, so callers set and read every field
 * directly.
 */
namespace Algorithm
{
    public class CheckInfo
    {
        public TimeGroup timegroup;
        public long nTotalCount;
        public float fltSampleFreq;
        public double dbTime;
        public bool bValid;
    }

    public class ComputerTime
    {
        public long pos;
        public int abTime; //绝对时间.单位 秒。
        public int millionTime; //单位 ms.
    }
}
