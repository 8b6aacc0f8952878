/// <summary>
/// What the host needs to build an object for an uploaded file; entity is a JSON array.
/// </summary>
[System.Serializable]
public class PandoraObjUpload
{
	public string link;
	public string title;
	public int proto;
	public string entity;
}
