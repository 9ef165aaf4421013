/// <summary>苹果内购一笔购买的状态</summary>
public enum ApplePurchaseState
{
    Finish,     // 购买结束(成功、失败或取消)
}
