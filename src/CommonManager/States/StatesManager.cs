/*
 * Declares an empty states service contract with a do-nothing, shared-instance implementation.
 */
namespace WePlatform.CommonManager.States
{
    /// <summary>
    /// 状态服务
    /// </summary>
    public interface IStatesManager
    {
    }

    public class NullStatesManager : IStatesManager
    {
        public static NullStatesManager Instance { get; } = new NullStatesManager();
    }
}
