// Stand-in for Unity's WWW and WWWForm: WWW sends its request through the UnityWebRequest stand-in when it is made, so it
// is done at once; it is a CustomYieldInstruction that never keeps a coroutine waiting.
using System;
using System.Globalization;
using System.Net;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly StringBuilder fields = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (fields.Length > 0)
                fields.Append('&');
            fields.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value ?? ""));
        }

        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));

        public byte[] data => Encoding.UTF8.GetBytes(fields.ToString());
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;

        public WWW(string url) : this(UnityWebRequest.Get(url)) { }

        public WWW(string url, WWWForm form) : this(UnityWebRequest.Post(url, form)) { }

        WWW(UnityWebRequest request)
        {
            this.request = request;
            request.SendWebRequest();
        }

        public bool isDone => true;
        public string error => request.result == UnityWebRequest.Result.Success ? null : request.error;
        public string text => request.downloadHandler.text;
        public byte[] bytes => request.downloadHandler.data;
        public override bool keepWaiting => false;

        public void Dispose() => request.Dispose();
    }
}
