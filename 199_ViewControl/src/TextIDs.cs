namespace ViewControl
{
    /// <summary>
    /// Text ids of the trial chart. PZS_Save_ExcelFilter is 1062, the Excel filter text that
    /// CommonReport's template choice reads the same way; no file records the others, so their
    /// numbers are chosen (66301-66306).
    /// </summary>
    public enum ViewTextID
    {
        PZS_Save_ExcelFilter = 1062,
        Trial = 66301,
        ExperimentNumber = 66302,
        ExperimentTime = 66303,
        OperatePerson = 66304,
        CheckPerson = 66305,
        userDeputy = 66306,
    }

    /// <summary>
    /// Common text ids; each name carries its id.
    /// </summary>
    public enum CommonResID
    {
        _RID_3711 = 3711,
        _RID_5313_公式错误 = 5313,
        _RID_5314_公式正确 = 5314,
        _RID_19411 = 19411,
    }
}
