namespace ObdeVio
{
    /// <summary>
    /// These are combined bitwise. FOR_SILENT is 68, which already includes FOR_ALLOWUNDO's 64.
    /// </summary>
    public enum FLIE_FLAGS
    {
        FOR_ALLOWUNDO = 64,
        FOR_NOCONFIRMATION = 16,
        FOR_SILENT = 68,
        FOR_NOERRORUI = 1024,
    }
}
