// Stand-in for the game's servers: the content server (res.gameres.example), the game's web
// service (api.gameres.example) and its time server (time.gameres.example), in one small HTTP
// server on 127.0.0.1. The game's URLs keep their hosts; clients reach this server as their HTTP
// proxy (http_proxy=http://127.0.0.1:PORT), so each request arrives with its original host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServer
{
	/// <summary>
	/// A running server. Start it with Server.Start, stop it with Stop or Dispose.
	/// </summary>
	public sealed class Server : IDisposable
	{
		public const string ContentHost = "res.gameres.example";
		public const string ApiHost = "api.gameres.example";
		public const string TimeHost = "time.gameres.example";

		WebApplication _app;
		readonly TextWriter _log;

		public int Port { get; private set; }
		public string ContentDir { get; private set; }
		/// <summary>UTC moment of the start; the event schedule is relative to it.</summary>
		public DateTime StartTime { get; private set; }
		public Settings Settings { get; private set; }

		internal ContentService Content { get; private set; }
		internal WebService Web { get; private set; }
		internal TimeService Time { get; private set; }

		Server(string contentDir, IDictionary<string, string> settings, TextWriter log)
		{
			ContentDir = Path.GetFullPath(contentDir);
			Settings = new Settings(settings);
			StartTime = DateTime.UtcNow;
			_log = log;
			Content = new ContentService(this);
			Web = new WebService(this);
			Time = new TimeService(this);
		}

		/// <summary>
		/// Starts listening on 127.0.0.1:port (0 picks a free port; see Port). settings override the
		/// environment variables of the same names (GAMESERVER_*). log, if given, gets one line per
		/// request.
		/// </summary>
		public static Server Start(int port, string contentDir, IDictionary<string, string> settings, TextWriter log)
		{
			var server = new Server(contentDir, settings, log);
			var builder = WebApplication.CreateSlimBuilder();
			builder.Logging.ClearProviders();
			builder.Services.AddSingleton<IHostLifetime, QuietLifetime>();
			builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, port));
			var app = builder.Build();
			app.Run(server.Handle);
			app.StartAsync().GetAwaiter().GetResult();
			server._app = app;
			var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
			server.Port = new Uri(address).Port;
			return server;
		}

		public void Stop()
		{
			var app = Interlocked.Exchange(ref _app, null);
			if (app == null) return;
			app.StopAsync().GetAwaiter().GetResult();
			app.DisposeAsync().AsTask().GetAwaiter().GetResult();
		}

		public void Dispose()
		{
			Stop();
		}

		async Task Handle(HttpContext ctx)
		{
			var host = ctx.Request.Host.Host.ToLowerInvariant();
			var path = ctx.Request.Path.Value ?? "/";
			var baseUrl = "http://" + ctx.Request.Host.Value;
			var p = await Params.Read(ctx.Request);
			Reply reply = null;
			try
			{
				if (host == ContentHost) reply = Content.Handle(path, p, baseUrl);
				else if (host == ApiHost) reply = Web.Handle(path, p, baseUrl);
				else if (host == TimeHost) reply = Time.Handle(path, p);
			}
			catch (Exception ex)
			{
				reply = Reply.Json(new Dictionary<string, object> { { "status", "err" }, { "err", ex.Message } }, 500);
			}
			if (reply == null) reply = new Reply(404, "text/plain", Encoding.ASCII.GetBytes("not found"));
			if (_log != null)
			{
				lock (_log) _log.WriteLine("{0} {1}{2}{3} -> {4}", ctx.Request.Method, host, path, ctx.Request.QueryString, reply.Status);
			}
			ctx.Response.StatusCode = reply.Status;
			ctx.Response.ContentType = reply.ContentType;
			ctx.Response.ContentLength = reply.Body.Length;
			await ctx.Response.Body.WriteAsync(reply.Body, 0, reply.Body.Length);
		}

		/// <summary>
		/// The content folder 002_Alvanix/Bundles, looked for upward from the program and from the
		/// current directory.
		/// </summary>
		public static string FindContentDir()
		{
			foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			{
				for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					var candidate = Path.Combine(dir.FullName, "002_Alvanix", "Bundles");
					if (Directory.Exists(candidate)) return candidate;
				}
			}
			return Path.Combine(Directory.GetCurrentDirectory(), "002_Alvanix", "Bundles");
		}

		/// <summary>Leaves Ctrl+C and SIGTERM to the owner (the console Main or the test host).</summary>
		sealed class QuietLifetime : IHostLifetime
		{
			public Task WaitForStartAsync(CancellationToken cancellationToken) { return Task.CompletedTask; }
			public Task StopAsync(CancellationToken cancellationToken) { return Task.CompletedTask; }
		}
	}

	/// <summary>One answer: status, content type and bytes.</summary>
	sealed class Reply
	{
		static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public readonly int Status;
		public readonly string ContentType;
		public readonly byte[] Body;

		public Reply(int status, string contentType, byte[] body)
		{
			Status = status;
			ContentType = contentType;
			Body = body;
		}

		public static Reply Json(object value, int status = 200)
		{
			return new Reply(status, "application/json; charset=utf-8", JsonSerializer.SerializeToUtf8Bytes(value, s_json));
		}

		public static Reply Ok(Dictionary<string, object> values)
		{
			values["status"] = "OK";
			return Json(values);
		}

		/// <summary>A refusal the game reads: status "err" and an "err" key.</summary>
		public static Reply Err(string message)
		{
			return Json(new Dictionary<string, object> { { "status", "err" }, { "err", message } });
		}
	}

	/// <summary>
	/// Query and form-body parameters (application/x-www-form-urlencoded, %XX and '+'), the body
	/// winning over the query.
	/// </summary>
	sealed class Params
	{
		readonly Dictionary<string, byte[]> _values = new Dictionary<string, byte[]>();

		public static async Task<Params> Read(HttpRequest request)
		{
			var p = new Params();
			var query = request.QueryString.HasValue ? request.QueryString.Value.TrimStart('?') : "";
			p.Parse(query);
			using (var ms = new MemoryStream())
			{
				await request.Body.CopyToAsync(ms);
				p.Parse(Encoding.ASCII.GetString(ms.ToArray()));
			}
			return p;
		}

		void Parse(string s)
		{
			foreach (var pair in s.Split('&'))
			{
				if (pair.Length == 0) continue;
				int eq = pair.IndexOf('=');
				var key = Encoding.UTF8.GetString(Decode(eq < 0 ? pair : pair.Substring(0, eq)));
				_values[key] = Decode(eq < 0 ? "" : pair.Substring(eq + 1));
			}
		}

		static byte[] Decode(string s)
		{
			var bytes = new List<byte>(s.Length);
			for (int i = 0; i < s.Length; ++i)
			{
				char c = s[i];
				int hi, lo;
				if (c == '%' && i + 2 < s.Length && (hi = Hex(s[i + 1])) >= 0 && (lo = Hex(s[i + 2])) >= 0)
				{
					bytes.Add((byte)(hi * 16 + lo));
					i += 2;
				}
				else if (c == '+') bytes.Add((byte)' ');
				else bytes.AddRange(Encoding.UTF8.GetBytes(c.ToString()));
			}
			return bytes.ToArray();
		}

		static int Hex(char c)
		{
			if (c >= '0' && c <= '9') return c - '0';
			if (c >= 'a' && c <= 'f') return c - 'a' + 10;
			if (c >= 'A' && c <= 'F') return c - 'A' + 10;
			return -1;
		}

		public string Get(string name)
		{
			byte[] v;
			return _values.TryGetValue(name, out v) ? Encoding.UTF8.GetString(v) : null;
		}

		public byte[] GetBytes(string name)
		{
			byte[] v;
			return _values.TryGetValue(name, out v) ? v : null;
		}

		public long? GetLong(string name)
		{
			long n;
			return long.TryParse(Get(name), out n) ? n : (long?)null;
		}
	}
}
