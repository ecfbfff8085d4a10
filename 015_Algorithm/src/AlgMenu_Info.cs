/*
 * A plain data record pairing an algorithm name with a group type and ID.
 */
namespace Algorithm
{
    public class AlgMenu_Info
    {
        public string AlgName { get; set; }

        public int GroupType { get; set; }

        public int ID { get; set; }
    }
}
