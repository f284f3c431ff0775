/*
 * Keeps one persistent Firebase helper that owns an analytics component and a remote-config
 * component and forwards calls to them. Awake enforces the single instance and adds both
 * components; Start registers default config values, then checks Firebase dependencies and fetches
 * remote values once they are available. "UpdatePvPConfigs" is raised straight away with the
 * defaults and raised again after a successful fetch.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Firebase;
using Firebase.Auth;
using Firebase.Analytics;
using Firebase.RemoteConfig;
using Firebase.Database;
using Firebase.Extensions;
using DG.Tweening;

namespace Defender {
	public class FirebaseManager : MonoBehaviour {

		private static FirebaseManager m_Instance = null;
		public static FirebaseManager Instance {
			get{
				if (m_Instance == null) {
					// Creates a host object on first access when none exists; AddComponent runs
					// Awake, so the helper components exist before the getter returns.
					m_Instance = new GameObject ().AddComponent<FirebaseManager> ();
				}
				return m_Instance;
			}
		}

		private FirebaseRemoteConfigManager m_FirebaseRemoteConfigManager = null;
		private FirebaseAnalyticsManager m_FirebaseAnalyticsManager = null;

		DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

        /// <summary>
        /// Public key names for code that reads these values through GetConfigValue.
        /// </summary>
        public static string key_ads_config = "ads_config";

        public static string key_reward_video_value = "reward_video_value";

        public static string key_k_iap_config = "k_number_iap_config";

        private void Awake () {
			// The first instance to wake keeps the static reference, and DontDestroyOnLoad
			// keeps it across scenes.
			if (m_Instance != null && m_Instance != this) {
				Destroy (this.gameObject);
				return;
			}
			m_Instance = this;
			DontDestroyOnLoad (this.gameObject);

			if (m_FirebaseAnalyticsManager == null) {
				m_FirebaseAnalyticsManager = this.gameObject.AddComponent<FirebaseAnalyticsManager> ();
			}

			if (m_FirebaseRemoteConfigManager == null) {
				m_FirebaseRemoteConfigManager = this.gameObject.AddComponent<FirebaseRemoteConfigManager> ();
			}
		}


		// Use this for initialization
		void Start () {
			SetupDefaultConfigs ();
			FirebaseApp.CheckAndFixDependenciesAsync().ContinueWithOnMainThread(task => {
				// Read inside the continuation, after the check has finished, so Start does not
				// wait on it.
				dependencyStatus = task.Result;
				if (dependencyStatus == DependencyStatus.Available) {
					FetchData (delegate {
						// The remote config manager runs this callback on the main thread too.
						EventManager.TriggerEvent("UpdatePvPConfigs");
					} );
				}
				else {
					Debug.LogError(
						"Could not resolve all Firebase dependencies: " + dependencyStatus);
				}
			});
			
			// Runs before the asynchronous check completes, so listeners first see the default
			// values.
			EventManager.TriggerEvent("UpdatePvPConfigs");
		}

		public void LogAnalyticsEvent(string eventName, string eventParamete , double eventValue) {
			m_FirebaseAnalyticsManager.LogEvent (eventName, eventParamete, eventValue);
		}

		public void LogAnalyticsEvent( string eventName , Firebase.Analytics.Parameter[] paramss ) {
			m_FirebaseAnalyticsManager.LogEvent (eventName, paramss);
		}

		public void SetUserProperty(string propertyName , string property) {
			m_FirebaseAnalyticsManager.SetUserProperty (propertyName, property);
		}

		public void LogPurchasedEvent(double amount, string currencyCode) {
			// Purchases are not logged to Firebase on iPhone builds.
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				return;
			}

			m_FirebaseAnalyticsManager.LogPurchase (amount, currencyCode);
		}

		/////// REMOTE CONFIG

		// Default Config
		public void SetupDefaultConfigs() {

			// Registered in Start before any fetch, so each listed key already has a value when
			// listeners first run.
			Dictionary<string, object> defaults = new Dictionary<string, object>();

			defaults.Add("pvp_betting_option_1", "1,2000");
			defaults.Add("pvp_betting_option_2", "1,5000");
			defaults.Add("pvp_betting_option_3", "1,10000");
			defaults.Add("pvp_betting_option_4", "0,100");
			defaults.Add("ailen_shooter_gift_code", "none");
			defaults.Add("pvpOpponentRange", "20000, 40000");
			defaults.Add("normal_hp_small", 0);
			defaults.Add("normal_hp_medium", 0);
			defaults.Add("normal_hp_boss", 0);
			defaults.Add("hard_hp_small", 0);
			defaults.Add("hard_hp_medium", 0);
			defaults.Add("hard_hp_boss", 0);
			defaults.Add("crazy_hp_small", 0);
			defaults.Add("crazy_hp_medium", 0);
			defaults.Add("crazy_hp_boss", 0);
			defaults.Add("medium_drop_rate", 90);
			defaults.Add("reward_video_delay", 3);
            defaults.Add(key_ads_config, "iiviio");
            defaults.Add (key_reward_video_value, 1);
            defaults.Add(key_k_iap_config, 1);

			m_FirebaseRemoteConfigManager.SetupDefaultConfigs (defaults);
		}

		public void FetchData( UnityAction successCallback ) {
			
			m_FirebaseRemoteConfigManager.FetchData (successCallback);
		}

		public ConfigValue GetConfigValue( string key ) {
			// Depends on the remote-config component added in Awake.
			return m_FirebaseRemoteConfigManager.GetValues (key);
		}
	}
}
