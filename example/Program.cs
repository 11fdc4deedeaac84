// Plays the engine's part, as Unity would with scenes 0 and 1: builds the objects inactive, sets
// their inspector fields, activates them and steps frames with a short fixed run of input.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Each frame steps this much game time, so Run(1) makes 50 steps and Run(dt) exactly one.
const float dt = 0.02f;
// LayerMask.NameToLayer looks names up by their index in this array, so "Jumpable" is layer 9,
// which is the ground's layer and the bit in jumpableMask.
Engine.layers[9] = "Jumpable";

// Scene 0, the menu. The clips are blank placeholders with the names the scripts ask for.
GameObject events = Build("EventSystem");
events.AddComponent<EventSystem>();
GameObject sound = Build("Sound Manager");
sound.tag = "SoundManager";
// SoundManager.Awake sizes its sources from clips, so clips must be set before Activate wakes this
// object.
sound.AddComponent<SoundManager>().clips = Array.ConvertAll(
    new[] { "Main Menu", "Level 1", "Level 2", "Level 4", "Level 3I", "CoalGet", "Jump1", "Jump2", "Dash" },
    n => new AudioClip { name = n });
sound.AddComponent<MusicSwitching>();
GameObject menu = Build("Level Select");
LevelSelect levelSelect = menu.AddComponent<LevelSelect>();
levelSelect.myButtons = new[] { Build("Level 1 Button", menu).AddComponent<Button>(), Build("Level 2 Button", menu).AddComponent<Button>() };
// SetActive(true) on these inactive objects is what sends Awake and then OnEnable, so every field
// above is in place first; the children need their own call.
Activate(events, sound, menu, levelSelect.myButtons[0].gameObject, levelSelect.myButtons[1].gameObject);
SceneManager.LoadSceneAsync(0);
// The pending load is applied inside this step, before any Start or Update runs.
Engine.Step(dt);
Console.WriteLine("menu: selected " + EventSystem.current.currentSelectedGameObject.name);

// The first button's OnClick.
levelSelect.GoToScene(1);
// The active index changes only inside a step, so frames run until a requested load of scene 1 is
// applied.
while (SceneManager.GetActiveScene().buildIndex != 1)
    Engine.Step(dt);

// Scene 1, a small level.
GameObject ground = Build("Ground");
// The box spans y from -1 to 0; the player's unit box, centred at 0.5, rests on its top.
ground.layer = 9;
ground.transform.position = new Vector3(0, -0.5f, 0);
ground.AddComponent<BoxCollider>().size = new Vector3(40, 1, 40);

GameObject rig = Build("Camera Rig");
GameObject mainCamera = Build("Main Camera", rig);
mainCamera.transform.localPosition = new Vector3(0, 2, -5);
CameraBehavior cameraBehavior = rig.AddComponent<CameraBehavior>();
cameraBehavior.maxDistance = new Vector2(4, -10);
cameraBehavior.horizontalRotationSpeed = cameraBehavior.verticalRotationSpeed = 90;
cameraBehavior.lowVerticalCameraClamp = 30;
cameraBehavior.highVerticalCameraClamp = 60;

GameObject player = Build("Player");
player.tag = "Player";
player.transform.position = new Vector3(0, 0.5f, 0);
player.AddComponent<Rigidbody>();
BoxCollider playerCollider = player.AddComponent<BoxCollider>();
// This must stay the player's first child, because the activation below reaches it through
// GetChild(0).
Build("sputter sputter", player).AddComponent<Animator>();
GameObject shadow = Build("Shadow");
shadow.AddComponent<MeshRenderer>();
PlayerController controller = player.AddComponent<PlayerController>();
// 1 << 9 = 512, the bit for layer 9, so a raycast with this mask tests only the ground's box.
controller.jumpableMask = 1 << 9;
controller.moveSpeed = 20;
controller.lerpSpeed = 0.2f;
controller.topSpeed = 6;
controller.gripForce = 0.3f;
controller.jumpHeight = 8;
controller.maxJumps = 2;
controller.dashDistance = 0.3f;
controller.dashSpeed = 15;
controller.orientation = rig;
controller.shadow = shadow;
// A prefab never counts as active, so it and its children get no messages; only instantiated
// copies take part.
controller.smokeEmitter = Engine.Prefab("Smoke");
controller.doSound = true;
cameraBehavior.target = player.transform;

