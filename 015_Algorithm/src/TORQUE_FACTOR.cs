namespace Algorithm
{
    /// <summary>
    /// 扭矩数据：每个数据的字节数(float)
    /// </summary>
    public enum TORQUE_FACTOR
    {
        Torque_SingleDataBytes = sizeof(float),
    }
}
