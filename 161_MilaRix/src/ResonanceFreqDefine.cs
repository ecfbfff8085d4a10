/*
 * Holds the name string that identifies the resonance frequency module.
 */
namespace MilaRix
{
    internal class ResonanceFreqDefine
    {
        //ResonanceFreqModule模块名定义
        public const string ResonanceFreq_Module = "ResonanceFreqModule";
    }
}
