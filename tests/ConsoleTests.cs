/*
 * Drives the mod through the host's console. Tests feed it bs and tm commands and host verbs, then
 * check the printed text, the saved .vbuild files, and the pieces, ghosts and flora that
 * Host.BuildWorld lays out around the player at 100,10,100. Run, Things, Emission and the name and
 * colour constants come from the Play base class.
 */
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using BuildShare;
using UnityEngine;
using Xunit;

public class ConsoleTests : Play {
	[Fact]
	public void SpawnStartsThePluginAndShowsTheTitleButton() {
		Assert.Equal("1.5.1", Init.instance.version);
		Assert.Contains("Button 6,540 160x40 BuildShare 1.5.1", Run("screen"));
	}

	[Fact]
	public void InputBeforeTheFirstSpawnIsLeftToTheGame() {
		// Clearing the plugin's static instance stands for a line typed before any spawn. The
		// empty field then shows the game's own InputText ran, because the stub's handler clears
		// it.
		typeof(Init).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Run("bs");
		Assert.Equal("", Console.instance.m_input.text);
	}

	[Fact]
	public void HelpListsTheCommands() {
		Assert.Contains("tm clear [radius]", Run("bs"));
		Assert.Contains("*** BUILD HELP ***", Run("bs buildhelp"));
	}

	[Fact]
	public void SaveWritesOffsetsKeepsFireplacesSkipsLandscapeAndRefusesATakenName() {
		Run("bs save 10 hut");
		string[] lines = File.ReadAllLines("BuildShare/Builds/hut.vbuild");
		Assert.Contains("wood_floor    1 2  2", lines);
		Assert.Contains(lines, l => l.StartsWith("fire_pit "));
		Assert.DoesNotContain(lines, l => l.StartsWith("raise "));
		// The far floor stands 15 from the player, outside radius 10, so no offset of 15 gets
		// saved.
		Assert.DoesNotContain(lines, l => l.Contains(" 15"));
		Assert.Contains("NAME [HUT.VBUILD] ALREADY TAKEN", Run("bs save 10 hut"));
	}

	[Fact]
	public void SaveRules() {
		Assert.Contains("NEED VALID POSITIVE RADIUS", Run("bs save x hut"));
		Assert.Contains("NEED VALID ARGUMENTS", Run("bs save 10 hut maybe"));
		// Neither rejected save writes a file.
		Assert.False(File.Exists("BuildShare/Builds/hut.vbuild"));
	}

	[Fact]
	public void SavePointCentresTheSave() {
		Assert.Contains("Set Save Point To: (100.00, 10.00, 100.00)", Run("bs savepoint", "goto 300 0 300", "bs save 3 hut true"));
		Assert.Contains("wood_floor    1   2", File.ReadAllLines("BuildShare/Builds/hut.vbuild"));
		Run("bs save 3 shed");
		Assert.Contains("wood_floor    1   2", File.ReadAllLines("BuildShare/Builds/shed.vbuild"));
	}

	[Fact]
	public void WithoutASavePointShowRadiusAndSaveCentreOnThePlayer() {
		Run("bs showradius 5");
		Assert.Equal(Blue, Emission(At(Floor, 100, 10, 102)));
		Run("bs save 10 land true");
		Assert.Contains("raise    1  -.5 -3", File.ReadAllLines("BuildShare/Builds/land.vbuild"));
	}

	[Fact]
	public void BuildListNumbersTheSavedBuilds() {
		Assert.Contains("1. hut.vbuild", Run("bs save 10 hut", "bs buildlist"));
	}

	[Fact]
	public void BuildPlacesTheSavedPiecesAroundThePlayer() {
		// The hut was saved around 100,10,100. The floor offset (2,0,2) and the wall offset
		// (2,1,4) land at 202,0,202 and 202,1,204 around the new spot, and the guard stone's
		// offset (-3,0,0) lands at 197,0,200.
		Run("bs save 10 hut", "goto 200 0 200", "bs build hut");
		Assert.Equal(1, At(Floor, 202, 0, 202).GetComponent<Piece>().m_creator);
		Assert.Equal("Tester", At("guard_stone(Clone)", 197, 0, 200).GetComponent<PrivateArea>().m_owner);
		Assert.Contains("$piece_workbench", Player.m_localPlayer.m_knownStations);
		Assert.NotNull(At("wood_wall(Clone)", 202, 1, 204));
		Assert.Null(At("raise(Clone)", 200, -0.5f, 197));
	}

	[Fact]
	public void BuildShiftsByTheOffsetAndTurnsAboutThePlayer() {
		// Turning 180 maps the wall offset (2,1,4) to (-2,1,-4), and the y offset of 2 lifts it to
		// 198,3,196. The wall's yaw of 90 becomes 270.
		Run("bs save 10 hut", "goto 200 0 200", "bs build hut 0 2 0 180");
		GameObject wall = At("wood_wall(Clone)", 198, 3, 196);
		Assert.Equal(270f, wall.transform.eulerAngles.y, 0.01f);
	}

	[Fact]
	public void BuildReadsCommaDecimalsAndExponents() {
		Directory.CreateDirectory("BuildShare/Builds");
		// The last three numbers act as the offset: 1,5 and -2,25 put the floor at 201.5,0,197.75.
		// The tiny exponent offsets leave the wall at the player's point.
		File.WriteAllText("BuildShare/Builds/comma.vbuild", "wood_floor 0 0 0 1 1,5 0 -2,25\nwood_wall 0 0 0 1 1.5E-05 0 3,5E-05\n");
		Run("goto 200 0 200", "bs build comma");
		Assert.NotNull(At(Floor, 201.5f, 0, 197.75f));
		Assert.NotNull(At("wood_wall(Clone)", 200, 0, 200));
	}

