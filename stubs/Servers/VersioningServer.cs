// In-process stand-in for the versioning server (host versioning.example): every document at version 0.
using System;
using UnityEngine;

public static class VersioningServer
{
	public const string Host = "versioning.example";

	public static EngineHost.Reply Handle(string url, byte[] postData)
	{
		if (new Uri(url).AbsolutePath == "/VersionControl/Versioning.json")
		{
			return new EngineHost.Reply { text = "{\"STORE\":0,\"LOCALIZATION\":0,\"CONFIGURATION\":0}" };
		}
		return new EngineHost.Reply { status = 404 };
	}
}
