/*
 * Enters the levels with moving props and checks each prop after frames run at 60 a second.
 * Several expected values are worked out from the stub physics step, which adds gravity of 9.81
 * down to the velocity before moving the body. The sphere test reaches into SphereGen's private
 * arrays by reflection to lay out a known chain of spheres.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The levels' props, each running its script while its level shows.</summary>
public class PropsTests : Play
{
    /// <summary>
    /// Types Q and returns the text generator's last child, the letter that key spawned.
    /// </summary>
    static Transform TypeALetter()
    {
        Type("q");
        return Written.GetChild(Written.childCount - 1);
    }

    [Fact]
    public void ALetterThroughThePortalComesOutMirroredLiftedAndFlipped()
    {
        PlayLevel(5);
        Transform letter = TypeALetter();
        var body = letter.GetComponent<Rigidbody2D>();
        letter.position = new Vector3(0.6f, -2f, 0);
        body.velocity = new Vector2(2, -3);
        Engine.Frame(1f / 60f);
        // One frame gives vy = -3 - 0.1635 = -3.1635 and moves x to 0.6333. The portal then
        // mirrors x to -0.6333, lifts y by 0.1 to about -1.953, and flips and scales the velocity
        // by 1.2 to (-2.4, 3.796).
        float vy = -3 - 9.81f / 60;
        Assert.Equal(-(0.6f + 2f / 60), letter.position.x, 3);
        Assert.Equal(-2f + vy / 60 + 0.1f, letter.position.y, 3);
        Assert.Equal(-2.4f, body.velocity.x, 3);
        Assert.Equal(-vy * 1.2f, body.velocity.y, 3);
    }

    [Fact]
    public void ALetterOnTheFloorSpawnsParticlesForHalfASecondThenFallsIntoTheVoid()
    {
        PlayLevel(1);
        Transform letter = TypeALetter();
        // Waits up to 180 frames (3 s) for the first clone. It still exists after 0.45 s and is
        // gone by 0.55 s.
        for (int i = 0; i < 180 && Find("Particles(Clone)") == null; i++) Engine.Frame(1f / 60f);
        Assert.NotNull(Find("Particles(Clone)"));
        Run(0.45f);
        Assert.NotNull(Find("Particles(Clone)"));
        Run(0.1f);
        Assert.Null(Find("Particles(Clone)"));
        Run(2f);
        Assert.False(letter.GetComponent<Rigidbody2D>().simulated);
        float y = letter.position.y;
        Run(0.5f);
        Assert.Equal(y, letter.position.y);
    }

    [Fact]
    public void TheClocksHandsShowTheTimeOfDay()
    {
        PlayLevel(2);
        Run(0.1f);
        DateTime now = DateTime.Now;
        // hh gives the 12-hour hour. At 3:15 both hands expect 360 - 90 = 270 degrees, and at 12
        // the hour hand expects 0; minutes are left out of the hour check.
        float hours = int.Parse(now.ToString("hh")), minutes = now.Minute;
        Assert.Equal((360 - hours / 12 * 360) % 360, Find("HourHand").transform.localRotation.eulerAngles.z % 360, 1);
        Assert.Equal((360 - minutes / 60 * 360) % 360, Find("MinuteHand").transform.localRotation.eulerAngles.z % 360, 1);
    }

    [Fact]
    public void TheSeesawItsShadowAndThePencilSway()
    {
        PlayLevel(3);
        Run(0.5f);
        Transform seesaw = Find("Seesaw").transform;
        // A swing of sin(2t) × 30 degrees made positive, so -15 becomes 345. The pencil tilts 1 to
        // 5 degrees either way.
        float expected = Mathf.Sin(Time.time * 2) * 30;
        Assert.Equal((expected + 360) % 360, seesaw.eulerAngles.z, 2);
        Assert.Equal(seesaw.localRotation.eulerAngles.ToString(), Find("SeesawShadow").transform.localRotation.eulerAngles.ToString());
        float pencil = Find("PencilPivot").transform.eulerAngles.z;
        Assert.True(pencil > 1 && pencil <= 5 || pencil >= 355 && pencil < 359, "pencil at " + pencil);
    }

    [Fact]
    public void TheWhalesForceFollowsItsThirtySecondCycle()
    {
        PlayLevel(4);
        var spout = Find("Spout").GetComponent<AreaEffector2D>();
        var seen = new HashSet<float>();
        for (int i = 0; i < 31 * 60; i++)
        {
            Engine.Frame(1f / 60f);
            // t wraps at 15 at half the speed of fixedTime, giving a 30 s cycle: force 50 in
            // seconds 20 to 22, 20 in seconds 22 to 26, else 0.
            float t = Time.fixedTime / 2 % 15;
            Assert.Equal(t > 10 && t <= 11 ? 50 : t > 11 && t <= 13 ? 20 : 0, spout.forceMagnitude);
            seen.Add(spout.forceMagnitude);
        }
        Assert.Equal(new HashSet<float> { 0, 20, 50 }, seen);
    }

    [Fact]
    public void TheWaveGridAndTheSphereNetworkRunAndDrawTheirLines()
    {
        PlayLevel(6);
        Run(0.5f);
        Transform wave = Find("Wave").transform;
        Assert.Equal(100, wave.childCount);
        Assert.NotEqual(wave.GetChild(0).position.z, wave.GetChild(55).position.z);
        Material waveLine = Find("New Game Object").GetComponent<LineRenderer>().material;
        // A destroyed Unity object converts to false, so the line's material must be gone within
        // 0.3 s.
        Run(0.3f);
        Assert.False(waveLine, "a line's material outlives its line");
        Click("Levels");
        Click("7");
        Run(0.5f);
        Transform network = Find("SphereNetwork").transform;
        Assert.Equal(530, network.childCount);
        bool drawn = false;
        for (int i = 0; i < 500; i++)
        {
            var line = network.GetChild(i).GetComponent<LineRenderer>();
            drawn |= line.GetPosition(0).ToString() != Vector3.zero.ToString();
            // Unused lines stay at zero; any drawn line must join two different points.
            Assert.True(line.GetPosition(0).Equals(Vector3.zero) || !line.GetPosition(0).Equals(line.GetPosition(1)), "a sphere is joined to itself");
        }
        Assert.True(drawn);

        // A chain 0.75 apart from x = 9.25 back to -9.5, listed right to left, the other spheres far off:
        // the lightning follows it all the way to the right contact at x = 10.1.
        var sphereGen = network.GetComponent<SphereGen>();
        var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
        var spheres = (Vector3[])typeof(SphereGen).GetField("spheres", flags).GetValue(sphereGen);
        var velocities = (Vector3[])typeof(SphereGen).GetField("velocities", flags).GetValue(sphereGen);
        for (int i = 0; i < 100; i++)
        {
            // x = 9.25 - 0.75i puts index 25 at -9.5; the rest move to z = 10 + 2i, 62 and up.
            spheres[i] = i <= 25 ? new Vector3(9.25f - 0.75f * i, 0, 0) : new Vector3(0, 0, 10 + 2 * i);
            velocities[i] = Vector3.zero;
        }
        Engine.Frame(1f / 60f);
        LineRenderer last = null;
        // The last segment runs from the rightmost sphere at 9.25 to the contact at 10.1.
        foreach (var root in UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects())
            if (root.name == "temp line" && root.GetComponent<LineRenderer>() is var line
                && line.GetPosition(0).ToString() == "(9.25, 0.00, 0.00)" && line.GetPosition(1).ToString() == "(10.10, 0.00, 0.00)")
                last = line;
        Assert.True(last != null, "the lightning does not reach the right contact");
        Material lightning = last.material;
        Run(0.3f);
        Assert.False(lightning, "a line's material outlives its line");
    }
}
