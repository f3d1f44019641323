// Stand-in for the ad network (not a real ad service): it shows no ad and reports at once that
// the ad was watched to the end.
using System;

namespace Ads
{
    public static class AdNetwork
    {
        public static void Show(string adUnitId, Action<bool> onFinished)
        {
            Console.WriteLine("[ad " + adUnitId + " watched]");
            onFinished(true);
        }
    }
}
