// Stand-in for Unity's UnityEngine.WWW: a UnityWebRequest.Get that is yielded on; texture reads a PNG's size.
using System;
using System.IO;
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly UnityWebRequest request;

		public WWW(string url)
		{
			request = UnityWebRequest.Get(url);
			request.Send();
		}

		public override bool keepWaiting { get { return !request.isDone; } }

		/// <summary>A new texture of the downloaded image's size; null unless a PNG arrived.</summary>
		public Texture2D texture {
			get {
				var d = request.downloadHandler.data;
				if (d == null || d.Length < 24 || d[1] != 'P' || d[2] != 'N' || d[3] != 'G') return null;
				return new Texture2D(d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19], d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23]) { name = Path.GetFileNameWithoutExtension(request.url) };
			}
		}

		public void Dispose() { request.Dispose(); }
	}
}
