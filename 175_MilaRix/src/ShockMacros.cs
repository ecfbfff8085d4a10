// Names that ShockManager and ShockResultHelper use and no file of the tree holds; written from their callers.
namespace MilaRix
{
    /// <summary>
    /// Section numbers (Param0..ParamN-1) of the shock program's Param.ini that SaveParameterFile compares:
    /// the detection (probe selection) type and the result (comparison) format. The ini ships with the shock
    /// program, not with this tree, so the two numbers are chosen (inferred).
    /// </summary>
    internal enum MainParamIndex
    {
        ResultFormat = 0,
        DetectType = 1,
    }

    /// <summary>
    /// Text ids of the words the shock program puts into its output file names: the result file ends with
    /// SM_MM before ".txt", the waveform pictures hold SM_PICTURE. Ids chosen (language.xml 62451-62452).
    /// </summary>
    internal enum Define_Macro
    {
        SM_MM = 62451,
        SM_PICTURE = 62452,
    }
}
