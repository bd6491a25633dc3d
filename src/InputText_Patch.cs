/*
 * Intercepts every console submission before the game handles it and turns lines starting with ab,
 * bs or tm into builder commands. The text is split on single spaces. The first word selects the
 * command family, though the three prefixes are interchangeable. The second word picks one of a
 * chain of independent checks, each of which parses the remaining words and calls BuildShare,
 * TerrainMaster, Utilities or the Init singleton. Parse failures are caught per command and
 * logged. Prefix always returns true, so the game still processes the same line after the plugin
 * has acted.
 */
using HarmonyLib;
using System;
using UnityEngine;

namespace BuildShare
{

    [HarmonyPatch(typeof(Console), "InputText")]
    public static class InputText_Patch
    {
        /// <summary>
        /// Harmony runs this before Console.InputText. It reads the text from the console's input
        /// field through Console.instance rather than from __instance, and every exit returns true,
        /// so the original method is never skipped.
        /// </summary>
        public static bool Prefix(Console __instance)
        {
            Console console = Console.instance;
            // Init.instance is only set after the first player spawn; input before that is left to
            // the game.
            if (Init.instance == null)
                return true;
            string version = Init.instance.version;
            string input = console.m_input.text;
            // Splitting on a single space keeps empty entries, so doubled spaces shift the
            // arguments. For example, "bs  build x" yields ["bs", "", "build", "x"] and matches no
            // command.
            string[] words = input.Split(' ');
            // Only the bare words ab or bs print the help, because the comparison is exact. "bs "
            // with a trailing space instead reaches the next branch with an empty second word and
            // does nothing.
            if (input.Equals("ab") || input.Equals("bs"))
            {
                Log.Message("\n{*}BuildShare "+version+"{*}");
                Log.Message("Creator & Developer : MainBuilder#0001");
                Log.Message("Developer : HelperDev#0002");
                Log.Message("\n{*} Commands List {*}\n");
                Log.Message("{*}BUILD{*}");
                Log.Message("bs build [BuildName] [OPTIONAL : OFFSET (x y z)] [OPTIONAL : Placement Pivot (y)]- spawn the build specified with. Type ab buildhelp to learn more!");
                Log.Message("bs buildlist - List all the builds you have installed.");
                Log.Message("bs undo - Undo Last Build.");
                Log.Message("bs debuild [radius] - Remove all YOUR props in the radius [radius].");
                Log.Message("bs forcedebuild [radius] - Remove ALL props including landscape in the radius [radius]. Must be Less Than 10!");
                Log.Message("bs builddamage [true/false] - If <false> buildings placed will not take WearNTear damage or rely on stability and supports.");
                Log.Message("bs buildhelp - More details on the ab build command.");
                Log.Message("bs ui - toggles UI Button Visibility");
                Log.Message("bs ui [bl, br, ml, mr, tl] - Anchor Main Button to Bottom-Left (bl), Bottom-Right (br), Mid-Left (ml), Mid-Right (mr), or Top-Left (tl) of the screen");

                Log.Message("\n{*}PREBUILD VISUALS{*}");
                Log.Message("bs prebuild [BuildName] [% of build to display] - 100 = Complete Build, 0 = Nothing");
                Log.Message("bs update [x] [y] [z] [yRot] - Update currently placed Prebuild");
                Log.Message("bs stop - Hide/Remove Prebuild");

                Log.Message("\n{*}SAVE{*}");
                Log.Message("bs save [radius] [BuildName] [OPTIONAL: Save Landscape? (true/false)] - Save your builds in the radius [radius] with the name [BuildName].");
                Log.Message("bs savepoint - Sets the center point where save and showradius originate from.");
                Log.Message("bs showradius [radius] - Make all your props in the radius blue.");
                Log.Message("bs hideradius - Regive the normal color to all your props in the radius.");
                Log.Message("bs directory - Attempt to open your Builds Directory");
                Log.Message("bs share - Head over to our Discord to share your builds!");

                Log.Message("\n{*}TERRAIN-MASTER{*}");
                Log.Message("tm flatten [x] [y] - Flatten Area (Use With Caution)");
                Log.Message("tm break [radius] - Remove All Placed Landscape In Radius");
                Log.Message("tm clear [radius] - Remove All Rocks and Trees In Radius\n");

            }
            else if (words.Length > 1 && (words[0].Equals("ab") || words[0].Equals("bs") || words[0].Equals("tm")))
            {
                // Each command below is a separate if rather than part of an else-if chain, but
                // since all of them compare the same words[1], at most one fires. A return inside
                // a catch only ends handling early, with the same true result as falling through.
                if (words[1].Equals("showradius"))
                {
                    try
                    {
                        // A center point set by the savepoint command takes precedence over the
                        // player's current position. A missing radius word throws
                        // IndexOutOfRangeException and a non-numeric one throws FormatException;
                        // the catch handles both.
                        if (BuildShare.HasCenterPoint())
                            BuildShare.DrawRadius(float.Parse(words[2]), BuildShare.GetCenterPoint());
                        else
                            BuildShare.DrawRadius(float.Parse(words[2]), Player.m_localPlayer.transform.position);
                    }
                    catch (Exception e)
                    {
                        Log.Error("ShowRadius Error! ", e);
                        return true;
                    }
                }

                // hideradius takes no radius; it restores the props colored by showradius.
                if (words[1] == "hideradius")
                {
                    try
                    {
                        BuildShare.UnDrawRadius();
                    }
                    catch (Exception e)
                    {
                        Log.Error("HideRadius Error! ", e);
                        return true;
                    }
                }

                if (words[1] == "debuild")
                {
                    try
                    {
                        // The second argument is true here and false in forcedebuild below. The
                        // radius is passed as parsed, without the clamp forcedebuild applies.
                        BuildShare.RemoveProps(float.Parse(words[2]), true);
                    }
                    catch (Exception e)
                    {
                        Log.Error("Debuild Error! ", e);
                        return true;
                    }
                }

                if (words[1] == "forcedebuild")
                {
                    try
                    {
                        // The radius is clamped to 0..10, so "forcedebuild 50" removes within less
                        // than 10, as the help text says.
                        BuildShare.RemoveProps(Mathf.Clamp(float.Parse(words[2]), 0, 10), false);
                    }
                    catch (Exception e)
                    {
                        Log.Error("Force Debuild Error! ", e);
                        return true;
                    }
                }

                if (words[1] == "share")
                {
                    Log.Message("Join this discord to share your works : https://community.example/join");
                    // Opens the same link in the system's default browser as well as printing it.
                    Application.OpenURL("https://community.example/join");
                }

                if (words[1] == "save")
                {
                    // The radius must be present and accepted by float.TryParse; anything else is
                    // rejected before the word count is checked. Exactly four words save without
                    // the landscape option, five words take it as a bool, and any other count only
                    // warns. For example, "bs save 20 tower true" saves radius 20 under the name
                    // tower with landscape.
                    if (words.Length > 2 && words[2].Length > 0 && float.TryParse(words[2], out float radius))
                    {
                        /* No Terrain Parameter */
                        if (words.Length == 4)
                        {
                            /* Save Build */
                            if (BuildShare.HasCenterPoint())
                                BuildShare.SaveBuild(radius, words[3], false, BuildShare.GetCenterPoint());
                            else
                                BuildShare.SaveBuild(radius, words[3]);
                        }
                        /* Terrain Parameter*/
                        else if (words.Length == 5)
                        {
                            // bool.TryParse accepts true or false in any letter case. Any other
                            // fifth word leaves the build unsaved and only logs a warning.
                            if (bool.TryParse(words[4], out bool saveLandscape))
                            {
                                /* Save Build */
                                if (BuildShare.HasCenterPoint())
                                    BuildShare.SaveBuild(radius, words[3], saveLandscape, BuildShare.GetCenterPoint());
                                else
                                    BuildShare.SaveBuild(radius, words[3], saveLandscape);
                            }
                            else
                            {
                                Log.Warning("Need Valid Arguments", "ab save <radius> <buildname> <saveTerrain?>");
                            }
                        }
                        else
                        {
                            Log.Warning("Need Valid Arguments", "ab save <radius> <buildname> <saveTerrain?>");
                        }
                    }
                    else
                    {
                        Log.Warning("Need Valid Positive Radius", "ab save <radius> <build> <saveTerrain?>");
                        return true;
                    }
                }

                if (words[1] == "build")
                {
                    try
                    {
                        Vector3 offset = Vector3.zero;
                        // The offset is read only when all three coordinates are present, which
                        // takes six words or more; with four or five words the extra numbers are
                        // ignored. For "bs build Mytower 0 2 0 180" the offset is (0, 2, 0) and
                        // the pivot is 180.
                        if (words.Length >= 6)
                        {
                            offset.x = float.Parse(words[3]);
                            offset.y = float.Parse(words[4]);
                            offset.z = float.Parse(words[5]);
                        }
                        float pivot = 0;
                        if (words.Length >= 7)
                        {
                            pivot = float.Parse(words[6]);
                        }
                        // A missing build name makes words[2] throw, and the catch logs it as a
                        // build error.
                        BuildShare.Build(words[2], offset, pivot);

                    }
                    catch (Exception e)
                    {
                        Log.Error("Build Error", e);
                        return true;
                    }
                }

                if (words[1] == "prebuild")
                {
                    try
                    {
                        int displayPercent = 100;
                        Vector3 offset = Vector3.zero;
                        // The percentage is read only when exactly four words are given, and it is
                        // clamped to 0..100. So "bs prebuild tower 150" shows the whole build and
                        // "-5" shows nothing. Offset and pivot stay zero here; the update command
                        // moves the placed prebuild afterwards.
                        if (words.Length == 4)
                        {
                            displayPercent = int.Parse(words[3]);
                            displayPercent = Mathf.Clamp(displayPercent, 0, 100);
                        }

                        float pivot = 0;

                        BuildShare.PreBuild(words[2], offset, pivot, displayPercent);
                    }
                    catch (Exception e)
                    {
                        Log.Error("PreBuild Error", e);
                        return true;
                    }
                }

                if (words[1] == "update")
                {
                    try
                    {
                        Vector3 offset = Vector3.zero;
                        // Coordinates start at words[2] because update takes no build name. For
                        // example, "bs update 0 1 0 90" gives offset (0, 1, 0) and pivot 90. With
                        // fewer than five words, both stay zero.
                        if (words.Length >= 5)
                        {
                            offset.x = float.Parse(words[2]);
                            offset.y = float.Parse(words[3]);
                            offset.z = float.Parse(words[4]);
                        }
                        float pivot = 0;
                        if (words.Length >= 6)
                        {
                            pivot = float.Parse(words[5]);
                        }
                        BuildShare.UpdatePreBuild(offset, pivot);
                    }
                    catch (Exception e)
                    {
                        Log.Error("Update PreBuild Error", e);
                        return true;
                    }
                }

                if (words[1] == "stop")
                {
                    try
                    {
                        BuildShare.StopPreBuild();
                    }
                    catch (Exception e)
                    {
                        Log.Error("Stop PreBuild Error", e);
                        return true;
                    }
                }

                if (words[1] == "savepoint")
                {
                    try
                    {
                        // Stores the player's current position as the center that later save and
                        // showradius commands use instead of the player's live position.
                        BuildShare.SetCenterPoint(Player.m_localPlayer.transform.position);
                    }
                    catch (Exception e)
                    {
                        Log.Error("SavePoint Error", e);
                        return true;
                    }
                }

                if (words[1] == "buildlist")
                {
                    try
                    {
                        BuildShare.GetBuilds(format: true);
                    }
                    catch (Exception e)
                    {
                        Log.Error("BuildList Error", e);
                        return true;
                    }
                }

                if (words[1] == "builddamage")
                {
                    try
                    {
                        Init init = Init.instance;
                        // bool.Parse throws on anything but true or false, including a missing
                        // word, and the catch reports it. The flag is stored on the shared Init
                        // instance.
                        init.m_canWear = bool.Parse(words[2]);
                        Log.Message("Allow Wear Set To: " + init.m_canWear.ToString());
                        Log.Message("Only Buildings Placed After This Are Effected!\n");
                    }
                    catch (Exception e)
                    {
                        Log.Error("Need Valid Decision (true/false)", e);
                        return true;
                    }
                }

                if (words[1] == "ui")
                {
                    // With no argument, the display flag of the Interface component on the
                    // persistent manager object is toggled. Each anchor code maps to a fixed index
                    // for Utilities.SetUIAnchor: mr 0, ml 1, tl 2, bl 3, br 4. An unrecognized
                    // code changes nothing and prints nothing.
                    if (words.Length == 2)
                        Init.instance.manager.GetComponent<Interface>().display = !Init.instance.manager.GetComponent<Interface>().display;
                    else if (words[2] == "tl")
                    {
                        Log.Message("Main Button Anchored To: Top-Left");
                        Utilities.SetUIAnchor(2);
                    }
                    else if (words[2] == "ml")
                    {
                        Log.Message("Main Button Anchored To: Middle-Left");
                        Utilities.SetUIAnchor(1);
                    }
                    else if (words[2] == "bl")
                    {
                        Log.Message("Main Button Anchored To: Bottom-Left");
                        Utilities.SetUIAnchor(3);
                    }
                    else if (words[2] == "mr")
                    {
                        Log.Message("Main Button Anchored To: Middle-Right");
                        Utilities.SetUIAnchor(0);
                    }
                    else if (words[2] == "br")
                    {
                        Log.Message("Main Button Anchored To: Bottom-Right");
                        Utilities.SetUIAnchor(4);
                    }
                }

                if (words[1] == "checkdamage")
                {
                    // Reports the current wear flag without changing it. This command is not
                    // listed in the help text.
                    Init init = Init.instance;
                    Log.Message("Allow Wear Set To: " + init.m_canWear.ToString() + "\n");
                }

                if (words[1] == "buildhelp")
                {
                    Log.Message("*** BUILD HELP ***\nSpawn Building With No Settings: bs build [BuildName]\n  ##### Spawn Building EXAMPLE: bs build Mytower\nSpawn Building With A Changed Position: bs build [BuildName] [x] [y] [z]\n  ##### Spawn Building Higher EXAMPLE: bs build Mytower 0 2 0\nSpawn Building In A Different Pivot From You: bs build [BuildName] [x] [y] [z] [yRotation]\n  ##### Spawn Building On The Other Side of Me EXAMPLE: bs build Mytower 0 0 0 180\nNote: Pivot is Building placement rotation around your current position!\n");
                }

                if (words[1] == "directory")
                {
                    Log.Message("OPENING DIRECTORY IN FILE EXPLORER");
                    // The build directory is relative, so it is joined with the process working
                    // directory before Process.Start hands the folder path to the operating
                    // system.
                    System.Diagnostics.Process.Start(System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), Init.instance.GetBuildDirectory()));
                }

