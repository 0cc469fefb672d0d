/*
 * Uploads a file to a fixed server as one multipart/form-data POST and returns the server's reply
 * as text. The argument is the file's path: the method opens it for reading and also puts it in
 * the part's filename field. The body is written by hand in this order: the opening boundary, the
 * part header, the file bytes in 4096-byte chunks, then the closing boundary ending in two dashes.
 * All of it must be written before GetResponse is called. Any exception while getting or reading
 * the response is caught, and an empty string is returned instead.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;

public static class PostGameOnWeltevelServer
{
    public static string PostGameData(string gameJson)
    {
        string serverAddress = "https://game-stats.example/control/control-upload.php"; // Адрес для отправки файл
        string name = "upl";

        string contentType = "application/json";
        // The boundary is the current tick count in hexadecimal after a run of dashes, so it
        // differs from call to call.
        string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");

        // Each boundary line in the body is CRLF, two dashes, then the boundary, as the multipart
        // format requires; the header's boundary omits the dashes.
        byte[] boundaryBytes = Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");

        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(serverAddress);
        request.ContentType = "multipart/form-data; boundary=" + boundary;
        request.Method = "POST";
        request.KeepAlive = true;
        request.Credentials = System.Net.CredentialCache.DefaultCredentials;

        // Выделяем запрос
        Stream requestStream = request.GetRequestStream();

        //Пишем первую границу в запрос
        requestStream.Write(boundaryBytes, 0, boundaryBytes.Length);

        string headerTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n";
        string header = string.Format(headerTemplate, name, gameJson, contentType); // Загрловок запроса
        byte[] headerBytes = Encoding.UTF8.GetBytes(header);

        // Пишем в поток запроса заголовок
        requestStream.Write(headerBytes, 0, headerBytes.Length);

        // Записываем байты из файла в запрос.
        FileStream fileStream = new FileStream(gameJson, FileMode.Open, FileAccess.Read);

        byte[] buffer = new byte[4096];

        int byteArrayCount;
        while ((byteArrayCount = fileStream.Read(buffer, 0, buffer.Length)) != 0)
        {
            requestStream.Write(buffer, 0, byteArrayCount);
        }

        fileStream.Close();

        byte[] trailer = Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");
        requestStream.Write(trailer, 0, trailer.Length);
        requestStream.Close();

        WebResponse webResponse = null;
        string ResponseForm = "";

        try
        {
            webResponse = request.GetResponse();
            StreamReader responseReader = new StreamReader(webResponse.GetResponseStream());

            // Reads the server's answer.
            ResponseForm = responseReader.ReadToEnd();
            responseReader.Close();
            webResponse.Close();
        }
        catch (Exception)
        {
            if (webResponse != null)
            {
                webResponse.Close();

                webResponse = null;
            }
        }
        finally
        {
            request = null;
        }
        
        return ResponseForm;
    }
}
