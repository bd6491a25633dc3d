/*
 * Keeps the plugin's shared state in one instance and finds the folder that holds saved builds.
 * Awake creates that instance along with a persistent manager object that carries the Interface
 * component. The console commands then read the instance for the wear flag, the version text and
 * the UI manager.
 */
using System;
using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;
using System.IO;
using UnityEngine.UI;

namespace BuildShare
{
    public class Init
    {
        private static Init m_instance;
        public bool m_canWear;
        public bool m_inPrebuild;
        public GameObject parent;
        public GameObject manager;
        public Vector3 savePoint;
        public static Init instance => m_instance;
        public List<GameObject> mostRecent = new List<GameObject>();
        public List<GameObject> prebuilds = new List<GameObject>();
        public string displayItem = "";

        public string version = "1.5.1";


        public void Awake()
        {
            // Awake runs on every player spawn. An existing Interface means setup is already done,
            // so later spawns leave the first instance, its flags and its manager untouched.
            if (UnityEngine.Object.FindObjectOfType<Interface>() == null)
            {
                m_instance = this;
                m_canWear = true;
                m_inPrebuild = false;
                parent = null;
                manager = UnityEngine.Object.Instantiate(new GameObject());
                manager.AddComponent<Interface>();
                // DontDestroyOnLoad keeps the manager and its Interface alive across scene loads,
                // so the check above finds it on the next spawn.
                UnityEngine.Object.DontDestroyOnLoad(manager);
                // Anchor index 1 is the middle-left position, the same one the "ui ml" command
                // selects.
                Utilities.SetUIAnchor(1);
            }
        }

        public void BuildShare()
        {
            /* Checks Old Build Directory For Builds */
            string oldDir = "AdvancedBuilder/Builds";

            /* Checks New Build Directory For Builds */
            string buildDirectory = "BuildShare/Builds";

            /* If Neither Directory Exists Create The New One & Add readMe */
            if (!Directory.Exists(oldDir) && !Directory.Exists(buildDirectory))
            {
                // The old AdvancedBuilder folder counts as existing storage, so nothing is created
                // while it is present.
                Directory.CreateDirectory(buildDirectory);
                using (TextWriter tw = File.CreateText("BuildShare/readme.txt"))
                {
                    tw.WriteLine("Welcome to BuildShare!");
                    tw.WriteLine("Join the support here : https://community.example/join");
                    tw.Flush();
                }
            }
        }

        public string GetBuildDirectory()
        {
            string oldDir = "AdvancedBuilder/Builds/";
            string newDir = "BuildShare/Builds/";
            // The old folder wins whenever it exists, even if the new one exists too. Both paths
            // are relative to the working directory and end in a slash.
            if (Directory.Exists(oldDir))
            {
                return oldDir;
            }
            return newDir;
        }
    }
}
