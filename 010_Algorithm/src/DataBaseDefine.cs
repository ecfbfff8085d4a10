/*
 * Holds the module's fixed id and the zero type codes used to create its group and algorithm.
 */
namespace Algorithm
{
    public class DataBaseDefine
    {
        /// <summary>
        /// 本算法模块ID
        /// </summary>
        internal const string ANALYSIS_DATABASE = "56E5A2EF-1318-4D77-8526-D5CB008ECA4A";

        internal const int DataBase_GROUP = 0;
        internal const int DataBase_ALGORITHM = 0;
    }
}
