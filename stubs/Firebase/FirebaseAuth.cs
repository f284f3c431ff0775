// Stand-in for Firebase Authentication (Firebase.Auth): every sign-in succeeds as one local user whose id is kept in PlayerPrefs.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Auth
{
    public class FirebaseUser
    {
        internal FirebaseUser(string userId)
        {
            UserId = userId;
        }

        public string UserId { get; private set; }

        public string DisplayName
        {
            get { return string.Empty; }
        }
    }

    public class FirebaseAuth
    {
        const string UserIdKey = "firebase_local_user_id";
        static readonly FirebaseAuth defaultInstance = new FirebaseAuth();

        public static FirebaseAuth DefaultInstance
        {
            get { return defaultInstance; }
        }

        public FirebaseUser CurrentUser { get; private set; }

        public event EventHandler StateChanged;

        /// <summary>
        /// Email and password are ignored here and in the account creation below; the real service
        /// fails these calls for a wrong password, an unknown address, or an address already
        /// registered.
        /// </summary>
        public Task<FirebaseUser> SignInWithEmailAndPasswordAsync(string email, string password)
        {
            return SignInLocalUser();
        }

        public Task<FirebaseUser> CreateUserWithEmailAndPasswordAsync(string email, string password)
        {
            return SignInLocalUser();
        }

        public void SignOut()
        {
            CurrentUser = null;
            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        Task<FirebaseUser> SignInLocalUser()
        {
            string id = PlayerPrefs.GetString(UserIdKey, string.Empty);
            if (id.Length == 0)
            {
                id = Guid.NewGuid().ToString("N").Substring(0, 28);
                PlayerPrefs.SetString(UserIdKey, id);
                PlayerPrefs.Save();
            }
            if (CurrentUser == null || CurrentUser.UserId != id)
            {
                CurrentUser = new FirebaseUser(id);
                StateChanged?.Invoke(this, EventArgs.Empty);
            }
            return Task.FromResult(CurrentUser);
        }
    }
}
