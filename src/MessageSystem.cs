using UnityEngine;
using System.Collections.Generic;
using Brasavel;

/// <summary>
/// The message inbox on the server. Friends post messages with JSONNetworkSystem.MessageSend (see
/// FuelSendManager); after a server login the inbox is fetched once and each gift is applied.
/// </summary>
public class MessageSystem : MonoBehaviour
{
	private static MessageSystem _instance;

	public static MessageSystem instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new GameObject("MessageSystem").AddComponent<MessageSystem>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Takes the login data and asks the server for the messages waiting for this account.
	/// </summary>
	public void Init(Dictionary<string, object> json)
	{
		JSONNetworkSystem.Instance.MessageRecv(json["GAMEID"].ToString(), ResultMessageRecv);
	}

	/// <summary>
	/// The reply's "MSG" list holds one entry per message, each with the "MSG" text that MessageSend
	/// posted: {"AccType", "SNSID", "MSG"}. A "Fuel" message gives one fuel. No reply (offline)
	/// leaves the inbox untouched.
	/// </summary>
	void ResultMessageRecv(Dictionary<string, object> json)
	{
		if(json == null || !(bool)json["RET"] || (int)(long)json["RCODE"] < 0)
			return;

		List<object> messages = null;
		if(json.ContainsKey("MSG"))
			messages = json["MSG"] as List<object>;
		if(messages == null)
			return;

		for(int i = 0; i < messages.Count; ++i)
		{
			Dictionary<string, object> entry = messages[i] as Dictionary<string, object>;
			if(entry == null || !entry.ContainsKey("MSG"))
				continue;

			Dictionary<string, object> message = MsJson.Deserialize(entry["MSG"].ToString()) as Dictionary<string, object>;
			if(message == null || !message.ContainsKey("MSG"))
				continue;

			if(message["MSG"].ToString() == "Fuel")
				FuelSystem.instance.AddPlayCount(1);
		}
	}
}
