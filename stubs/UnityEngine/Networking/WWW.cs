// Stand-in for Unity's WWW: it sends its request through the UnityWebRequest stand-in when it is made, so it
// is done at once; it is a CustomYieldInstruction that never keeps a coroutine waiting.
using System;
using UnityEngine.Networking;

namespace UnityEngine
{

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;

        public WWW(string url) : this(UnityWebRequest.Get(url)) { }

        WWW(UnityWebRequest request)
        {
            this.request = request;
            request.SendWebRequest();
        }

        public bool isDone => true;
        public string error => request.result == UnityWebRequest.Result.Success ? null : request.error;
        public string text => request.downloadHandler.text;
        public override bool keepWaiting => false;

        public void Dispose() => request.Dispose();
    }
}
