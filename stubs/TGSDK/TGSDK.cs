// Stand-in for the TGSDK / Yomob ad SDK (Together): no ad network is reached. An ad preloads, and when shown it
// reports that it closed without a reward, unless a test's own call sets the outcome.
using System;

namespace Together
{
    public class TGSDK
    {
        private static bool s_Loaded;
        private static bool s_RewardForTest;

        public static Action<string> PreloadAdSuccessCallback;
        public static Action<string> PreloadAdFailedCallback;
        public static Action<string> AwardVideoLoadedCallback;
        public static Action<string, string> AdShowSuccessCallback;
        public static Action<string, string, string> AdShowFailedCallback;
        public static Action<string, string, bool> AdCloseCallback;
        public static Action<string, string> AdClickCallback;

        // Only a test's own call: shown ads reward the player from now on
        public static void SetRewardForTest(bool rewarded) { s_RewardForTest = rewarded; }

        public static void PreloadAd()
        {
            s_Loaded = true;
            PreloadAdSuccessCallback?.Invoke("");
            AwardVideoLoadedCallback?.Invoke("");
        }

        public static bool CouldShowAd(string scene) { return s_Loaded; }

        public static void ShowAd(string scene)
        {
            if (!s_Loaded)
            {
                AdShowFailedCallback?.Invoke(scene, "", "not loaded");
                return;
            }
            s_Loaded = false;
            AdShowSuccessCallback?.Invoke(scene, "");
            AdCloseCallback?.Invoke(scene, "", s_RewardForTest);
            // the SDK loads the next ad by itself once one closed
            s_Loaded = true;
        }
    }
}
