using System.Collections.Generic;
using UnityEngine;
using Brasavel;

/// <summary>
/// Rows are keyed by text key, with one column per language named as SystemLanguage names it
/// ("English", ...). A language without a column falls back to English, a missing key to the key
/// itself. "{PlayerName}" in a text is replaced by the name given to SetPlayerName.
/// </summary>
public static class TextLanguage
{
	const string TablePath = "XML/GameData/DualX_Design_Database - D_Text";
	const string SheetKey = "DualX_Design_Database - D_Text";
	const string DefaultLanguage = "English";
	const string PlayerNameTag = "{PlayerName}";

	static Dictionary<string, object> _rows = new Dictionary<string, object>();
	static string _language = DefaultLanguage;
	static string _playerName;

	public static void Init(SystemLanguage lang)
	{
		_language = lang.ToString();
		_rows = new Dictionary<string, object>();

		TextAsset textAsset = Resources.Load<TextAsset>(TablePath);
		if (textAsset == null)
		{
			return;
		}
		Dictionary<string, object> table = MsJson.Deserialize(textAsset.text) as Dictionary<string, object>;
		if (table != null && table.ContainsKey(SheetKey))
		{
			_rows = table[SheetKey] as Dictionary<string, object>;
		}
	}

	public static string GetText(string key)
	{
		object row;
		if (key == null || !_rows.TryGetValue(key, out row))
		{
			return key;
		}
		Dictionary<string, object> columns = (Dictionary<string, object>)row;
		object text;
		if (!columns.TryGetValue(_language, out text) && !columns.TryGetValue(DefaultLanguage, out text))
		{
			return key;
		}
		string result = (string)text;
		if (_playerName != null)
		{
			result = result.Replace(PlayerNameTag, _playerName);
		}
		return result;
	}

	public static void SetPlayerName(string nickname)
	{
		_playerName = nickname;
	}
}
