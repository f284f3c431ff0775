// Stand-in for the engine's ads service (UnityEngine.Advertisements): always ready; a shown ad finishes on the next frame as fully watched.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId = null)
        {
            return true;
        }

        public static void Show(string placementId = null, ShowOptions showOptions = null)
        {
            Action finish = null;
            finish = () =>
            {
                EngineLoop.OnFrame -= finish;
                showOptions?.resultCallback?.Invoke(ShowResult.Finished);
            };
            EngineLoop.OnFrame += finish;
        }
    }
}
