/*
 * Describes a group by analysis type, type number, serial numbers, name and edit and grouping
 * flags, and provides a comparison that orders groups by GroupType.
 */
namespace Algorithm
{
    public class GroupInfo
    {
        public string AnalysisType { get; set; } //分析类型,如Std,PWD,WAV
        public int GroupType { get; set; }
        public string RunSerialNumber { get; set; }
        public string Name { get; set; }
        public bool IsSupportEdit { get; set; }
        public bool IsNeedGroup { get; set; }
        public string SerialNumber { get; set; }

        /// <summary>
        /// Sorts ascending by GroupType and returns 0 for equal types. For example, GroupType 3
        /// against 5 returns -1.
        /// </summary>
        public static int Sort(GroupInfo first, GroupInfo second)
        {
            if (first.GroupType > second.GroupType)
                return 1;
            else if (first.GroupType == second.GroupType)
                return 0;
            else
                return -1;
        }
    }
}
