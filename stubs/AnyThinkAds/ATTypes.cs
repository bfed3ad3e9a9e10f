// Stand-in for the AnyThink (TopOn) ad SDK's value types and loading-extra constants.
namespace AnyThinkAds.Api
{
    public class ATSize
    {
        public int width;
        public int height;
        public bool usesPixel;

        public ATSize(int width, int height, bool usesPixel = false)
        {
            this.width = width;
            this.height = height;
            this.usesPixel = usesPixel;
        }

        public override string ToString() { return "ATSize(" + width + "x" + height + ")"; }
    }

    public class ATRect
    {
        public int x;
        public int y;
        public int width;
        public int height;
        public bool usesPixel;

        public ATRect(int x, int y, int width, int height, bool usesPixel = false)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.usesPixel = usesPixel;
        }

        public override string ToString() { return "ATRect(" + x + "," + y + " " + width + "x" + height + ")"; }
    }

    public class ATNativeItemProperty
    {
        public int x;
        public int y;
        public int width;
        public int height;
        public string backgroundColor;
        public string textColor;
        public int textSize;
        public bool usesPixel;

        public ATNativeItemProperty(int x, int y, int width, int height, string backgroundColor, string textColor, int textSize, bool usesPixel = false)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.backgroundColor = backgroundColor;
            this.textColor = textColor;
            this.textSize = textSize;
            this.usesPixel = usesPixel;
        }
    }

    public class ATNativeConfig
    {
        public ATNativeItemProperty parentProperty;
        public ATNativeItemProperty adLogoProperty;
        public ATNativeItemProperty ctaButtonProperty;
        public ATNativeItemProperty descProperty;
        public ATNativeItemProperty mainImageProperty;
        public ATNativeItemProperty appIconProperty;
        public ATNativeItemProperty titleProperty;
        public ATNativeItemProperty dislikeButtonProperty;
    }

    public class ATNativeAdView
    {
        public ATNativeConfig config;

        public ATNativeAdView(ATNativeConfig config)
        {
            this.config = config;
        }
    }

    public class ATBannerAdLoadingExtra
    {
        public static readonly string kATBannerAdLoadingExtraBannerAdSizeStruct = "banner_ad_size_struct";
        public static readonly string kATBannerAdLoadingExtraInlineAdaptiveWidth = "inline_adaptive_width";
        public static readonly string kATBannerAdLoadingExtraInlineAdaptiveOrientation = "inline_adaptive_orientation";
        public static readonly int kATBannerAdLoadingExtraInlineAdaptiveOrientationCurrent = 0;
        public static readonly string kATBannerAdShowingPisitionTop = "top";
        public static readonly string kATBannerAdShowingPisitionBottom = "bottom";
    }

    public class ATNativeAdLoadingExtra
    {
        public static readonly string kATNativeAdLoadingExtraNativeAdSizeStruct = "native_ad_size_struct";
    }
}
