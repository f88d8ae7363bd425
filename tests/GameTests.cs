/*
 * Drives the game only through Program.Command, so each step is a typed command plus the frames it
 * runs, and checks the level objects, GameManager.gManager and the sound lines. The constructor
 * sends console output into sounds before loading "Level", so every [sound] line the stub prints
 * lands there for Count. Objects are found by tag, which sees only active ones. Several asserts
 * compare tuples so that a failure shows all the related values at once.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// One test for each thing the game does, then the rules they rest on, in the levels that example/ builds.
// The engine stand-in keeps its state in statics: one class, so xunit runs the tests one at a time.
public class GameTests
{
    readonly System.IO.StringWriter sounds = new System.IO.StringWriter();

    public GameTests()
    {
        Console.SetOut(sounds);
        SceneManager.builder = Program.Build;
        SceneManager.LoadScene("Level");
    }

    static GameManager Gm => GameManager.gManager;
    static PlayerController Player => GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
    static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);
    static bool Shown(GameObject o) => o.GetComponent<Renderer>().enabled;
    static bool SideA(GameObject o) => o.GetComponent<Enemy>().isSideA;
    /// <summary>
    /// A key at x = 3 gives "Move 1 0", and one at x = -3 gives "Move -1 0".
    /// </summary>
    static string Toward(GameObject o) => $"Move {Math.Sign(o.transform.position.x)} 0";

    static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Assert.True(Program.Command(command));
        }
    }

    /// <summary>
    /// Counts appearances of a text: "a x a" split on "a" gives three pieces, so the count is 2.
    /// </summary>
    int Count(string sound) => sounds.ToString().Split(sound).Length - 1;

    [Fact]
    public void StartSetsUpTheRun()
    {
        Assert.Equal((3, false, true, 1), (Gm.playerHp, Gm.isInverted, Gm.isAlive, Count("inversion_state = 0")));
    }

    [Fact]
    public void PlayerTurnsPitchesAndWalksAlongItsOwnAxes()
    {
        // After these, the body's yaw is 90 and the camera's pitch is 358, that is −2 wrapped into
        // [0, 360). One frame of Move 0 1 then walks along the turned body's forward, which is +x.
        Run("Look 225 1", "Look 0 0", "Move 0 1");
        Assert.Equal((90f, 358f), (Player.transform.localEulerAngles.y, Player.mainCamera.transform.localEulerAngles.x));
        Assert.Equal("(0.10, 0.00, 0.00)", Player.transform.position.ToString());
    }

    [Fact]
    public void FiringPutsAShotAtEachMuzzleAndTheGunKicksAndComesBack()
    {
        Run("Look 50 0", "Look 0 0");
        foreach (Transform muzzle in new[] { Player.muzzleTransformL, Player.muzzleTransformR })
        {
            var aim = (muzzle.position.ToString(), muzzle.forward.ToString());
            // The muzzle's last letter picks OnFireL or OnFireR.
            Player.gameObject.SendMessage("OnFire" + muzzle.gameObject.name.Last());
            Transform shot = Tagged("Projectile").Last().transform;
            Assert.Equal(aim, (shot.position.ToString(), shot.forward.ToString()));
            // 350 is the gun's pitch after the −10 recoil, wrapped into [0, 360); 0.1 s later the
            // gun is back at 0.
            Assert.Equal(350f, muzzle.parent.localEulerAngles.x);
            Run("wait 0.1");
            Assert.Equal(0f, muzzle.parent.localEulerAngles.x);
        }
        Assert.Equal(2, Count("play_player_fire_blend"));
    }

    [Fact]
    public void ProjectileFliesForwardAndIsGoneAfterFiveSeconds()
    {
        // The turn faces the player toward −z, so after a second the shot is past z = −5.
        Run("Look 450 0", "Look 0 0", "FireR", "wait 1");
        Transform shot = Tagged("Projectile").Single().transform;
        Assert.True(shot.position.z < -5f);
        // Checks the five-second life from both sides: the shot is still there at 4.9 s and gone
        // at 5.1 s.
        Run("wait 3.9");
        Assert.False(shot == null);
        Run("wait 0.2");
        Assert.True(shot == null);
    }

    [Fact]
    public void SpawnerMakesOneEnemyEachSpawnRateAtASpawnPoint()
    {
        // With spawnRate 2, there is no enemy by 1.9 s and exactly one by 2.1 s.
        Run("wait 1.9");
        Assert.Empty(Tagged("Enemy"));
        Run("wait 0.2");
        GameObject enemy = Tagged("Enemy").Single();
        Assert.Contains(enemy.name, "EnemyA(Clone) EnemyB(Clone)");
        Assert.Equal(0f, enemy.transform.position.x);
        Assert.Contains(Math.Round(enemy.transform.position.z), new[] { 10.0, 12.0 });
    }

    [Fact]
    public void EnemiesOfEachSideWalkAtThePlayerShownOnTheirSideAndAShotKillsThem()
    {
        Run("wait 2.1");
        // Loops until an enemy of each side has died, capped at 20 kills below.
        for (int kills = 1; Count("stop_enemy_vox_side_a") * Count("stop_enemy_vox_side_b") == 0; kills++)
        {
            GameObject enemy = Tagged("Enemy").Single();
            string side = SideA(enemy) ? "side_a" : "side_b";
            // Each enemy of a side plays its vox and its walk once: two per earlier death on that
            // side plus two for this one.
            Assert.Equal(Count("play_enemy_vox_" + side) + Count("play_enemy_walk_" + side), Count("stop_enemy_vox_" + side) * 2 + 2);
            float z = enemy.transform.position.z;
            Run("wait 0.5");
            // At moveSpeed 2, half a second moves it 1 unit toward the player at the origin while
            // it faces 180.
            Assert.Equal(z - 1f, enemy.transform.position.z, 3);
            Assert.Equal(180f, enemy.transform.localEulerAngles.y);
            Assert.True(enemy.GetComponent<Animator>().GetBool(Animator.StringToHash("isWalking")));
            // The enemy is shown exactly when its side differs from the inversion, and its
            // collider is enabled exactly when it is shown.
            Assert.Equal((SideA(enemy) != Gm.isInverted, Shown(enemy)), (Shown(enemy), enemy.GetComponent<Collider>().enabled));
            Run(Shown(enemy) ? "wait 0.02" : "Invert", "FireL", "wait 1.46");
            Assert.Equal((true, kills, Count("stop_enemy_vox_" + side)), (enemy == null, Gm.enemiesKilled, Count("stop_enemy_walk_" + side)));
            Assert.InRange(kills, 1, 20);
        }
    }

    [Fact]
    public void InvertSwapsTheShownSideAndBack()
    {
        Run("wait 6.1");
        GameObject[] enemies = Tagged("Enemy");
        foreach (bool inverted in new[] { true, false })
        {
            Run("Invert");
            Assert.Equal((inverted, inverted), (Gm.isInverted, Player.iec.cameraPanel.activeSelf));
            Assert.All(enemies, e => Assert.Equal((Shown(e), Shown(e)), (SideA(e) != inverted, e.GetComponent<Collider>().enabled)));
        }
        Assert.Equal((1, 2), (Count("inversion_state = 1"), Count("inversion_state = 0")));
    }

    [Fact]
    public void OtherSideEnemyCannotBeHitNorOtherSideKeyTaken()
    {
        Run("wait 2.1");
        GameObject enemy = Tagged("Enemy").Single();
        // A side A enemy is hidden by inverting first, and a side B one is already hidden; "wait
        // 0" runs no frame.
        Run(SideA(enemy) ? "Invert" : "wait 0", "FireL", "wait 1.5");
        Assert.Equal((false, 0), (enemy == null, Gm.enemiesKilled));
        GameObject key = Tagged("Key").Single();
        Run(Shown(key) ? "Invert" : "wait 0", Toward(key), "wait 1");
        Assert.False(Gm.victoryUi[0].activeSelf);
    }

    [Fact]
    public void ThreeHitsKillThePlayerAndTheLevelLoadsAfresh()
    {
        GameManager first = Gm;
        // Nothing is done here, so only the enemies change the health; the loop is capped at 3000
        // frames, 60 s.
        for (int i = 0; i < 3000 && Gm.isAlive; i++)
        {
            Run("wait 0.02");
            // Health screen i is active exactly when i ≥ hp: at hp 3 none is active, at hp 1
            // screens 1 and 2 are.
            Assert.Equal(Enumerable.Range(0, 3).Select(hp => hp >= Gm.playerHp), Gm.heathHitUi.Select(s => s.activeSelf));
        }
        Assert.Equal((0, 3, 1, true), (Gm.playerHp, Count("play_player_hit"), Count("stop_all"), Gm.deathUi[0].activeSelf));
        // The reload falls between 3.9 s and 4.1 s after death: the manager is the same at first,
        // then a new one.
        Run("wait 3.9");
        Assert.Same(first, Gm);
        Run("wait 0.2");
        Assert.NotSame(first, Gm);
        Assert.Equal((false, 3, true), (Gm == null, Gm.playerHp, Gm.isAlive));
    }

    [Fact]
    public void DeadPlayerNeitherMovesNorFires()
    {
        Gm.playerHp = 0;
        Run("wait 0.02", "Move 1 0", "FireL", "FireR");
        Assert.Equal((false, "(0.00, 0.00, 0.00)", 0), (Gm.isAlive, Player.transform.position.ToString(), Tagged("Projectile").Length));
    }

    [Fact]
    public void TouchingTheKeyWinsAndTheNextLevelLoads()
    {
        Run("wait 0.1");
        GameObject key = Tagged("Key").Single();
        Assert.Contains(key.transform.position.ToString(), "(3.00, 0.00, 0.00) (-3.00, 0.00, 0.00)");
        Run(Shown(key) ? "wait 0" : "Invert", Toward(key), "wait 0.5");
        Assert.Equal((true, 1), (Gm.victoryUi[0].activeSelf, Count("stop_all")));
        Run("wait 3.8");
        Assert.Equal("Level", Gm.currentScene);
        Run("wait 0.3");
        Assert.Equal("Infinite", Gm.currentScene);
    }

    [Fact]
    public void InfiniteLevelHasNoKeyAndThreeKillsWin()
    {
        SceneManager.LoadScene("Infinite");
        for (int i = 0; i < 100 && Gm.enemiesKilled < 3; i++)
        {
            Run("wait 0.5");
            // An enemy is hidden when its side matches the inversion; with no enemy,
            // FirstOrDefault gives false and "wait 0" runs no frame.
            bool hidden = Tagged("Enemy").Select(e => SideA(e) == Gm.isInverted).FirstOrDefault();
            Run(hidden ? "Invert" : "wait 0", "FireL");
        }
        Assert.Equal((0, true, 1), (Tagged("Key").Length, Gm.victoryUi[0].activeSelf, Count("stop_all")));
        Run("wait 4.1");
        Assert.Equal("Level", Gm.currentScene);
    }

    [Fact]
    public void InvertEffectScalesEachAxisThenStopsFadesColourAndRestoresIt()
    {
        InvertEffectController iec = Player.iec;
        iec.ScaleInvertEffect();
        iec.ChangeInvertColor();
        Run("wait 1");
        Vector3 scale = iec.cameraPanel.transform.localScale;
        // With scaleAxesSpeed (0.5, 0.4, 1), z grows fastest, then x, then y, and all of them rise
        // above the starting 0.1.
        Assert.True(scale.z > scale.x && scale.x > scale.y && scale.y > 0.1f);
        Run("wait 3");
        scale = iec.cameraPanel.transform.localScale;
        Run("wait 1");
        // By 4 s every axis has reached 1, and it stays there.
        Assert.Equal((scale, "(1.00, 1.00, 1.00)"), (iec.cameraPanel.transform.localScale, scale.ToString()));
        Assert.Equal("RGBA(1.000, 0.000, 0.000, 1.000)", iec.invertMaterial.GetColor("_Color").ToString());
        iec.cameraPanel.transform.localScale = scale * 0.1f;
        iec.ScaleInvertEffect();
        Run("wait 1");
        Assert.True(iec.cameraPanel.transform.localScale.y > 0.1f);
        iec.revertInvertEffect();
        Engine.Quit();
        // After the revert and the quit, the panel is off and the material is white again on the
        // Gamma level's shader; the Infinite level, built in Linear space, has the shader
        // InvertLinearSpace.
        Assert.Equal((false, new Color(1, 1, 1), "Invert"), (iec.cameraPanel.activeSelf, iec.invertMaterial.GetColor("_Color"), iec.invertMaterial.shader.name));
        SceneManager.LoadScene("Infinite");
        Assert.Equal("InvertLinearSpace", Player.iec.invertMaterial.shader.name);
    }

    [Fact]
    public void DemoKeysRunTheInvertEffect()
    {
        // Space and C are pressed in separate frames, and then half a second lets the effect
        // start.
        Run("key Space", "key C", "wait 0.5");
        InvertEffectController iec = Player.iec;
        Assert.True(iec.cameraPanel.activeSelf && iec.cameraPanel.transform.localScale.x > 0.1f && iec.invertMaterial.GetColor("_Color").g < 1f);
    }
}
