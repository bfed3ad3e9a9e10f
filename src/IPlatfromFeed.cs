/// <summary>
/// 广告位加载器 (FlowAd, InterAd, BannerAd, FullScreenAd): whether an ad is ready and which platform serves it.
/// </summary>
public interface IPlatfromFeed
{
    bool AdvPlaIsRead();
    EnumClass.AdPlatfrom GetAdPlatfrom();
}
