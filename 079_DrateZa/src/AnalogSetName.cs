namespace DrateZa
{
    /// <summary>
    /// 用户自己定义的参数
    /// </summary>
    public class AnalogSetName
    {
        /// <summary>
        /// 电流/电压平均值设置,单一恒流和循环恒流 <para/>
        /// 参数中的曲线类型传入 CurveType值,电流平均值，或电压平均值。<para />
        /// 设置为VariableProperty.AnalogVar_DOUBLE类型<para />
        /// </summary>
        public const string AveCount = "AveCount";

        /// <summary>
        /// 分析块大小
        /// </summary>
        public const string AnalysisBlockSize = "AnalysisBlockSize";
        
        /// <summary>
        /// 是否进行了高低阶实验
        /// </summary>
        public const string IsAdvancedSample = "IsAdvancedSample";
    }
}
