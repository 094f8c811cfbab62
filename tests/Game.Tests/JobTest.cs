using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine with its own persistentDataPath, and drives the game
/// through the player's commands, as a user would.
/// </summary>
public abstract class JobTest : IDisposable
{
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	protected readonly List<string> log = new List<string>();
	TcpListener server;
	readonly int port;

	// The game's static state as a fresh start of the app has it, restored before each test.
	static readonly List<KeyValuePair<FieldInfo, object>> freshStatics = typeof(GameData).Assembly.GetTypes()
		.Where(t => !t.IsGenericTypeDefinition)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		.Where(f => !f.IsLiteral && !f.IsInitOnly)
		.Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null))).ToList();

	protected JobTest()
	{
		foreach (var field in freshStatics)
		{
			field.Key.SetValue(null, field.Value);
		}
		// The dropped GameData's finaliser closes the static connection: let it run before this test opens its own.
		GC.Collect();
		GC.WaitForPendingFinalizers();
		Directory.CreateDirectory(dataPath);
		Engine.PersistentDataPathOverride = dataPath;
		Engine.Reset();
		Engine.Log = line => log.Add(line);
		// The game's download host goes to a loopback port, closed until a test serves it.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Environment.SetEnvironmentVariable("GAME_WWW_HOSTS", "downloads.example=127.0.0.1:" + port);
	}

	/// <summary>
	/// A stand-in for the download host on 127.0.0.1 until StopServer: each request's path goes to page,
	/// whose null answer is a 404. A plain socket, as HttpListener refuses the game's Host header.
	/// </summary>
	protected void Serve(Func<string, byte[]> page)
	{
		TcpListener listener = server = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Task.Run(() =>
		{
			while (true)
			{
				try
				{
					using (TcpClient client = listener.AcceptTcpClient())
					using (NetworkStream stream = client.GetStream())
					{
						StreamReader reader = new StreamReader(stream);
						byte[] body = page(reader.ReadLine().Split(' ')[1]);
						while (!string.IsNullOrEmpty(reader.ReadLine()))
						{
						}
						stream.Write(Encoding.ASCII.GetBytes((body != null ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") + "\r\nContent-Length: " + (body ?? new byte[0]).Length + "\r\nConnection: close\r\n\r\n"));
						stream.Write(body ?? new byte[0]);
					}
				}
				catch (Exception)
				{
					return;
				}
			}
		});
	}

	protected void StopServer()
	{
		if (server != null)
		{
			server.Stop();
			server = null;
		}
	}

	public virtual void Dispose()
	{
		StopServer();
		Environment.SetEnvironmentVariable("GAME_WWW_HOSTS", null);
		Engine.Reset();
		Environment.SetEnvironmentVariable("GAME_DEVICE_PERMISSIONS", null);
		Environment.SetEnvironmentVariable("GAME_DEVICE_FREE_BYTES", null);
		Environment.SetEnvironmentVariable("GAME_DEVICE_NETWORK", null);
		Directory.Delete(dataPath, true);
	}

	protected static void Run(params string[] commands)
	{
		foreach (string command in commands)
		{
			Host.Run(command);
		}
	}

	protected static string Scene
	{
		get { return Application.loadedLevelName; }
	}
}
