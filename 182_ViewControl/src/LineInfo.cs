/*
 * Index of a curve in the curve list and its display name.
 */
namespace ViewControl
{
    public class LineInfo
    {
        public int LineIndex;
        public string LinName;
    }
}
