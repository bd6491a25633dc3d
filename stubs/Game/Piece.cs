// Stand-in for the game's building pieces and the parts on them: not the game, only what the mod calls and
// the host example needs.
using System.Collections.Generic;
using UnityEngine;

public class Piece : MonoBehaviour {
	public enum PieceCategory {
		Misc,
		Crafting,
		Building,
		Furniture
	}
	public PieceCategory m_category;
	public long m_creator;

	public static void GetAllPiecesInRadius(Vector3 p, float radius, List<Piece> pieces) {
		foreach (Piece piece in Object.FindObjectsOfType<Piece>()) {
			if (Vector3.Distance(piece.transform.position, p) < radius) {
				pieces.Add(piece);
			}
		}
	}
	public bool IsCreator() {
		return m_creator == Player.m_localPlayer.GetPlayerID();
	}
	public void SetCreator(long uid) {
		m_creator = uid;
	}
	public List<Collider> GetAllColliders() {
		return new List<Collider>(GetComponentsInChildren<Collider>());
	}
}

/// <summary>
/// A flag set true wears the piece down when it lacks support, or a roof.
/// </summary>
public class WearNTear : MonoBehaviour {
	public bool m_noRoofWear = true;
	public bool m_noSupportWear = true;
	public bool m_placed;
	public void OnPlaced() {
		m_placed = true;
	}
}

public class TerrainModifier : MonoBehaviour {
	public static bool m_triggerOnPlaced;
	public static void SetTriggerOnPlaced(bool trigger) {
		m_triggerOnPlaced = trigger;
	}
}

public class PrivateArea : MonoBehaviour {
	public string m_owner = "";
	public void Setup(string name) {
		m_owner = name;
	}
}

public class CraftingStation : MonoBehaviour {
	public string m_name = "";
}

public class Fireplace : MonoBehaviour {
}
