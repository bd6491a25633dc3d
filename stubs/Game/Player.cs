// Stand-in for the game's player: not the game, only what the mod calls and the host example needs.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Player : MonoBehaviour {
	public static Player m_localPlayer;
	public long m_playerID;
	public float m_noiseRange;
	public readonly List<string> m_knownStations = new List<string>();

	/// <summary>
	/// Called when the player enters the world. Not inlined, so that a patch of it is always reached.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnSpawned() {
		// The game readies the player's view and inventory here; none of that is stood in.
	}
	public long GetPlayerID() {
		return m_playerID;
	}
	public void AddKnownStation(CraftingStation station) {
		if (!m_knownStations.Contains(station.m_name)) {
			m_knownStations.Add(station.m_name);
		}
	}
	public void AddNoise(float range) {
		m_noiseRange = Mathf.Max(m_noiseRange, range);
	}
}
