/// <summary>
/// Enumerates four share destinations, implicitly numbered 0 through 3.
/// </summary>
public enum ESharePlatform
{
    WechatSession,
    WechatTimeline,
    Weibo,
    QQFriend
}
