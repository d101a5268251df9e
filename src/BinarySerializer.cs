/*
 * Stores objects in ProtectedPrefs as Base64 text of their BinaryFormatter output and reads them
 * back, passing the configured headers on save and headerHandler on load.
 */
using System;
using System.IO;
// C# BinaryFormatter uses .NET serialization
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Messaging;
using UnityEngine;
public class BinarySerializer : MonoBehaviour {
	public HeaderHandler headerHandler;
	public Header[] headers = new Header[0];
	public void SaveData(string prefsName, object item){
		string str = Serialize (item);
		ProtectedPrefs.SetString (prefsName, str);
	}
	public T LoadData<T>(string prefsName){
		if (ProtectedPrefs.HasKey (prefsName)) {
			string str = ProtectedPrefs.GetString (prefsName);
			T objectType = Deserialize<T> (str);
			return objectType;
		} else {
			// A missing key yields default(T), so callers get null or zero rather than an
			// exception.
			return default(T);
		}
	}

	private string Serialize(object obj){   
		using (var memoryStream = new MemoryStream())
		{
			new BinaryFormatter().Serialize(memoryStream, obj, headers);
			return Convert.ToBase64String(memoryStream.ToArray());
		}
	}
	private T Deserialize<T>(string str){   
		var data = Convert.FromBase64String(str);
		using (var memoryStream = new MemoryStream(data))
		{
			// The cast throws if the stored object isn't a T.
			return (T)new BinaryFormatter().Deserialize(memoryStream, headerHandler);
		}
	}
}
