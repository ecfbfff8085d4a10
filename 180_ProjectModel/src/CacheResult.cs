/*
 * Holds one static list of result parameters that is shared across the whole process.
 */
using System.Collections.Generic;
using ObdeVio;

namespace ProjectModel
{
    class CacheResult
    {
        public static List<SpoilageGeneParam> AllResult = new List<SpoilageGeneParam>();
    }
}
