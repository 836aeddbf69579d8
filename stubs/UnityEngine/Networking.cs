// Stand-in for Unity's networking: UnityWebRequest does real HTTP through HttpClient and completes
// inside Send(), so simulated time stays repeatable; WWW reads file:// URLs.
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class DownloadHandler : IDisposable
	{
		public byte[] data { get; protected set; }
		public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data);
		internal virtual void Receive(byte[] bytes) { data = bytes; }
		public void Dispose() { }
	}

	public class DownloadHandlerBuffer : DownloadHandler { }

	public abstract class DownloadHandlerScript : DownloadHandler
	{
		private byte[] buffer;
		protected DownloadHandlerScript(byte[] preallocatedBuffer) { buffer = preallocatedBuffer; }
		protected virtual bool ReceiveData(byte[] data, int dataLength) => true;
		protected virtual void CompleteContent() { }
		internal override void Receive(byte[] bytes) {
			for (int i = 0; i < bytes.Length; i += buffer.Length) {
				int n = Math.Min(buffer.Length, bytes.Length - i);
				Array.Copy(bytes, i, buffer, 0, n);
				if (!ReceiveData(buffer, n)) break;
			}
			CompleteContent();
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation { }

	public class UnityWebRequest : IDisposable
	{
		public const string kHttpVerbGET = "GET";
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public string url, method;
		public DownloadHandler downloadHandler;
		public string error { get; private set; }
		public bool isNetworkError { get; private set; }
		public bool isHttpError { get; private set; }
		public bool isDone { get; private set; }
		public long responseCode { get; private set; }
		public float downloadProgress { get; private set; }

		public UnityWebRequest(string url) : this(url, kHttpVerbGET) { }
		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

		public UnityWebRequestAsyncOperation Send() {
			try {
				using (HttpResponseMessage r = client.Send(new HttpRequestMessage(new HttpMethod(method), url))) {
					responseCode = (long)r.StatusCode;
					byte[] body = r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					// On a status of 400 or more the body never reaches the download handler,
					// unlike Unity, where the handler still gets the error response's body.
					if (responseCode >= 400) {
						isHttpError = true;
						error = "HTTP/1.1 " + responseCode + " " + r.ReasonPhrase;
					} else {
						downloadHandler?.Receive(body);
					}
				}
			} catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is IOException || e is UriFormatException || e is InvalidOperationException) {
				isNetworkError = true;
				error = "Cannot connect to destination host";
			}
			isDone = true;
			downloadProgress = 1f;
			return new UnityWebRequestAsyncOperation();
		}

		public void Dispose() { downloadHandler?.Dispose(); }
	}
}

namespace UnityEngine
{
	public class WWW : IEnumerator, IDisposable
	{
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public string text => bytes == null ? null : System.Text.Encoding.UTF8.GetString(bytes);
		public bool isDone => true;

		public WWW(string url) {
			try {
				// Every URL is read as a local file through its LocalPath and is never fetched
				// over the network, as Unity's WWW would.
				bytes = File.ReadAllBytes(new Uri(url).LocalPath);
			} catch (Exception e) {
				error = e.Message;
				bytes = new byte[0];
			}
		}

		public object Current => null;
		public bool MoveNext() => false;
		public void Reset() { }
		public void Dispose() { }
	}
}
