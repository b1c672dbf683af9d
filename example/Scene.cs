// The start: does the Unity engine's part for the scripts in src/, and nothing more. It builds the
// scene in code, takes each line of standard input as one frame of 0.02 s, sends the scripts'
// messages and prints one line of what they show after each frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds one scene's objects and wiring in the constructor, then plays one frame per Step call;
/// the engine state it uses is static, so a new Scene clears the live list an earlier one filled.
/// </summary>
public class Scene
{
    public readonly Player player;
    public readonly WallPlacer wallPlacer;
    public readonly Sun sun;
    public readonly BlinkingLight lamp;
    // The first pickup that the sun spawned, there once the first frame has begun.
    public GameObject pickup;
    /// <summary>
    /// Reported as touched when a frame's words include "ground"; its object has no behaviour and
    /// gets no messages.
    /// </summary>
    readonly Collider ground;
    /// <summary>
    /// The objects that get Start once, then FixedUpdate and Update each frame, in this order:
    /// player, wall placer, sun, lamp.
    /// </summary>
    readonly GameObject[] behaviours;
    /// <summary>
    /// Colliders touched in the previous frame; comparing them with this frame's contacts chooses
    /// Enter, Stay or Exit.
    /// </summary>
    List<Collider> touched = new List<Collider>();
    /// <summary>
    /// Count of Step calls so far; zero means Start has not been sent.
    /// </summary>
    int frame;

    /// <summary>
    /// Reads until standard input ends, one frame per line, and prints each frame's state line.
    /// </summary>
    static void Main()
    {
        Scene scene = new Scene();
        string line;
        while ((line = Console.ReadLine()) != null)
            Console.WriteLine(scene.Step(line));
    }

    public Scene()
    {
        // The empty SetFrame leaves no key held, so every key named on the first Step counts as
        // newly pressed.
        GameObject.live.Clear();
        Input.SetFrame();
        Input.mousePosition = new Vector3(0, 0, 0);
        // The prefabs are assets, not objects of the scene.
        GameObject wallItem = new GameObject("WallItem") { tag = "Wall" }, wall = new GameObject("Wall");
        wallItem.AddComponent<Collider>();
        wall.AddComponent<Collider>();
        // Taken out of live so they are not scene objects; Instantiate still copies their Collider
        // and, for the pickup, the Wall tag.
        GameObject.live.Remove(wallItem);
        GameObject.live.Remove(wall);

        player = new GameObject("Player").AddComponent<Player>();
        player.gameObject.AddComponent<Rigidbody>();
        player.isLocalPlayer = true;
        player.mouseLookSens = 0.1f;
        player.msWalk = 10;
        player.msSprint = 20;
        player.jumpPower = 5;
        // The camera sits one unit above the player; the node, three units ahead of it, is its
        // child and so follows its pitch.
        player.cam = Child("Camera", player.gameObject, new Vector3(0, 1, 0));
        GameObject node = Child("Node", player.cam, new Vector3(0, 0, 3));
        player.flashLight = Child("Flashlight", player.cam, new Vector3(0, 0, 0));
        player.flashLight.AddComponent<Light>();
        player.flashLight.SetActive(false);
        player.strafe = Child("Strafe", player.gameObject, new Vector3(0, 0, 0));
        // Turned 90 degrees about y, so its forward is +x while the player faces +z.
        player.strafe.transform.localRotation = Quaternion.Euler(0, 90, 0);
        // The fuel text has its own object, which is not in behaviours and gets no messages.
        player.jetpackFuelDisplay = new GameObject("Fuel").AddComponent<Text>();
        player.jetpackFuelDisplay.text = "Fuel: 100";

        wallPlacer = new GameObject("WallPlacer").AddComponent<WallPlacer>();
        wallPlacer.gameObject.AddComponent<MeshRenderer>();
        wallPlacer.player = player.gameObject;
        wallPlacer.node = node;
        wallPlacer.wallPrefab = wall;
        player.wallPlacer = wallPlacer.gameObject;

        sun = new GameObject("Sun").AddComponent<Sun>();
        sun.rpm = 1;
        sun.wallItemPrefab = wallItem;

        GameObject lampObject = new GameObject("Lamp");
        lampObject.AddComponent<Light>();
        lamp = lampObject.AddComponent<BlinkingLight>();
        lamp.timeOn = 1;
        lamp.timeOff = 0.5f;
        ground = new GameObject("Ground").AddComponent<Collider>();
        behaviours = new[] { player.gameObject, wallPlacer.gameObject, sun.gameObject, lampObject };
    }

