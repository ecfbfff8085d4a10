namespace MilaRix
{
    /// <summary>
    /// Text ids (config/&lt;language&gt;/language.xml) of the frequency-view items that the selection
    /// page compares with; the same ids as AcsViewModel.FreqMenuItems (magnitude, coherence, phase).
    /// </summary>
    internal static class StringId
    {
        public const int ID_BridgeFreq_MAGTitle = 19985;
        public const int ID_BridgeFreq_CoherenceTitle = 19951;
        public const int ID_BridgeFreq_PhaseTitle = 19952;
        public const int ID_BridgeFreq_PhaseLab = ID_BridgeFreq_PhaseTitle;
    }
}
