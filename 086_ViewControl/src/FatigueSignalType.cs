namespace ViewControl
{
    /// <summary>
    /// The channel kind the fatigue test watches: strain-gauge channels (Channel.MEASURE_TYPE).
    /// </summary>
    public enum MeasureType
    {
        STRAIN = Channel.MEASURE_TYPE.MEASURE_TYPE_STRAINMETER,
    }

    /// <summary>
    /// Their quantity: raw microstrain, the strain quantity 6 of Channel.MEASURE_METERAGE (named
    /// MEASURE_METERAGE_EMERGENCY there, between pressure 5 and stress 7).
    /// </summary>
    public enum MeterageType
    {
        MTG_MICROSTRAIN_RAW = Channel.MEASURE_METERAGE.MEASURE_METERAGE_EMERGENCY,
    }
}
