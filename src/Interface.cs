/*
 * Draws an immediate-mode Unity GUI for placing, previewing, saving and removing saved builds and
 * for shaping terrain. OnGUI draws a title button at the anchor from Utilities, and while the
 * primary window is open it draws a draggable window whose contents come from DoContentWindow.
 * That window is a column of ten buttons; six of them open side panels, and CloseSub clears every
 * panel flag before a new panel opens, so only one panel is open at a time. Text fields keep raw
 * strings that are parsed only when an action button is pressed, and the work itself is done by
 * BuildShare, TerrainMaster and Utilities.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace BuildShare
{
    public class Interface : MonoBehaviour
    {
        public bool display = true;
        /// <summary>
        /// Field initializers read Init.instance when the component is created, so Init must
        /// already exist at that point.
        /// </summary>
        public string title = "BuildShare " + Init.instance.version;
        public string buildX = "0";
        public string buildY = "0";
        public string buildZ = "0";
        public string rotY = "0";
        public string buildname = "buildname";
        /// <summary>
        /// Holds the label text "TRUE" or "FALSE" for the damage button; it is refreshed only when
        /// that button is pressed, so a change to m_canWear made elsewhere won't show here.
        /// </summary>
        public string buildDamage = Init.instance.m_canWear.ToString().ToUpper();
        public string visRadius = "5";
        public string terrainX = "5";
        public string terrainY = "5";
        public string saveRadius = "10";
        public string saveName = "MyHouse";
        public string prebuildPerc = "100";
        /// <summary>
        /// The destroy, destroy-all, remove-land and remove-flora sliders start at 1, the lowest
        /// value their sliders allow.
        /// </summary>
        public float sliderDestroy = 1f;
        public float sliderDestroyAll = 1f;
        public float sliderRemoveTerrain = 1f;
        public float sliderRemoveFlora = 1f;
        public float sliderPerc = 100f;
        public bool showPrimaryWindow;
        private bool buildSubMenu;
        private bool buildlistSubMenu;
        public bool highlightSubMenu;
        public bool showRadius;
        public bool saveSubMenu;
        public bool terrainSubMenu;
        public bool saveTerrain;
        public bool destroySubMenu;
        public float sliderOffsetX;
        public float sliderOffsetY;
        public float sliderOffsetZ;
        public float sliderOffsetYRot;
        public int height;

        /// <summary>
        /// The dropdown list and the build-list panel share this scroll offset, so scrolling in one
        /// moves the other.
        /// </summary>
        Vector2 scrollViewVectorDD = Vector2.zero;
        public Rect dropDownRect = new Rect(20, 225, 120, 300);
        Vector2 scrollViewVector = Vector2.zero;
        Vector2 scrollViewVector_Build = Vector2.zero;
        /// <summary>
        /// Overwritten from BuildShare.GetBuilds on every GUI event while the build-list panel is
        /// open, so this starting text is never shown.
        /// </summary>
        private string innerText = "build.vbuild\nbuild2.vbuild\nbuild3.vbuild";
        /// <summary>
        /// spacer is the vertical step between main buttons: 40 for the button height plus a 5
        /// pixel gap. topSpacer leaves room for the window's drag strip.
        /// </summary>
        static int spacer = 45, topSpacer = 25;
        /// <summary>
        /// The height is computed once, from the screen height at the moment the component is
        /// created.
        /// </summary>
        public Rect windowRectXL = new Rect(10, Screen.height / 2, 360, GetBoxHeight());
        public Rect mainWindowRect = new Rect(10, Screen.height / 2 - 100, 176, 56);
        /// <summary>
        /// Static, so it is shared by every instance; it is refilled on each GUI event while the
        /// build panel is open.
        /// </summary>
        public static List<string> list = new List<string>();
        /// <summary>
        /// Also collapses the build-name dropdown, so the next panel opens with the list shut.
        /// </summary>
        private void CloseSub()
        {
            buildSubMenu = false;
            buildlistSubMenu = false;
            highlightSubMenu = false;
            saveSubMenu = false;
            destroySubMenu = false;
            terrainSubMenu = false;
            show = false;
        }
        /// <summary>
        /// h is the bottom edge of the tenth button: 45 * 9 + 25 + 40 = 470. If a third of the
        /// screen is shorter, 20 pixels of margin are added. For example, a 1080-pixel screen gives
        /// 360, so the result is 490. A 1600-pixel screen gives 533, which is returned as is.
        /// </summary>
        public static int GetBoxHeight()
        {
            var h = spacer * 9 + topSpacer + 40;
            if (Screen.height / 3 < h)
            {
                return h + 20;
            }
            else
            {
                return Screen.height / 3;
            }
        }

        /// <summary>
        /// The slider runs from 0 to 15 and is rounded to whole steps of 22.5 degrees, giving 16
        /// angles from 0 to 337.5. For example, 5.4 rounds to 5, which gives 112.5.
        /// </summary>
        float orbitAngle, orbitSlider;
        private bool show;
        private int indexNumber;
        private void DoContentWindow(int windowID)
        {
            // Each panel button follows the same pattern. If its panel is closed, CloseSub shuts
            // the others and the toggle then opens it. If it is already open, the toggle alone
            // closes it.
            if (GUI.Button(new Rect(15, topSpacer, 160, 40), new GUIContent("BUILD", "Place .vbuilds with offsets and rotations")))
            {
                if (!buildSubMenu)
                {
                    CloseSub();
                }
                buildSubMenu = !buildSubMenu;
            }
            if (GUI.Button(new Rect(15, spacer + topSpacer, 160, 40), new GUIContent("BUILD-LIST", "View Your Current Builds Available")))
            {
                if (!buildlistSubMenu)
                {
                    CloseSub();
                }
                buildlistSubMenu = !buildlistSubMenu;
            }
            if (GUI.Button(new Rect(15, spacer * 2 + topSpacer, 160, 40), new GUIContent("UNDO", "Undo the most recently placed build")))
            {
                BuildShare.RemoveRecentProps();
            }
            if (GUI.Button(new Rect(15, spacer * 3 + topSpacer, 160, 40), "DESTROY"))
            {
                if (!destroySubMenu)
                {
                    CloseSub();
                }
                destroySubMenu = !destroySubMenu;
            }
            if (GUI.Button(new Rect(15, spacer * 4 + topSpacer, 160, 40), "CAN-DAMAGE: " + buildDamage))
            {
                // Flips the flag shared on Init and rebuilds the label string from the new value.
                Init instance = Init.instance;
                instance.m_canWear = !instance.m_canWear;
                buildDamage = instance.m_canWear.ToString().ToUpper();
            }
            if (GUI.Button(new Rect(15, spacer * 5 + topSpacer, 160, 40), "TERRAIN-MASTER"))
            {
                if (!terrainSubMenu)
                {
                    CloseSub();
                }
                terrainSubMenu = !terrainSubMenu;
            }
            if (GUI.Button(new Rect(15, spacer * 6 + topSpacer, 160, 40), "SAVE"))
            {
                if (!saveSubMenu)
                {
                    CloseSub();
                }
                saveSubMenu = !saveSubMenu;
            }
            if (GUI.Button(new Rect(15, spacer * 7 + topSpacer, 160, 40), "TOGGLE-RADIUS"))
            {
                if (!highlightSubMenu)
                {
                    CloseSub();
                }
                highlightSubMenu = !highlightSubMenu;
            }
            if (GUI.Button(new Rect(15, spacer * 8 + topSpacer, 160, 40), "MY-DIRECTORY"))
            {
                // Path.Combine returns the build directory unchanged if it is absolute; otherwise
                // it is resolved against the working directory before being handed to
                // Process.Start.
                Process.Start(Path.Combine(Directory.GetCurrentDirectory(), Init.instance.GetBuildDirectory()));
            }
            if (GUI.Button(new Rect(15, spacer * 9 + topSpacer, 160, 40), "DISCORD"))
            {
                Log.Message("Opening Discord Link...");
                Application.OpenURL("https://community-invite.example/join");
            }

            if (buildSubMenu)
            {
                // OnGUI runs several times per frame, once per layout, repaint and input event, so
                // the build list is re-read from disk that often while this panel is open. The
                // index is then clamped to the new list length.
                list = BuildShare.GetBuilds(false);
                indexNumber = Mathf.Clamp(indexNumber, 0, list.Count - 1);
                // The viewport is 180 by 470 but the content is 725 tall, so the panel scrolls
                // vertically.
                scrollViewVector_Build = GUI.BeginScrollView(new Rect(165, topSpacer, 180, 470), scrollViewVector_Build, new Rect(0, 0, 140, 725));
                {
                    GUI.Box(new Rect(15, 5, 140, 720), "");
                    // Each label is drawn 20 pixels above its field.
                    buildX = GUI.TextArea(new Rect(20, 25, 120, 20), buildX); GUI.Label(new Rect(15, 5, 120, 20), "X Offset: ");
                    buildY = GUI.TextArea(new Rect(20, 75, 120, 20), buildY); GUI.Label(new Rect(15, 55, 120, 20), "Y Offset: ");
                    buildZ = GUI.TextArea(new Rect(20, 125, 120, 20), buildZ); GUI.Label(new Rect(15, 105, 120, 20), "Z Offset: ");
                    orbitSlider = GUI.HorizontalSlider(new Rect(20, 175, 120, 20), orbitSlider, 0, 15);
                    orbitAngle = Mathf.Round(orbitSlider) * 22.5f; GUI.Label(new Rect(15, 155, 120, 20), "Y Orbit: " + orbitAngle);

                    GUI.Label(new Rect(15, 205, 110, 20), "Build Name");
                    // A blank button covers the dropdown header and toggles the list open or
                    // closed. While the list is closed, the selected name is drawn as a label on
                    // top of it.
                    if (GUI.Button(new Rect(dropDownRect.x, dropDownRect.y, dropDownRect.width, 25), ""))
                    {
                        if (!show)
                        {
                            show = true;
                        }
                        else
                        {
                            show = false;
                        }
                    }
                    // While the list is open it covers the area from y 250 down, so the build and
                    // prebuild controls are not drawn at all until a choice is made.
                    if (show)
                    {
                        // The content is at least as tall as the viewport. For example, 20 builds
                        // need 500 pixels, which is more than 300, so the list scrolls.
                        scrollViewVector = GUI.BeginScrollView(new Rect(dropDownRect.x, dropDownRect.y + 25, dropDownRect.width, dropDownRect.height), scrollViewVector, new Rect(0, 0, dropDownRect.width, Mathf.Max(dropDownRect.height, list.Count * 25)));
                        GUI.Box(new Rect(0, 0, dropDownRect.width, Mathf.Max(dropDownRect.height, list.Count * 25)), "");
                        for (int i = 0; i < list.Count; i++)
                        {
                            // Each row is a blank button with the file name drawn as a label on
                            // top. Clicking a row selects it and collapses the list.
                            if (GUI.Button(new Rect(0, i * 25, dropDownRect.width, 25), ""))
                            {
                                show = false;
                                indexNumber = i;
                            }
                            GUI.Label(new Rect(5, i * 25, dropDownRect.height, 25), list[i]);
                        }
                        GUI.EndScrollView();
                    }
                    else
                    {
                        // indexNumber is kept below list.Count where the list is re-fetched, so a
                        // shorter list after a file is removed falls back to its last entry.
                        GUI.Label(new Rect(dropDownRect.x + 5, dropDownRect.y, 300, 25), list[indexNumber]);
                        if (GUI.Button(new Rect(15, 255, 110, 30), "~BUILD~"))
                        {
                            // Offsets are parsed with float.Parse at click time; it uses the
                            // current culture and throws on text it cannot read, so the fields
                            // must hold plain numbers.
                            if (Player.m_localPlayer != null)
                            {
                                Vector3 placementOffset = new Vector3(float.Parse(buildX), float.Parse(buildY), float.Parse(buildZ));
                                BuildShare.Build(list[indexNumber], placementOffset, orbitAngle);
                            }
                        }
                        if (GUI.Button(new Rect(15, 295, 110, 30), "GET BUILDS"))
                        {
                            Utilities.DirectToNexus();
                        }
                        GUI.Label(new Rect(15, 335, 120, 30), "~PREBUILD~");
                        sliderPerc = GUI.HorizontalSlider(new Rect(20, 390, 120, 20), sliderPerc, 0, 100);
                        GUI.Label(new Rect(15, 370, 120, 20), "Display %: " + sliderPerc.ToString("#"));
                        if (GUI.Button(new Rect(15, 420, 100, 30), "TOGGLE"))
                        {
                            // Init.instance.m_inPrebuild decides whether this button starts a
                            // preview, using the chosen build, the offsets, the orbit angle and
                            // the display percentage, or stops the running one.
                            if (!Init.instance.m_inPrebuild)
                            {
                                Vector3 placementOffset = new Vector3(float.Parse(buildX), float.Parse(buildY), float.Parse(buildZ));
                                BuildShare.PreBuild(list[indexNumber], placementOffset, orbitAngle, sliderPerc);
                            }
                            else
                            {
                                BuildShare.StopPreBuild();
                            }
                        }

                        // Sends the current offsets and angle to the preview without checking
                        // m_inPrebuild.
                        if (GUI.Button(new Rect(15, 460, 110, 30), "UPDATE POS"))
                        {
                            Vector3 placementOffset = new Vector3(float.Parse(buildX), float.Parse(buildY), float.Parse(buildZ));
                            BuildShare.UpdatePreBuild(placementOffset, orbitAngle);
                        }
                    }
                }
                GUI.EndScrollView();
            }
            if (buildlistSubMenu)
            {
                // The text area is editable, but innerText is rebuilt from the build list on every
                // event, so any typed change is discarded right away.
                scrollViewVector = GUI.BeginScrollView(new Rect(180, topSpacer, 140, 350), scrollViewVector, new Rect(0, 0, 140, 400));
                innerText = string.Join("\n", BuildShare.GetBuilds(false));
                innerText = GUI.TextArea(new Rect(0, 0, 140, 400), innerText);
                GUI.EndScrollView();
            }
            if (highlightSubMenu)
            {
                GUI.Box(new Rect(180, topSpacer, 140, 165), "~Toggle Radius~");
                GUI.Label(new Rect(190, topSpacer + 30, 100, 20), "Radius");
                visRadius = GUI.TextField(new Rect(190, topSpacer + 50, 100, 20), visRadius);
                // The radius is parsed before the flag flips, so unreadable text throws and leaves
                // showRadius unchanged. The circle is drawn around the player's position at the
                // moment of the click.
                if (GUI.Button(new Rect(190, topSpacer + 80, 130, 25), "Displaying: " + showRadius.ToString()))
                {
                    int radius = int.Parse(visRadius);
                    showRadius = !showRadius;
                    if (showRadius)
                    {
                        BuildShare.DrawRadius(radius, Player.m_localPlayer.transform.position);
                    }
                    else if (!showRadius)
                    {
                        BuildShare.UnDrawRadius();
                    }
                }
            }
            // The save point shown here is read through Utilities and set through
            // BuildShare.SetCenterPoint. SAVE uses Init.instance.savePoint together with the
            // radius, name and terrain flag.
            if (saveSubMenu)
            {
                GUI.Box(new Rect(180, topSpacer, 150, topSpacer + 380), "~SAVE~");
                GUI.Label(new Rect(190, topSpacer + 30, 110, 20), "Current Save Point:");
                GUI.Label(new Rect(190, topSpacer + 50, 120, 20), Utilities.GetSavePoint());

                GUI.Label(new Rect(190, topSpacer + 80, 100, 20), "Set Save Point:");
                if (GUI.Button(new Rect(190, topSpacer + 100, 100, 20), "CURRENT"))
                {
                    BuildShare.SetCenterPoint(Player.m_localPlayer.transform.position);
                }

                GUI.Label(new Rect(190, topSpacer + 140, 100, 20), "Radius");
                saveRadius = GUI.TextField(new Rect(190, topSpacer + 160, 100, 20), saveRadius);

                GUI.Label(new Rect(190, topSpacer + 190, 100, 20), "Build Name");
                saveName = GUI.TextField(new Rect(190, topSpacer + 210, 100, 20), saveName);
                saveTerrain = GUI.Toggle(new Rect(190, topSpacer + 240, 100, 20), saveTerrain, "Save-Terrain");

                if (GUI.Button(new Rect(190, topSpacer + 270, 100, 20), "SAVE"))
                {
                    BuildShare.SaveBuild(int.Parse(saveRadius), saveName, saveTerrain, Init.instance.savePoint);
                }

                if (GUI.Button(new Rect(190, topSpacer + 300, 100, 20), "PUBLISH"))
                {
                    Utilities.DirectToNexus();
                }

                GUI.Label(new Rect(190, topSpacer + 330, 100, 20), "Toggle Visible Radius:");
                // Uses the same showRadius flag as the toggle-radius panel. A circle switched on
                // there makes this button read True, and the next press here removes it. This
                // circle is centred on the save point rather than on the player.
                if (GUI.Button(new Rect(190, topSpacer + 350, 110, 25), "Displaying: " + showRadius.ToString()))
                {
                    int radius = int.Parse(saveRadius);
                    showRadius = !showRadius;
                    if (showRadius)
                    {
                        BuildShare.DrawRadius(radius, Init.instance.savePoint);
                    }
                    else if (!showRadius)
                    {
                        BuildShare.UnDrawRadius();
                    }
                }
            }
            if (destroySubMenu)
            {
                GUI.Box(new Rect(180, topSpacer, 140, 210), "~DESTROY BUILD~");
                // The single-destroy radius ranges from 1 to 100, while destroy-all is limited to
                // 1 to 40. The bool passed to RemoveProps is the only other difference between the
                // two calls.
                sliderDestroy = GUI.HorizontalSlider(new Rect(190, topSpacer + 50, 100, 20), sliderDestroy, 1, 100);
                // The "#.#" format keeps at most one decimal, so 12.34 shows as "12.3" and 1 shows
                // as "1".
                GUI.Label(new Rect(190, topSpacer + 30, 120, 20), "Radius: " + sliderDestroy.ToString("#.#"));
                if (GUI.Button(new Rect(190, topSpacer + 80, 110, 20), "DESTROY"))
                {
                    BuildShare.RemoveProps(sliderDestroy, true);
                }

                sliderDestroyAll = GUI.HorizontalSlider(new Rect(190, topSpacer + 140, 100, 20), sliderDestroyAll, 1, 40);
                GUI.Label(new Rect(190, topSpacer + 120, 120, 20), "Radius: " + sliderDestroyAll.ToString("#.#"));
                if (GUI.Button(new Rect(190, topSpacer + 170, 110, 20), "DESTROY ALL"))
                {
                    BuildShare.RemoveProps(sliderDestroyAll, false);
                }
            }
            if (terrainSubMenu)
            {
                GUI.Box(new Rect(180, topSpacer, 140, topSpacer + 335), "TERRAIN-MASTER");
                GUI.Label(new Rect(190, topSpacer + 30, 100, 20), "Length X");
                terrainX = GUI.TextField(new Rect(190, topSpacer + 50, 100, 20), terrainX);

                GUI.Label(new Rect(190, topSpacer + 80, 100, 20), "Length Y");
                terrainY = GUI.TextField(new Rect(190, topSpacer + 100, 100, 20), terrainY);
                if (GUI.Button(new Rect(190, topSpacer + 130, 110, 20), "FLATTEN"))
                {
                    // Both lengths are parsed only on click, with the same float.Parse rules as
                    // the build offsets.
                    float xOffset = float.Parse(terrainX);
                    float yOffset = float.Parse(terrainY);
                    TerrainMaster.Flatten(xOffset, yOffset);
                }

                sliderRemoveTerrain = GUI.HorizontalSlider(new Rect(190, topSpacer + 180, 100, 20), sliderRemoveTerrain, 1, 100);
                GUI.Label(new Rect(190, topSpacer + 160, 120, 20), "Radius: " + sliderRemoveTerrain.ToString("#.#"));
                if (GUI.Button(new Rect(190, topSpacer + 210, 115, 25), "REMOVE-LAND"))
                {
                    TerrainMaster.RemoveTerrain(sliderRemoveTerrain);
                }

                sliderRemoveFlora = GUI.HorizontalSlider(new Rect(190, topSpacer + 270, 100, 20), sliderRemoveFlora, 1, 100);
                GUI.Label(new Rect(190, topSpacer + 250, 120, 20), "Radius: " + sliderRemoveFlora.ToString("#.#"));
                if (GUI.Button(new Rect(190, topSpacer + 300, 115, 25), "REMOVE-FLORA"))
                {
                    TerrainMaster.RemoveFlora(sliderRemoveFlora);
                }
            }

            // Called last so the buttons above receive clicks first. The top 30 pixels become the
            // drag handle, and the large width simply spans the whole window.
            GUI.DragWindow(new Rect(0, 0, 10000, 30));
        }
        private void OnGUI()
        {
            if (!display)
            {
                return;
            }
            // Toggling the window also shuts every panel, so reopening it starts with only the
            // button column.
            if (GUI.Button(new Rect(Utilities.xAnchor, Utilities.yAnchor, 160, 40), title))
            {
                showPrimaryWindow = !showPrimaryWindow;
                CloseSub();
            }
            if (showPrimaryWindow)
            {
                // Draws Init's displayItem in the top-right corner using the built-in "TextField"
                // style.
                GUI.Label(new Rect(Screen.width - 310, 10, 300, 40), Init.instance.displayItem, "TextField");
                // GUI.Window returns the rectangle after any drag, and storing it back keeps the
                // window where it was moved.
                windowRectXL = GUI.Window(0, windowRectXL, DoContentWindow, "");
            }
        }
        /// <summary>
        /// A window function that only makes its top 30-pixel strip draggable.
        /// </summary>
        private void DoMainButton(int id)
        {
            GUI.DragWindow(new Rect(0, 0, 10000, 30));
        }
    }
}
