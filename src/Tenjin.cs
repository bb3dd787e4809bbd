/*
 * Caches one tracker instance per key. A call with only an API key uses the key itself as the
 * lookup, while a call with a shared secret uses "apiKey.sharedSecret", so the two forms never
 * share an entry.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Tenjin
{
	public delegate void DeferredDeeplinkDelegate (Dictionary<string, string> deferredLinkData);

	private static Dictionary<string, BaseTenjin> _instances = new Dictionary<string, BaseTenjin>();
	
	/// <summary>
	/// Get Tenjin Instance
	/// </summary>
	/// <returns>The instance.</returns>
	/// <param name="apiKey">API key.</param>
	public static BaseTenjin getInstance(string apiKey)
	{
		// Repeated calls with the same key return the same instance and never create a second
		// GameObject.
		if (!_instances.ContainsKey(apiKey)) {
			_instances.Add(apiKey, createTenjin(apiKey, null));
		}
		return _instances[apiKey];
	}

	public static BaseTenjin getInstance(string apiKey, string sharedSecret)
	{
		string key = apiKey + "." + sharedSecret;
		// A null secret builds the key "apiKey.", which differs from the plain apiKey key, yet
		// createTenjin then takes the branch with only the API key.
		if (!_instances.ContainsKey(key)) {
			_instances.Add(key, createTenjin(apiKey, sharedSecret));
		}
		return _instances[key];
	}

	private static BaseTenjin createTenjin(string apiKey, string sharedSecret)
	{
		//Create new temporary GameObject to bootstrap Tenjin on Android devices
		var go = new GameObject("Tenjin");
		// The hidden object does not appear in the hierarchy, is not saved with the scene, and
		// also survives scene loads through DontDestroyOnLoad.
		go.hideFlags = HideFlags.HideAndDontSave;
		Object.DontDestroyOnLoad(go);
		// Initialize Tenjin instance
		BaseTenjin instance = go.AddComponent<AndroidTenjin>();
		
		if (sharedSecret != null) {
			instance.Init(apiKey, sharedSecret);
		} else {
			instance.Init(apiKey);
		}
		
		return instance;
	}
	
}
