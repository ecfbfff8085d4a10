namespace Algorithm
{
    /// <summary>
    /// Values are explicit and not contiguous (1 and 3); they name the measurement kind passed to
    /// the compute routine described below.
    /// </summary>
    public enum MEASURE_INTERFACE
    {
        /// <summary>
        /// 方法名称:Compute_Init
        /// 功能说明:选择位移波形数据通过渠化点数计算位移曲线
        /// 参数定义:
        ///  Input     INT_TYPE    waveid    源波形Signal ID 
        ///  Input     INT_TYPE    len       分段点数 
        /// Output     INT_TYPE    errorcode 错误代码自定义 
        /// 返回类型：
        ///     success：成功   || false：失败
        /// 
        /// DATART      DoComputeInitEx(INT_TYPE waveid, INT_TYPE len,INT_TYPE default_unit, INT_TYPE *errorcode);
        /// </summary>
        MEASURE_METERAGE_DISPLACEMENT = 1,

        /// <summary>
        /// 方法名称:Compute_Init
        /// 功能说明:选择位移波形数据通过渠化点数计算加速度曲线
        /// 参数定义:
        ///  Input     INT_TYPE    waveid    源波形Signal ID 
        ///  Input     INT_TYPE    len       分段点数 
        /// Output     INT_TYPE    errorcode 错误代码自定义 
        /// 返回类型：
        ///     success：成功   || false：失败
        /// 
        /// DATART      DoComputeInitEx(INT_TYPE waveid, INT_TYPE len,INT_TYPE default_unit, INT_TYPE *errorcode);
        /// </summary>
        MEASURE_METERAGE_ACCELERATION = 3
    }
}
