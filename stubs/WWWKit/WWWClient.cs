// Stand-in for WWWKit's WWWClient: a WWW request (real HTTP) run from a coroutine on the given behaviour; its answer comes back on the loop in a later frame.
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace WWWKit
{
    public class WWWClient
    {
        public delegate void FinishedDelegate(WWW www);
        public delegate void DisposedDelegate();

        readonly MonoBehaviour parent;
        readonly string url;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        WWWForm form;

        public WWWClient(MonoBehaviour parent, string url)
        {
            this.parent = parent;
            this.url = url;
        }

        // Seconds of real time before the request is given up and OnDisposed is called; 0 waits forever.
        public float Timeout { get; set; }

        // Called with the answer when it came without error.
        public FinishedDelegate OnDone { get; set; }

        // Called with the answer when it came with an error.
        public FinishedDelegate OnFail { get; set; }

        // Called when the request timed out.
        public DisposedDelegate OnDisposed { get; set; }

        public void AddHeader(string name, string value)
        {
            headers[name] = value;
        }

        // Adds a form field; a request with fields is a POST.
        public void AddData(string name, string value)
        {
            if (form == null) form = new WWWForm();
            form.AddField(name, value);
        }

        public void Request()
        {
            parent.StartCoroutine(Run());
        }

        IEnumerator Run()
        {
            var requestHeaders = new Dictionary<string, string>(headers);
            if (form != null)
                foreach (var header in form.headers) requestHeaders[header.Key] = header.Value;
            var www = new WWW(url, form != null ? form.data : null, requestHeaders);
            var clock = Stopwatch.StartNew();
            do
            {
                yield return null;
                if (!www.isDone && Timeout > 0f && clock.Elapsed.TotalSeconds > Timeout)
                {
                    www.Dispose();
                    if (OnDisposed != null) OnDisposed();
                    yield break;
                }
            } while (!www.isDone);
            if (string.IsNullOrEmpty(www.error))
            {
                if (OnDone != null) OnDone(www);
            }
            else if (OnFail != null) OnFail(www);
        }
    }
}
