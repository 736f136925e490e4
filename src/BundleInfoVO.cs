/// <summary>
/// Holds one bundle entry from the boot JSON; load priority defaults to LocalCache when the entry
/// omits it.
/// </summary>
public class BundleInfoVO
{
	public int bundleId;
	public string bundleName;
	public int type;
	public string src;
	public string src2;
	public int version;
	public LoadPriority pirority = LoadPriority.LocalCache;
	public int permanent;

	public enum LoadPriority
	{
		Server = 0,
		LocalCache = 1,
		Resources = 2
	}
}
