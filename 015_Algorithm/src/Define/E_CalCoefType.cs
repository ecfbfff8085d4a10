namespace Define
{
    /// <summary>
    /// 系数使用方式(m_nUseCoiefType)：0-不使用(用预输入的转换系数) 1-线性系数(K/B) 2-标定参数(拟合)
    /// </summary>
    public enum E_CalCoefType
    {
        COEF_BY_INPUT = 0,
        COEF_BY_CALIBRATE = 1,
        COEF_BY_FIT = 2,
    }
}
