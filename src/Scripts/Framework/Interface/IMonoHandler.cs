/// <summary>
/// 由UpdateManager驱动的更新监听
/// </summary>
public interface IMonoHandler
{
}
