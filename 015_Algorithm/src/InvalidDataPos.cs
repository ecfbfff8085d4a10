/*
 * Holds a sample range's start, length and a deleted-sample total.
 */
namespace Algorithm
{
    public class InvalidDataPos
    {
        public long nTotalDataPos;
        public long nPerDataCount;
        public long nDelTotalCount;
        public InvalidDataPos()
        {
        }
    }
}
