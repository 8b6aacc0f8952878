/// <summary>
/// Serializable photo record holding its file name, page path and thumbnail path.
/// </summary>
[System.Serializable]
public class ComPhoto
{
	public string filename;
	public string pagepath;
	public string thumbpath;
}
