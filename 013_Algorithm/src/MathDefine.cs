/*
 * Shared fatigue constants: the analysis type identifier, the group type, the rain-flow algorithm
 * type, and the method and calculation codes whose GENERAL_TYPE and SN_TYPE are FatigueParam's
 * defaults.
 */
using ObdeVio;

namespace Algorithm
{
    public class MathDefine
    {
        //疲劳分析
        public const string ANALYSIS_TYPE = "D2883A1B-E15E-4C0F-9F6B-D5CA6DA855E4";
                //组类型
            public const int FATIGUE_GROUP = 0;
				//算法类型
			    public const int FATIGUE_ALGORITHM = (int)AnalysisType.RainFlow;   // the rain-flow type the 3D chart tests
                    //疲劳分析方法
                    public const int GENERAL_TYPE = 0;
                    public const int SIMPLE_TYPE = 1;
                    public const int Rain3D_TYPE = 2;
                    //统计方法
                    public const int SN_TYPE = 0;
                    public const int EN_TYPE = 1;
    }
}
