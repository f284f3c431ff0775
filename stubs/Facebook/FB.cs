// Stand-in for the social SDK (Facebook.Unity): init succeeds, login answers as one local user whose friends are read from facebook_friends.json in the data folder (none: no friends); an app request answers with the ids it was given; nothing is sent.
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }
        IEnumerable<string> To { get; }
    }

    class LocalResult : ILoginResult, IGraphResult, IAppRequestResult
    {
        public LocalResult(Dictionary<string, object> result)
        {
            ResultDictionary = result;
            RawResult = JsonConvert.SerializeObject(result);
        }

        /// <summary>
        /// Never reports an error here, and Cancelled is always false; in the real SDK a failed
        /// call or a dismissed dialog sets these.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        public bool Cancelled
        {
            get { return false; }
        }

        public string RawResult { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }

        /// <summary>
        /// Always empty here; a real app request answers with the id of the request it created.
        /// </summary>
        public string RequestID
        {
            get { return string.Empty; }
        }

        public IEnumerable<string> To
        {
            get { return ResultDictionary.ContainsKey("to") ? (IEnumerable<string>)ResultDictionary["to"] : new string[0]; }
        }
    }

    public class AccessToken
    {
        internal AccessToken(string userId)
        {
            UserId = userId;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; private set; }
    }

    public static class FB
    {
        const string UserIdKey = "fb_local_user_id";
        const string LoggedInKey = "fb_local_logged_in";

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        // The login is kept in PlayerPrefs between runs, as the real SDK keeps its token.
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (PlayerPrefs.GetInt(LoggedInKey, 0) == 1)
            {
                AccessToken.CurrentAccessToken = new AccessToken(LocalUserId());
            }
            onInitComplete?.Invoke();
        }

        /// <summary>
        /// Does nothing here; the real call logs an app activation event.
        /// </summary>
        public static void ActivateApp()
        {
        }

        /// <summary>
        /// The permissions are ignored, no dialog appears and login cannot be declined, unlike the
        /// real SDK.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            AccessToken.CurrentAccessToken = new AccessToken(LocalUserId());
            PlayerPrefs.SetInt(LoggedInKey, 1);
            PlayerPrefs.Save();
            Dictionary<string, object> result = new Dictionary<string, object>();
            result["user_id"] = AccessToken.CurrentAccessToken.UserId;
            callback?.Invoke(new LocalResult(result));
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            PlayerPrefs.SetInt(LoggedInKey, 0);
            PlayerPrefs.Save();
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("[FB] purchase " + logPurchase + " " + currency);
        }

        // A friends edge answers the player's friends up to the query's limit; any other query answers the local user with an empty picture url and those friends.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            // The query string and any trailing slash are removed before the edge check, so
            // "me/friends?limit=5" and "me/friends/" both count as friends queries. The HTTP
            // method and form data are never sent anywhere.
            string path = query.Split('?')[0].TrimEnd('/');
            Dictionary<string, object> result;
            if (path.EndsWith("friends"))
            {
                result = Friends(query);
            }
            else
            {
                // Any fields= part of the query is not read, so every answer has the same shape;
                // the real Graph API returns only the fields asked for.
                Dictionary<string, object> pictureData = new Dictionary<string, object>();
                pictureData["url"] = string.Empty;
                Dictionary<string, object> picture = new Dictionary<string, object>();
                picture["data"] = pictureData;
                result = new Dictionary<string, object>();
                result["id"] = LocalUserId();
                result["name"] = "Local Player";
                result["first_name"] = "Local";
                result["last_name"] = "Player";
                result["picture"] = picture;
                result["friends"] = Friends(query);
            }
            callback?.Invoke(new LocalResult(result));
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            List<string> ids = new List<string>(to ?? new string[0]);
            Debug.Log("[FB] app request to " + string.Join(", ", ids) + ": " + message);
            Dictionary<string, object> result = new Dictionary<string, object>();
            result["to"] = ids;
            callback?.Invoke(new LocalResult(result));
        }

        // The friends in facebook_friends.json ([{"id", "name", "picture": url}]), as the graph lists them:
        // {"data": [{"id", "name", "picture": {"data": {"url"}}}]}, at most the query's limit (limit=N or .limit(N)).
        static Dictionary<string, object> Friends(string query)
        {
            List<object> data = new List<object>();
            string file = Path.Combine(Application.persistentDataPath, "facebook_friends.json");
            Match limit = Regex.Match(query, @"limit[=(](\d+)");
            foreach (JToken entry in File.Exists(file) ? JArray.Parse(File.ReadAllText(file)) : new JArray())
            {
                if (limit.Success && data.Count == int.Parse(limit.Groups[1].Value))
                {
                    break;
                }
                Dictionary<string, object> pictureData = new Dictionary<string, object>();
                pictureData["url"] = (string)entry["picture"] ?? string.Empty;
                Dictionary<string, object> picture = new Dictionary<string, object>();
                picture["data"] = pictureData;
                Dictionary<string, object> friend = new Dictionary<string, object>();
                friend["id"] = (string)entry["id"];
                friend["name"] = (string)entry["name"];
                friend["picture"] = picture;
                data.Add(friend);
            }
            // No paging cursors are added; the real friends edge splits long lists into pages and
            // adds a paging entry.
            Dictionary<string, object> list = new Dictionary<string, object>();
            list["data"] = data;
            return list;
        }

        static string LocalUserId()
        {
            string id = PlayerPrefs.GetString(UserIdKey, string.Empty);
            if (id.Length == 0)
            {
                System.Random random = new System.Random();
                // The id is random and stored in PlayerPrefs, so it stays the same until the prefs
                // are cleared; a real id belongs to the account that logged in.
                id = "10" + random.Next(100000000, 999999999) + random.Next(1000, 9999);
                PlayerPrefs.SetString(UserIdKey, id);
                PlayerPrefs.Save();
            }
            return id;
        }
    }
}
