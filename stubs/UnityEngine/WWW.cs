// Stand-in for the Unity engine (UnityEngine.WWW): plain C#; files are read from disk, http(s) are real requests.
// GAME_WWW_HOSTS="host=127.0.0.1:8765,..." sends a host's requests to a local address instead.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		// An http(s) transfer reports done after this many frames, its progress rising over them, so a
		// download shows its progress and can be cancelled the same way on every run.
		const int TransferFrames = 120;
		readonly Task<byte[]> task;
		readonly int startFrame = Time.frameCount;
		readonly bool remote;
		string failure;
		AssetBundle bundle;

		public WWW(string url)
		{
			remote = url.StartsWith("http://") || url.StartsWith("https://");
			task = Task.Run(() => Fetch(url));
		}

		byte[] Fetch(string url)
		{
			try
			{
				if (!url.StartsWith("http://") && !url.StartsWith("https://"))
				{
					string path = url.StartsWith("file://") ? url.Substring(7) : url.StartsWith("file:") ? url.Substring(5) : url;
					return File.ReadAllBytes(Uri.UnescapeDataString(path));
				}
				var uri = new UriBuilder(url);
				var request = new HttpRequestMessage(HttpMethod.Get, url);
				string map = (Environment.GetEnvironmentVariable("GAME_WWW_HOSTS") ?? "").Split(',')
					.Select(x => x.Trim().Split('=')).Where(x => x.Length == 2 && x[0] == uri.Host).Select(x => x[1]).FirstOrDefault();
				if (map != null)
				{
					request.Headers.Host = uri.Uri.Authority;
					string[] hostPort = map.Split(':');
					uri.Host = hostPort[0];
					uri.Port = hostPort.Length > 1 ? int.Parse(hostPort[1]) : 80;
					uri.Scheme = "http";
					request.RequestUri = uri.Uri;
				}
				HttpResponseMessage response = client.Send(request);
				if (!response.IsSuccessStatusCode)
				{
					failure = (int)response.StatusCode + " " + response.ReasonPhrase;
					return new byte[0];
				}
				return response.Content.ReadAsByteArrayAsync().Result;
			}
			catch (Exception e)
			{
				failure = (e is AggregateException ? e.InnerException : e).Message;
				return new byte[0];
			}
		}

		// Waits for the transfer so that a run does not depend on wall-clock timing.
		public bool isDone
		{
			get
			{
				if (remote && Time.frameCount - startFrame < TransferFrames)
					return false;
				task.Wait();
				return true;
			}
		}

		public float progress
		{
			get { return isDone ? 1f : (Time.frameCount - startFrame) / (float)TransferFrames; }
		}

		public string error
		{
			get { return isDone ? failure : null; }
		}

		public byte[] bytes
		{
			get { return task.Result; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); }
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (bundle == null && error == null)
					bundle = AssetBundle.FromBytes(bytes);
				return bundle;
			}
		}

		public void Dispose()
		{
		}
	}
}
