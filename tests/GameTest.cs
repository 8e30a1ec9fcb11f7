using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a new engine, the game's static state as first loaded and the example's scenes; the FOG
// stand-in runs in-process on a loopback port when a test starts it.
public abstract class GameTest : IDisposable
{
	protected readonly StringWriter log = new StringWriter();
	readonly TextWriter console = Console.Out;
	FogServer server;

	protected GameTest()
	{
		Engine.Reset();
		foreach (Type type in typeof(TimeSaving).Assembly.GetTypes().Concat(typeof(FOG).Assembly.GetTypes()))
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
				field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
			if (type.TypeInitializer != null)
				type.TypeInitializer.Invoke(null, null);
		}
		Example.Register();
		Environment.SetEnvironmentVariable("WWW_HOST", null);
		Console.SetOut(log);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		if (server != null)
			server.Stop();
	}

	// Starts the FOG stand-in and points WWW at it; with a source value, the game's user is the one it names.
	protected void StartServer(string source = "")
	{
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		server = new FogServer(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/FogServer/users.json"));
		Environment.SetEnvironmentVariable("WWW_HOST", "127.0.0.1:" + port);
		Application.srcValue = source;
	}

	// Starts a FOG call and runs frames until its callback answers.
	protected static T Call<T>(Action<Action<T>> start)
	{
		T result = default(T);
		bool answered = false;
		start(r => { result = r; answered = true; });
		for (int i = 0; i < 5 && !answered; i++)
			Engine.Frame();
		Assert.True(answered);
		return result;
	}

	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			Engine.Frame();
	}

	// The load, then the new scene's first frame.
	protected static void Load(int level)
	{
		Application.LoadLevel(level);
		Frames(2);
	}

	// The rider's body touches the named object: "Finish" or "Ground".
	protected static void Touch(string name)
	{
		GameObject.Find("Body").SendMessage("OnTriggerEnter", GameObject.Find(name).GetComponent(typeof(Collider)));
		Frames(2);
	}

	protected static void Tap(float x, float y, TouchPhase phase)
	{
		Input.touches = new[] { new Touch { position = new Vector2(x, y), phase = phase } };
		Frames(1);
	}

	// The release, then one frame more.
	protected static void MouseUp(float x, float y)
	{
		Input.mousePosition = new Vector3(x, y, 0);
		Input.mouseButtonUp = true;
		Frames(2);
	}

	protected static T Find<T>(string name) where T : Component
	{
		return (T)GameObject.Find(name).GetComponent(typeof(T));
	}
}
