namespace Algorithm
{
    /// <summary>
    /// 获取目标Signal对象
    /// </summary>
    /// <returns>目标Signal对象</returns>
    public delegate Signal GetDesSignal();
}
