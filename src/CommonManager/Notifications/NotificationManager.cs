/*
 * Declares an empty notification service contract and a do-nothing implementation reachable
 * through one shared Instance.
 */
namespace WePlatform.CommonManager.Notifications
{
    /// <summary>
    /// 通知服务
    /// </summary>
    public interface INotificationManager
    {
    }

    public class NullNotificationManager : INotificationManager
    {
        public static NullNotificationManager Instance { get; } = new NullNotificationManager();
    }
}
