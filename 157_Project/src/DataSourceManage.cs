namespace Project
{
    /// <summary>
    /// Stand-in for the device types of the outside data-source manager (DataSourceManage), which
    /// is not part of this program: a run file merged from a machine that used it may hold group
    /// nodes of its virtual devices, which Run removes.
    /// </summary>
    public static class DataSourceManage
    {
        public enum EDeviceType
        {
            EDT_Virtual = 1000
        }
    }
}
