/*
 * Constant command keys passed as the first argument of the algorithm's GetParamValue, as
 * RowChartView does with GetSourceDatasFromFile and GetBlockDataFromBuffer, alongside an integer
 * identifier and a GUID string.
 */
namespace Algorithm
{
    public struct ParamDefine
    {
        public const int ShearWaveDouble_ALGORITHM = 1;

        public const string AnalysisGuid = "33514174-BFB3-4789-BE29-5EBE519FB08D";

        public const string SetTrigSignal    = "SetTrigSignal";                         //设置触发通道(需要调用底层reload文件)
        /// <summary>
        /// The key actually sent is this string value, which differs from the constant's name.
        /// </summary>
        public const string GetSourceDatasFromFile = "GetSourceFromFile";               //获得从文件读进来的数据

        public const string SetTrigValue = "SetTrigValue";                              //设置触发值

        public const string SetSampleTime = "SetSampleTime";                            //设置采样时间

        public const string SetDelayTime = "SetDelayTime";                              //设置延迟时间

        public const string SetReCal = "SetReCal";                                      //设置是否需要重新计算（需要调用底层reload文件）

        public const string GetBlockDataFromBuffer = "GetBlockDataFromBuffer";          //从底层获取数据

    }

}
