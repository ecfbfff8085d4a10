namespace Algorithm
{
    /// <summary>
    /// 改变desSignal物理量单位的事件
    /// </summary>
    /// <param name="desSignal">需要改变单位的Signal对象</param>
    /// <param name="strUnit">转换成的物理单位</param>
    public delegate void DesSignalUnitChange(Signal desSignal, string strUnit);
}
