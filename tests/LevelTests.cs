/*
 * Scene tests for the level pieces: coal pickups and the goal counter, signs, the camera rig,
 * menus and doors, burning wood, crates, the roomba, music and small decorative movers. Each test
 * builds objects inactive, sets their fields, activates them, then advances time with Run or
 * RunUntil and sends contacts by hand with SendMessage. Every expected value therefore rests on
 * the 0.02 s frame and on the order of those steps.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests : SceneTest
{
    /// <summary>
    /// Gives the GameManager everything the tests read. The count text sits on the manager's own
    /// object, the holder is active so icons can go under it, and the icon prefab carries an Image
    /// so its sprite can be checked. The object is activated last, after every field is set.
    /// </summary>
    private static GameManager Manager(int goal)
    {
        GameObject manager = Build("Game Manager");
        GameManager gameManager = manager.AddComponent<GameManager>();
        gameManager.currentCharcoalText = manager.AddComponent<TextMeshProUGUI>();
        gameManager.goalBigCharcoals = goal;
        gameManager.bigCoalHolder = Build("Big Coal Holder");
        gameManager.bigCoalHolder.SetActive(true);
        gameManager.bigCoal = Engine.Prefab("Big Coal Icon");
        gameManager.bigCoal.AddComponent<Image>();
        gameManager.gotCoal = new Sprite();
        manager.SetActive(true);
        return gameManager;
    }

    /// <summary>
    /// Counts the objects FindObjectsOfType finds with exactly this name, so callers pass clone
    /// names such as Smoke(Clone).
    /// </summary>
    private static int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.gameObject.name == name);

    [Fact]
    public void CharcoalFliesToThePlayerAndCountsOnce()
    {
        Sound();
        PlayerController player = Player();
        GameManager manager = Manager(1);
        GameObject coal = Build("Charcoal", new Vector3(2, 0.5f, 0));
        coal.AddComponent<CharcoalBehavior>().doSound = true;
        coal.SetActive(true);
        Run(dt);
        coal.SendMessage("OnTriggerEnter", player.GetComponent<BoxCollider>());
        Run(0.2f);
        // The coal starts at x 2 and the player at x 0, so after 0.2 s (ten frames) it must be
        // part of the way, strictly inside 0.1 to 1.9.
        Assert.InRange(coal.transform.position.x, 0.1f, 1.9f);
        // One more second must end the trip: the coal hides, the static count goes from 0 to
        // exactly 1, the text shows it and CoalGet plays because doSound is set.
        Run(1);
        Assert.False(coal.activeInHierarchy);
        Assert.Equal(1, GameManager.currentCharcoal);
        Assert.Equal("1", manager.currentCharcoalText.text);
        Assert.Contains("CoalGet", Playing());
    }

    [Fact]
    public void BigCoalIconsAreMarkedInOrderAndMeetingTheGoalLoadsTheMenu()
    {
        GameManager manager = Manager(2);
        // With a goal of 2, the first frame must put two icons under the holder.
        Run(dt);
        Transform holder = manager.bigCoalHolder.transform;
        Assert.Equal(2, holder.childCount);
        // Icons are marked from index 0 up: icon 0 gets gotCoal and icon 1 keeps no sprite.
        manager.GetBigCoal();
        Assert.Same(manager.gotCoal, holder.GetChild(0).GetComponent<Image>().sprite);
        Assert.Null(holder.GetChild(1).GetComponent<Image>().sprite);
        Run(2 * dt);
        // One coal short of the goal, nothing has loaded, so the active index is still -1.
        Assert.Equal(-1, SceneManager.GetActiveScene().buildIndex);
        int loads = 0;
        // The load count starts here, so the 1 below means meeting the goal loads scene 0 once
        // over four frames, not once per frame.
        SceneManager.sceneLoaded += (scene, mode) => loads++;
        manager.GetBigCoal();
        Run(4 * dt);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, loads);
    }

    [Fact]
    public void SignTypesItsLinesAClickAdvancesAndItClosesAfterTheLastOrOnLeaving()
    {
        Collider player = Player().GetComponent<BoxCollider>();
        GameObject sign = Build("Sign");
        Dialogue dialogue = sign.AddComponent<Dialogue>();
        dialogue.dialogBox = Engine.Prefab("Dialog Box");
        // The text must be child 0 of the dialog box; it is then found as the only TextMeshProUGUI
        // in the scene.
        new GameObject("Text").transform.parent = dialogue.dialogBox.transform;
        dialogue.dialogBox.transform.GetChild(0).gameObject.AddComponent<TextMeshProUGUI>();
        dialogue.lines = new[] { "Hot", "Cold" };
        sign.SetActive(true);
        sign.SendMessage("OnTriggerEnter", player);
        Run(0.2f);
        TextMeshProUGUI text = Object.FindObjectsOfType<TextMeshProUGUI>().Single();
        Assert.Equal("Hot", text.text);
        // The first click advances to Cold and the second passes the last line and closes the box,
        // while the text still reads Cold.
        for (int click = 0; click < 2; click++)
        {
            Assert.True(text.gameObject.activeInHierarchy);
            // A click is the mouse button held for one frame, then released before 0.2 s of typing
            // time runs.
            Input.buttons.Add("mouse 0");
            Run(dt);
            Input.buttons.Remove("mouse 0");
            Run(0.2f);
            Assert.Equal("Cold", text.text);
        }
        Assert.False(text.gameObject.activeInHierarchy);

        // Touching the sign again restarts at the first line, and leaving it closes the box within
        // a frame.
        sign.SendMessage("OnTriggerEnter", player);
        Run(0.2f);
        Assert.Equal("Hot", text.text);
        sign.SendMessage("OnTriggerExit", player);
        Run(dt);
        Assert.False(text.gameObject.activeInHierarchy);
    }

    [Fact]
    public void CameraRigFollowsTurnsClampsItsPitchAndScrollsTheCamera()
    {
        GameObject target = Build("Target", new Vector3(1, 2, 3));
        GameObject rig = Build("Camera Rig");
        // The camera starts at local (0, 2, -5), the spot scrolling back in must return it to.
        GameObject mainCamera = Build("Main Camera", new Vector3(0, 2, -5), rig);
        CameraBehavior rigBehavior = rig.AddComponent<CameraBehavior>();
        rigBehavior.target = target.transform;
        rigBehavior.maxDistance = new Vector2(4, -10);
        rigBehavior.cameraSpeed = 10;
        rigBehavior.horizontalRotationSpeed = rigBehavior.verticalRotationSpeed = 90;
        rigBehavior.lowVerticalCameraClamp = 30;
        rigBehavior.highVerticalCameraClamp = 60;
        rig.SetActive(true);
        mainCamera.SetActive(true);
        Input.axes["Mouse X"] = 1;
        // Ten frames at Mouse X 1 and 90 degrees per second give 0.2 × 90 = 18 degrees of yaw.
        Run(10 * dt);
        Assert.Equal(target.transform.position, rig.transform.position);
        Assert.Equal(18, rig.transform.rotation.eulerAngles.y, 2);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        Input.axes["Mouse X"] = 0;
        Input.axes["Mouse Y"] = -1;
        Run(1);
        // Mouse Y -1 for a second would pitch 90 degrees, so reading 60 shows the high clamp
        // holds.
        Assert.Equal(60, rig.transform.rotation.eulerAngles.x, 2);
        Input.axes["Mouse Y"] = 1;
        Run(2);
        // Two seconds the other way would turn 180 degrees; it must stop 30 below level, which
        // Euler angles report as 360 - 30 = 330.
        Assert.Equal(330, rig.transform.rotation.eulerAngles.x, 2);

        Input.axes["Mouse Y"] = 0;
        Input.mouseScrollDelta = new Vector2(0, -1);
        Run(2);
        // Scrolling out must bring the camera to maxDistance's y 4 and z -10.
        Assert.Equal(new Vector3(0, 4, -10), mainCamera.transform.localPosition);
        Input.mouseScrollDelta = new Vector2(0, 1);
        Run(2);
        Assert.Equal(new Vector3(0, 2, -5), mainCamera.transform.localPosition);
    }

    [Fact]
    public void LevelSelectFreesTheCursorSelectsTheFirstButtonAndLoadsTheLevel()
    {
        GameObject events = Build("EventSystem");
        events.AddComponent<EventSystem>();
        GameObject menu = Build("Level Select");
        LevelSelect levelSelect = menu.AddComponent<LevelSelect>();
        levelSelect.myButtons = new[] { Build("Level 1").AddComponent<Button>(), Build("Level 2").AddComponent<Button>() };
        events.SetActive(true);
        menu.SetActive(true);
        // The cursor is locked first so the frame after activation can be seen to free it.
        Cursor.lockState = CursorLockMode.Locked;
        Run(dt);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Same(levelSelect.myButtons[0].gameObject, EventSystem.current.currentSelectedGameObject);
        levelSelect.GoToScene(2);
        Run(dt);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void IceboxDoorLoadsItsSceneOnThePlayersTouch()
    {
        PlayerController player = Player();
        GameObject door = Build("Icebox");
        door.AddComponent<EnterIcebox>().goToScene = 3;
        door.SetActive(true);
        Run(dt);
        // The contact is sent as physics would report it, with the player as the other object.
        door.SendMessage("OnCollisionEnter", new Collision(player.gameObject));
        Run(dt);
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void WoodBurnsUnderThePlayerDropsItsColliderComesBackAndRegenerates()
    {
        PlayerController player = Player();
        GameObject wood = Build("Wood", new Vector3(0, 0, 5));
        Material look = wood.AddComponent<MeshRenderer>().material;
        BoxCollider plank = wood.AddComponent<BoxCollider>();
        WoodBehaviour burn = wood.AddComponent<WoodBehaviour>();
        burn.speedOfBurn = 0.05f;
        burn.speedOfRegeneration = 0.005f;
        burn.respawnTime = 1;
        wood.SetActive(true);
        Run(dt);
        wood.SendMessage("OnCollisionEnter", new Collision(player.gameObject));
        // RunUntil stops at the frame the collider turns off; at that moment _Visibility must be
        // between 0.75 and 0.8.
        RunUntil(() => !plank.enabled);
        Assert.InRange(look.GetFloat("_Visibility"), 0.75f, 0.8f);

        // The player falls through.
        wood.SendMessage("OnCollisionExit", new Collision(player.gameObject));
        // With respawnTime 1, the collider is still off 0.9 s after the player leaves and back on
        // by 1.1 s.
        Run(0.9f);
        Assert.False(plank.enabled);
        Run(0.2f);
        Assert.True(plank.enabled);
        float visibility = look.GetFloat("_Visibility");
        Run(dt);
        // Once back, each frame must lower _Visibility by exactly speedOfRegeneration, 0.005.
        Assert.Equal(visibility - burn.speedOfRegeneration, look.GetFloat("_Visibility"), 4);
    }

    [Fact]
    public void PushableGetsABodyCapsItsFallAndGoesBackAfterTwentySecondsWithoutContact()
    {
        GameObject crate = Build("Crate", new Vector3(0, 1, 0));
        crate.AddComponent<BoxCollider>();
        crate.AddComponent<Pushable>().mass = 3;
        crate.SetActive(true);
        Run(dt);
        Rigidbody rb = crate.GetComponent<Rigidbody>();
        // The crate had no Rigidbody; one frame after activation it must have one with the
        // Pushable mass of 3.
        Assert.Equal(3, rb.mass);
        rb.velocity = new Vector3(0, -30, 0);
        Run(dt);
        // A fall at 30 must be cut to exactly 15 within one frame.
        Assert.Equal(new Vector3(0, -15, 0), rb.velocity);

        rb.velocity = Vector3.zero;
        crate.transform.position = new Vector3(5, 0, 0);
        Run(10);
        crate.SendMessage("OnCollisionEnter", new Collision(Build("Floor")));
        // The twenty seconds count from the last contact: 10 s before the floor touch plus 15 s
        // after it makes 25, yet the crate stays. Only 5.1 s more, past 20 s since the touch,
        // returns it to (0, 1, 0), where it was activated.
        Run(15);
        Assert.Equal(new Vector3(5, 0, 0), crate.transform.position);
        Run(5.1f);
        Assert.Equal(new Vector3(0, 1, 0), crate.transform.position);
    }

    [Fact]
    public void RoombaPatrolsChasesTakesThreeHitsAndLeavesABigCoal()
    {
        PlayerController player = Player();
        Run(dt);
        player.transform.position = new Vector3(0, 5, 0);
        GameObject roomba = Build("Roomba", new Vector3(0, 0.5f, 5));
        NavMeshAgent agent = roomba.AddComponent<NavMeshAgent>();
        RoombaController robot = roomba.AddComponent<RoombaController>();
        robot.transforms = new[] { Build("Patrol", new Vector3(10, 0.5f, 5)).transform };
        robot.player = player.transform;
        robot.smoke = Engine.Prefab("Smoke");
        robot.bigCoal = Engine.Prefab("Big Coal");
        roomba.SetActive(true);
        Run(1);
        // With the player lifted to y 5, the roomba must head for the patrol point at x 10,
        // reaching x 3 to 4 in a second.
        Assert.InRange(roomba.transform.position.x, 3, 4);

        player.transform.position = new Vector3(-5, 0.5f, 5);
        Run(dt);
        // At ground height the player becomes the destination within a frame; lifted again, the
        // patrol point does.
        Assert.Equal(player.transform.position, agent.destination);
        player.transform.position = new Vector3(-5, 5, 5);
        Run(dt);
        Assert.Equal(robot.transforms[0].position, agent.destination);
        roomba.SendMessage("OnCollisionEnter", new Collision(player.gameObject));
        // Touching the player sends it to where Player built it, during SendMessage itself.
        Assert.Equal(new Vector3(0, 0.5f, 0), player.transform.position);

        for (int hit = 0; hit < 3; hit++)
        {
            GameObject fork = Build("Fork");
            fork.tag = "Utensil";
            roomba.SendMessage("OnCollisionEnter", new Collision(fork));
        }
        Run(dt);
        // Three objects tagged Utensil are three hits, each leaving a Smoke clone.
        Assert.Equal(3, Count("Smoke(Clone)"));
        float yaw = roomba.transform.rotation.eulerAngles.y;
        Run(dt);
        // After the third hit the roomba turns 10 degrees of yaw per frame, wrapped at 360; within
        // 5 s it is gone and one Big Coal clone is left.
        Assert.Equal((yaw + 10) % 360, roomba.transform.rotation.eulerAngles.y, 2);
        Run(5);
        Assert.False(roomba.activeInHierarchy);
        Assert.Equal(1, Count("Big Coal(Clone)"));
    }

    [Fact]
    public void MusicFollowsTheSceneAndASecondSwitcherRemovesItself()
    {
        Sound();
        SceneManager.LoadSceneAsync(0);
        Run(dt);
        Assert.Equal(new[] { "Main Menu" }, Playing());
        Sound();
        Run(dt);
        // A second Sound Manager was made, and one frame later only one switcher is left.
        Assert.Single(Object.FindObjectsOfType<MusicSwitching>());
        SceneManager.LoadSceneAsync(3);
        Run(dt);
        Assert.Equal(new[] { "Level 1" }, Playing());
        SceneManager.LoadSceneAsync(6);
        Run(dt);
        // Scene 6 must leave no clip playing.
        Assert.Empty(Playing());
    }

    [Fact]
    public void ShapeKeysRampUpAndDownAndAlternate()
    {
        GameObject blob = Build("Blob");
        SkinnedMeshRenderer shapes = blob.AddComponent<SkinnedMeshRenderer>();
        blob.AddComponent<Shapekey>();
        blob.SetActive(true);
        Run(101 * dt);
        // The weights fit one unit per frame: key 1 is 100 after 101 frames and down 99 to 1 after
        // 99 more, then key 0 reaches 49 in 50 frames while key 1 stays at 1.
        Assert.Equal(100, shapes.GetBlendShapeWeight(1));
        Run(99 * dt);
        Assert.Equal(1, shapes.GetBlendShapeWeight(1));
        Run(50 * dt);
        Assert.Equal(49, shapes.GetBlendShapeWeight(0));
        Assert.Equal(1, shapes.GetBlendShapeWeight(1));
    }

    [Fact]
    public void SlowHoverBobsAndSlowRotateTurns()
    {
        GameObject hover = Build("Hover");
        hover.AddComponent<SlowHover>().hoverVary = 0.1f;
        GameObject spin = Build("Spin");
        spin.AddComponent<SlowRotate>().rotSpeed = 90;
        hover.SetActive(true);
        spin.SetActive(true);
        Run(dt);
        // Any turn brings w below 1, since w is the cosine of half the angle.
        Assert.True(spin.transform.rotation.w < 1);
        Run(1);
        float top = hover.transform.position.y;
        Assert.True(top > 0);
        Run(2);
        Assert.True(hover.transform.position.y < top);
    }

    [Fact]
    public void DestroyInSecondsAndParticleRemoveTheirObjectAfterTheirTime()
    {
        GameObject spent = Build("Spent");
        spent.AddComponent<DestroyInSeconds>().timeUntilKill = 1;
        GameObject puff = Build("Puff");
        puff.AddComponent<ParticleSystem>();
        puff.AddComponent<Particle>().deathTime = 0.5f;
        spent.SetActive(true);
        puff.SetActive(true);
        // At 0.4 s neither time is up; at 0.6 s only the particle's 0.5 s is; at 1.1 s the 1 s
        // timer is too.
        Run(0.4f);
        Assert.True(spent.activeInHierarchy && puff.activeInHierarchy);
        Run(0.2f);
        Assert.True(spent.activeInHierarchy);
        Assert.False(puff.activeInHierarchy);
        Run(0.5f);
        Assert.False(spent.activeInHierarchy);
    }
}
