namespace Algorithm
{
    /// <summary>
    /// SRS Signal类型(共五种)
    /// </summary>
    internal enum SRSSignalType
    {
        /// <summary>
        /// SRS signal
        /// </summary>
        SRS = 0,

        /// <summary>
        /// PSR signal
        /// </summary>
        PSR = 1,

        /// <summary>
        /// NSR signal
        /// </summary>
        NSR = 2,

        /// <summary>
        /// MSR signal
        /// </summary>
        MSR = 3,
        /// <summary>
        /// RSR signal
        /// </summary>
        RSR = 4
    }
}
