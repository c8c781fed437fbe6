// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest: local paths and file:// are read from disk; there is no network.
using System;
using System.IO;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		public string url;
		public DownloadHandler downloadHandler;
		uint version;

		public string error { get; private set; }
		public bool isDone { get; private set; }
		public bool isNetworkError { get { return error != null; } }
		/// <summary>
		/// Always false here, as no HTTP server is reached; Unity sets it for error status codes.
		/// </summary>
		public bool isHttpError { get { return false; } }
		public float downloadProgress { get { return isDone ? 1f : 0f; } }

		public static UnityWebRequest Get(string url) { return new UnityWebRequest { url = url, downloadHandler = new DownloadHandler() }; }

		/// <summary>
		/// crc is not checked here; Unity fails the load when a non-zero crc does not match the
		/// bundle.
		/// </summary>
		public static UnityWebRequest GetAssetBundle(string url, uint version, uint crc)
		{
			return new UnityWebRequest { url = url, version = version, downloadHandler = new DownloadHandlerAssetBundle() };
		}

		/// <summary>Done on a later frame.</summary>
		public UnityWebRequestAsyncOperation Send() { return ContentLoader.Later(new UnityWebRequestAsyncOperation(), Finish); }

		void Finish()
		{
			if (isDone) return;
			isDone = true;
			string path = LocalPath(url);
			var bundleHandler = downloadHandler as DownloadHandlerAssetBundle;
			if (path == null)
				error = "Cannot resolve destination host";
			else if (bundleHandler != null && (bundleHandler.assetBundle = AssetBundle.Open(path)) != null)
				Caching.cached.Add((int)version + " " + url);
			else if (bundleHandler == null && File.Exists(path))
				downloadHandler.data = File.ReadAllBytes(path);
			else
				error = "Cannot connect to destination host";
		}

		/// <summary>The file a local path or file:// address names; null for any other address.</summary>
		static string LocalPath(string url)
		{
			if (url.StartsWith("file://")) return new Uri(url).LocalPath;
			return url.Contains("://") ? null : url;
		}

		public void Abort()
		{
			if (isDone) return;
			isDone = true;
			error = "Request aborted";
		}

		public void Dispose() { Abort(); }
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
	}

	public class DownloadHandler
	{
		internal byte[] data;

		public string text { get { return data == null ? null : Encoding.UTF8.GetString(data); } }
	}

	public class DownloadHandlerAssetBundle : DownloadHandler
	{
		public AssetBundle assetBundle { get; internal set; }
	}
}
