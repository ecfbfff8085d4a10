namespace ModalAnalysis
{
    /// <summary>
    /// The kinds of drawing that can be placed on a chart.
    /// </summary>
    internal enum DrawType
    {
        SelectFreq,
        // the selected-frequency cursor line under the name EFDDControl uses
        DrawVerLine = SelectFreq,
        HelpLine,
        Grid
    }
}
