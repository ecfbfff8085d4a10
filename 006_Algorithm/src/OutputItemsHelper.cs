/*
 * Wraps each analysis Group in an OutputGroup so callers can read output signals group by group.
 * Transfer builds one OutputGroup per input group, in the same order. Each OutputGroup carries the
 * group's display name, all of its output signals as an array and an image key that GetImageID
 * picks from the numeric group type.
 */
using System.Collections.Generic;
using System.Linq;
using ObdeVio;

namespace Algorithm
{
    internal class OutputItemsHelper
    {
        /// <summary>
        /// 由于需要按照输出组顺序读取输出信号，因此新建基于AnalGroup封装的OutputGroup
        /// </summary>
        /// <param name="groups"></param>
        /// <returns></returns>
        internal static OutputGroup[] Transfer(List<Group> groups)
        {
            // A null or empty list yields null rather than an empty array, so callers must check
            // for null.
            if (null == groups || groups.Count == 0)
            {
                return null;
            }

            OutputGroup[] outputGroup = new OutputGroup[groups.Count];
            for (int i = 0; i < groups.Count; i++)
            {
                outputGroup[i] = new OutputGroup();
                // The name comes from GetMathShowGroupName with argument 0, the same call
                // SPGroupEdit uses as the prefix of its display name.
                outputGroup[i].GroupName = groups[i].GetMathShowGroupName(0);
                outputGroup[i].DisplayGroup = groups[i];
                outputGroup[i].DisplaySignal = groups[i].GetAllDesSignals().ToArray();
                outputGroup[i].GroupImage = GetImageID(groups[i]);
            }
            return outputGroup;
        }

        /// <summary>
        /// Maps GroupType to one of the image key strings also held as OutputGroup constants; for
        /// example type 3 gives "imgPressure". Type 7, 0 or any other unlisted value gives null, so
        /// that OutputGroup has no image.
        /// </summary>
        private static string GetImageID(Group group)
        {
            switch (group.GroupType)
            {
                case 3:
                    return "imgPressure";
                case 4:
                    return "imgStrength";
                case 2:
                    return "imgStrengthMap";
                case 5:
                    return "imgEvaluate";
                case 6:
                    return "imgArray";
                case 1:
                    return "imgPower";
                case 8:
                    return "imgCoefficient";
                default:
                    return null;
            }

        }
    }

    public class OutputGroup
    {
        public string GroupImage { get; set; }

        public string GroupName { get; set; }

        public Signal[] DisplaySignal { get; set; }

        public Group DisplayGroup { get; set; }

        public const string ImagePressure = "imgPressure";
        public const string ImageStrength = "imgStrength";
        public const string ImagePower = "imgPower";
        public const string ImageArray = "imgArray";
        public const string ImageStrengthMap = "imgStrengthMap";
        public const string ImageEvaluate = "imgEvaluate";
        public const string ImgCoefficient = "imgCoefficient";
    }
}
