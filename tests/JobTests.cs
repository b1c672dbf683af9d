/*
 * Checks the scripts end to end by playing frame lines into a Scene: Run makes a fresh one and
 * Steps continues it, each string being the words of one frame as Step reads them. The asserts
 * read the scene's public fields, the Rigidbody velocity, the fuel text and the static live list
 * and Cursor. The Scene constructor clears the live list but leaves Cursor.visible as the last
 * test set it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// One test a job of shared/JOBS.md, then the checks the jobs rest on, each through the start's
// scene stepped frame by frame as its Main does. The engine's state is static, so they run in turn.
public class JobTests
{
    static Scene Run(params string[] frames)
    {
        Scene scene = new Scene();
        Steps(scene, frames);
        return scene;
    }

    static void Steps(Scene scene, params string[] frames)
    {
        foreach (string frame in frames)
            scene.Step(frame);
    }

    static string[] Repeat(string frame, int count) => Enumerable.Repeat(frame, count).ToArray();

    // Vector3's == allows 1e-5, as in the engine; Assert.Equal would ask for the same bits.
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(expected == actual, actual.x + ", " + actual.y + ", " + actual.z);

    /// <summary>
    /// The Rigidbody here is a plain field, so this is what the scripts last wrote.
    /// </summary>
    static Vector3 Velocity(Scene scene) => scene.player.GetComponent<Rigidbody>().velocity;

    static string Fuel(Scene scene) => scene.player.jetpackFuelDisplay.text;

    [Fact]
    public void LampBlinksOnForTimeOnAndOffForTimeOff()
    {
        // 49 frames end at t = 0.98 with the light on; the 50th reaches 1.00 = timeOn and turns it
        // off; 24 more reach 1.48, still off; the next, 1.50, is timeOff 0.5 later and on again.
        Scene scene = Run(Repeat("", 49));
        Light light = scene.lamp.GetComponent<Light>();
        Assert.True(light.enabled);
        scene.Step("");
        Assert.False(light.enabled);
        Steps(scene, Repeat("", 24));
        Assert.False(light.enabled);
        scene.Step("");
        Assert.True(light.enabled);
    }

    [Fact]
    public void LocalPlayerSpawnsAboveTheMapWithTheCursorHidden()
    {
        // Set first because Scene does not reset it, so the assertion shows the scene hid it.
        Cursor.visible = true;
        Scene scene = Run("");
        Near(new Vector3(0, 45, 0), scene.player.transform.position);
        Assert.False(Cursor.visible);
    }

    [Fact]
    public void MouseTurnsThePlayerAndPitchesTheCameraFromTheOriginTakenOnTheEleventhFrame()
    {
        // From (10,0) to (100,-50) is 90 across and 50 down; at mouseLookSens 0.1 that is the 9
        // degrees of turn and 5 of pitch expected.
        Scene scene = Run(Repeat("10,0", 11));
        Assert.Equal(0, scene.player.transform.rotation.eulerAngles.y, 3);
        scene.Step("100,-50");
        Assert.Equal(9, scene.player.transform.rotation.eulerAngles.y, 3);
        Assert.Equal(5, scene.player.cam.transform.localRotation.eulerAngles.x, 3);
    }

    [Fact]
    public void EscapePausesMouseLookAndShowsTheCursor()
    {
        Scene scene = Run(Repeat("", 11));
        // "escape" is absent on frame 13, so frame 14's "escape" is newly pressed again; the move
        // of 90 from the origin (0,0) turns only once look resumes.
        Steps(scene, "escape", "90,0");
        Assert.True(Cursor.visible);
        Assert.Equal(0, scene.player.transform.rotation.eulerAngles.y, 3);
        scene.Step("escape 90,0");
        Assert.False(Cursor.visible);
        Assert.Equal(9, scene.player.transform.rotation.eulerAngles.y, 3);
    }

    [Fact]
    public void KeysWalkAlongForwardAndStrafeWithANudgeUp()
    {
        // The expected forward 0.2 and 0.4 are msWalk 10 and msSprint 20 times the 0.02 s frame.
        Scene scene = Run("w");
        Near(new Vector3(0, 0.1f, 0.2f), Velocity(scene));
        Steps(scene, "s", "d");
        Near(new Vector3(0.2f, 0.26f, 0), Velocity(scene));
        scene.Step("a");
        Near(new Vector3(0, 0.36f, 0), Velocity(scene));
        Steps(scene, "ground", "w LeftShift ground");
        Near(new Vector3(0, 0.46f, 0.4f), Velocity(scene));
    }

    [Fact]
    public void SpaceOnTheGroundJumpsOnlyWhenNearlyStill()
    {
        // jumpPower 5 gives the upward 5; on the next frame the player is still rising at 5, so
        // space adds nothing.
        Scene scene = Run("ground", "space ground");
        Near(new Vector3(0, 5, 0), Velocity(scene));
        scene.Step("space ground");
        Near(new Vector3(0, 5, 0), Velocity(scene));
    }

    [Fact]
    public void JetpackAcceleratesUpAndShowsTheFuel()
    {
        Scene scene = Run(Repeat("space LeftShift", 11));
        Assert.Equal(1.1f, Velocity(scene).y, 4);
        Assert.Equal("Fuel: 99", Fuel(scene));
    }

    [Fact]
    public void JetpackStopsAtOneFuelAndRechargesToFullOnlyAfterTheDelay()
    {
        // A thousand jetpack frames drain it to 1, after which ten more change neither velocity
        // nor fuel.
        Scene scene = Run(Repeat("space LeftShift", 1000));
        float velocity = Velocity(scene).y;
        Steps(scene, Repeat("space LeftShift", 10));
        Assert.Equal(velocity, Velocity(scene).y);
        Assert.Equal("Fuel: 1", Fuel(scene));

        scene = Run(Repeat("space LeftShift", 20));
        Steps(scene, Repeat("", 70));
        Assert.Equal("Fuel: 98", Fuel(scene));
        Steps(scene, Repeat("", 40));
        Assert.Equal("Fuel: 100", Fuel(scene));
    }

    [Fact]
    public void FlashlightTogglesAndDrainsFuel()
    {
        // On at t = 0.02; 49 empty frames bring t to 1.00, by which one unit of fuel is gone.
        Scene scene = Run("f");
        Assert.True(scene.player.flashLight.activeSelf);
        Steps(scene, Repeat("", 49));
        Assert.Equal("Fuel: 99", Fuel(scene));
        scene.Step("f");
        Assert.False(scene.player.flashLight.activeSelf);
    }

    [Fact]
    public void SlotTwoHidesThePreviewAndStopsPlacingAndRemoving()
    {
        // The first mouse0 places a wall, leaving 9; with slot 2 neither press changes the stock.
        Scene scene = Run("mouse0", "2");
        Assert.False(scene.wallPlacer.GetComponent<MeshRenderer>().enabled);
        Steps(scene, "2 mouse0", "2 mouse1");
        Assert.Equal(9, scene.wallPlacer.walls);
        scene.Step("1");
        Assert.True(scene.wallPlacer.GetComponent<MeshRenderer>().enabled);
    }

    [Fact]
    public void OnlyNonWallContactCountsAsGroundForSprintAndJump()
    {
        // The pickup carries the Wall tag copied from the prefab, so touching it gives only walk
        // speed 0.2, even with LeftShift.
        Scene scene = Run("pickup", "w LeftShift pickup", "space pickup");
        Near(new Vector3(0, 0.1f, 0.2f), Velocity(scene));
        Steps(scene, "ground", "w LeftShift ground");
        Assert.Equal(0.6f, Velocity(scene).z, 4);
        Steps(scene, "", "w LeftShift");
        Assert.Equal(0.8f, Velocity(scene).z, 4);
    }

    [Fact]
    public void TouchingAPickupMovesItUpAndAddsThreeWalls()
    {
        // Stock starts at 10, so 13 is three added; the moved pickup stays at height 1000 within x
        // ±450 and z ±200.
        Scene scene = Run("");
        Vector3 before = scene.pickup.transform.position;
        scene.Step("pickup");
        Vector3 after = scene.pickup.transform.position;
        Assert.Equal(13, scene.wallPlacer.walls);
        Assert.NotEqual(before, after);
        Assert.Equal(1000, after.y);
        Assert.InRange(after.x, -450, 450);
        Assert.InRange(after.z, -200, 200);
    }

    [Fact]
    public void SunSpawnsItsPickupsHighOverTheMap()
    {
        Scene scene = Run("");
        GameObject[] pickups = GameObject.live.Where(g => g.name == "WallItem(Clone)").ToArray();
        Assert.Equal(100, pickups.Length);
        Assert.All(pickups, p => Assert.Equal(1000, p.transform.position.y));
        Assert.All(pickups, p => Assert.True(p.CompareTag("Wall")));
    }

    [Fact]
    public void SunTurnsAtRpm()
    {
        // 50 frames are 1 s; 1 rpm is 360 degrees a minute, so 6 degrees.
        Scene scene = Run(Repeat("", 50));
        Assert.Equal(6, scene.sun.transform.rotation.eulerAngles.x, 2);
    }

    [Fact]
    public void PreviewSnapsToTheGridWithinAUnitOfThePlayer()
    {
        Scene scene = Run("");
        Near(new Vector3(0, 45, 3), scene.wallPlacer.transform.position);
        Steps(scene, Repeat("", 10));
        // Each frame at (0,-50) from the origin adds 5 degrees of pitch, so 14 frames make 70.
        Steps(scene, Repeat("0,-50", 14));
        Near(new Vector3(0, 43.5f, 1.5f), scene.wallPlacer.transform.position);
        Near(new Vector3(90, 0, 0), scene.wallPlacer.transform.rotation.eulerAngles);
    }

    [Fact]
    public void CameraPitchStaysWithinEightyDegrees()
    {
        Scene scene = Run(Repeat("", 11));
        // 17 frames would make 85, held within 80; 36 frames down pass -80 and stop at 280 to 285,
        // that is -80 to -75.
        Steps(scene, Repeat("0,-50", 17));
        Assert.InRange(scene.player.cam.transform.localRotation.eulerAngles.x, 75, 80);
        Steps(scene, Repeat("0,50", 36));
        Assert.InRange(scene.player.cam.transform.localRotation.eulerAngles.x, 280, 285);
    }

    [Fact]
    public void WallsTurnedNinetyOrTwoSeventyShiftHalfACell()
    {
        Scene scene = Run(Repeat("", 11));
        // 900 across at sensitivity 0.1 is a 90 degree turn; two more frames make 270 and mirror
        // the offset.
        scene.Step("900,0");
        Near(new Vector3(4.5f, 45, -1.5f), scene.wallPlacer.transform.position);
        Near(new Vector3(0, 90, 0), scene.wallPlacer.transform.rotation.eulerAngles);
        Steps(scene, "900,0", "900,0");
        Near(new Vector3(-4.5f, 45, 1.5f), scene.wallPlacer.transform.position);
    }

    [Fact]
    public void LeftClickPlacesAWallAtThePreview()
    {
        Scene scene = Run("mouse0");
        Assert.Equal(9, scene.wallPlacer.walls);
        GameObject wall = GameObject.live.Single(g => g.name == "Wall(Clone)");
        Near(new Vector3(0, 45, 3), wall.transform.position);
    }

    [Fact]
    public void NoWallOnAnOccupiedCellOrWithoutStock()
    {
        // The empty frame lets the second mouse0 count as newly pressed, so only the occupied cell
        // stops it.
        Scene scene = Run("mouse0", "", "mouse0");
        Assert.Equal(9, scene.wallPlacer.walls);
        Assert.Single(GameObject.live, g => g.name == "Wall(Clone)");

        scene = Run("");
        // Stock is zeroed directly, so the click on a free cell fails only for lack of walls.
        scene.wallPlacer.walls = 0;
        scene.Step("mouse0");
        Assert.DoesNotContain(GameObject.live, g => g.name == "Wall(Clone)");
    }

    [Fact]
    public void RightClickRemovesTheWallAtThePreviewOnly()
    {
        Scene scene = Run("mouse1");
        Assert.Equal(10, scene.wallPlacer.walls);
        Steps(scene, "mouse0", "mouse1");
        Assert.Equal(10, scene.wallPlacer.walls);
        Assert.DoesNotContain(GameObject.live, g => g.name == "Wall(Clone)");
    }

    [Fact]
    public void PlayerThatIsNotLocalTakesNoInput()
    {
        // Built without Run so isLocalPlayer is cleared before the first frame sends Start; the
        // player stays at the origin, not the spawn height 45.
        Scene scene = new Scene();
        scene.player.isLocalPlayer = false;
        Steps(scene, "2", "w ground", "space ground", "f");
        Near(new Vector3(0, 0, 0), scene.player.transform.position);
        Assert.Equal(1, scene.player.invSlot);
        Assert.False(scene.player.flashLight.activeSelf);
    }
}
