public static class MiniJsonExtensions
{
	/// <summary>
	/// 转换对象Hashtable为Json
	/// </summary>
	/// <param name='obj'>
	/// Object.
	/// </param>
	public static string toJson( this System.Collections.Hashtable obj )
	{
		// Serializes the table with MiniJSON. Nested tables and lists are encoded as nested JSON.
		return MiniJSON.jsonEncode (obj);
	}
	/// <summary>
	/// 转换对象Dictionary为Json
	/// </summary>
	public static string toJson(this System.Collections.Generic.Dictionary<string,string> obj)
	{
		return MiniJSON.jsonEncode (obj);
	}

	/// <summary>
	/// Arrays from json.
	/// </summary>
	/// <returns>The from json.</returns>
	/// <param name='json'>
	/// Json.
	/// </param>
	public static System.Collections.ArrayList arrayListFromJson( this string json )
	{
		// The "as" cast yields null when the top-level JSON value is not an array.
		return MiniJSON.jsonDecode (json) as System.Collections.ArrayList;
	}

	/// <summary>
	/// Values from json.
	/// </summary>
	/// <returns>The from json.</returns>
	/// <param name='json'>
	/// Json.
	/// </param>
	public static System.Collections.Hashtable hashtableFromJson( this string json )
	{
		// Yields null when the top-level JSON value is not an object.
		return MiniJSON.jsonDecode (json) as System.Collections.Hashtable;
	}
}
