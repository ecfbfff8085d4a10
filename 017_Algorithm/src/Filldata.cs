/*
 * Plain data holder pairing a string with three settable float values; it has no logic.
 */
namespace Algorithm
{
    public class Filldata
    {
        public string name { get; set; }
        public float leftflt { get; set; }
        public float rightflt { get; set; }
        public float flt { get; set; }
    }
}
