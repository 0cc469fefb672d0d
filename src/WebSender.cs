using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// HTTP transport for the stats server: form POSTs, file downloads and the reachability check.
/// Requests run in coroutines on this object, so every callback comes back on the main thread.
/// </summary>
public class WebSender : MonoBehaviour
{
    public enum ConnectionResult
    {
        success,
        noInternet,
        dradelorServerCrushed,
        LostInternet = noInternet
    }

    [SerializeField] private int requestTimeout = 30;
    [SerializeField] private int checkTimeout = 10;

    /// <summary>
    /// Posts the ready query as a form body; the callback gets the reply text, or null on failure.
    /// </summary>
    public void PostQueryOnServer(string query, string url, Action<string> callback)
    {
        StartCoroutine(PostQuery(query, url, callback));
    }

    /// <summary>
    /// Downloads url; the callback gets the bytes, or null on failure.
    /// </summary>
    public void GetFile(string url, Action<byte[]> callback)
    {
        StartCoroutine(DownloadFile(url, callback));
    }

    /// <summary>
    /// Tries to reach url and reports whether the network and the server answer.
    /// </summary>
    public void CheckInternetConnection(Action<ConnectionResult> callback, string url)
    {
        StartCoroutine(CheckConnection(callback, url));
    }

    private IEnumerator PostQuery(string query, string url, Action<string> callback)
    {
        ServerRequestReader.RequestLog(url + "\n" + query);
        using (UnityWebRequest request = UnityWebRequest.Post(url, query, "application/x-www-form-urlencoded"))
        {
            request.timeout = requestTimeout;
            yield return request.SendWebRequest();

            string answer = null;
            if (request.result == UnityWebRequest.Result.Success)
            {
                answer = request.downloadHandler.text;
            }
            else
            {
                Debug.LogWarning("Request to " + url + " failed: " + request.error);
            }
            callback?.Invoke(answer);
        }
    }

    private IEnumerator DownloadFile(string url, Action<byte[]> callback)
    {
        ServerRequestReader.RequestLog(url);
        using (UnityWebRequest request = UnityWebRequest.Get(url))
        {
            request.timeout = requestTimeout;
            yield return request.SendWebRequest();

            byte[] data = null;
            if (request.result == UnityWebRequest.Result.Success)
            {
                data = request.downloadHandler.data;
            }
            else
            {
                Debug.LogWarning("Download of " + url + " failed: " + request.error);
            }
            callback?.Invoke(data);
        }
    }

    private IEnumerator CheckConnection(Action<ConnectionResult> callback, string url)
    {
        using (UnityWebRequest request = UnityWebRequest.Get(url))
        {
            request.timeout = checkTimeout;
            yield return request.SendWebRequest();

            ConnectionResult result;
            if (request.result == UnityWebRequest.Result.ConnectionError)
            {
                // A name that resolves means the network is up and the server itself does not
                // answer.
                result = request.error == "Cannot connect to destination host"
                    ? ConnectionResult.dradelorServerCrushed
                    : ConnectionResult.noInternet;
            }
            else if (request.responseCode >= 500)
            {
                result = ConnectionResult.dradelorServerCrushed;
            }
            else
            {
                result = ConnectionResult.success;
            }
            callback?.Invoke(result);
        }
    }
}
