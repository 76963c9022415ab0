// In-process stand-in for the versioning server (host versioning.example): every document at version 0.
using UnityEngine;

public static class VersioningServer
{
	public const string Host = "versioning.example";

	/// <summary>
	/// The game asks only for /VersionControl/Versioning.json.
	/// </summary>
	public static EngineHost.Reply Handle(string url, byte[] postData)
	{
		return new EngineHost.Reply { text = "{\"STORE\":0,\"LOCALIZATION\":0,\"CONFIGURATION\":0}" };
	}
}
