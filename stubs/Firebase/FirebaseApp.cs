// Stand-in for the Firebase app core (Firebase, Firebase.Unity.Editor): dependencies are always available, nothing is contacted.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    public enum LogLevel
    {
        Verbose,
        Debug,
        Info,
        Warning,
        Error,
        Assert
    }

    public class FirebaseApp
    {
        static readonly FirebaseApp defaultInstance = new FirebaseApp();

        public static FirebaseApp DefaultInstance
        {
            get { return defaultInstance; }
        }

        public static LogLevel LogLevel { get; set; }

        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        // The database lives in a local file, so the address is not kept.
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string url)
        {
        }
    }
}

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        // Frames run as tasks on the engine's scheduler, so the current one is the main thread's.
        public static Task ContinueWithOnMainThread<T>(this Task<T> task, System.Action<Task<T>> continuation)
        {
            return task.ContinueWith(continuation, TaskScheduler.Current);
        }

        public static Task ContinueWithOnMainThread(this Task task, System.Action<Task> continuation)
        {
            return task.ContinueWith(continuation, TaskScheduler.Current);
        }
    }
}
