/// <summary>
/// 打卡提现档位点击回调.
/// </summary>
public interface IOnClickCashItem
{
    void OnClickClockInCashItem(CashItemInfo info);
}
