namespace DrateZa
{
    /// <summary>
    /// 假数类型
    /// </summary>
    public enum FakeType
    {
        /// <summary>
        /// 非法值
        /// </summary>
        Non,
        /// <summary>
        /// 电位方波
        /// </summary>
        Potentiostatic,
        /// <summary>
        /// 电位脉冲方波
        /// </summary>
        FastPotentialPulses,
        /// <summary>
        /// 电流方波
        /// </summary>
        Galvanostaic,
        /// <summary>
        /// 电流脉冲方波
        /// </summary>
        FastGalvanoPulses,
        /// <summary>
        /// 恒电流阶梯波
        /// </summary>
        GalvanoStaircase,
        /// <summary>
        /// 恒电位阶梯波
        /// </summary>
        PotentialStaircase,
        /// <summary>
        /// 恒电流线性波
        /// </summary>
        GalvanoLine,
        /// <summary>
        /// 恒电位线性波
        /// </summary>
        PotentialLine,
        /// <summary>
        /// 开路电压
        /// </summary>
        OpenCircuitZero
    }
}
