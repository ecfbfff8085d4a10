namespace ParamSetup
{
    /// <summary>
    /// 配置组件接口类：参数设置插件在DHComponentAttribute.RelationComponentType中标明所关联的配置组件类型
    /// </summary>
    public abstract class ConfigInterface
    {
    }
}
