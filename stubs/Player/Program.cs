// Console player: stands in for Unity's player. It registers the levels, starts Setup, and for each
// command read from the terminal or a piped file runs frames at 60 a second, then prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Program
{
    const float Step = 0.1f;

    public static void Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        Application.LoadLevel("Setup");
        Engine.Run(Step);
        PrintScreen();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "quit")
            {
                break;
            }
            if (line.Length > 0 && !line.StartsWith("#"))
            {
                Console.WriteLine("> " + line);
                Command(line.Split(' '), line);
                PrintScreen();
            }
        }
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>Runs one command; one that names nothing on the screen says so and changes nothing.</summary>
    static void Command(string[] words, string line)
    {
        try
        {
            switch (words[0])
            {
                case "wait":
                    Engine.Run(Number(words[1]));
                    return;
                case "click":
                    string name = line.Substring(6).Trim();
                    if (!Engine.Click(name))
                    {
                        Console.WriteLine("nothing named '" + name + "' on the screen");
                        return;
                    }
                    break;
                case "key":
                    // Unity's Input has no call to set an axis and reads it from devices, while
                    // this stub keeps the typed value as the axis reading until it is changed.
                    Input.SetAxis(words[1], Number(words[2]));
                    break;
                case "keyup":
                    Input.ReleaseKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                    break;
                case "touch":
                    Input.Touch(Number(words[1]), Number(words[2]));
                    break;
                case "release":
                    Input.Release();
                    break;
                case "flick":
                    GameObject camera = GameObject.FindWithTag("MainCamera");
                    TouchScript.Gestures.FlickGesture flick = camera == null ? null : camera.GetComponent<TouchScript.Gestures.FlickGesture>();
                    if (flick == null)
                    {
                        Console.WriteLine("nothing to flick on the screen");
                        return;
                    }
                    flick.Flick(new Vector2(Number(words[1]), 0));
                    break;
                case "pause":
                case "resume":
                    // A typed pause or resume raises OnApplicationPause on the scripts in this
                    // player, where Unity raises it only when the app leaves or returns to the
                    // foreground; true stands for pause.
                    Engine.Broadcast("OnApplicationPause", words[0] == "pause");
                    break;
                case "world":
                    PrintWorld();
                    return;
                default:
                    Console.WriteLine("commands: wait S, click NAME, key AXIS VALUE, keyup KEY, touch X Y, release, flick DX, pause, resume, world, quit");
                    return;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("cannot read '" + line + "': " + e.Message);
            return;
        }
        Engine.Run(Step);
    }

    static void PrintScreen()
    {
        foreach (string line in Engine.Lines)
        {
            Console.WriteLine("  " + line);
        }
        Engine.Lines.Clear();
        Console.WriteLine("[" + Application.loadedLevelName + "]");
        foreach (string drawn in Engine.Screen)
        {
            Console.WriteLine("  " + drawn);
        }
        foreach (GameObject go in Engine.Objects)
        {
            GUIText text = go.GetComponent<GUIText>();
            if (text != null && text.enabled && go.activeInHierarchy && text.text.Length > 0)
            {
                Console.WriteLine("  text: " + text.text);
            }
            GUITexture picture = go.GetComponent<GUITexture>();
            if (picture != null && picture.enabled && go.activeInHierarchy)
            {
                Console.WriteLine("  picture: " + picture.texture.name);
            }
        }
    }

    /// <summary>What the camera would show: the objects with a collider from just behind it to 40 ahead.</summary>
    static void PrintWorld()
    {
        GameObject camera = GameObject.FindWithTag("MainCamera");
        float z = camera == null ? 0 : camera.transform.position.z;
        List<GameObject> seen = new List<GameObject>();
        foreach (GameObject go in Engine.Objects)
        {
            float dz = go.transform.position.z - z;
            if (go.collider != null && go.activeInHierarchy && dz > -2 && dz < 40)
            {
                seen.Add(go);
            }
        }
        seen.Sort(delegate(GameObject a, GameObject b) { return a.transform.position.z.CompareTo(b.transform.position.z); });
        foreach (GameObject go in seen)
        {
            Console.WriteLine("  " + go.tag + " " + go.name + " " + go.transform.position);
        }
    }
}
