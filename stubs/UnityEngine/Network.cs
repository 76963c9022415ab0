// Stand-ins for WWW, AssetBundle and Caching: requests go to the host's in-process servers by host name, never the network.
using System;
using System.Collections.Generic;
using System.Net;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly List<WWW> s_Pending = new List<WWW>();

		readonly string m_Url;
		readonly byte[] m_PostData;
		readonly Func<string, byte[], EngineHost.Reply> m_Server;
		bool m_Done;
		string m_Error;
		string m_Text = "";
		AssetBundle m_Bundle;

		public WWW(string url)
			: this(url, null, null)
		{
		}

		// A registered server answers at the start of the next frame; any other host fails at once, as offline.
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			// The headers argument is never read here, while Unity sends those headers with the
			// request.
			m_Url = url;
			m_PostData = postData;
			Uri uri;
			if (Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				EngineHost.s_Servers.TryGetValue(uri.Host, out m_Server);
			}
			if (m_Server == null)
			{
				m_Done = true;
				m_Error = "Could not resolve host: " + (uri != null ? uri.Host : url);
			}
			else
			{
				s_Pending.Add(this);
			}
		}

		/// <summary>
		/// The version is ignored and nothing is cached here, so every call makes a fresh request
		/// exactly like the plain constructor.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
		{
			return new WWW(url);
		}

		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Done ? 1f : 0f; } }
		public string error { get { return m_Error; } }
		public string text { get { return m_Done ? m_Text : ""; } }
		public AssetBundle assetBundle { get { return m_Bundle; } }

		public void Dispose()
		{
		}

		void Complete()
		{
			EngineHost.Reply reply;
			try
			{
				reply = m_Server(m_Url, m_PostData) ?? new EngineHost.Reply { status = 500 };
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				reply = new EngineHost.Reply { status = 500 };
			}
			m_Text = reply.text ?? "";
			m_Bundle = reply.bundle;
			if (reply.status < 200 || reply.status > 299)
			{
				m_Error = reply.status + " " + (HttpStatusCode)reply.status;
			}
			m_Done = true;
		}

		internal static void CompletePending()
		{
			WWW[] pending = s_Pending.ToArray();
			s_Pending.Clear();
			foreach (WWW www in pending)
			{
				www.Complete();
			}
		}

		internal static void Reset()
		{
			s_Pending.Clear();
		}
	}

	// Holds named assets a stand-in server hands out (EngineHost.CreateAssetBundle).
	public class AssetBundle : Object
	{
		readonly List<Object> m_Assets = new List<Object>();

		internal AssetBundle(Object[] assets)
		{
			m_Assets.AddRange(assets);
		}

		public Object Load(string name, Type type)
		{
			foreach (Object asset in m_Assets)
			{
				if (asset != null && asset.name == name && type.IsInstanceOfType(asset))
				{
					return asset;
				}
			}
			return null;
		}

		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			return new AssetBundleRequest { m_Asset = Load(name, type), m_Done = true, m_Progress = 1f };
		}

		public Object[] LoadAll()
		{
			return m_Assets.FindAll(a => a != null).ToArray();
		}

		// With true, the assets loaded from it are destroyed too.
		public void Unload(bool unloadAllLoadedObjects)
		{
			// With false nothing happens here and the bundle keeps answering Load, whereas Unity
			// releases the bundle's data so later loads from it fail.
			if (unloadAllLoadedObjects)
			{
				foreach (Object asset in m_Assets)
				{
					DestroyImmediate(asset);
				}
			}
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object m_Asset;

		public Object asset { get { return m_Asset; } }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }

		public static bool IsVersionCached(string url, int version)
		{
			return false;
		}
	}
}
