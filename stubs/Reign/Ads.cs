// Stand-in for the Reign ad plug-in (Reign.AdManager, Ad, AdDesc): no ad network is reached. An
// ad is created hidden; its result arrives on the next frame: received, or failed where a test's
// own call has set NoFill. Showing and hiding the banner is printed.
using System;
using UnityEngine;

namespace Reign
{
    public delegate void AdEventCallbackMethod(AdEvents adEvent, string eventMessage);

    public delegate void AdCreatedCallbackMethod(bool succeeded);

    public enum AdEvents { OnReceivedAd, OnFailedToReceiveAd }

    public enum AdAPIs { AdMob, iAd }

    public enum AdGravity { BOTTOM }

    public enum Android_AdMob_AdSize { BANNER }

    public enum iOS_AdMob_AdSize { Banner }

    public class AdDesc
    {
        public AdEventCallbackMethod EventCallback;
        public AdAPIs WP8_AdAPI, iOS_AdAPI, Android_AdAPI;
        public string WP8_AdMob_UnitID, iOS_AdMob_UnitID, Android_AdMob_UnitID;
        public AdGravity WP8_AdMob_AdGravity, iOS_iAd_AdGravity, iOS_AdMob_AdGravity, Android_AdMob_AdGravity;
        public iOS_AdMob_AdSize iOS_AdMob_AdSize;
        public Android_AdMob_AdSize Android_AdMob_AdSize;
    }

    public class Ad
    {
        private bool _visible;
        internal bool disposed;

        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (value != _visible) Console.WriteLine(value ? "Ad: banner shown" : "Ad: banner hidden");
                _visible = value;
            }
        }
    }

    public static class AdManager
    {
        /// <summary>Only a test's own call sets this: every banner then fails to load.</summary>
        public static bool NoFill { get; set; }

        public static Ad CreateAd(AdDesc desc, AdCreatedCallbackMethod createdCallback)
        {
            var ad = new Ad();
            Console.WriteLine("Ad: banner requested (iOS " + desc.iOS_AdAPI + ", Android " + desc.Android_AdAPI + ", WP8 " + desc.WP8_AdAPI + ")");
            if (createdCallback != null) createdCallback(true);
            var noFill = NoFill;
            Engine.EachFrame(() =>
            {
                if (!ad.disposed && desc.EventCallback != null)
                    desc.EventCallback(noFill ? AdEvents.OnFailedToReceiveAd : AdEvents.OnReceivedAd, noFill ? "No fill" : string.Empty);
                return false;
            });
            return ad;
        }

        public static void DisposeAd(Ad ad)
        {
            ad.Visible = false;
            ad.disposed = true;
        }
    }
}
