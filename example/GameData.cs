using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

// Reads the inspector data the scenes held (src/Data, copied beside the program) into the
// game's own serializable classes.
public static class GameData
{
	private static JsonSerializerOptions options = new JsonSerializerOptions
	{
		IncludeFields = true,
		Converters = { new JsonStringEnumConverter() }
	};

	public static T Load<T>(string name)
	{
		string path = Path.Combine(AppContext.BaseDirectory, "Data", name + ".json");
		return JsonSerializer.Deserialize<T>(File.ReadAllText(path), options);
	}

	// Sets a component's inspector fields from src/Data/<name>.json, one member a field.
	public static T Into<T>(T target, string name)
	{
		foreach (JsonProperty member in Load<JsonElement>(name).EnumerateObject())
		{
			FieldInfo field = typeof(T).GetField(member.Name);
			field.SetValue(target, member.Value.Deserialize(field.FieldType, options));
		}
		return target;
	}
}
