// Stand-in for the asset-bundle server: serves a folder over HTTP on 127.0.0.1 at the port it is
// given. A file answers 200 with its bytes, a missing one 404, "/" 200 (the connectivity check).
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

public class BundleServer : IDisposable
{
	private readonly HttpListener listener = new HttpListener();
	private readonly string folder;

	public BundleServer(string folder, int port) {
		this.folder = Path.GetFullPath(folder);
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Task.Run(Serve);
	}

	private async Task Serve() {
		while (listener.IsListening) {
			HttpListenerContext context;
			try {
				context = await listener.GetContextAsync();
			} catch (Exception) {
				return;
			}
			string path = Path.GetFullPath(Path.Combine(folder, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/')));
			using (HttpListenerResponse response = context.Response) {
				if (context.Request.Url.AbsolutePath == "/") {
					response.StatusCode = 200;
				} else if (path.StartsWith(folder + Path.DirectorySeparatorChar) && File.Exists(path)) {
					byte[] bytes = File.ReadAllBytes(path);
					response.StatusCode = 200;
					response.ContentLength64 = bytes.Length;
					response.OutputStream.Write(bytes, 0, bytes.Length);
				} else {
					response.StatusCode = 404;
				}
				Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + response.StatusCode);
			}
		}
	}

	public void Dispose() => listener.Close();

	public static void Main(string[] args) {
		int port = 0;
		if (args.Length != 2 || !int.TryParse(args[1], out port)) {
			Console.Error.WriteLine("usage: BundleServer FOLDER PORT");
			Environment.Exit(2);
		}
		using (new BundleServer(args[0], port)) {
			Console.WriteLine("Serving " + Path.GetFullPath(args[0]) + " on http://127.0.0.1:" + port + "/");
			new System.Threading.ManualResetEvent(false).WaitOne();
		}
	}
}
