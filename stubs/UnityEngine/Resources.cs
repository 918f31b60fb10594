// Stand-in for Unity's Resources and TextAsset: text files are read from Resources/ beside the assemblies; missing art becomes blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string _text;

		internal TextAsset(string text)
		{
			_text = text;
		}

		public string text { get { return _text; } }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		/// <summary>The text asset at path if there is one, else the prefab placeholder.</summary>
		public static Object Load(string path)
		{
			TextAsset text = LoadText(path);
			if (text is not null) return text;
			return Placeholder(path);
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			// A GameObject request gives a cached blank placeholder for any path, so it is never
			// null, unlike Unity, which returns null when nothing is at the path.
			if (systemTypeInstance == typeof(GameObject)) return Placeholder(path);
			if (systemTypeInstance == typeof(TextAsset)) return LoadText(path);
			if (systemTypeInstance == typeof(Object)) return Load(path);
			string key = systemTypeInstance.FullName + ":" + path;
			Object asset;
			if (!_cache.TryGetValue(key, out asset))
			{
				// Any other type also gets a new instance, cached per type and path, even though
				// no asset exists; Unity would return null here.
				asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
				asset.name = LastSegment(path);
				_cache[key] = asset;
			}
			return asset;
		}

		static string LastSegment(string path)
		{
			return path.Substring(path.LastIndexOf('/') + 1);
		}

		// A blank prefab named after the path's last segment, outside the scene.
		static GameObject Placeholder(string path)
		{
			string key = "GameObject:" + path;
			Object cached;
			if (_cache.TryGetValue(key, out cached)) return (GameObject)cached;
			GameObject go = new GameObject(LastSegment(path), true);
			go.blank = true;
			_cache[key] = go;
			return go;
		}

		// Resources/<path>.* beside the assemblies; names match without regard to case, as in Unity.
		static TextAsset LoadText(string path)
		{
			string key = "TextAsset:" + path;
			Object cached;
			if (_cache.TryGetValue(key, out cached)) return (TextAsset)cached;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length - 1 && dir is not null; i++)
				dir = Match(Directory.Exists(dir) ? Directory.GetDirectories(dir) : new string[0], parts[i], false);
			if (dir is null || !Directory.Exists(dir)) return null;
			string[] files = Directory.GetFiles(dir);
			Array.Sort(files, StringComparer.Ordinal);
			string file = Match(files, parts[parts.Length - 1], true);
			if (file is null) return null;
			TextAsset asset = new TextAsset(File.ReadAllText(file));
			asset.name = parts[parts.Length - 1];
			_cache[key] = asset;
			return asset;
		}

		static string Match(string[] entries, string name, bool dropExtension)
		{
			foreach (string e in entries)
			{
				if (e.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
				string n = dropExtension ? Path.GetFileNameWithoutExtension(e) : Path.GetFileName(e);
				if (string.Equals(n, name, StringComparison.OrdinalIgnoreCase)) return e;
			}
			return null;
		}

		internal static void Clear()
		{
			foreach (Object asset in _cache.Values)
			{
				if (asset is GameObject go) MarkTree(go);
				else asset.destroyed = true;
			}
			_cache.Clear();
		}

		static void MarkTree(GameObject go)
		{
			World.MarkDestroyed(go);
			foreach (Transform child in go.transform.children) MarkTree(child.gameObject);
		}
	}
}
