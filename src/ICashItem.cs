/// <summary>
/// 提现档位 item marker (ClockInCashItem); no member is called through it.
/// </summary>
public interface ICashItem
{
}
