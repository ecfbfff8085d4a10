namespace ObdeVio
{
    /// <summary>
    /// Build-wide constants the modal files read under ObdeVio; ObdeVio holds no such class, so ModalAnalysis keeps its own.
    /// </summary>
    internal static class BuildEnvironment
    {
        /// <summary>
        /// Samples per spectrum line: a block of N samples gives N / 2.56 lines plus the DC line (as DataFile and Tunnel count).
        /// </summary>
        public const float FrfCoefficient = 2.56f;
    }
}
