// The start program: stands in for the Unity player. It builds the game's first scene, "Loader", runs frames with a
// fixed step until the loader has finished and destroyed itself (or a time limit passes), and prints what happened.
using System;
using System.Linq;
using MIVEFEN.Other.Info;
using TMPro;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        return Run(120f) ? 0 : 1;
    }

    // The Loader scene: the Loader with the label, the bar and the privacy policy that its fields name.
    public static void BuildLoaderScene()
    {
        var loader = new GameObject("Loader").AddComponent<Loader>();
        loader.waitLabel = Child(loader, "WaitLabel").AddComponent<SpritableTextMeshPro>();
        loader.waitLabel.tmPro = loader.waitLabel.gameObject.AddComponent<TextMeshPro>();
        loader.bar = Child(loader, "Bar").AddComponent<ProgressBar>();
        loader.bar.mainBar = Child(loader.bar, "MainBar").transform;
        loader.privacyPolicy = Child(loader, "PrivacyPolicy").AddComponent<PrivacyPolicy>();
    }

    static GameObject Child(Component parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    // Runs the Loader scene; true when the loader finished within the limit (seconds of game time).
    public static bool Run(float limit)
    {
        // The host's build settings: the scenes that the game loads by name, in their build order (the race scene is 4).
        Engine.Scenes.Clear();
        Engine.Scenes.AddRange(new[] { "Loader", "Menu", "IntersceneLoader", "AfterBossLoader", "Game_ChinaTown" });
        Engine.SceneBuilders["Loader"] = BuildLoaderScene;
        Engine.LoadScene("Loader");
        Loader loader = Loader.instance;
        PrivacyPolicy policy = loader.privacyPolicy;
        string text = null, scene = Application.loadedLevelName;
        Console.WriteLine("Scene \"" + scene + "\" loaded");
        while (loader != null && Time.time < limit)
        {
            Engine.Frame(Engine.frameStep);
            if (loader != null && loader.waitLabel.tmPro.text != text)
            {
                text = loader.waitLabel.tmPro.text;
                Console.WriteLine(string.Format("{0,6:0.00}s  loader: \"{1}\"  bar {2:0.00}", Time.time, text, loader.bar.mainBar.localScale.x));
            }
            if (Application.loadedLevelName != scene)
            {
                scene = Application.loadedLevelName;
                Console.WriteLine(string.Format("{0,6:0.00}s  scene \"{1}\" loaded", Time.time, scene));
            }
            // The player's one tap on the privacy policy's accept button, shown on a first run.
            if (policy != null && policy.gameObject.activeSelf && Time.time > 1f)
            {
                Console.WriteLine(string.Format("{0,6:0.00}s  the player accepts the privacy policy", Time.time));
                policy.AcceptAction();
            }
        }
        Console.WriteLine("Managers: " + string.Join(", ", PersistentAnchor.Get().GetComponentsInChildren<MonoBehaviour>().Select(m => m.GetType().Name).Distinct()));
        Console.WriteLine(loader == null ? string.Format("{0,6:0.00}s  the loader finished and is gone", Time.time) : "The loader did not finish in " + limit + " s");
        return loader == null;
    }
}
