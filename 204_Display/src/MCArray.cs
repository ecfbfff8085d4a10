namespace Display
{
    /// <summary>
    /// 数组辅助：空数组长度为0.
    /// </summary>
    public static class MCArray
    {
        public static int GetLength(System.Array array)
        {
            return array == null ? 0 : array.Length;
        }
    }
}
