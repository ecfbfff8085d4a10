namespace ObdeVio
{
    /// <summary>
    /// These are combined bitwise. FOF_SILENT is 68, which already includes FOF_ALLOWUNDO's 64.
    /// </summary>
    public enum FLIE_FLAGS
    {
        FOF_ALLOWUNDO = 64,
        FOF_NOCONFIRMATION = 16,
        FOF_SILENT = 68,
        FOF_NOERRORUI = 1024,
    }
}
