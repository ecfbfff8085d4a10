namespace Algorithm
{
    /// <summary>
    /// 算法参数(OctaveAlgParam 实现)
    /// </summary>
    public interface ICDHAlgParam
    {
    }
}
