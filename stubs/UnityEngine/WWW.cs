// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm. A load runs on a background task:
// file:// urls are read from disk, http:// and https:// urls over HTTP (GET, or POST with a form).
// LoadFromCacheOrDownload keeps what it loaded by url and version. Not the real engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient sHttp = new HttpClient();
		// url -> (version, bytes) of what LoadFromCacheOrDownload loaded.
		static readonly Dictionary<string, KeyValuePair<int, byte[]>> sCache = new Dictionary<string, KeyValuePair<int, byte[]>>();
		static int sLoading;

		readonly string mUrl;
		volatile bool mDone;
		volatile float mProgress;
		string mError;
		byte[] mBytes;
		Dictionary<string, string> mResponseHeaders = new Dictionary<string, string>();
		AssetBundle mBundle;
		bool mBundleRead;
		bool mDisposed;

		/// <summary>Stand-in only: true while any WWW is still loading on its background task.</summary>
		internal static bool AnyLoading { get { return Volatile.Read(ref sLoading) > 0; } }

		public WWW(string url) : this(url, (byte[])null, null) { }

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			mUrl = url;
			Begin(() => Fetch(postData, headers), -1);
		}

		// Already loaded (from the cache).
		WWW(string url, byte[] cached, bool fromCache)
		{
			mUrl = url;
			mBytes = cached;
			mProgress = 1f;
			mDone = true;
		}

		WWW(string url, int cacheVersion)
		{
			mUrl = url;
			Begin(() => Fetch(null, null), cacheVersion);
		}

		/// <summary>
		/// The bundle at url: the copy kept for this url and version when there is one, else it is
		/// loaded and kept under that version (replacing another version's copy).
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			// Kept copies live in sCache in memory, for this process only, while the cache behind
			// Unity's LoadFromCacheOrDownload is kept on disk and survives restarts.
			lock (sCache)
			{
				KeyValuePair<int, byte[]> entry;
				if (sCache.TryGetValue(url, out entry) && entry.Key == version)
				{
					return new WWW(url, entry.Value, true);
				}
			}
			return new WWW(url, version);
		}

		/// <summary>
		/// The crc is ignored here. Unity compares a nonzero crc with the checksum of the
		/// downloaded content and fails the load when they differ.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return LoadFromCacheOrDownload(url, version); }

		void Begin(Action fetch, int cacheVersion)
		{
			Interlocked.Increment(ref sLoading);
			Task.Run(() =>
			{
				try
				{
					fetch();
					if (mError == null && cacheVersion >= 0)
					{
						lock (sCache) sCache[mUrl] = new KeyValuePair<int, byte[]>(cacheVersion, mBytes);
					}
				}
				catch (Exception e)
				{
					mError = e.Message;
				}
				finally
				{
					mProgress = 1f;
					mDone = true;
					Interlocked.Decrement(ref sLoading);
				}
			});
		}

		void Fetch(byte[] postData, Dictionary<string, string> headers)
		{
			string url = mUrl ?? "";
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path = url.Substring("file://".Length);
				if (!File.Exists(path))
				{
					string unescaped = Uri.UnescapeDataString(path);
					if (File.Exists(unescaped)) path = unescaped;
				}
				if (!File.Exists(path))
				{
					mError = "Couldn't open file " + path;
					return;
				}
				mBytes = File.ReadAllBytes(path);
			}
			else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				FetchHttp(url, postData, headers);
			}
			else
			{
				mError = "Unsupported URL: " + url;
			}
		}

		void FetchHttp(string url, byte[] postData, Dictionary<string, string> headers)
		{
			using (HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url))
			{
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
				}
				if (headers != null)
				{
					foreach (KeyValuePair<string, string> h in headers)
					{
						if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && request.Content != null)
						{
							request.Content.Headers.Remove("Content-Type");
							request.Content.Headers.TryAddWithoutValidation("Content-Type", h.Value);
						}
						else
						{
							request.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
				}
				using (HttpResponseMessage response = sHttp.SendAsync(request, HttpCompletionOption.ResponseHeadersRead).GetAwaiter().GetResult())
				{
					Dictionary<string, string> responseHeaders = new Dictionary<string, string>();
					responseHeaders["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (var h in response.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					foreach (var h in response.Content.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					mResponseHeaders = responseHeaders;

					long? total = response.Content.Headers.ContentLength;
					using (Stream stream = response.Content.ReadAsStreamAsync().GetAwaiter().GetResult())
					using (MemoryStream body = new MemoryStream())
					{
						byte[] buffer = new byte[81920];
						int read;
						while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
						{
							body.Write(buffer, 0, read);
							if (total.HasValue && total.Value > 0) mProgress = Math.Min(0.99f, (float)body.Length / total.Value);
						}
						mBytes = body.ToArray();
					}
					if ((int)response.StatusCode >= 400)
					{
						mError = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
		}

		public string url { get { return mUrl; } }
		public bool isDone { get { return mDone; } }
		public float progress { get { return mDone ? 1f : mProgress; } }

		/// <summary>Null on success; the failure otherwise.</summary>
		public string error { get { return mDone ? mError : null; } }

		public Dictionary<string, string> responseHeaders { get { return mDone ? mResponseHeaders : new Dictionary<string, string>(); } }

		public byte[] bytes
		{
			get
			{
				if (mDisposed) throw new ObjectDisposedException("WWW", "WWW was already disposed");
				return mDone && mBytes != null ? mBytes : new byte[0];
			}
		}

		public string text
		{
			get
			{
				byte[] data = bytes;
				string s = Encoding.UTF8.GetString(data);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		/// <summary>
		/// A new texture decoded from the bytes (PNG or JPEG) at each call, as in Unity; data that is
		/// not an image gives Unity's small 8x8 stand-in image.
		/// </summary>
		public Texture2D texture
		{
			get
			{
				Texture2D tex = mDone ? Texture2D.Decode(bytes) : null;
				return tex ?? new Texture2D(8, 8);
			}
		}

		/// <summary>The bundle read from the bytes (one per WWW); null until done, on error or when the bytes are not a bundle.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (!mDone || mError != null || mDisposed) return mBundle;
				if (!mBundleRead)
				{
					mBundleRead = true;
					mBundle = AssetBundle.FromBytes(mBytes, mUrl);
				}
				return mBundle;
			}
		}

		/// <summary>
		/// This Dispose only marks the object and drops the bytes, and the background load keeps
		/// running; Unity's Dispose aborts a download that is still in progress.
		/// </summary>
		public void Dispose()
		{
			mDisposed = true;
			mBytes = null;
		}
	}

	/// <summary>Form fields for a POST: url-encoded, or multipart once binary data is added.</summary>
	public sealed class WWWForm
	{
		sealed class Field
		{
			public string name;
			public byte[] data;
			public string fileName;
			public string mimeType;
		}

		readonly List<Field> mFields = new List<Field>();
		bool mMultipart;
		readonly string mBoundary = "stand-in-" + Guid.NewGuid().ToString("N");

		public void AddField(string fieldName, string value)
		{
			mFields.Add(new Field { name = fieldName, data = Encoding.UTF8.GetBytes(value ?? "") });
		}

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			mMultipart = true;
			mFields.Add(new Field
			{
				name = fieldName,
				data = contents ?? new byte[0],
				fileName = fileName ?? "file.dat",
				mimeType = mimeType ?? "application/octet-stream",
			});
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = mMultipart ? "multipart/form-data; boundary=" + mBoundary : "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				if (!mMultipart)
				{
					StringBuilder sb = new StringBuilder();
					foreach (Field f in mFields)
					{
						if (sb.Length > 0) sb.Append('&');
						sb.Append(Uri.EscapeDataString(f.name)).Append('=').Append(Uri.EscapeDataString(Encoding.UTF8.GetString(f.data)));
					}
					return Encoding.UTF8.GetBytes(sb.ToString());
				}
				using (MemoryStream ms = new MemoryStream())
				{
					foreach (Field f in mFields)
					{
						string head = "--" + mBoundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"";
						if (f.fileName != null) head += "; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.mimeType;
						else head += "\r\nContent-Type: text/plain; charset=\"utf-8\"";
						head += "\r\n\r\n";
						Write(ms, head);
						ms.Write(f.data, 0, f.data.Length);
						Write(ms, "\r\n");
					}
					Write(ms, "--" + mBoundary + "--\r\n");
					return ms.ToArray();
				}
			}
		}

		static void Write(MemoryStream ms, string s)
		{
			byte[] b = Encoding.UTF8.GetBytes(s);
			ms.Write(b, 0, b.Length);
		}
	}
}