    static GameObject Child(string name, GameObject parent, Vector3 localPosition)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = localPosition;
        return child;
    }

    // Runs one frame: the words of the line are the keys and mouse buttons held, "X,Y" for where
    // the mouse now is, and "ground" or "pickup" for what the player touches.
    public string Step(string line)
    {
        // Empty entries are dropped, so an empty line holds no keys and a doubled space adds no
        // word.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // On the first call only, Start reaches each behaviour at time 0, before this frame's
        // input is set; First throws if Start spawned no "WallItem(Clone)".
        if (frame++ == 0)
        {
            Time.time = 0;
            foreach (GameObject g in behaviours)
                g.SendMessage("Start");
            pickup = GameObject.live.First(g => g.name == "WallItem(Clone)");
        }
        // After n calls the time is n × 0.02, e.g. 1.00 on the 50th.
        Time.time = frame * 0.02f;
        Time.deltaTime = 0.02f;
        Input.SetFrame(words);
        // Any word with exactly one comma is the mouse position, the last such word winning;
        // frames without one leave the mouse where it was.
        foreach (string[] xy in words.Select(w => w.Split(',')).Where(xy => xy.Length == 2))
            Input.mousePosition = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0);

        foreach (GameObject g in behaviours)
            g.SendMessage("FixedUpdate");
        // Contacts go out after FixedUpdate and before Update; one touched last frame too gets
        // Stay, a new one Enter, and one no longer named Exit.
        List<Collider> touching = new List<Collider>();
        if (words.Contains("ground"))
            touching.Add(ground);
        if (words.Contains("pickup"))
            touching.Add(pickup.GetComponent<Collider>());
        foreach (Collider c in touching)
            player.gameObject.SendMessage(touched.Contains(c) ? "OnCollisionStay" : "OnCollisionEnter", new Collision { collider = c });
        foreach (Collider c in touched.Except(touching))
            player.gameObject.SendMessage("OnCollisionExit", new Collision { collider = c });
        touched = touching;
        foreach (GameObject g in behaviours)
            g.SendMessage("Update");

        // Vectors print with one decimal each; "placed" counts live objects named "Wall(Clone)".
        return string.Join(" ", "t=" + Time.time.ToString("F2", CultureInfo.InvariantCulture),
            "player", player.transform.position, player.transform.rotation.eulerAngles,
            "pitch", player.cam.transform.rotation.eulerAngles.x.ToString("F1", CultureInfo.InvariantCulture),
            "velocity", player.GetComponent<Rigidbody>().velocity, player.jetpackFuelDisplay.text,
            "slot", player.invSlot, "flashlight", OnOff(player.flashLight.activeSelf),
            "cursor", Cursor.visible ? "shown" : "hidden", "stock", wallPlacer.walls,
            "preview", wallPlacer.GetComponent<MeshRenderer>().enabled ? "shown" : "hidden",
            wallPlacer.transform.position, wallPlacer.transform.rotation.eulerAngles,
            "placed", GameObject.live.Count(g => g.name == "Wall(Clone)"), "pickup", pickup.transform.position,
            "lamp", OnOff(lamp.GetComponent<Light>().enabled), "sun", sun.transform.rotation.eulerAngles);
    }

    static string OnOff(bool on) => on ? "on" : "off";
}
