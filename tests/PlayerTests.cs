/*
 * Scene tests for PlayerController and the objects that act on it: running, air control, charged
 * jumps, dashing, water, the shadow, candles, and the fuse box, spark, lattice and burn-up forms
 * that take the player's place. Each test starts from the Player helper, whose fixed values (move
 * speed 20, grip 0.3, jump height 8, two jumps, dash speed 15, dash distance 0.3) set the expected
 * numbers. Input axes and buttons are set between frames, and contacts are sent by hand.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : SceneTest
{
    [Fact]
    public void RunPushesAndTurnsByTheOrientationAndBrakesOnTheGround()
    {
        PlayerController player = Player();
        Rigidbody rb = player.GetComponent<Rigidbody>();
        // At yaw 90 the rig's forward is +x, so Vertical 1 must drive mostly along x and turn the
        // player to face 90.
        player.orientation.transform.rotation = Quaternion.Euler(0, 90, 0);
        Input.axes["Vertical"] = 1;
        Run(0.5f);
        Assert.True(rb.velocity.x > 1 && rb.velocity.x > Mathf.Abs(rb.velocity.z));
        Assert.Equal(90, player.transform.rotation.eulerAngles.y, 0);

        Input.axes["Vertical"] = 0;
        // Horizontal 1 is the rig's right, which at yaw 90 is -z; the player must face it, at 180.
        Input.axes["Horizontal"] = 1;
        Run(0.5f);
        Assert.True(rb.velocity.z < -1);
        Assert.Equal(180, player.transform.rotation.eulerAngles.y, 0);

        Input.axes["Horizontal"] = 0;
        Vector3 before = rb.velocity;
        Run(dt);
        // With no input on the ground, one frame keeps 1 - gripForce of the speed: at grip 0.3, an
        // x of 5 becomes 3.5.
        Assert.Equal(before.x * (1 - player.gripForce), rb.velocity.x, 4);
    }

    [Fact]
    public void InTheAirLettingGoKeepsTheMomentum()
    {
        PlayerController player = Player();
        // At y 5, clear of the ground, 0.2 s without input must leave the set velocity exactly as
        // it was.
        player.transform.position = new Vector3(0, 5, 0);
        Run(dt);
        player.GetComponent<Rigidbody>().velocity = new Vector3(3, 0, 0);
        Run(0.2f);
        Assert.Equal(new Vector3(3, 0, 0), player.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void ChargedJumpLiftsSpendsJumpsAndLandingRestoresThem()
    {
        Sound();
        PlayerController player = Player(doSound: true);
        Rigidbody rb = player.GetComponent<Rigidbody>();
        Animator anim = player.gameObject.GetComponentInChildren<Animator>();
        Run(dt);
        Input.buttons.Add("Jump");
        Run(dt);
        // One frame of held Jump must give an upward speed of jumpHeight × dt × jumpAcceleration,
        // set isJumping and play Jump1.
        Assert.Equal(player.jumpHeight * dt * player.jumpAcceleration, rb.velocity.y, 4);
        Assert.True(anim.GetBool("isJumping"));
        Assert.Contains("Jump1", Playing());
        Run(1);
        // Held for a second, the upward speed must be between 90% of jumpHeight and jumpHeight,
        // 7.2 to 8 here.
        Assert.InRange(rb.velocity.y, player.jumpHeight * 0.9f, player.jumpHeight);

        Input.buttons.Remove("Jump");
        Run(dt);
        // A jump is spent on release: 2 becomes 1, the second press plays Jump2, and its release
        // leaves 0.
        Assert.Equal(player.maxJumps - 1, player.jumps);
        Input.buttons.Add("Jump");
        Run(dt);
        Assert.Contains("Jump2", Playing());

        Input.buttons.Remove("Jump");
        Run(dt);
        Assert.Equal(0, player.jumps);
        // Landing is set up by hand. The contact clears isJumping at once, but the count returns
        // to maxJumps only after the next frame.
        player.transform.position = new Vector3(0, 0.5f, 0);
        rb.velocity = Vector3.zero;
        player.gameObject.SendMessage("OnCollisionEnter", new Collision(ground));
        Assert.False(anim.GetBool("isJumping"));
        Run(dt);
        Assert.Equal(player.maxJumps, player.jumps);
    }

    [Fact]
    public void DashDrivesLevelAlongTheFacingOnceUntilTheGround()
    {
        Sound();
        PlayerController player = Player(doSound: true);
        Rigidbody rb = player.GetComponent<Rigidbody>();
        player.transform.position = new Vector3(0, 5, 0);
        rb.velocity = new Vector3(0, -3, 0);
        Input.buttons.Add("Dash");
        Run(2 * dt);
        Assert.True(player.isDashing);
        Assert.False(rb.useGravity);
        Assert.Contains("Dash", Playing());
        // From a fall at 3, two frames of held Dash must replace the fall with a level drive at
        // dashSpeed along the facing, with gravity off.
        Assert.Equal(player.transform.forward * player.dashSpeed, rb.velocity);

        // dashDistance is run as seconds: 0.3 s, fifteen frames, after which the dash must have
        // ended with the body at rest.
        Run(player.dashDistance);
        Assert.False(player.isDashing);
        Assert.Equal(Vector3.zero, rb.velocity);
        Input.buttons.Remove("Dash");
        Run(dt);
        // A fresh press in the air does not dash again; set back on the ground, the same release
        // and press does.
        Input.buttons.Add("Dash");
        Run(dt);
        Assert.False(player.isDashing);

        player.transform.position = new Vector3(0, 0.5f, 0);
        Input.buttons.Remove("Dash");
        Run(dt);
        Input.buttons.Add("Dash");
        Run(dt);
        Assert.True(player.isDashing);
    }

    [Fact]
    public void WaterThrowsUpOnceThenASecondTouchSendsBackToSpawn()
    {
        PlayerController player = Player();
        Rigidbody rb = player.GetComponent<Rigidbody>();
        Run(dt);
        GameObject water = Build("Water");
        water.tag = "Water";
        BoxCollider waterCollider = water.AddComponent<BoxCollider>();
        player.transform.position = new Vector3(2, 10, 0);
        rb.velocity = new Vector3(5, 0, 10);
        player.gameObject.SendMessage("OnTriggerEnter", waterCollider);
        // The first water touch keeps a fifth of the level speed, (5, 0, 10) giving (1, 8, 2),
        // with jumpHeight as the upward part. It leaves one jump and refuses Dash.
        Assert.Equal(new Vector3(1, player.jumpHeight, 2), rb.velocity);
        Assert.Equal(1, player.jumps);
        Input.buttons.Add("Dash");
        Run(dt);
        Assert.False(player.isDashing);

        rb.velocity = Vector3.zero;
        // A second touch must bring the player back to where Player built it, some time between
        // 0.4 s and 0.6 s later.
        player.gameObject.SendMessage("OnTriggerEnter", waterCollider);
        Run(0.4f);
        Assert.NotEqual(new Vector3(0, 0.5f, 0), player.transform.position);
        Run(0.2f);
        Assert.Equal(new Vector3(0, 0.5f, 0), player.transform.position);
    }

    [Fact]
    public void ShadowSitsOnJumpableGroundOnlyAndHidesOverNothing()
    {
        PlayerController player = Player();
        MeshRenderer shadow = player.shadow.GetComponent<MeshRenderer>();
        player.transform.position = new Vector3(3, 10.5f, 0);
        Run(dt);
        Assert.True(shadow.enabled);
        // The shadow must sit 0.05 above the ground's top at y 0, under the player, with _strength
        // 10.5 / 20 = 0.525.
        Assert.Equal(new Vector3(3, 0.05f, 0), player.shadow.transform.position);
        Assert.Equal(10.5f / 20, shadow.material.GetFloat("_strength"), 4);

        // The box is not put on layer 9; over it the shadow must keep its last spot at x 3.
        GameObject box = Build("Box", new Vector3(4, 5, 0));
        box.AddComponent<BoxCollider>();
        box.SetActive(true);
        player.transform.position = new Vector3(4, 10.5f, 0);
        Run(dt);
        Assert.Equal(new Vector3(3, 0.05f, 0), player.shadow.transform.position);

        // At x 30 the player is past the 20-wide ground, and the shadow renderer must be off.
        player.transform.position = new Vector3(30, 10.5f, 0);
        Run(dt);
        Assert.False(shadow.enabled);
    }

    [Fact]
    public void CandleMovesTheSpawnPointAndLightsTheFlame()
    {
        PlayerController player = Player();
        GameObject candle = Build("Candle", new Vector3(3, 0.5f, 3));
        ParticleSystem flame = candle.AddComponent<ParticleSystem>();
        candle.AddComponent<CandleBehavior>();
        candle.SetActive(true);
        Run(dt);
        Assert.False(flame.isPlaying);

        player.transform.position = candle.transform.position;
        candle.SendMessage("OnTriggerEnter", player.GetComponent<BoxCollider>());
        // The flame must start during the trigger message, with no frame run; Spawnpoint then puts
        // the player at the candle.
        Assert.True(flame.isPlaying);
        player.transform.position = new Vector3(-5, 0.5f, 0);
        player.Spawnpoint();
        Assert.Equal(new Vector3(3, 0.5f, 3), player.transform.position);
    }

    [Fact]
    public void DashingIntoFuseBoxOrLatticeGivesAJumpBackAndTurnsOnTheFirstChild()
    {
        PlayerController player = Player();
        GameObject fuseBox = Build("Fuse Box");
        fuseBox.AddComponent<FuseBoxBehavior>();
        GameObject lattice = Build("Lattice");
        lattice.AddComponent<LatticeBehavior>();
        foreach (GameObject box in new[] { fuseBox, lattice })
        {
            // Each box gets an inactive child for a dashing touch to switch on.
            Build("Inside", default, box);
            box.SetActive(true);
        }
        Run(dt);
        // One contact record serves every touch; without a dash, a touch leaves maxJumps and the
        // child off.
        Collision touch = new Collision(player.gameObject);
        foreach (GameObject box in new[] { fuseBox, lattice })
        {
            box.SendMessage("OnCollisionEnter", touch);
            Assert.Equal(player.maxJumps, player.jumps);
            Assert.False(box.transform.GetChild(0).gameObject.activeSelf);
        }

        // With Dash held, each touch must set the jump count to 1 and turn the child on.
        Input.buttons.Add("Dash");
        Run(dt);
        foreach (GameObject box in new[] { fuseBox, lattice })
        {
            box.SendMessage("OnCollisionEnter", touch);
            Assert.Equal(1, player.jumps);
            Assert.True(box.transform.GetChild(0).gameObject.activeSelf);
            Run(dt);
        }
    }

    [Fact]
    public void SparkHidesThePlayerRunsItsTargetsStepsBackAndLaunchesItAtFuseStart()
    {
        PlayerController player = Player();
        Vector3 leftFrom = new Vector3(0, 0.5f, 5);
        GameObject fuseBox = Build("Fuse Box", leftFrom);
        fuseBox.AddComponent<FuseBoxBehavior>();
        // The spark starts inside the fuse box, at the point it must return to.
        GameObject spark = Build("Spark", leftFrom, fuseBox);
        spark.AddComponent<Rigidbody>();
        SparkBehavior sparkBehavior = spark.AddComponent<SparkBehavior>();
        sparkBehavior.targets = new[] { Build("Fuse 1", new Vector3(0, 0.5f, 8)).transform, Build("Fuse 2", new Vector3(3, 0.5f, 8)).transform };
        fuseBox.SetActive(true);
        GameObject fuseStart = Build("Fuse Start", new Vector3(0, 0.5f, 4));
        fuseStart.tag = "FuseStart";
        BoxCollider startCollider = fuseStart.AddComponent<BoxCollider>();
        Run(dt);
        Input.buttons.Add("Dash");
        Run(dt);
        fuseBox.SendMessage("OnCollisionEnter", new Collision(player.gameObject));
        Assert.True(spark.activeSelf);
        // A dashing touch hides the player and shows the spark; a fuse-start touch at once must
        // not bring the player back.
        Assert.False(player.gameObject.activeSelf);
        spark.SendMessage("OnTriggerEnter", startCollider);
        Assert.False(player.gameObject.activeSelf);

        // The spark must reach the last target on its own; Vertical -1 then takes it back to the
        // first target and its start.
        RunUntil(() => spark.transform.position == sparkBehavior.targets[1].position);
        Input.axes["Vertical"] = -1;
        RunUntil(() => spark.transform.position == sparkBehavior.targets[0].position);
        RunUntil(() => spark.transform.position == leftFrom);
        Run(dt);
        // Now the fuse-start touch must swap back: the player appears at (0, 2, 4), above the fuse
        // start, moving up at half jumpHeight and along -z at 10.
        spark.SendMessage("OnTriggerEnter", startCollider);
        Assert.True(player.gameObject.activeSelf);
        Assert.False(spark.activeSelf);
        Assert.Equal(new Vector3(0, 2, 4), player.transform.position);
        Assert.Equal(new Vector3(0, player.jumpHeight / 2, -10), player.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void BurnUpFormTakesThePlayersPlaceMovesAndHandsBackWithALaunch()
    {
        PlayerController player = Player();
        GameObject lattice = Build("Lattice", new Vector3(4, 1, 0));
        lattice.AddComponent<LatticeBehavior>();
        GameObject form = Build("Burn Up", new Vector3(4, 1, 0), lattice);
        Rigidbody formRb = form.AddComponent<Rigidbody>();
        BurnUpBehavior burnUp = form.AddComponent<BurnUpBehavior>();
        burnUp.moveSpeed = 20;
        burnUp.topSpeed = 5;
        burnUp.lerpSpeed = 0.2f;
        burnUp.horzFraction = 0.5f;
        // The form uses the player's rig for direction, so the same input moves both alike.
        burnUp.orientation = player.orientation;
        lattice.SetActive(true);
        Run(dt);
        Input.buttons.Add("Dash");
        Run(dt);
        Vector3 at = player.transform.position;
        lattice.SendMessage("OnCollisionEnter", new Collision(player.gameObject));
        Assert.False(player.gameObject.activeSelf);
        // The form must appear at the lattice's x, one above the player's height, at the player's
        // z.
        Assert.Equal(new Vector3(4, at.y + 1, at.z), form.transform.position);

        Input.axes["Vertical"] = 1;
        Run(dt);
        // Vertical must move the form up; Horizontal then moves it toward +z.
        Assert.True(formRb.velocity.y > 0);
        Input.axes["Vertical"] = 0;
        Input.axes["Horizontal"] = 1;
        Run(dt);
        Assert.True(formRb.velocity.z > 0);

        form.transform.position = new Vector3(4, 3, 1);
        GameObject trigger = Build("Lattice Trigger", new Vector3(4, 1, -2));
        // Leaving the lattice trigger must hand back: the player appears at (3, 18, 1) moving (0,
        // jumpHeight / 2, 30), and the form hides.
        form.SendMessage("OnTriggerExit", trigger.AddComponent<BoxCollider>());
        Assert.True(player.gameObject.activeSelf);
        Assert.False(form.activeSelf);
        Assert.Equal(new Vector3(3, 18, 1), player.transform.position);
        Assert.Equal(new Vector3(0, player.jumpHeight / 2, 30), player.GetComponent<Rigidbody>().velocity);
    }
}
