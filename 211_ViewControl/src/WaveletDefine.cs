/*
 * Holds the fixed choices for the wavelet parameter panel: the family names, the subtypes for each
 * family and the level numbers.
 */
namespace ViewControl
{
    public enum OperateType : int
    {
        PointCount = 0,
        WaveletType,
        ParaType,
        DoAnalysis,
        AnalysisLevel,
        CurveAnalysis,
        NoiseFall,
        ZF
    }

    public class WaveletDefine
    {
        public static string[] WaveletTypes = new string[] 
        { "haar", "db", "sym", "coif", "bior" };

        /// <summary>
        /// Rows are parallel to WaveletTypes. WaveletView uses the selected family index to pick a
        /// row, so index 2 ("sym") gives sym2 to sym8. Row 0 is empty because haar has no subtypes.
        /// </summary>
        public static string[][] ParaTypes = new string[][] 
        {
            new string[0],
            new string[]{"db1(harr)", "db2", "db3", "db4", "db5", "db6", "db7", "db8", "db9"},
            new string[]{"sym2", "sym3", "sym4", "sym5", "sym6", "sym7", "sym8"},
            new string[]{"coif1", "coif2", "coif3", "coif4", "coif5"},
            new string[]{"bior1_3", "bior1_5", "bior2_2", "bior2_4", "bior2_6",
            "bior3_3", "bior3_5", "bior3_7", "bior4_4", "bior9_7"}
        };

        public static int[] Levels = new int[] 
        { 1, 2, 3, 4, 5, 6};
    }
}
