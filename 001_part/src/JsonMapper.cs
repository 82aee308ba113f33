/*
 * Forwards JSON parsing and serialization to LitJson's mapper. The static constructor runs before
 * the first ToObject or ToJson call. It registers converters that write floats as doubles, read
 * JSON doubles into float members, and read JSON ints into long members.
 */
using System;
using LitJson;

public class JsonMapper
{

	private static ExporterFunc<float> float_exporter;

	private static ImporterFunc<double, float> float_importer;

	private static ImporterFunc<int, long> long_importer;

	public static T ToObject<T>(string json)
	{
		return LitJson.JsonMapper.ToObject<T>(json);
	}

	public static string ToJson(object obj)
	{
		return LitJson.JsonMapper.ToJson(obj);
	}

	static JsonMapper()
	{
		float_exporter = delegate(float obj, JsonWriter writer)
		{
			writer.Write(Convert.ToDouble(obj));
		};
		float_importer = delegate(double input)
		{
			return Convert.ToSingle(input);
		};
		long_importer = delegate(int input)
		{
			return Convert.ToInt64(input);
		};
		LitJson.JsonMapper.RegisterExporter(float_exporter);
		LitJson.JsonMapper.RegisterImporter(float_importer);
		LitJson.JsonMapper.RegisterImporter(long_importer);
	}

	public JsonMapper()
	{
	}
}
