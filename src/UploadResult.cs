/// <summary>
/// The server's answer to a file upload.
/// </summary>
[System.Serializable]
public class UploadResult
{
	public string link;
	public string thumb;
	public string page;
}
