/*
 * Records one owned part. Instance creates an entry marked new and not favorite, with count 0 and
 * getTime set from Common.GetUnixTime of the local DateTime.Now.
 */
using Utilities.Nintsuku;
public class MyParts
{
	public int id;
	public string partsKey;
	public int count;
	public bool isNew;
	public bool isFavorite;
	public long getTime;
	public static MyParts Instance(string partsKey = "1")
	{
		return new MyParts()
		{
			partsKey = partsKey,
			isFavorite = false,
			isNew = true,
			count = 0,
			getTime = Common.GetUnixTime(System.DateTime.Now),
		};
	}
}
