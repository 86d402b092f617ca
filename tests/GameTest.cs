using Example;
using Norvelix.Core;
using Norvelix.Monetization;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a new process would: the stand-ins' state cleared, the game built by the example
/// with a save folder of its own, and what the stand-ins print caught.
/// </summary>
public abstract class GameTest : IDisposable {
	private readonly TextWriter m_stdout = Console.Out;
	protected readonly string Save = Path.Combine(Path.GetTempPath(), "pretend-test-" + Guid.NewGuid());
	protected StringWriter Out = new StringWriter();
	protected Game Game;

	protected GameTest() {
		Console.SetOut(Out);
		NewProcess();
	}

	/// <summary>Clears the static state that a new process would not have, then builds the game.</summary>
	protected void NewProcess() {
		foreach (Type type in typeof(GameObject).Assembly.GetTypes().Append(typeof(UnityStoreAdapter)).Where(x => !x.ContainsGenericParameters)) {
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(x => !x.IsLiteral && !x.IsInitOnly)) {
				Type t = field.FieldType;
				field.SetValue(null, t.IsValueType || (t.IsGenericType && !t.IsSubclassOf(typeof(Delegate))) ? Activator.CreateInstance(t) : null);
			}
		}
		Game = new Game(Save);
	}

	protected void Start() {
		Game.Start();
		Game.Frame();
	}

	protected T Sys<T>() where T : class => Game.Engine.GetComponent<CavEngine>().GetSystem<T>();
	protected string Run(string line) => Game.Run(line);
	protected string Text(string name) => Game.Find(name).GetComponent<Text>().text;
	protected bool Active(string name) => Game.Find(name).activeInHierarchy;
	protected int Printed(string line) => Out.ToString().Split('\n').Count(x => x.TrimEnd() == line);

	public void Dispose() {
		Console.SetOut(m_stdout);
		if (Directory.Exists(Save)) {
			Directory.Delete(Save, true);
		}
	}
}
