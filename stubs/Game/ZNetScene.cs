// Stand-in for the game's scene of networked objects and its prefabs: not the game, only what the mod calls and
// the host example needs.
using System.Collections.Generic;
using UnityEngine;

public class ZNetScene : MonoBehaviour {
	public static ZNetScene instance;
	public List<GameObject> m_prefabs = new List<GameObject>();

	/// <summary>
	/// Null when no prefab has that name.
	/// </summary>
	public GameObject GetPrefab(string name) {
		return m_prefabs.Find(prefab => prefab.name == name);
	}
	public void Destroy(GameObject go) {
		Object.Destroy(go);
	}
}

public class Game : MonoBehaviour {
	public static Game instance;
	public PlayerProfile m_profile;
	public PlayerProfile GetPlayerProfile() {
		return m_profile;
	}
}

public class PlayerProfile {
	private readonly string m_playerName;
	public PlayerProfile(string name) {
		m_playerName = name;
	}
	public string GetName() {
		return m_playerName;
	}
}