                if (words[1] == "undo")
                {
                    // Takes no arguments; any further words are ignored.
                    BuildShare.RemoveRecentProps();
                }

                if (words[1] == "flatten")
                {
                    // A missing y is passed as 0, which Flatten reads as the same as x.
                    float y = 0;
                    // The y word is parsed only when a fourth word exists, because of the
                    // short-circuit. If that word exists but is not a number, the whole command is
                    // rejected. For example, "tm flatten 10" calls Flatten(10, 0), while "tm
                    // flatten 10 abc" only warns.
                    if (words.Length > 2 && float.TryParse(words[2], out float x) && (words.Length < 4 || float.TryParse(words[3], out y)))
                    {
                        TerrainMaster.Flatten(x, y);
                    }
                    else
                    {
                        Log.Warning("tm flatten", "Requires valid Lengths: tm flatten [x] [y]");
                    }
                }

                if (words[1] == "break")
                {
                    // A missing or non-numeric radius word only logs a warning. A parsed value is
                    // passed to TerrainMaster unchanged.
                    if (words.Length > 2 && float.TryParse(words[2], out float radius))
                    {
                        TerrainMaster.RemoveTerrain(radius);
                    }
                    else
                    {
                        Log.Warning("tm break", "Requires valid Radius: tm break [radius]");
                    }
                }

                if (words[1] == "clear")
                {
                    if (words.Length > 2 && float.TryParse(words[2], out float radius))
                    {
                        TerrainMaster.RemoveFlora(radius);
                    }
                    else
                    {
                        Log.Warning("tm clear", "Requires valid Radius (0-999)");
                    }
                }
            }
            // Reached after any command or unrelated input. Returning true lets Console.InputText
            // run normally, including for lines the plugin has handled.
            return true;
        }
    }
}
