namespace MilaRix
{
    /// <summary>
    /// Kinds of cells in the result table.
    /// </summary>
    enum CellType
    {
        ColumnHeader = 0, //列名
        Position = 1, //位置
        ShiYuMax = 2, //时域最大值
        EightKMax = 3, //8k最大值
        EightKMaxFreq = 4, //8k最大值对应的频率
        FourKMax = 5, //4k最大值
        FourKMaxFreq = 6, //4k最大值对应的频率(合格范围)
        SensorId = 7, //传感器id
        /// <summary>
        /// Combines the sensor's sensitivity coefficient, unit and gain.
        /// </summary>
        TransFactor = 8, //传感器的灵敏度系数、量纲和增益的总和
    }

    enum Anchor
    {
        Left = 0,
        Top = 1,
        Right = 2,
        Bottom = 3
    }

    /// <summary>
    /// 仅用于界面显示的参数类型
    /// </summary>
    public enum Direction
    {
        X = 0,
        Y = 1,
        Z = 2,
    }
}
