/*
 * Context-menu test that posts a firmware query through PostQueryOnNewServer, parses the JSON
 * reply into the nested serializable classes, downloads the first version's link and writes the
 * downloaded bytes as hex text into testWebTXT.txt under the project's data folder.
 */
using System;
using System.Net;
using UnityEngine;

public partial class TestWebScript : MonoBehaviour
{
    string act = "40";
    string ckey = "<FIRMWARE_CKEY>";
    string link = "1";
    string version = "0";
    string revision = "-1";

    string v = "1";

    /// <summary>
    /// JsonUtility maps reply fields by exact name, so these class and field names must match the
    /// server's JSON keys.
    /// </summary>
    [Serializable]
    class answer
    {
        public versions[] versions;
        public revisions[] revisions;
    }
    [Serializable]
    class versions
    {
        public string id_revision;
        public string id_version;
        public string dateadd;
        public string comment;
        public string link;
    }
    [Serializable]
    class revisions
    {
        public string id_revision;
        public string dateadd;
        public string comment;
    }

    [ContextMenu("Test")]
    public void TestWeb()
    {
        answer messgae = JsonUtility.FromJson<answer>(PostQueryOnNewServer("act=" + act +
                    "&ckey=" + ckey +
                    "&link=" + link +
                    "&revision=" + revision +
                    "&lastversions=" + version +
                    "&v=" + v));

        using (WebClient client = new WebClient())
        {
            // Assumes the reply holds at least one version; an empty or missing array throws here
            // before any file is written.
            byte[] rawFile = client.DownloadData(messgae.versions[0].link);
            try
            {
                System.IO.StreamWriter file = new System.IO.StreamWriter(Application.dataPath + "/testWebTXT.txt");
                for (int i = 0; i < rawFile.Length; i++)
                {
                    file.Write(rawFile[i].ToString("X"));
                }
                file.Close();
            }
            catch
            {
            }
        }
    }
}
