using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test launches the app as a new process would: every static of the game and the engine back to its
/// first value, the save folder the test's own (kept across the test's restarts), and the scene built by the
/// example's host. What the game logs is collected.
/// </summary>
public abstract class Launch : IDisposable
{
	protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "GameTests", Guid.NewGuid().ToString());
	private readonly StringWriter log = new StringWriter();
	private readonly TextWriter console = Console.Out;

	protected Launch()
	{
		Console.SetOut(log);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		if (Directory.Exists(SaveFolder))
		{
			Directory.Delete(SaveFolder, true);
		}
	}

	protected string Log
	{
		get { return log.ToString(); }
	}

	protected string SavedFile
	{
		get { return File.ReadAllText(Path.Combine(SaveFolder, "settings.txt")); }
	}

	/// <summary>A new process: statics reset, then the saved settings read back.</summary>
	protected void Restart()
	{
		foreach (var type in typeof(Engine).Assembly.GetTypes())
		{
			if (type.ContainsGenericParameters)
			{
				continue;
			}
			foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (!field.IsLiteral && !field.IsInitOnly)
				{
					field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
				}
			}
			if (type.TypeInitializer != null)
			{
				// Reflection no longer runs a static constructor twice; a call to it in IL does.
				var initializer = new DynamicMethod("initialize", null, Type.EmptyTypes, type.Module, true);
				var il = initializer.GetILGenerator();
				il.Emit(OpCodes.Call, type.TypeInitializer);
				il.Emit(OpCodes.Ret);
				initializer.Invoke(null, null);
			}
		}
		Application.persistentDataPath = SaveFolder;
		Database.Load();
	}

	protected void Start(string platform)
	{
		Restart();
		Program.Start(platform);
	}

	protected void AssertLoggedInOrder(params string[] lines)
	{
		int at = 0;
		foreach (var line in lines)
		{
			at = Log.IndexOf(line, at, StringComparison.Ordinal);
			Assert.True(at >= 0, "not logged in order: " + line);
		}
	}

	protected int Count(string text)
	{
		return Log.Split(text).Length - 1;
	}
}
