using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays in the example's world, built anew, with the player spawned and an empty working folder.
/// The mod is loaded once, as its patches stay for the process.
/// </summary>
public abstract class Play {
	private static readonly Lazy<bool> s_loaded = new Lazy<bool>(() => {
		Host.Load(new string[0]);
		return true;
	});
	private readonly StringWriter m_output = new StringWriter();
	protected const string Floor = "wood_floor(Clone)";

	protected Play() {
		Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
		Host.BuildWorld();
		_ = s_loaded.Value;
		System.Console.SetOut(m_output);
		Player.m_localPlayer.OnSpawned();
	}
	/// <summary>
	/// Lines as typed into the example; returns what they print.
	/// </summary>
	protected string Run(params string[] lines) {
		int start = m_output.GetStringBuilder().Length;
		foreach (string line in lines) {
			Host.Run(line);
		}
		return m_output.ToString().Substring(start);
	}
	protected string Printed => m_output.ToString();
	protected static GameObject[] Things(string name) {
		return Object.FindObjectsOfType<GameObject>().Where(o => o.name == name).ToArray();
	}
	protected static GameObject At(string name, float x, float y, float z) {
		return Things(name).SingleOrDefault(o => Vector3.Distance(o.transform.position, new Vector3(x, y, z)) < 0.01f);
	}
	protected static Color Emission(GameObject thing) {
		return thing.GetComponent<Renderer>().materials[0].GetColor("_EmissionColor");
	}
	protected static readonly Color Blue = new Color(0.25f, 0.25f, 0.7f, 0.9f);
	protected static readonly Color Green = new Color(0.25f, 0.7f, 0.25f, 0.7f);
}
