/// <summary>
/// One entry of the error log kept for the web server, the data of an error-log row.
/// </summary>
[System.Serializable]
public class ErrorLogServer
{
}
