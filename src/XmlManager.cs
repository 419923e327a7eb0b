using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Reads and writes objects as XML: loads come from Resources, saves go to the Resources folder.
/// </summary>
public static class XmlManager
{
	/// <summary>
	/// Returns null when the text asset is missing or does not read as the type.
	/// </summary>
	public static object LoadInstanceAsXml(string name, Type type)
	{
		TextAsset asset = Resources.Load(name) as TextAsset;
		if (asset == null)
		{
			Debug.LogWarning("Xml " + name + " not found");
			return null;
		}
		try
		{
			using (StringReader reader = new StringReader(asset.text))
			{
				return new XmlSerializer(type).Deserialize(reader);
			}
		}
		catch (Exception e)
		{
			Debug.LogError("Xml " + name + " failed to load: " + e.Message);
			return null;
		}
	}

	public static void SaveInstanceAsXml(string fileName, Type type, object instance)
	{
		string path = Path.Combine(Application.dataPath, "Resources", fileName);
		using (StreamWriter writer = new StreamWriter(path))
		{
			new XmlSerializer(type).Serialize(writer, instance);
		}
		Debug.Log("Xml saved to " + fileName);
	}
}
