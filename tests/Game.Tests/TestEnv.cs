using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Shared fixture: each test starts on a fresh engine, an empty save folder and no game singletons.
public static class TestEnv
{
	static string mServerUrl;

	public static void Fresh()
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		EngineHost.Reset();
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		PlayerPrefs.DeleteAll();
		foreach (Type type in typeof(csPlayerSecure).Assembly.GetTypes())
		{
			if (type.IsGenericTypeDefinition)
				continue;
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (field.FieldType == type && !field.IsInitOnly && !field.IsLiteral)
					field.SetValue(null, null);
			}
		}
	}

	// Starts the game server stand-in in this process once, and points the game's calls at it.
	public static string StartServer()
	{
		if (mServerUrl == null)
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			mServerUrl = "http://127.0.0.1:" + port;
			GameServer.Program.Start(mServerUrl);
		}
		Environment.SetEnvironmentVariable("GAME_SERVER", mServerUrl);
		return mServerUrl;
	}
}
