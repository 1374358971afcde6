/*
 * Drives the game scripts through the stubbed engine. Each test registers the scenes, routes the
 * log into a list and loads a scene. It then steers the scene through Play, which rewrites the
 * static Input state and calls Host.Frame once per frame, each frame adding 0.02 s to Time.time.
 * Host, Input and Time are static, so Host.quit and the frame count carry over from one load and
 * one test to the next; Host.Load does not reset the clock.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// One test a job of the scripts, in the scenes that the start builds, run frame by frame.
/// Rock 1 lies 5 units west of the sub, Rock 2 ahead and to its right, the mines 20 units north
/// and the spike 5 units south.
/// </summary>
public class JobTests
{
    readonly List<string> log = new List<string>();
    PlayerControllerTemporary sub;
    Rigidbody Body => sub.GetComponent<Rigidbody>();

    void Load(string scene)
    {
        Scenes.Register();
        Host.log = log.Add;
        Host.Load(scene);
        // One frame runs before the sub is looked up, because the host calls Awake and Start only
        // inside Frame.
        Play(1);
        sub = GameObject.FindObjectOfType<PlayerControllerTemporary>();
    }

    // Holds the keys and the axes (a name, then its value) for the frames; the rest is released.
    static void Play(int frames, params object[] controls)
    {
        Input.axes.Clear();
        Input.held.Clear();
        for (int i = 0; i < controls.Length; i++)
        {
            // Each KeyCode is held; any other entry is an axis name whose value is the next entry,
            // converted so that ints like 1 work.
            if (controls[i] is KeyCode key) Input.held.Add(key);
            else Input.axes[(string)controls[i]] = System.Convert.ToSingle(controls[++i]);
        }
        for (int i = 0; i < frames; i++) Host.Frame();
    }

    static GameObject Find(string name) => Host.objects.Find(o => o.name == name);
    static GameObject[] Missiles => GameObject.FindGameObjectsWithTag("Missile");

    [Fact]
    public void MenuButtonsLoadTheirScenesAndExitQuits()
    {
        Load("MainMenu");
        foreach (string button in new[] { "Controls", "Credits", "MainMenu", "StartGame" })
        {
            // The load a button asks for takes effect only at the end of a frame, hence the
            // Play(1) before checking the scene.
            typeof(UIManager).GetMethod(button).Invoke(GameObject.FindObjectOfType<UIManager>(), null);
            Play(1);
            Assert.Equal(button == "StartGame" ? "Level 01" : button, SceneManager.GetActiveScene().name);
        }
        Assert.NotNull(GameObject.FindObjectOfType<PlayerControllerTemporary>());
        Load("MainMenu");
        // Host.quit is static and may still be set from an earlier run, so it is cleared before
        // ExitGame is checked.
        Host.quit = false;
        GameObject.FindObjectOfType<UIManager>().ExitGame();
        Assert.True(Host.quit);
    }

    [Fact]
    public void TriggersDriveAlongTheNoseOneTurnsBumpersBackUpAndBrake()
    {
        Load("Level 01");
        sub.transform.rotation = Quaternion.Euler(20, 90, 10);
        Play(50, "RightEngine", 1, "LeftEngine", 1);
        // The sub starts facing east with a 20 degree pitch and a 10 degree roll; after 50 frames
        // both tilts must be gone.
        Assert.Equal(new Vector3(1, 0, 0), sub.transform.forward); // level, with its heading kept
        Assert.Equal(new Vector3(0, 1, 0), sub.transform.up);
        Assert.True(sub.transform.position.x > 2 && Mathf.Abs(sub.transform.position.z) < 0.01f);
        float speed = Body.velocity.magnitude;
        Play(10, KeyCode.Joystick1Button4, KeyCode.Joystick1Button5);
        // Drag alone keeps 0.96 per frame, 0.96^10 ≈ 0.66 over these 10 frames, so falling below
        // half needs the bumpers' braking.
        Assert.True(Body.velocity.magnitude < speed / 2); // coasting alone keeps two thirds

        Load("Level 01");
        Play(20, "RightEngine", 1);
        // One engine alone must turn the heading clockwise, to between 1 and 90 degrees.
        Assert.InRange(sub.transform.eulerAngles.y, 1, 90);

        Load("Level 01");
        Play(20, KeyCode.Joystick1Button5);
        Assert.InRange(sub.transform.eulerAngles.y, 1, 90);
        Assert.True(sub.transform.position.z < 0);
    }

    [Fact]
    public void GearShiftPushesHarderAndWaitsForTheCooldown()
    {
        Load("Level 01");
        Play(20, "RightEngine", 1, "LeftEngine", 1);
        float firstGear = Body.velocity.magnitude;
        Load("Level 01");
        Play(1, KeyCode.C);
        Assert.Contains("in second gear!", log);
        Play(20, "RightEngine", 1, "LeftEngine", 1);
        Assert.True(Body.velocity.magnitude > 1.5f * firstGear);
        Play(1, KeyCode.C);
        // C was released during the 20 frames, so this is a fresh key-down 21 frames (0.42 s)
        // after the first shift, and the cooldown must still block it.
        Assert.DoesNotContain("in first gear!", log);
    }

    [Fact]
    public void WeaponSwapSelectsEmpThenSonar()
    {
        Load("Level 01");
        InGameUI ui = GameObject.FindObjectOfType<InGameUI>();
        Play(1, KeyCode.Joystick1Button3);
        Assert.Same(sub.empPrefab, sub.missile);
        Assert.True(ui.usingEmp);
        // An empty frame releases the button, so the next press counts as a new key-down.
        Play(1);
        Play(1, KeyCode.Joystick1Button3);
        Assert.Same(sub.sonarPrefab, sub.missile);
        Assert.False(ui.usingEmp);
    }

    [Fact]
    public void LaserStopsAtTheFirstColliderOrTenUnitsAndNotInsideTheDeadZone()
    {
        Load("Level 01");
        LineRenderer laser = sub.GetComponent<LineRenderer>();
        Play(1, "Horizontal", -1);
        Assert.True(laser.enabled);
        // The ray west meets Rock 1, centred at x = -5 with radius 1, at its surface, x = -4.
        Assert.Equal(new Vector3(-4, 0, 0), laser.positions[1]);
        Play(1, "Horizontal", 1);
        // Nothing lies within 10 units to the east: Rock 2's centre is 2.5 off the ray, more than
        // its radius of 1.
        Assert.Equal(new Vector3(10, 0, 0), laser.positions[1]);
        Play(1, "Horizontal", 0.3f);
        Assert.False(laser.enabled);
    }

    [Fact]
    public void ShootFiresOnceAheadAndNotWhileAMissileLives()
    {
        Load("Level 01");
        Play(1, "Horizontal", 1, "Shoot", 1);
        GameObject missile = Assert.Single(Missiles);
        Assert.Equal(new Vector3(2, 0, 0), missile.transform.position);
        // Shoot stays held for 160 frames (3.2 s), and holding alone must not fire again.
        Play(160, "Horizontal", 1, "Shoot", 1); // held past the cooldown
        Assert.Single(Missiles);
        Play(1);
        Play(1, "Shoot", 1);
        // Shoot is released and pressed again while the first missile still lives, and no second
        // missile appears.
        Assert.Same(missile, Assert.Single(Missiles));
        Play(110);
        Play(1, "Shoot", 1);
        // After 110 frames (2.2 s) the first missile is gone, and a new press fires a different
        // one.
        Assert.NotSame(missile, Assert.Single(Missiles));

        Load("Level 01");
        sub.transform.rotation = Quaternion.Euler(0, 90, 0);
        // With the nose turned east, an aim of 0.1 is ignored and the missile appears 2 units
        // east.
        Play(1, "Horizontal", 0.1f, "Shoot", 1); // inside the dead zone: along the nose
        Assert.Equal(new Vector3(2, 0, 0), Assert.Single(Missiles).transform.position);
    }

    [Fact]
    public void MissileFliesWhileHeldThenBurstsAndGoes()
    {
        Load("Level 01");
        Play(10, "Shoot", 1);
        GameObject missile = Assert.Single(Missiles);
        float z = missile.transform.position.z;
        Assert.True(z > 2);
        Play(25);
        // Once Shoot is released, the missile holds its place and its pulse has a radius.
        Assert.Equal(z, missile.transform.position.z);
        Assert.True(missile.GetComponent<FieldOfView>().viewRadius > 0);
        Play(80);
        Assert.Empty(Missiles);

        Load("Level 01");
        Play(30, "Horizontal", -1, "Shoot", 1); // into Rock 1
        missile = Assert.Single(Missiles);
        // The range lies just east of Rock 1's surface at x = -4.
        Assert.InRange(missile.transform.position.x, -3.7f, -3.4f);
        Assert.True(missile.GetComponent<FieldOfView>().viewRadius > 0);
    }

    [Fact]
    public void EmpDisablesTheMinesWithinItsRadiusForTwoSeconds()
    {
        Load("Level 01");
        Mine[] mines = new[] { "Mine 1", "Mine 2", "Mine 3" }.Select(n => Find(n).GetComponent<Mine>()).ToArray();
        Play(1, KeyCode.Joystick1Button3);
        // Mine 2 at (3, 20) is 3 units from Mine 1 and Mine 3 at (12, 20) is 12 units away, so
        // only the first two may be disabled.
        Play(100, "Shoot", 1); // into Mine 1; Mine 2 is 3 units away, Mine 3 is 12
        Assert.False(mines[0].isActive || mines[1].isActive);
        Assert.True(mines[2].isActive);
        // A disabled mine turns white and its pulse gets a maxViewRadius of 5.
        Assert.Equal(Color.white, mines[1].GetComponent<Renderer>().material.color);
        Assert.Equal(5, mines[1].GetComponent<FieldOfView>().maxViewRadius);
        Play(100);
        // After another 2 s (100 frames), every mine is active and red again.
        Assert.All(mines, m => Assert.True(m.isActive && m.GetComponent<Renderer>().material.color.Equals(Color.red)));
    }

    [Fact]
    public void ActiveMineKillsAndReloadsTheLevelDisabledOneDoesNot()
    {
        Load("Level 01");
        // Mine 3 is disabled first, so putting the sub 1.5 units from it, within their combined
        // radius of 2, must cost nothing.
        Find("Mine 3").GetComponent<Mine>().DisableMine(2);
        sub.transform.position = new Vector3(12, 0, 18.5f);
        Play(1);
        Assert.Equal(3, sub.health);

        Load("Level 01");
        PlayerControllerTemporary dead = sub;
        sub.transform.position = new Vector3(12, 0, 18.5f);
        Play(1);
        // The dead sub is still referenced after the reload cleared Host.objects, so its health
        // and played clips can still be read.
        Assert.Equal(0, dead.health);
        Assert.Contains(dead.death, dead.GetComponent<AudioSource>().played);
        PlayerControllerTemporary next = GameObject.FindObjectOfType<PlayerControllerTemporary>();
        Assert.NotSame(dead, next);
        Assert.Equal(3, next.health);
    }

    [Fact]
    public void SpikeCostsOneHealthOncePerCooldown()
    {
        Load("Level 01");
        sub.transform.rotation = Quaternion.Euler(0, 90, 0);
        // The sub faces east, and 50 frames (1 s) let the first cooldown pass.
        Play(50); // past the first cooldown
        void Touch()
        {
            // Moving to (5, 0, 0) ends any contact with the spike, so the next touch begins a new
            // contact.
            sub.transform.position = new Vector3(5, 0, 0);
            Play(1);
            // At (0, 0, -3.5) the sub is 1.5 units from the spike at (0, 0, -5), within their
            // combined radius of 2. Its velocity is zeroed so that any motion afterwards comes
            // from the spike.
            sub.transform.position = new Vector3(0, 0, -3.5f);
            Body.velocity = Vector3.zero;
            Play(1);
        }
        Touch();
        Assert.Equal(2, sub.health);
        Assert.Contains("spike!", log);
        Assert.True(Body.velocity.x < -1 && Mathf.Abs(Body.velocity.z) < 0.01f); // back along the nose
        Touch();
        // The second touch comes within the cooldown and costs nothing.
        Assert.Equal(2, sub.health);
        Play(50);
        Touch();
        Assert.Equal(1, sub.health);
    }

    [Fact]
    public void SonarPulsesSeesTargetsInViewAndMeetsRocks()
    {
        Load("Level 01");
        FieldOfView pulse = Find("Mine 1").GetComponent<FieldOfView>();
        pulse.StartDrawFieldView(2);
        Play(25);
        // 25 frames make 0.5 s, and at radarSpeed 2 the radius reaches 1.
        Assert.Equal(1, pulse.viewRadius, 2); // radarSpeed 2
        Play(30);
        Assert.Equal(0, pulse.viewRadius);

        FieldOfView fov = sub.GetComponent<FieldOfView>();
        Mesh mesh = fov.viewMeshFilter.mesh;
        // This vertex count, taken with Rock 2 inside the pulse, is compared with the count after
        // the rock is moved out of reach.
        int withRock = mesh.vertices.Length; // Rock 2 lies inside the pulse
        sub.health = 2;
        Find("Rock 2").transform.position = new Vector3(40, 0, 40);
        Play(1);
        Assert.True(withRock > mesh.vertices.Length);
        Assert.InRange(fov.viewRadius, 2, 2.1f);

        sub.health = 3;
        // Mine 3, at (12, 0, 20), lies 3 units straight ahead of this spot.
        sub.transform.position = new Vector3(12, 0, 17);
        Play(15);
        Assert.Equal(Find("Mine 3").transform, Assert.Single(fov.visibleTargets));
        // Facing 60 degrees, the sub has Mine 3 60 degrees off its nose, beyond the 40 on either
        // side of its 80 degree view.
        sub.transform.rotation = Quaternion.Euler(0, 60, 0); // outside its 80 degrees
        Play(15);
        Assert.Empty(fov.visibleTargets);
        sub.transform.rotation = Quaternion.Euler(0, 0, 0);
        // Rock 2, moved between the sub at z = 17 and Mine 3 at z = 20, blocks the line of sight.
        Find("Rock 2").transform.position = new Vector3(12, 0, 18.5f);
        Play(15);
        Assert.Empty(fov.visibleTargets);
    }

    [Fact]
    public void CameraRisesTowardFortyPlusTheSubsSpeed()
    {
        Load("Level 01");
        Play(150, "RightEngine", 1, "LeftEngine", 1);
        float target = 40 + Body.velocity.magnitude;
        // After 150 frames (3 s) of full throttle, the camera must be within half a unit below the
        // target.
        Assert.InRange(Camera.main.transform.position.y, target - 0.5f, target);
    }

    [Fact]
    public void MeshRandomizerSetsOneOfItsMeshes()
    {
        Load("Level 01");
        MeshRandomizer[] rocks = Host.objects.Select(o => o.GetComponent<MeshRandomizer>()).Where(r => r).ToArray();
        Assert.NotEmpty(rocks);
        Assert.All(rocks, r => Assert.Contains(r.GetComponent<MeshFilter>().mesh, r.m_Meshes));
    }
}
