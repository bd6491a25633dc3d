/*
 * Drives the mod's in-game window through the example's typed commands. Tests click the title
 * button and then a panel button, type into fields at fixed screen points, and then check the
 * printed screen listing, the files under BuildShare/Builds or the objects left in the world. Find
 * reads a control's rectangle from the last "screen" line ending in its text, and Press clicks
 * inside that rectangle. Each test starts from the base class's freshly built world and empty
 * folder, so the window begins closed.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using BuildShare;
using UnityEngine;
using Xunit;

public class WindowTests : Play {
	/// <summary>
	/// Where the last control drawn with this text stands, read off the printed screen.
	/// </summary>
	private Rect Find(string text) {
		// Each listing line holds the control kind, then "x,y", then "WxH", then the text,
		// separated by spaces, so words[1] and words[2] hold position and size even when the text
		// has spaces. Last throws when no line ends in the text.
		string[] words = Run("screen").Split('\n').Last(l => l.EndsWith(" " + text)).Split(' ');
		// InvariantCulture keeps "." as the decimal point whatever the machine's locale is.
		float[] xy = words[1].Split(',').Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
		float[] size = words[2].Split('x').Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
		return new Rect(xy[0], xy[1], size[0], size[1]);
	}
	/// <summary>
	/// Clicks near the control's top right corner, which no other control overlaps.
	/// </summary>
	private string Press(string text) {
		Rect rect = Find(text);
		// For example, the control listed at 25,970 with size 160x40 is clicked at 182,973, three
		// pixels inside its top right corner.
		return Run(string.Format(CultureInfo.InvariantCulture, "click {0} {1}", rect.x + rect.width - 3, rect.y + 3));
	}
	/// <summary>
	/// The title button toggles the window, as the first test shows, so calling this while the
	/// window is already open would close it instead.
	/// </summary>
	private void Open(string button) {
		Press("BuildShare 1.5.1");
		Press(button);
	}

	[Fact]
	public void TitleButtonOpensAndClosesTheWindow() {
		Press("BuildShare 1.5.1");
		Assert.Contains("Button 25,970 160x40 DISCORD", Run("screen"));
		Press("BuildShare 1.5.1");
		Assert.DoesNotContain("DISCORD", Run("screen"));
	}

	[Fact]
	public void SavePanelSavesAroundTheCurrentPoint() {
		Open("SAVE");
		Press("CURRENT");
		Run("type 250 735 12", "type 250 785 hut", "click 250 815");
		Press("SAVE");
		Assert.Contains("Label 200,615 120x20 X: 100,Y: 10,Z: 100", Run("screen"));
		Assert.Contains("raise    1  -.5 -3", File.ReadAllLines("BuildShare/Builds/hut.vbuild"));
	}

	[Fact]
	public void BuildListPanelShowsTheSavedBuilds() {
		Run("bs save 10 hut");
		Open("BUILD-LIST");
		Assert.Contains("TextArea 190,565 140x400 hut.vbuild", Run("screen"));
	}

	[Fact]
	public void BuildPanelPlacesThePickedBuildShiftedAndOrbited() {
		Run("bs save 10 hut", "bs save 3 shed", "goto 200 0 200");
		Open("BUILD");
		Run("click 250 800");
		// Find returns the top left corner, so adding five pixels to its y lands inside the shed
		// entry rather than on its edge.
		Run("click 250 " + (Find("shed.vbuild").y + 5), "type 250 650 2", "click 259.5 750");
		Press("~BUILD~");
		Assert.NotNull(At("fire_pit(Clone)", 202, 2, 198));
		Assert.NotNull(At(Floor, 200, 2, 198));
		// The x > 150 filter leaves out the example's own pieces near x 100 and checks only what
		// was built around the new spot.
		Assert.Empty(Things("wood_wall(Clone)").Where(w => w.transform.position.x > 150));
	}

	[Fact]
	public void BuildPanelFallsBackWhenThePickedFileGoes() {
		Run("bs save 10 hut", "bs save 3 shed");
		Open("BUILD");
		Run("click 250 800");
		// The entries are read from Interface.list after the panel is shown, so the test doesn't
		// depend on the order in which files are listed.
		string first = Interface.list[0], second = Interface.list[1];
		Run("click 250 " + (Find(second).y + 5));
		File.Delete("BuildShare/Builds/" + second);
		// After the picked file is deleted, the next screen draw falls back to the first entry as
		// the picked build.
		Assert.Contains("Label 200,790 300x25 " + first, Run("screen"));
	}

	[Fact]
	public void BuildPanelTogglesAndMovesTheGhost() {
		Run("bs save 10 hut", "goto 200 0 200", "bs prebuild none");
		Open("BUILD");
		Run("click 255 965");
		Press("TOGGLE");
		Assert.Equal(4, Init.instance.prebuilds.Count);
		Run("type 250 600 1");
		Press("UPDATE POS");
		Assert.Equal(Green, Emission(At(Floor, 201, 0, 202)));
		Press("TOGGLE");
		Assert.Empty(Things(Floor).Where(f => f.transform.position.x > 150));
	}

	[Fact]
	public void UndoButtonRemovesTheLastBuild() {
		Run("bs save 10 hut", "goto 200 0 200", "bs build hut");
		Open("UNDO");
		Assert.Empty(Things(Floor).Where(f => f.transform.position.x > 150));
	}

	[Fact]
	public void DestroyPanelRemovesOwnPiecesThenAll() {
		Open("DESTROY");
		Run("click 204 625");
		Press("DESTROY");
		Assert.Equal(new[] { "wood_wall(Clone)", Floor }, UnityEngine.Object.FindObjectsOfType<Piece>().Select(p => p.name));
		Run("click 212 715");
		Press("DESTROY ALL");
		Assert.Equal(new[] { Floor }, UnityEngine.Object.FindObjectsOfType<Piece>().Select(p => p.name));
	}

	[Fact]
	public void CanDamageFlipsAndItsLabelFollows() {
		Open("CAN-DAMAGE: TRUE");
		Assert.False(Init.instance.m_canWear);
		Assert.Contains("Button 25,745 160x40 CAN-DAMAGE: FALSE", Run("screen"));
	}

	[Fact]
	public void TerrainPanelFlattensAndRemovesLandAndFlora() {
		Open("TERRAIN-MASTER");
		Run("type 250 625 2", "type 250 675 1");
		Press("FLATTEN");
		Assert.Equal(3, Things("raise(Clone)").Length);
		Run("click 210 755", "click 210 845");
		Press("REMOVE-LAND");
		Press("REMOVE-FLORA");
		Assert.Empty(Things("raise(Clone)").Concat(Things("Beech1")).Concat(Things("Bush01")));
		Assert.NotNull(At(Floor, 100, 10, 102));
	}

	[Fact]
	public void RadiusTogglesHighlightAndClear() {
		Open("TOGGLE-RADIUS");
		Press("Displaying: False");
		Assert.Equal(Blue, Emission(At(Floor, 100, 10, 102)));
		Press("Displaying: True");
		Assert.NotEqual(Blue, Emission(At(Floor, 100, 10, 102)));
		Run("type 250 625 abc");
		// The FormatException escapes the click itself, so the typed text is parsed while the
		// click is handled.
		Assert.Throws<FormatException>(() => Press("Displaying: False"));
		Press("SAVE");
		Press("CURRENT");
		Run("goto 300 0 300");
		Press("Displaying: False");
		Assert.Equal(Blue, Emission(At(Floor, 100, 10, 102)));
	}

	[Fact]
	public void LinkButtonsOpenThePagesAndHandTheFolderOn() {
		Open("DISCORD");
		Assert.Contains("OpenURL: https://community-invite.example/join", Printed);
		// Opening the folder ends in a Win32Exception here, so the test asserts that throw as
		// evidence that the button acted.
		Assert.Throws<Win32Exception>(() => Press("MY-DIRECTORY"));
		Press("SAVE");
		Assert.Throws<Win32Exception>(() => Press("PUBLISH"));
		Assert.Contains("OpenURL: https://www.nexusmods.com/", Printed);
	}
}
