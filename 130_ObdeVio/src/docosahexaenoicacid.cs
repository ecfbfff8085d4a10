using System;

/// <summary>
/// 标记需要授权的插件类；AuthQuery.Validate 对带此特性的类型校验功能授权码
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public class docosahexaenoicacid : Attribute
{
}
