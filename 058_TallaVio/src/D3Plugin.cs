namespace TallaVio
{
    #region D3Plugin

    /// <summary>
    /// 3D插件，与数据图形一样按坐标系换算位置，加在Viewport中
    /// </summary>
    public abstract class D3Plugin : D3Control
    {
    }

    #endregion D3Plugin
}
