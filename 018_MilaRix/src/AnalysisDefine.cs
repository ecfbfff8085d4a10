/*
 * Collects string keys naming the analysis module's function-dispatch entries: playback start,
 * stop, slow, single-step and fixed-rate, manual and automatic calibration, and mean removal. It
 * also names saving all channel parameters, the measurement toolbar group and test data export.
 */
using Algorithm;

namespace MilaRix
{
    /// <summary>
    /// Holds only constants, so the class carries no state; each value is a plain string
    /// identifier.
    /// </summary>
    public class AnalysisDefine
    {
        #region 函数调度信息

        //回放
        public const string ANALYSIS_STARTPLAYBACK_FUNC = "AnalysisStartPlaybackFunc";   //开始回放函数调度
        public const string ANALYSIS_STOPPLAYBACK_FUNC = "AnalysisStopPlaybackFunc";     //停止回放函数调度
        public const string ANALYSIS_SLOWPLAYBACK_FUNC = "AnalysisSlowPlaybackFunc";     //慢放函数调度
        public const string ANALYSIS_STEPPLAYBACK_FUNC = "AnalysisStepPlaybackFunc";     //单步回放函数调度
        public const string ANALYSIS_RATEPLAYBACK_FUNC = "AnalysisRatePlaybackFunc";     //定速回放函数调度

        public const string ANALYSIS_HANDCAL_FUNC = "AnalysisHandCalFunc";     //手动标定函数调度
        public const string ANALYSIS_AUTOCAL_FUNC = "AnalysisAutoCalFunc";     //自动标定函数调度
        public const string ANALYSIS_REDUCE_AVE = "AnalysisReduceAve";         //自动标去均值函数调度

        public const string ANALYSIS_SAVEALLPARAM_FUNC = "AnalysisSaveAllParamFunc";     //保存所有通道参数函数调度

        public const string MEASURE_GROUP_BUTTON_ANALYSIS = "MeasureGroupButtonAnalysis";        //工具条

        public const string ANALYSIS_EXPORTTEST_FUNC = "AnalysisExportTestFunc";     //测试导出数据

        #endregion

        
    }

}
