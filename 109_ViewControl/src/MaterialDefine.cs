/*
 * Holds two fixed integer ID lists, filled once by the static constructor before first use.
 * ChangeTypeIDs holds 1, 6, 7 and 9, which are four of the six LoadTypeIDs. The values 2 and 74
 * appear only in LoadTypeIDs.
 */
using System.Collections.Generic;

namespace ViewControl
{
    public class MaterialDefine
    {
        /// <summary>
        /// These are public, non-readonly static fields, so any caller can reassign or modify them.
        /// </summary>
        public static List<int> LoadTypeIDs;
        public static List<int> ChangeTypeIDs;
        static MaterialDefine()
        {
            List<int> loadIDs = new List<int>();
            loadIDs.Add(1);
            loadIDs.Add(2);
            loadIDs.Add(6);
            loadIDs.Add(7);
            loadIDs.Add(9);
            loadIDs.Add(74);
            LoadTypeIDs = loadIDs;

            List<int> changeType = new List<int>();
            changeType.Add(1);
            changeType.Add(6);
            changeType.Add(7);
            changeType.Add(9);
            ChangeTypeIDs = changeType;
        }
    }
}
