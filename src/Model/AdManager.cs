/*
 * Passes the ad unit and callback straight to AdNetwork.Show. The callback gets whatever result
 * the network reports.
 */
using System;
using Ads;

namespace Model
{
    /// <summary>
    /// 广告：callback(true)表示广告看完
    /// </summary>
    public class AdManager
    {
        public void ShowAd(string adUnitId, Action<bool> callback)
        {
            AdNetwork.Show(adUnitId, callback);
        }
    }
}
