using System.Threading;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Request half of the test hook: posts a query to the stats server and waits for the reply.
/// </summary>
public partial class TestWebScript : MonoBehaviour
{
    /// <summary>
    /// Sends the query as a form body and blocks until the reply; returns the reply text, or null
    /// when the request fails.
    /// </summary>
    string PostQueryOnNewServer(string query)
    {
        using (UnityWebRequest request = UnityWebRequest.Post(WebManager.LINK_POST, query, "application/x-www-form-urlencoded"))
        {
            UnityWebRequestAsyncOperation operation = request.SendWebRequest();
            while (!operation.isDone)
            {
                Thread.Sleep(10);
            }
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debug.Log("Request failed: " + request.error);
                return null;
            }
            return request.downloadHandler.text;
        }
    }
}