GameObject manager = Build("Game Manager");
GameObject coalText = Build("Coal Text");
coalText.AddComponent<TextMeshProUGUI>();
GameObject holder = Build("Big Coal Holder");
GameManager gameManager = manager.AddComponent<GameManager>();
gameManager.currentCharcoalText = coalText.GetComponent<TextMeshProUGUI>();
gameManager.goalBigCharcoals = 1;
gameManager.bigCoalHolder = holder;
gameManager.bigCoal = Engine.Prefab("Big Coal Icon");
gameManager.bigCoal.AddComponent<Image>();
gameManager.gotCoal = new Sprite();

GameObject candle = Build("Candle");
candle.AddComponent<ParticleSystem>();
candle.AddComponent<CandleBehavior>();
GameObject[] charcoals = { Build("Charcoal"), Build("Charcoal") };
foreach (GameObject charcoal in charcoals)
    charcoal.AddComponent<CharcoalBehavior>().doSound = true;

GameObject sign = Build("Sign");
Dialogue dialogue = sign.AddComponent<Dialogue>();
dialogue.dialogBox = Engine.Prefab("Dialog Box");
// This object is active itself but sits under the prefab, so it stays out of the frame until a
// copy of the dialog box carries it in.
GameObject boxText = new GameObject("Text");
boxText.transform.parent = dialogue.dialogBox.transform;
boxText.AddComponent<TextMeshProUGUI>();
dialogue.lines = new[] { "Hot stuff, little coal!", "Light the candles to keep your place." };

Activate(ground, rig, mainCamera, player, player.transform.GetChild(0).gameObject, shadow, manager, coalText, holder,
    candle, charcoals[0], charcoals[1], sign);

// Walk forward, jump, land; touch the candle, the charcoals and the sign; click once.
Input.axes["Vertical"] = 1;
Run(1);
Input.axes["Vertical"] = 0;
// GetButtonDown("Jump") holds only for the next frame, because each step ends by copying the held
// buttons into the previous set.
Input.buttons.Add("Jump");
Run(0.3f);
Input.buttons.Remove("Jump");
Run(0.1f);
Console.WriteLine("player in the air at " + player.transform.position);
// Steps move bodies by velocity alone, with no gravity or contact, so the landing is staged: the
// player is put back on the floor, stopped and told it touched the ground.
player.transform.position = new Vector3(player.transform.position.x, 0.5f, player.transform.position.z);
player.GetComponent<Rigidbody>().velocity = Vector3.zero;
player.SendMessage("OnCollisionEnter", new Collision(ground));
Run(0.5f);
Console.WriteLine("player landed at " + player.transform.position);
candle.SendMessage("OnTriggerEnter", playerCollider);
foreach (GameObject charcoal in charcoals)
    charcoal.SendMessage("OnTriggerEnter", playerCollider);
sign.SendMessage("OnTriggerEnter", playerCollider);
Run(1);
Console.WriteLine("candle lit: " + candle.GetComponent<ParticleSystem>().isPlaying + ", coal text: " + coalText.GetComponent<TextMeshProUGUI>().text);
Console.WriteLine("sign: \"" + SignText() + "\"");
// The button is held for one step only, so a single frame sees GetMouseButtonDown(0).
Input.buttons.Add("mouse 0");
Run(dt);
Input.buttons.Remove("mouse 0");
Run(1);
Console.WriteLine("sign after a click: \"" + SignText() + "\"");

// A scene's object before activation: inactive, under its parent.
static GameObject Build(string name, GameObject parent = null)
{
    GameObject obj = new GameObject(name);
    obj.SetActive(false);
    if (parent != null)
        obj.transform.parent = parent.transform;
    return obj;
}

static void Activate(params GameObject[] objects)
{
    foreach (GameObject obj in objects)
        obj.SetActive(true);
}

// The dialog box's copy is the newest text in the scene.
static string SignText() => UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>()[^1].text;

static void Run(float seconds)
{
    // The 1e-4 margin absorbs rounding in the summed t, so Run(1) stops after 50 steps, not 51.
    for (float t = 0; t < seconds - 1e-4f; t += dt)
        Engine.Step(dt);
}
