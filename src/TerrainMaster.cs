/*
 * Reshapes the ground and clears objects around the local player. Flatten spawns a grid of raise
 * pieces stepped along the player's facing, RemoveTerrain destroys Misc-category pieces in a
 * radius, and RemoveFlora destroys scene objects whose own or parent name contains one of a fixed
 * list of words.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BuildShare {
	public static class TerrainMaster {
		/// <summary>
		/// Radii are normalized in order: a non-positive one copies the other, each is capped at
		/// 80, and if still non-positive both become 1. E.g. (0, 5) becomes 5 by 5 and (-1, -1)
		/// becomes 1 by 1. The grid has one spawn per whole step below each float bound, so 2.5 by
		/// 2 gives 3 × 2 = 6 spawns, half a unit below the player.
		/// </summary>
		public static void Flatten(float radiusX, float radiusY) {
			if (radiusY <= 0f) {
				radiusY = radiusX;
			} else if (radiusX <= 0f) {
				radiusX = radiusY;
			}
			if (radiusX > 80f) {
				radiusX = 80f;
				Log.Warning("TM Flatten", "X Length Capped At 80");
			}
			if (radiusY > 80f) {
				radiusY = 80f;
				Log.Warning("TM Flatten", "Y Length Capped At 80");
			}
			if (radiusX <= 0f) {
				radiusX = 1f;
				radiusY = 1f;
				Log.Warning("TM Flatten", "Must Be Greater Than Zero");
			}
			Transform transform = Player.m_localPlayer.transform;
			Vector3 position = transform.position;
			Log.Message("Attempting To Flatten...");
			GameObject prefab = ZNetScene.instance.GetPrefab("raise");
			if (prefab == null || prefab.GetComponent<Piece>() == null) {
				Log.Warning("TM Flatten", "Flatten Creation Corrupted : Cancelling!");
				return;
			}
			TerrainModifier.SetTriggerOnPlaced(true);
			for (int i = 0; i < radiusX; i++) {
				for (int j = 0; j < radiusY; j++) {
					SpawnFloor(position + Vector3.down * 0.5f + transform.forward * i + transform.right * j, transform.rotation, prefab);
				}
			}
			TerrainModifier.SetTriggerOnPlaced(false);
			Log.Warning("TM Flatten", "Flatten Radius Required");
		}
		public static void SpawnFloor(Vector3 position, Quaternion rotation, GameObject piece) {
			try {
				Object.Instantiate<GameObject>(piece, position, rotation);
			} catch (Exception ex) {
				Log.Error("TM Flatten", ex);
			}
		}
		public static void RemoveTerrain(float radius) {
			List<Piece> list = new List<Piece>();
			Piece.GetAllPiecesInRadius(Player.m_localPlayer.transform.position, radius, list);
			foreach (Piece piece in list) {
				if (piece.m_category == Piece.PieceCategory.Misc) {
					ZNetScene.instance.Destroy(piece.gameObject);
				}
			}
		}
		public static void RemoveFlora(float radius) {
			Collider[] colliders = Physics.OverlapSphere(Player.m_localPlayer.transform.position, radius);
			List<string> keywords = new List<string> {
				"tree",
				"rock",
				"beech",
				"log",
				"birch",
				"ancient",
				"bush"
			};
			foreach (Collider collider in colliders) {
				GameObject gameObject = collider.gameObject;
				Transform parent = gameObject.transform.parent;
				GameObject parentObject = parent != null ? parent.gameObject : null;
				GameObject target = null;
				string parentName = parentObject != null ? parentObject.name.ToLower() : "";
				string objectName = gameObject.name.ToLower();
				// Names are compared in lower case. The object's own name wins and ends the
				// search; a parent match is a fallback, kept unless a later keyword matches the
				// object itself.
				foreach (string keyword in keywords) {
					if (objectName.Contains(keyword)) {
						target = gameObject;
						break;
					} else if (parentObject != null && parentName.Contains(keyword)) {
						target = parentObject;
					}
				}
				if (target != null) {
					try {
						ZNetScene.instance.Destroy(target);
					} catch (Exception ex) {
						Log.Error("RemoveFlora FAILED", ex);
					}
				}
			}
		}
	}
}
