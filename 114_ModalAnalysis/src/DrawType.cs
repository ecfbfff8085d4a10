namespace ModalAnalysis
{
    /// <summary>
    /// The kinds of drawing that can be placed on a chart.
    /// </summary>
    internal enum DrawType
    {
        SelectFreq,
        HelpLine,
        Grid
    }
}
