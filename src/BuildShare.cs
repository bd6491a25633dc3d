/*
 * Saves, lists, previews and places builds stored as .vbuild text files in the build directory
 * given by Init. SaveBuild writes one line per piece near a center point. Build and PreBuild read
 * those lines back, stage each piece as a marker under a temporary root, turn and move the root as
 * one, then spawn real pieces or tinted ghost copies at the markers. Shared state lives on
 * Init.instance: prebuilds, parent and m_inPrebuild for the preview, mostRecent for undo, and
 * savePoint for the center. Emission tinting highlights pieces in a radius and is cleared before
 * each save, build or preview.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BuildShare {
	public static class BuildShare {
		/// <summary>
		/// Name and percentage from the last PreBuild call, reused by UpdatePreBuild to redraw the
		/// preview at a new spot; the name is stored as passed, before any extension is appended.
		/// </summary>
		private static string prebuildName;
		private static float prebuildPerc;
		/// <summary>
		/// Lists .vbuild files at the top level of the build directory. With format true each entry
		/// is numbered and printed, e.g. "1. house.vbuild". A read error or an empty directory
		/// returns a one-element list holding an empty string, so the result is not empty in those
		/// cases.
		/// </summary>
		public static List<string> GetBuilds(bool format) {
			Init.instance.BuildShare();
			string buildDirectory = Init.instance.GetBuildDirectory();
			int number = 1;
			List<string> names = new List<string>();
			List<string> list = new List<string>{
				""
			};
			string[] files;
			try {
				files = Directory.GetFiles(buildDirectory, "*.vbuild", SearchOption.TopDirectoryOnly);
			} catch (Exception ex) {
				Log.Error("Can Not Read Directory: " + buildDirectory, ex);
				return list;
			}

			if (files.Length == 0) {
				Log.Warning("No Builds Found in Directory: ", buildDirectory);
				return list;
			}

			if (format) {
				Log.Message("\n[*]Builds Available:[*]");
				foreach (string file in files) {
					if (!file.Equals("")) {
						Log.Message(number.ToString() + ". " + Path.GetFileName(file));
						names.Add(number.ToString() + ". " + Path.GetFileName(file));
						number++;
					}
				}
			} else {
				foreach (string file in files) {
					if (!file.Equals("")) {
						names.Add(Path.GetFileName(file));
					}
				}
			}
			return names;
		}
		public static void SaveBuild(float radius, string buildName, bool saveLandscape) {
			SaveBuild(radius, buildName, saveLandscape, Player.m_localPlayer.transform.position);
		}
		public static void SaveBuild(float radius, string buildName) {
			SaveBuild(radius, buildName, false, Player.m_localPlayer.transform.position);
		}

		/// <summary>
		/// Writes pieces within radius of centerPoint, one per line: prefab name, rotation as x y z
		/// w, then position offset from centerPoint as dx dy dz, separated by single spaces. An
		/// existing file with the same name is not overwritten; the call logs a warning and
		/// returns.
		/// </summary>
		public static void SaveBuild(float radius, string name, bool saveLandscape, Vector3 centerPoint) {
			UnDrawRadius();
			List<string> banlist = new List<string>();
			banlist.Add("collider");
			banlist.Add("Collider");
			string buildPath = name;
			Init.instance.BuildShare();
			string buildDirectory = Init.instance.GetBuildDirectory();
			Init.instance.BuildShare();
			if (!buildPath.EndsWith(".vbuild")) {
				buildPath += ".vbuild";
			}
			// Directory and file name are joined by plain concatenation, so the build directory
			// string has to end with a separator.
			if (File.Exists(buildDirectory + buildPath)) {
				Log.Warning("Name [" + buildPath + "] already taken", "Delete Build File or Change Save Name!");
				return;
			}
			List<Piece> list = new List<Piece>();
			Piece.GetAllPiecesInRadius(centerPoint, radius, list);
			try {
				using (TextWriter writer = File.CreateText(buildDirectory + buildPath)) {
					foreach (Piece piece in list) {
						// Misc-category pieces count as landscape and are dropped unless
						// saveLandscape is set; pieces with a Fireplace are kept either way.
						if (piece.m_category == Piece.PieceCategory.Misc && !saveLandscape && piece.gameObject.GetComponent<Fireplace>() == null) {
							continue;
						}
						// Keeps the text before the first '(', so an instance named
						// "wood_wall(Clone)" is saved as "wood_wall", the name Build later passes
						// to GetPrefab.
						string pieceName = piece.name.Split(new char[] {
							'('
						})[0];
						if (!banlist.Contains(pieceName)) {
							Vector3 position = piece.transform.position;
							float dx = position.x - centerPoint.x;
							float dy = position.y - centerPoint.y;
							float dz = position.z - centerPoint.z;
							Quaternion rotation = piece.transform.rotation;
							float x = rotation.x;
							float y = rotation.y;
							float z = rotation.z;
							float w = rotation.w;
							// Numbers use the current culture's decimal separator, drop leading
							// zeros and keep at most six decimals, e.g. 0.5 is written as ".5" or
							// ",5". A zero becomes an empty field; Split on one space keeps empty
							// entries, so field positions stay aligned and AdvancedParse reads it
							// back as 0.
							writer.WriteLine(pieceName + " " + x.ToString("##.######") + " " + y.ToString("##.######") + " " + z.ToString("##.######") + " " + w.ToString("##.######") + " " + dx.ToString("##.######") + " " + dy.ToString("##.######") + " " + dz.ToString("##.######"));
						}
					}

					writer.Flush();
				}
				Log.Message("Build: " + buildPath + " saved to " + buildDirectory + "\nSaving Landscape: " + saveLandscape.ToString());
			} catch (Exception ex) {
				Log.Error("Save Build", ex);
			}
		}
		/// <summary>
		/// Places the named build for real. Offsets in the file are applied from the player's
		/// current position, then rotY turns everything about the staging root's Y axis and
		/// offset_loc shifts it. The spawned objects replace Init.instance.mostRecent, which
		/// RemoveRecentProps undoes.
		/// </summary>
		public static void Build(string buildName, Vector3 offset_loc, float rotY) {
			Stopwatch stopwatch = Stopwatch.StartNew();
			BuildShare.StopPreBuild();
			Init.instance.BuildShare();
			string directory = Init.instance.GetBuildDirectory();
			BuildShare.UnDrawRadius();
			if (!buildName.EndsWith(".vbuild")) {
				buildName += ".vbuild";
			}
			if (!File.Exists(directory + buildName)) {
				Log.Warning("You Do Not A Have Build By The Name: ", buildName);
			} else {
				// Checks whether this culture formats floats with a comma, so AdvancedParse knows
				// the local separator.
				bool commaDecimal = Player.m_localPlayer.transform.position.x.ToString().Contains(",");
				string[] lines = File.ReadAllLines(directory + buildName);
				bool canWear = Init.instance.m_canWear;
				Transform transform = Player.m_localPlayer.transform;
				Vector3 position = transform.position;
				// Staging root: a wood_floor copy created under the player, stripped of colliders,
				// then detached while keeping its world pose.
				GameObject root = Object.Instantiate<GameObject>(ZNetScene.instance.GetPrefab("wood_floor"), transform);
				Object.Destroy(root.GetComponent<Collider>());
				Collider[] colliders = root.GetComponentsInChildren<Collider>();
				for (int i = 0; i < colliders.Length; i++) {
					colliders[i].enabled = false;
				}
				root.transform.SetParent(null);
				List<Transform> targets = new List<Transform>();
				List<GameObject> prefabs = new List<GameObject>();
				for (int j = 0; j < lines.Length; j++) {
					string line = lines[j];
					Log.Message("Line[" + j.ToString() + "]: " + line);
					string[] parts = line.Split(new char[] {
						' '
					});
					// A line with too few fields throws on its parts index and is logged and
					// skipped here; unparseable numbers do not throw but come back as 0.
					try {
						Log.Message("PreRot: " + parts[1] + ", " + parts[2] + ", " + parts[3] + ", " + parts[4]);
						float x = Utilities.AdvancedParse(parts[1], commaDecimal);
						float y = Utilities.AdvancedParse(parts[2], commaDecimal);
						float z = Utilities.AdvancedParse(parts[3], commaDecimal);
						float w = Utilities.AdvancedParse(parts[4], commaDecimal);
						float offsetX = Utilities.AdvancedParse(parts[5], commaDecimal);
						float offsetY = Utilities.AdvancedParse(parts[6], commaDecimal);
						float offsetZ = Utilities.AdvancedParse(parts[7], commaDecimal);
						Log.Message("BuildRot: " + x.ToString() + ", " + y.ToString() + ", " + z.ToString() + ", " + w.ToString());
						GameObject prefab = ZNetScene.instance.GetPrefab(parts[0]);
						if (prefab == null) {
							Log.Message("<ERR> Unable to find the asset: " + parts[0]);
						} else {
							// prefabs and targets are only added together, so index k in the
							// placement loop pairs each prefab with its own marker.
							prefabs.Add(prefab);
							Quaternion rotation = new Quaternion(x, y, z, w);
							Vector3 offset = new Vector3(offsetX, offsetY, offsetZ);
							GameObject marker = new GameObject();
							marker.transform.position = position + offset;
							marker.transform.rotation = rotation;
							targets.Add(marker.transform);
							marker.transform.SetParent(root.transform);
						}
					} catch (Exception ex) {
						Log.Error("Invalid Object : " + line, ex);
					}
				}
				// Rotating the root carries every child marker around the root's pivot before
				// offset_loc moves them all; only the markers' world poses are read afterwards.
				float newY = root.transform.eulerAngles.y + rotY;
				root.transform.eulerAngles = new Vector3(root.transform.eulerAngles.x, newY, root.transform.eulerAngles.z);
				root.transform.position += offset_loc;
				Init.instance.mostRecent.Clear();
				for (int k = 0; k < targets.Count; k++) {
					// These flags are set on the prefab before Instantiate so the new copy carries
					// them; the prefab keeps the values afterwards.
					WearNTear wearNTear = prefabs[k].GetComponent<WearNTear>();
					if (wearNTear) {
						wearNTear.m_noSupportWear = canWear;
						wearNTear.m_noRoofWear = canWear;
					}
					// The trigger is switched on only around this one Instantiate and off right
					// after.
					TerrainModifier.SetTriggerOnPlaced(true);
					GameObject placed = Object.Instantiate<GameObject>(prefabs[k], targets[k].position, targets[k].rotation);
					TerrainModifier.SetTriggerOnPlaced(false);
					wearNTear = placed.GetComponent<WearNTear>();
					Init.instance.mostRecent.Add(placed);
					CraftingStation station = placed.GetComponentInChildren<CraftingStation>();
					if (station) {
						Player.m_localPlayer.AddKnownStation(station);
					}
					Piece piece = placed.GetComponent<Piece>();
					if (piece) {
						piece.SetCreator(Player.m_localPlayer.GetPlayerID());
					}
					PrivateArea privateArea = placed.GetComponent<PrivateArea>();
					if (privateArea) {
						privateArea.Setup(Game.instance.GetPlayerProfile().GetName());
					}
					if (wearNTear) {
						wearNTear.OnPlaced();
					}
				}
				targets.Clear();
				prefabs.Clear();
				// Destroying the root also destroys every marker parented to it.
				ZNetScene.instance.Destroy(root);
				stopwatch.Stop();
				Log.Message("Build: " + buildName + ", took " + stopwatch.ElapsedMilliseconds.ToString() + "(ms) to complete.");
				Player.m_localPlayer.AddNoise(50f);
			}
		}
		/// <summary>
		/// Tears down the preview: destroys each ghost, clears the list, resets the flag and
		/// destroys the staging root. Does nothing when no preview is active.
		/// </summary>
		public static void StopPreBuild() {
			if (Init.instance.m_inPrebuild) {
				foreach (GameObject gameObject in Init.instance.prebuilds) {
					ZNetScene.instance.Destroy(gameObject);
				}
				Init.instance.prebuilds.Clear();
				Init.instance.m_inPrebuild = false;
				ZNetScene.instance.Destroy(Init.instance.parent);
			}
		}

		/// <summary>
		/// Redraws the active preview at pos and rotY by stopping it and running PreBuild again
		/// with the stored name and percentage, rereading the file each time.
		/// </summary>
		public static void UpdatePreBuild(Vector3 pos, float rotY) {
			if ((Init.instance.m_inPrebuild) && Init.instance.parent != null) {
				BuildShare.StopPreBuild();
				BuildShare.PreBuild(prebuildName, pos, rotY, prebuildPerc);
			}
		}
		public static void PreBuild(string buildName, Vector3 offset_loc, float rotY, float percentage) {
			prebuildName = buildName;
			prebuildPerc = percentage;
			Stopwatch stopwatch = Stopwatch.StartNew();
			BuildShare.StopPreBuild();
			string directory = Init.instance.GetBuildDirectory();
			Init.instance.BuildShare();
			BuildShare.UnDrawRadius();
			if (!buildName.EndsWith(".vbuild")) {
				buildName += ".vbuild";
			}
			if (!File.Exists(directory + buildName)) {
				Log.Warning("You Do Not A Have Build By The Name: ", buildName);
			} else {
				bool commaDecimal = Player.m_localPlayer.transform.position.x.ToString().Contains(",");
				string[] lines = File.ReadAllLines(directory + buildName);
				Transform transform = Player.m_localPlayer.transform;
				Vector3 position = transform.position;
				// The root is an empty object cloned under the player; the template is destroyed
				// once copied.
				GameObject blank = new GameObject();
				GameObject root = Object.Instantiate<GameObject>(blank, transform);
				Object.Destroy(blank);
				List<Transform> targets = new List<Transform>();
				List<GameObject> prefabs = new List<GameObject>();
				float fraction = percentage / 100f;
				float lineLimit = lines.Length * fraction;
				for (int i = 0; i < lineLimit; i++) {
					string line = lines[i];
					string[] parts = line.Split(new char[] {
						' '
					});
					try {
						float x = Utilities.AdvancedParse(parts[1], commaDecimal);
						float y = Utilities.AdvancedParse(parts[2], commaDecimal);
						float z = Utilities.AdvancedParse(parts[3], commaDecimal);
						float w = Utilities.AdvancedParse(parts[4], commaDecimal);
						float offsetX = Utilities.AdvancedParse(parts[5], commaDecimal);
						float offsetY = Utilities.AdvancedParse(parts[6], commaDecimal);
						float offsetZ = Utilities.AdvancedParse(parts[7], commaDecimal);
						GameObject prefab = ZNetScene.instance.GetPrefab(parts[0]);
						// Only Building-category pieces are previewed; prefabs without a Piece
						// component still pass.
						if (prefab != null && (prefab.GetComponent<Piece>() != null) && (prefab.GetComponent<Piece>().m_category != Piece.PieceCategory.Building)) {
							continue;
						}
						if (prefab == null) {
							Log.Message("<ERR> Unable to find the asset: " + parts[0]);
						} else {
							prefabs.Add(prefab);
							Quaternion rotation = new Quaternion(x, y, z, w);
							Vector3 offset = new Vector3(offsetX, offsetY, offsetZ);
							GameObject marker = new GameObject();
							marker.transform.position = position + offset;
							marker.transform.rotation = rotation;
							targets.Add(marker.transform);
							marker.transform.SetParent(root.transform);
						}
					} catch (Exception ex) {
						Log.Error("Invalid Object : " + line, ex);
					}
				}
				float newY = root.transform.eulerAngles.y + rotY;
				root.transform.eulerAngles = new Vector3(root.transform.eulerAngles.x, newY, root.transform.eulerAngles.z);
				root.transform.position += offset_loc;
				// Recorded before spawning so StopPreBuild and UpdatePreBuild can find and remove
				// this preview.
				Init.instance.parent = root;
				Init.instance.m_inPrebuild = true;
				for (int j = 0; j < targets.Count; j++) {
					GameObject placed = Object.Instantiate<GameObject>(prefabs[j], targets[j].position, targets[j].rotation);
					Collider collider = placed.GetComponent<Collider>();
					Init.instance.prebuilds.Add(placed);
					ZNetScene.instance.m_prefabs.Remove(placed);
					Piece piece = placed.GetComponent<Piece>();
					if (piece != null) {
						// Colliders and the Piece component are destroyed so the ghost has no
						// collision, and its renderers are tinted green through their emission
						// color.
						foreach (Collider pieceCollider in piece.GetAllColliders()) {
							pieceCollider.enabled = false;
							Object.Destroy(pieceCollider);
						}
					}
					if (collider != null) {
						Object.Destroy(collider);
					}
					if (piece != null) {
						piece.enabled = false;
						Object.Destroy(piece);
					}
					Renderer[] renderers = placed.GetComponentsInChildren<Renderer>();
					for (int l = 0; l < renderers.Length; l++) {
						foreach (Material material in renderers[l].materials) {
							if (material.HasProperty("_EmissionColor")) {
								material.SetColor("_EmissionColor", new Color(0.25f, 0.7f, 0.25f, 0.7f));
							}
						}
					}
					WearNTear wearNTear = placed.GetComponent<WearNTear>();
					if (wearNTear) {
						wearNTear.m_noSupportWear = false;
						wearNTear.m_noRoofWear = false;
					}
				}
				targets.Clear();
				prefabs.Clear();
				stopwatch.Stop();
				Log.Message("PreBuild: " + buildName + ", took " + stopwatch.ElapsedMilliseconds.ToString() + "(ms) to complete.");
				Player.m_localPlayer.AddNoise(10f);
			}
		}
		/// <summary>
		/// Highlights pieces within radius of centerPoint with a blue emission color, after
		/// clearing any earlier highlight.
		/// </summary>
		public static void DrawRadius(float radius, Vector3 centerPoint) {
			BuildShare.UnDrawRadius();
			List<Piece> list = new List<Piece>();
			int rendererCount = 0;
			Piece.GetAllPiecesInRadius(centerPoint, radius, list);
			foreach (Piece piece in list) {
				Renderer[] renderers = piece.gameObject.GetComponentsInChildren<Renderer>();
				rendererCount = renderers.Length;
				for (int i = 0; i < rendererCount; i++) {
					foreach (Material material in renderers[i].materials) {
						if (material.HasProperty("_EmissionColor")) {
							material.SetColor("_EmissionColor", new Color(0.25f, 0.25f, 0.7f, 0.9f));
						}
					}
				}
			}
			Log.Message("Displaying Radius On " + rendererCount.ToString() + " Objects");
		}
		/// <summary>
		/// Resets emission to black on pieces within 50000 units of the local player, a broad sweep
		/// run before saving, building, previewing or highlighting.
		/// </summary>
		public static void UnDrawRadius() {
			List<Piece> list = new List<Piece>();
			Piece.GetAllPiecesInRadius(Player.m_localPlayer.transform.position, 50000f, list);
			Color color = new Color(0f, 0f, 0f, 0f);
			foreach (Piece piece in list) {
				Renderer[] renderers = piece.gameObject.GetComponentsInChildren<Renderer>();
				for (int i = 0; i < renderers.Length; i++) {
					foreach (Material material in renderers[i].materials) {
						if (material.HasProperty("_EmissionColor")) {
							material.SetColor("_EmissionColor", color);
						}
					}
				}
			}
		}
		/// <summary>
		/// Destroys pieces within radius of the player; with owner true only pieces this player
		/// created go, with owner false every piece in range does.
		/// </summary>
		public static void RemoveProps(float radius, bool owner) {
			List<Piece> list = new List<Piece>();
			Piece.GetAllPiecesInRadius(Player.m_localPlayer.transform.position, radius, list);
			RemoveProps(list, null, owner);
		}
		public static void RemoveProps(List<Piece> pieces, List<Piece.PieceCategory> filter, bool owner) {
			foreach (Piece piece in pieces) {
				if (piece.IsCreator() || !owner) {
					ZNetScene.instance.Destroy(piece.gameObject);
				}
			}
		}
		/// <summary>
		/// Undo for the last Build only. Entries already destroyed or without a Piece are skipped,
		/// and pieces created by other players survive because owner is true.
		/// </summary>
		public static void RemoveRecentProps() {
			Init init = Init.instance;
			if (init.mostRecent.Count <= 0) {
				Log.Warning("Undo", "Nothing To Undo!");
				return;
			}
			List<Piece> list = new List<Piece>();
			for (int i = 0; i < init.mostRecent.Count; i++) {
				if (init.mostRecent[i] != null && init.mostRecent[i].GetComponent<Piece>() != null) {
					list.Add(init.mostRecent[i].GetComponent<Piece>());
				}
			}
			RemoveProps(list, null, true);
			// Cleared after removal so a second undo reports Nothing To Undo.
			init.mostRecent.Clear();
			Log.Message("\nUndo Complete!");
		}
		/// <summary>
		/// Passing the origin makes HasCenterPoint treat the point as unset.
		/// </summary>
		public static void SetCenterPoint(Vector3 loc) {
			Init.instance.savePoint = loc;
			Log.Message("Set Save Point To: " + loc.ToString());
		}
		/// <summary>
		/// The origin means none is set; Utilities.GetSavePoint shows that as NONE SET.
		/// </summary>
		public static bool HasCenterPoint() {
			return !Init.instance.savePoint.Equals(Vector3.zero);
		}
		public static Vector3 GetCenterPoint() {
			return Init.instance.savePoint;
		}
	}
}
