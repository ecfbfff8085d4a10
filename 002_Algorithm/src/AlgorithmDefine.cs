/*
 * Constants tying the tune analysis, its group and its algorithm together.
 */
namespace Algorithm
{
    public class AlgorithmDefine
    {

        public const string AnalysisTuneGuid = "F9F4F116-3B81-418B-8AB4-A32689BE5DD0";

        public const int TuneGroupType = 0;
        public const int TuneAlgorithmType = 0;
    }
}
