using System;
using System.Collections.Generic;
using Firebase.Extensions;
using Firebase.RemoteConfig;
using UnityEngine;
using UnityEngine.Events;

namespace Defender
{
    // The remote config half of FirebaseManager: defaults first, then a fetch that activates the
    // server values.
    public class FirebaseRemoteConfigManager : MonoBehaviour
    {
        public void SetupDefaultConfigs(Dictionary<string, object> defaults)
        {
            FirebaseRemoteConfig.SetDefaults(defaults);
        }

        // successCallback runs only after a fetch that completed, on the main thread.
        public void FetchData(UnityAction successCallback)
        {
            FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero).ContinueWithOnMainThread(task =>
            {
                if (task.IsCanceled || task.IsFaulted)
                {
                    Debug.Log("Remote config fetch failed");
                    return;
                }
                FirebaseRemoteConfig.ActivateFetched();
                if (successCallback != null)
                {
                    successCallback();
                }
            });
        }

        public ConfigValue GetValues(string key)
        {
            return FirebaseRemoteConfig.GetValue(key);
        }
    }
}
