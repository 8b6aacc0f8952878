/// <summary>
/// Serializable video record holding its file name, page path and thumbnail path.
/// </summary>
[System.Serializable]
public class ComVideo
{
	public string filename;
	public string pagepath;
	public string thumbpath;
}
