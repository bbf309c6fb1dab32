/*
 * Each test builds levels, feeds them typed actions through Level.Act or runs Engine.Run directly,
 * and then checks the public fields of the scripts and the objects it finds by tag. Every new
 * Level clears the static world, so each test starts from an empty scene, and the assembly
 * attribute below keeps two tests from sharing that world at once. Taken together they cover the
 * buttons, hitching per level, trolley delivery, harvesting, fuel, progress, the camera, the
 * arrow, the connect button and the text entry point.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The scene is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// The bool that Act returns is ignored, so a misspelt action does nothing instead of failing
    /// the test.
    /// </summary>
    static Level Play(Level level, params string[] actions)
    {
        foreach (string action in actions) level.Act(action);
        return level;
    }

    static bool Complete(Level level) => level.Manager.LevelCompletePanel.activeSelf;

    [Fact]
    public void ButtonsToggleToolsAccelerateStaysAndReverseClearsToolsOnly()
    {
        ButtonPress buttons = Play(new Level(1), "plough", "sprinkle", "harvest", "harvest", "accelerate", "accelerate").Buttons;
        Assert.True(buttons.plough && buttons.sprinkle && !buttons.harvest && buttons.accelerate);
        buttons.reversePress();
        Assert.True(!buttons.plough && !buttons.sprinkle && buttons.accelerate);
        buttons.accelerateUp();
        Assert.False(buttons.accelerate);
    }

    [Fact]
    public void HitchingAToolForTheConfiguredTagCompletesAtOnceAndTheToolFollows()
    {
        var other = new Level(2);
        other.Hitch.tag = "Trolley";
        // This level is checked before the next one is built, because building a Level clears the
        // world it lives in.
        Assert.False(Play(other, "accelerate", "wait 3").Hitch.landmoverConnected);
        var level = Play(new Level(2), "accelerate", "wait 3");
        Assert.True(level.Hitch.landmoverConnected && level.Arrow.GetComponent<bl_MiniMapItem>().hidden);
        Assert.Null(GameObject.FindGameObjectWithTag("connected"));
        Assert.True(Complete(level));
        Engine.Run(1f);
        Vector3 offset = level.Tool.transform.position - level.Tractor.transform.position;
        Assert.Equal(-0.622f, offset.y, 3);
        Assert.Equal(-4f, offset.z, 3);
    }

    [Theory]
    [InlineData("colliderlandmover", "125")]
    [InlineData("collidersprinkler", "36")]
    [InlineData("TrolleySupport", "8")]
    public void EachToolHitchesOnItsOwnLevelsOnly(string tag, string levels)
    {
        // Levels are listed as digits: "36" means levels 3 and 6, which works because every number
        // here has one digit.
        for (int number = 1; number <= 8; number++)
        {
            var level = new Level(number);
            level.Hitch.gameObject.tag = tag;
            Play(level, "accelerate", "wait 3");
            Assert.Equal(levels.Contains(number.ToString()), level.Hitch.landmoverConnected || level.Hitch.sprinklerConnected || level.Hitch.trolleyConnected);
        }
    }

    [Fact]
    public void LevelOneCompletesThroughItsPollOnce()
    {
        // 2.5 seconds is 125 frames: the tool is hitched by then, but the panel only shows a
        // second later, and hiding it afterwards shows that it never comes back.
        var level = Play(new Level(1), "accelerate", "wait 2.5");
        Assert.True(level.Hitch.landmoverConnected);
        Assert.False(Complete(level));
        Assert.NotNull(GameObject.FindGameObjectWithTag("connected"));
        Engine.Run(1f);
        Assert.True(Complete(level));
        level.Manager.LevelCompletePanel.SetActive(false);
        Engine.Run(4f);
        Assert.False(Complete(level));
    }

    [Fact]
    public void TheTrolleyIsDeliveredAtTheFinishOnlyWhenHitched()
    {
        var level = new Level(8);
        // With the hitch point moved off to the side, the tractor never reaches it, so the trolley
        // is not hitched when it gets to the finish.
        level.Hitch.transform.position = new Vector3(50f, 0f, 0f);
        Play(level, "accelerate", "wait 6");
        Assert.False(Fader.Instance.alpha > 0f || Complete(level));
        level = Play(new Level(8), "accelerate", "wait 6");
        Assert.Same(level.Tractor.GetComponent<Rigidbody>(), level.Tool.GetComponent<HingeJoint>().connectedBody);
        Assert.False(level.Tool.GetComponent<Rigidbody>().isKinematic);
        Assert.True(Fader.Instance.alpha > 0f && Complete(level));
    }

    [Fact]
    public void HarvestTakesCornOnlyWhileOn()
    {
        // At 5 units per second the harvester box has already begun to overlap the corn at z 6 and
        // 8 during the first second, while harvest is off; only the corn at z 10 is first met with
        // harvest on, so 2 remain.
        Play(new Level(1), "accelerate", "wait 1", "harvest", "wait 1");
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Corns").Length);
    }

    [Fact]
    public void DrivingBurnsFuelByTheLevelsRateAndAnEmptyTankLoses()
    {
        for (int number = 1; number <= 8; number++)
        {
            // One second is 50 frames, so 87.5 means 0.25 fuel per frame and 75 means 0.5 per
            // frame on levels 2 to 4.
            Assert.Equal(number >= 2 && number <= 4 ? 75f : 87.5f, Play(new Level(number), "accelerate", "wait 1").Fuel.Fuel);
        }
        // 200 frames at 0.5 empty the tank exactly, yet the failed panel only shows after one more
        // second.
        var level = Play(new Level(4), "accelerate", "wait 4");
        Assert.Equal(0f, level.Fuel.FuelBar.fillAmount);
        Assert.False(level.Manager.LevelFailedPanel.activeSelf);
        Engine.Run(1f);
        Assert.True(level.Manager.LevelFailedPanel.activeSelf);
    }

    [Fact]
    public void ProgressAddsByLevelAndCompletesTheTaskAt100()
    {
        for (int number = 0; number <= 9; number++)
        {
            // Levels 0 and 9 fall outside 1 to 8 and add nothing.
            Assert.Equal(number < 1 || number > 8 ? 0f : number <= 4 ? 10f : 20f, Play(new Level(number), "progress").Progress.Progress);
        }
        // Four adds of 20 reach 80, which does not complete; the fifth makes 100, which does.
        var level = Play(new Level(5), "progress", "progress", "progress", "progress", "wait 1.1");
        Assert.False(Complete(level));
        Play(level, "progress", "wait 1");
        Assert.True(Complete(level) && level.Progress.ProgressBar.fillAmount == 1f);
    }

    [Fact]
    public void TheCameraTrailsCyclesItsViewsComesInFrontOfAWallAndFollowsANewTarget()
    {
        var level = Play(new Level(1), "accelerate", "wait 1");
        Vector3 camera = level.View.transform.position, tractor = level.Tractor.transform.position;
        Assert.Equal(2.71f, camera.y, 2);
        Assert.Equal(tractor.z - 4.7f, camera.z, 2);
        foreach (GameObject view in GameObject.FindGameObjectsWithTag("CamView"))
        {
            // Each switch moves the camera onto the next CamView, in creation order; after the
            // last one it trails the tractor again.
            Assert.Equal(view.transform.position, Play(level, "camera", "wait 0.1").View.transform.position);
        }
        Assert.InRange(Play(level, "camera", "wait 0.1").View.transform.position.z - level.Tractor.transform.position.z, -5f, -4f);
        level = new Level(1);
        GameObject wall = new GameObject("Wall") { layer = 9 };
        wall.transform.position = new(0, 0, -2.5f);
        // The wall spans z -3 to -2 on layer 9, between the camera's trailing spot and the
        // tractor, so the camera comes forward to its near face at -2.
        wall.AddComponent<Collider>().size = new(10, 10, 1);
        level.View.lineOfSightMask = 1 << 9;
        Assert.Equal(-2f, Play(level, "wait 0.1").View.transform.position.z, 3);
        level.View.Reset(level.Tool);
        // The tool sits at (3, 0, 15), so the same trailing offset gives height 2.71 and z 15 -
        // 4.7 = 10.3.
        Assert.Equal("(3.00, 2.71, 10.30)", Play(level, "wait 0.02").View.transform.position.ToString());
    }

    [Fact]
    public void TheArrowTurnsToTheHitchPoint()
    {
        Assert.Equal(345.07f, Play(new Level(1), "wait 1.1").Arrow.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void TheConnectButtonShowsWhileTheLastRayHits()
    {
        var level = Play(new Level(4), "wait 0.1");
        Assert.False(level.Button.activeSelf);
        Assert.True(Play(level, "accelerate", "wait 1").Button.activeSelf);
        ShootRaycast rays = level.Tractor.GetComponent<ShootRaycast>();
        // Only the last ray in the array decides the button: a second ray to the right finds
        // nothing and hides it, even though the first still hits.
        rays.rayElements = new[] { rays.rayElements[0], new ray { range = 10, originObject = level.Tractor.transform, DirectionOfRaycast = direction.right, layerMask = 1 << 8 } };
        Assert.False(Play(level, "wait 0.02").Button.activeSelf);
        // With the hitch point moved 5 units to the left, the last ray, now pointing left, reaches
        // it within its range of 10.
        rays.rayElements[1].DirectionOfRaycast = direction.left;
        level.Hitch.transform.position = level.Tractor.transform.position + new Vector3(-5, 0, 0);
        Assert.True(Play(level, "wait 0.02").Button.activeSelf);
    }

    [Fact]
    public void TheStartPlaysALevelFromTypedActions()
    {
        var output = new StringWriter();
        Console.SetOut(output);
        Console.SetIn(new StringReader("accelerate\nwait 3\nfly\n"));
        typeof(Level).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "3" } });
        string[] lines = output.ToString().Split('\n');
        Assert.Matches("tool=hitched.*complete=True", lines[1]);
        Assert.Equal("unknown action: fly", lines[2]);
    }
}
