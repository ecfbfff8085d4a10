namespace TallaVio
{
    /// <summary>
    /// 示波器云图的数据组件。范围同通用数据组件；YOscilloscopeCloud只在图形使用此组件时绘制，
    /// X方向的滚动由XAnimationFramer完成。
    /// </summary>
    public class YOscilloscopeDataComponent : CommonDataComponent
    {
    }
}
