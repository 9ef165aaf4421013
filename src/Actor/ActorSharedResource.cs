using System;

/// <summary>
/// 角色共用的另一个角色的资源。isOnlyResource 为 true 时只共用资源，不共用实例。
/// </summary>
[Serializable]
public class ActorSharedResource
{
    public string actor;
    public bool isOnlyResource;
}
