/// <summary>
/// 角色属性解析器
/// </summary>
public interface IActorProParser
{
    /// <summary>
    /// 获取角色的属性值
    /// </summary>
    int GetValue(IActor actor);
}
