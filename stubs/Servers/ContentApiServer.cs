// In-process stand-in for the game's content API server (host contentapi.example): save states and link codes.
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class ContentApiServer
{
	public const string Host = "contentapi.example";
	const string Failure = "{\"i_response\":-1}";
	const string CodeLetters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

	// key (the userIdentification JSON) -> UserData JSON; link code -> key
	public static readonly Dictionary<string, string> saves = new Dictionary<string, string>();
	static readonly Dictionary<string, string> codes = new Dictionary<string, string>();
	static readonly System.Random random = new System.Random();

	public static void Clear()
	{
		saves.Clear();
		codes.Clear();
	}

	public static EngineHost.Reply Handle(string url, byte[] postData)
	{
		JObject body = Parse(postData);
		switch (new Uri(url).AbsolutePath)
		{
			case "/json/oneway/SnakeStatus":
				saves[KeyOf(body["userIdentification"])] = Encoding.UTF8.GetString(postData);
				return Answer(200, "{}");
			case "/json/oneway/GetSnakeStatus":
				string saved;
				if (saves.TryGetValue(KeyOf(body), out saved))
				{
					return Answer(200, saved);
				}
				return Answer(404, "");
			case "/json/oneway/GetSnakeCode":
				string code = NewCode();
				codes[code] = KeyOf(body);
				return Answer(200, JsonConvert.SerializeObject(new Dictionary<string, string> { { "gamerCode", code } }));
			case "/json/oneway/GetSnakeCodeStatus":
				string key, linked;
				// The code is typed by the player: the body may be no JSON at all.
				string typed = body == null ? "" : ((string)body["gamerCode"]).Trim().ToUpperInvariant();
				if (codes.TryGetValue(typed, out key) && saves.TryGetValue(key, out linked))
				{
					return Answer(200, linked);
				}
				return Answer(200, Failure);
		}
		return Answer(404, "");
	}

	static EngineHost.Reply Answer(int status, string text)
	{
		return new EngineHost.Reply { status = status, text = text };
	}

	static JObject Parse(byte[] postData)
	{
		try
		{
			return JObject.Parse(Encoding.UTF8.GetString(postData));
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static string KeyOf(JToken identification)
	{
		return identification.ToString(Formatting.None);
	}

	static string NewCode()
	{
		string code;
		do
		{
			char[] letters = new char[6];
			for (int i = 0; i < letters.Length; i++)
			{
				letters[i] = CodeLetters[random.Next(CodeLetters.Length)];
			}
			code = new string(letters);
		}
		while (codes.ContainsKey(code));
		return code;
	}
}