	[Fact]
	public void PreBuildShowsAGreenGhostThatMovesAndStops() {
		Run("bs save 10 hut", "goto 200 0 200", "bs prebuild hut 50");
		Assert.Equal(Green, Emission(At(Floor, 202, 0, 202)));
		Assert.Null(At(Floor, 202, 0, 202).GetComponent<Piece>());
		Assert.Equal(4, Init.instance.prebuilds.Count);
		// Turning (2,0,2) by yaw 90 gives (2,0,-2), and the offset (1,0,2) moves it to 203,0,200,
		// so the ghost floor leaves 202,0,202.
		Run("bs update 1 0 2 90");
		Assert.Null(At(Floor, 202, 0, 202));
		Assert.Equal(Green, Emission(At(Floor, 203, 0, 200)));
		Run("bs stop");
		Assert.Empty(Things(Floor).Where(f => f.transform.position.x > 150));
	}

	[Fact]
	public void ASecondPreBuildReplacesTheFirstGhost() {
		Run("bs save 10 hut", "goto 200 0 200", "bs prebuild hut", "bs prebuild hut 50", "bs stop");
		Assert.Empty(Things(Floor).Where(f => f.transform.position.x > 150));
	}

	[Fact]
	public void UndoRemovesTheLastBuild() {
		Run("bs save 10 hut", "goto 200 0 200", "bs build hut", "bs undo");
		Assert.Empty(Things(Floor).Where(f => f.transform.position.x > 150));
		Assert.Contains("Nothing To Undo!", Run("bs undo"));
	}

	[Fact]
	public void DebuildRemovesOwnPiecesAndForceDebuildAllWithinTen() {
		// Within 5 of 100,10,100 lie everything but the far floor at z 115. Only the wall placed
		// by player 2 (about 4.58 away) survives.
		Run("bs debuild 5");
		Assert.Equal(new[] { "wood_wall(Clone)" }, Object.FindObjectsOfType<Piece>().Where(p => p.transform.position.z < 110).Select(p => p.name));
		Run("bs forcedebuild 50");
		// The far floor is 15 away, outside the force radius, so it alone remains.
		Assert.Equal(new[] { Floor }, Object.FindObjectsOfType<Piece>().Select(p => p.name));
	}

	[Fact]
	public void ShowRadiusHighlightsAndHideRadiusClears() {
		Run("bs savepoint", "bs showradius 5");
		Assert.Equal(Blue, Emission(At(Floor, 100, 10, 102)));
		Assert.NotEqual(Blue, Emission(At(Floor, 100, 10, 115)));
		Run("bs hideradius");
		Assert.Equal(new Color(0, 0, 0, 0), Emission(At(Floor, 100, 10, 102)));
	}

	[Fact]
	public void BuildDamageSetsTheWearFlagsOfLaterBuilds() {
		Assert.Contains("Allow Wear Set To: False", Run("bs builddamage false", "bs checkdamage"));
		Run("bs save 10 hut", "goto 200 0 200", "bs build hut");
		Assert.False(At(Floor, 202, 0, 202).GetComponent<WearNTear>().m_noSupportWear);
		Assert.Contains("NEED VALID DECISION", Run("bs builddamage maybe"));
	}

	[Fact]
	public void ClearRemovesTreesRocksAndBushes() {
		Run("tm clear 10");
		Assert.Empty(Things("Beech1").Concat(Things("rock4_coast")).Concat(Things("Bush01")));
		// The nine hut pieces are untouched. The tree is cleared although only its child trunk has
		// a collider.
		Assert.Equal(9, Object.FindObjectsOfType<Piece>().Length);
		Assert.Contains("Requires valid Radius", Run("tm clear"));
	}

	[Fact]
	public void FlattenPlacesRaisePiecesFromUnderThePlayer() {
		Run("tm flatten 3 2");
		// Three by two adds six raise pieces to the hut's own one, giving 7. A single size of 2
		// adds four more, giving 11.
		Assert.Equal(7, Things("raise(Clone)").Length);
		Assert.NotNull(At("raise(Clone)", 101, 9.5f, 102));
		Run("tm flatten 2");
		Assert.Equal(11, Things("raise(Clone)").Length);
		Assert.Contains("tm flatten [x] [y]", Run("tm flatten"));
		ZNetScene.instance.m_prefabs.Remove(ZNetScene.instance.GetPrefab("raise"));
		Assert.Contains("Flatten Creation Corrupted", Run("tm flatten 1"));
	}

	[Fact]
	public void BreakRemovesPlacedLandscapeWithinTheRadius() {
		Run("tm break 5");
		// The fire pit counts as landscape here although saves keep it, so 9 pieces drop to 7.
		Assert.Empty(Things("raise(Clone)").Concat(Things("fire_pit(Clone)")));
		Assert.Equal(7, Object.FindObjectsOfType<Piece>().Length);
		Assert.Contains("tm break [radius]", Run("tm break x"));
	}

	[Fact]
	public void UiHidesAndAnchorsTheTitleButton() {
		Assert.DoesNotContain("BuildShare 1.5.1", Run("bs ui", "screen"));
		Assert.Contains("Button 6,6 160x40 BuildShare 1.5.1", Run("bs ui tl", "screen"));
	}

	[Fact]
	public void ShareOpensThePageAndDirectoryHandsTheFolderOn() {
		Assert.Contains("OpenURL: https://community.example/join", Run("bs share"));
		Assert.Throws<Win32Exception>(() => Run("bs directory"));
	}
}
