namespace ModalAnalysis
{
    /// <summary>
    /// Stability code of a pole in the stabilisation chart (the PolyMAX Stable values), numbered as ModalControl's
    /// ModalDefine.StableStatus; 0 is not yet stable.
    /// </summary>
    public enum ModelStatus
    {
        Stable = 1,
        Damp,
        Variable,
        New,
    }

    /// <summary>
    /// Y axis scale, in the order of the menu items (and of the chart's Y type: 0 linear, 1 logarithmic, 2 dB).
    /// </summary>
    public enum YCoordType
    {
        LineCoord = 0,
        LgCoord,
        DBCoord,
    }

    /// <summary>
    /// Mode-shape normalisation (ResourceData.NormWary) as ShapeToNormed.ShapeNormed reads it: 0 by the reference
    /// (input) component, 1 by the largest component, 2 by the vector length, 3 by unit modal mass.
    /// </summary>
    public enum NormMode
    {
        NormByInput = 0,
        NormByMax = 1,
        NormByVectorMax = 2,
        NormByMass = 3,
    }
}
