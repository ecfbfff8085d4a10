/*
 * Shared constants: the algorithm type number and the analysis GUID that ShearWaveDoubleAlgorithm
 * and AnalysisShearWaveDouble also use, plus the string keys that
 * ShearWaveDoubleAlgorithm.SetParamValue and GetParamValue switch on.
 */
namespace Algorithm
{
    public struct ParamDefine
    {
        public const int ShearWaveDouble_ALGORITHM = 1;
        public const string AnalysisGuid = "33514174-BFB3-4789-BE29-5EBE519FB08D";
        public const string SetTrigSignal = "SetTrigSignal";
        public const string GetSourceDatasFromFile = "GetSourceFromFile";
        public const string SetTrigValue = "SetTrigValue";
        public const string SetSampleTime = "SetSampleTime";
        public const string SetDelayTime = "SetDelayTime";
        public const string SetReCal = "SetReCal";
        public const string GetBlockDataFromBuffer = "GetBlockDataFromBuffer";
    }
}
