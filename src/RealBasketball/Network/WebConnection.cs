/*
 * Creates itself on first use as a GameObject kept across scene loads, so its coroutines outlive
 * the scene that asked. PostRequest serializes the request with JsonUtility and starts a coroutine
 * that posts it to ServerUrl plus the API path and waits for the WWW to finish. The coroutine then
 * parses the text into TResponse for onSucceed, or logs the error and calls onFailed. Callbacks
 * therefore run later, not inside PostRequest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace RealBasketball.Network
{
    /// <summary>
    /// Posts JSON requests to the game server and hands the parsed answer to the caller.
    /// </summary>
    public class WebConnection : MonoBehaviour
    {
        private static WebConnection _instance;

        public static WebConnection Instance
        {
            get
            {
                // A destroyed instance compares equal to null through Unity's ==, so a new one is
                // made.
                if (_instance == null)
                {
                    var go = new GameObject("WebConnection");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<WebConnection>();
                }
                return _instance;
            }
        }

        public bool HasConnection
        {
            get { return Application.internetReachability != NetworkReachability.NotReachable; }
        }

        // An HTTP error or an empty answer runs onFailed; a null callback is skipped.
        public void PostRequest<TRequest, TResponse>(string api, TRequest request, Action<TResponse> onSucceed, Action onFailed = null, string token = null)
        {
            StartCoroutine(PostRequestRoutine(api, JsonUtility.ToJson(request), onSucceed, onFailed, token));
        }

        private IEnumerator PostRequestRoutine<TResponse>(string api, string json, Action<TResponse> onSucceed, Action onFailed, string token)
        {
            var headers = new Dictionary<string, string> { { "Content-Type", "application/json" } };
            // The token is sent as given, with no scheme prefix; a null or empty token leaves the
            // header out.
            if (!string.IsNullOrEmpty(token))
            {
                headers["Authorization"] = token;
            }

            var www = new WWW(WebSettings.ServerUrl + api, Encoding.UTF8.GetBytes(json), headers);
            yield return www;

            if (www.error == null && www.text != string.Empty)
            {
                if (onSucceed != null)
                    onSucceed(JsonUtility.FromJson<TResponse>(www.text));
            }
            else
            {
                Debug.LogError("Request " + api + " failed: " + www.error);
                if (onFailed != null)
                    onFailed();
            }
        }
    }
}
