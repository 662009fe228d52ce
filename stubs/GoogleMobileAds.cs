// Stand-in for the Google Mobile Ads SDK types that the ad client interfaces in src/ name; nothing
// implements or calls those interfaces, so these carry no members.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
    }

    public class AdSize
    {
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }
}
