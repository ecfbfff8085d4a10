namespace DORVAREN.Demarcate
{
    /// <summary>
    /// Agilent信号源标定实例
    /// </summary>
    public abstract class ADemarcateAgilentSourceHelper : ADemarcateHelper
    {
        #region 可供重写的一些方法
        /// <summary>
        /// 选择信号源
        /// </summary>
        /// <returns></returns>
        public override bool SelectSignalSource()
        {
            //Agilent不需要选择串口，因此直接返回。
            return true;
        }
        #endregion

    }
}
