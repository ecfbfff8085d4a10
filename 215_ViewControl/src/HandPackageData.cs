namespace ViewControl
{
    /// <summary>
    /// 手工采样数据类
    /// </summary>
    public class HandPackageData : PackageData
    {
        /// <summary>
        /// 计算显示中的点
        /// </summary>
        /// <param name="xCoorMin"></param>
        /// <param name="xCoorMax"></param>
        /// <param name="yCoorMin"></param>
        /// <param name="yCoorMax"></param>
        /// <param name="xDraw"></param>
        /// <param name="yDraw"></param>
        public void CalXYDrawData(float xCoorMin, float xCoorMax,
        float yCoorMin, float yCoorMax, ref float[] xDraw, ref float[] yDraw)
        {
            // Clips the current line to the left and right axis edges into the caller's arrays,
            // which must each hold at least two elements.
            CalXYDrawData(xCoorMin, yCoorMin, yCoorMax, ref xDraw[0], ref yDraw[0]);
            CalXYDrawData(xCoorMax, yCoorMin, yCoorMax, ref xDraw[1], ref yDraw[1]);
        }
    }
}
