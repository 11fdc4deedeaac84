/*
 * Shared base for LevelTests and PlayerTests: a clean engine before each test, objects built
 * inactive, time stepped in fixed 0.02 s frames, and a ready player and sound manager.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the host's part as the example does: objects built inactive, fields set, activated, frames
/// stepped, contacts sent as physics would.
/// </summary>
public abstract class SceneTest
{
    protected const float dt = 0.02f;
    protected GameObject ground;

    /// <summary>
    /// xUnit makes a new instance for each test, so this runs before every test: the engine is
    /// cleared, layer 9 is named for the player's mask, and the static charcoal count is zeroed.
    /// </summary>
    protected SceneTest()
    {
        Engine.Reset();
        Engine.layers[9] = "Jumpable";
        GameManager.currentCharcoal = 0;
    }

    protected static GameObject Build(string name, Vector3 position = default, GameObject parent = null)
    {
        GameObject obj = new GameObject(name);
        // Left inactive so the caller can add components and set fields before activating it.
        obj.SetActive(false);
        obj.transform.position = position;
        if (parent != null)
            obj.transform.parent = parent.transform;
        return obj;
    }

    protected static void Run(float seconds)
    {
        // seconds / dt can fall just short of a whole number in floating point; rounding keeps 0.3
        // s at 15 frames. Zero seconds steps nothing.
        for (int i = 0; i < Math.Round(seconds / dt); i++)
            Engine.Step(dt);
    }

    protected static void RunUntil(Func<bool> done)
    {
        // Steps at most 1000 frames, 20 s, and fails the test if the condition still does not
        // hold.
        for (int i = 0; i < 1000 && !done(); i++)
            Engine.Step(dt);
        Assert.True(done());
    }

    // A player standing on Jumpable ground whose top is at y = 0.
    protected PlayerController Player(bool doSound = false)
    {
        // A 20 by 20 slab, 1 thick, centred at y -0.5, spans x and z from -10 to 10 with its top
        // at 0.
        ground = Build("Ground", new Vector3(0, -0.5f, 0));
        ground.layer = 9;
        ground.AddComponent<BoxCollider>().size = new Vector3(20, 1, 20);
        GameObject player = Build("Player", new Vector3(0, 0.5f, 0));
        player.tag = "Player";
        player.AddComponent<Rigidbody>();
        player.AddComponent<BoxCollider>();
        Build("sputter sputter", default, player).AddComponent<Animator>().gameObject.SetActive(true);
        PlayerController controller = player.AddComponent<PlayerController>();
        // 1 << 9 is 512, the bit for layer 9.
        controller.jumpableMask = 1 << 9;
        controller.moveSpeed = 20;
        controller.lerpSpeed = 0.2f;
        controller.topSpeed = 6;
        controller.gripForce = 0.3f;
        controller.jumpHeight = 8;
        controller.maxJumps = 2;
        controller.dashDistance = 0.3f;
        controller.dashSpeed = 15;
        controller.orientation = Build("Camera Rig");
        controller.shadow = Build("Shadow");
        controller.shadow.AddComponent<MeshRenderer>();
        controller.smokeEmitter = Engine.Prefab("Smoke");
        controller.doSound = doSound;
        foreach (GameObject obj in new[] { ground, player, controller.orientation, controller.shadow })
            obj.SetActive(true);
        return controller;
    }

    // The sound object of a scene, with its music switching.
    protected static GameObject Sound()
    {
        GameObject sound = Build("Sound Manager");
        sound.tag = "SoundManager";
        sound.AddComponent<SoundManager>().clips = new[] { "Main Menu", "Level 1", "Level 2", "Level 4", "Level 3I", "CoalGet", "Jump1", "Jump2", "Dash" }
            .Select(n => new AudioClip { name = n }).ToArray();
        sound.AddComponent<MusicSwitching>();
        sound.SetActive(true);
        return sound;
    }

    /// <summary>
    /// Names the clips of every AudioSource found that is playing.
    /// </summary>
    protected static string[] Playing() =>
        UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).ToArray();
}
