// Stand-in for the Unity engine (not the real engine): web requests doing real HTTP, and scene
// loads that have no scene files and only complete with progress.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// The 10-second timeout applies to every request in this stub, while Unity's
        /// UnityWebRequest.timeout defaults to 0, meaning no timeout.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10), DefaultRequestHeaders = { ConnectionClose = true } };
        string url;
        WWWForm form;
        Task task;
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public long responseCode { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }
        public bool isDone => task != null && task.IsCompleted;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };
        public static UnityWebRequest Post(string uri, WWWForm form) => new UnityWebRequest { url = uri, form = form };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            task = Send();
            return new UnityWebRequestAsyncOperation(this);
        }

        /// <summary>Nothing to release: the stand-in reads the whole reply into downloadHandler at once.</summary>
        public void Dispose() { }

        async Task Send()
        {
            try
            {
                var response = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                responseCode = (long)response.StatusCode;
                downloadHandler.text = await response.Content.ReadAsStringAsync();
                isHttpError = responseCode >= 400;
                if (isHttpError) error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; }
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) => webRequest = request;
        public override bool isDone => webRequest.isDone;
        /// <summary>
        /// Progress here is 0 until the request completes and then 1, while Unity reports the
        /// fraction of the transfer done so far.
        /// </summary>
        public override float progress => isDone ? 1 : 0;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly List<AsyncOperation> loading = new List<AsyncOperation>();

        /// <summary>There are no scene files: the load advances a quarter each frame, then the old scene's objects go.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // The scene name is ignored here, so any name loads and only old objects are removed,
            // while Unity logs an error and returns null for a scene not in the build.
            var operation = new AsyncOperation();
            loading.Add(operation);
            return operation;
        }

        internal static void Tick()
        {
            foreach (var operation in loading.ToArray())
            {
                operation.progress = Math.Min(1, operation.progress + 0.25f);
                if (operation.progress < 1) continue;
                foreach (var go in GameObject.live.Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToArray()) go.DestroyTree();
                operation.isDone = true;
                loading.Remove(operation);
            }
        }
    }
}
