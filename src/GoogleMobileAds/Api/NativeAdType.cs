/*
 * Native ad types; the only one is CustomTemplate, numbered 0.
 */
namespace GoogleMobileAds.Api
{
    public enum NativeAdType
    {
        CustomTemplate = 0
    }
}
