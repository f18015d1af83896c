using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using EVP;
using UnityEngine;
using Xunit;

// Each test builds the example's scene and runs it through the engine stand-in, as the program does.
public class GameTests {
    readonly StringWriter output = new StringWriter();
    readonly Scene scene;
    readonly LuxGame game;

    public GameTests() {
        // Redirected before the scene is built, so output from building the scene is captured too.
        Console.SetOut(output);
        scene = new Scene();
        game = scene.game;
        // One 60 Hz frame runs before every test.
        scene.Run(1 / 60f);
    }

    /// <summary>
    /// Counts every occurrence in all output captured so far, not just new output. The text is
    /// escaped, so it is matched literally.
    /// </summary>
    int Printed(string text) => Regex.Matches(output.ToString(), Regex.Escape(text)).Count;

    /// <summary>
    /// Maps Euler angles from 0–360 to -180–180, so a reading of 340 compares as -20.
    /// </summary>
    static float Angle(float degrees) => degrees > 180 ? degrees - 360 : degrees;

    /// <summary>
    /// Returns the first object with that name and throws if there is none.
    /// </summary>
    static GameObject Find(string name) => Engine.objects.First(o => o.name == name);

    // Opens the second car, waits out the countdown and pulls the lever.
    VehicleController Drive() {
        // From the first preview, SwitchRight moves to car 1, which the Select test confirms.
        scene.select.SwitchRight();
        scene.select.Load();
        // Going by the Countdown and Lever tests, 5.5 s covers the three ticks and the go, so the
        // lever is no longer locked.
        scene.Run(5.5f);
        game.MoveOrStop();
        return game.carController;
    }

    void RunUntil(Func<bool> done) {
        // At most 3600 frames of 1/60 s, so one simulated minute, before the test fails as timed
        // out.
        for (int frame = 0; !done(); frame++) {
            Assert.True(frame < 3600, "timed out");
            scene.Run(1 / 60f);
        }
    }

    // Select: wrap-around both ways, only the current preview shown, Load opens that car.
    [Fact]
    public void Select_CyclesPreviewsWithWrapAroundAndLoadsThePreviewedCar() {
        // Lists the indices of the three previews that are currently active.
        int[] Shown() => Enumerable.Range(0, 3).Where(i => scene.select.items[i].activeSelf).ToArray();
        Assert.True(scene.select.selectContainer.activeSelf);
        Assert.False(scene.select.gameContainer.activeSelf);
        Assert.Equal(new[] { 0 }, Shown());
        // Left from the first preview wraps to the last one, index 2, and right from 2 wraps back
        // to 0.
        scene.select.SwitchLeft();
        Assert.Equal(new[] { 2 }, Shown());
        scene.select.SwitchRight();
        Assert.Equal(new[] { 0 }, Shown());
        scene.select.SwitchRight();
        Assert.Equal(new[] { 1 }, Shown());
        scene.select.Load();
        // Load activates the previewed model itself as the player, not a copy.
        Assert.Same(game.carModels[1], game.player);
        Assert.True(game.player.activeSelf);
        Assert.False(scene.select.selectContainer.activeSelf);
        Assert.True(scene.select.gameContainer.activeSelf);
    }

    [Fact]
    public void ControlsChooser_OpensClosesAndPicksOneScheme() {
        LuxSelect select = scene.select;
        select.OpenControlsChooser();
        Assert.True(select.controlsContainer.activeSelf);
        select.CloseControlsChooser();
        Assert.False(select.controlsContainer.activeSelf);
        // Choosing one scheme shows it and hides the other; CloseControls then hides both.
        select.SelectAcceleration();
        Assert.Equal((false, true), (select.simpleControl.activeSelf, select.accelControl.activeSelf));
        select.SelectSimpleControls();
        Assert.Equal((true, false), (select.simpleControl.activeSelf, select.accelControl.activeSelf));
        select.CloseControls();
        Assert.Equal((false, false), (select.simpleControl.activeSelf, select.accelControl.activeSelf));
    }

    // Time frozen before Open, even by SlowMo; three ticks, one go, then the sprite hidden.
    [Fact]
    public void Countdown_WaitsForOpenThenTicksThreeTimesAndGoes() {
        // SlowMo before Open must not unfreeze time: after 2 s the time scale is still 0 and the
        // counter still 4.
        game.SlowMo();
        scene.Run(2);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(4, game.timerCountdown);
        scene.select.Load();
        scene.Run(0.1f);
        Assert.Equal(game.player.transform.FindChild("targetFixedPosition_InsideCamera").position, game.cameraInside.transform.position);
        // Four one-second steps read the sprite after each one: 3, 2, 1, then go.
        string[] shown = new[] { 1, 1, 1, 1 }.Select(s => { scene.Run(s); return game.countdownSprite.sprite2D.name; }).ToArray();
        Assert.Equal(new[] { "3", "2", "1", "go" }, shown);
        scene.Run(1);
        Assert.False(game.countdownSprite.gameObject.activeSelf);
        // Each tick and the go are played once as one-shots.
        Assert.Equal(3, Printed("one-shot tick"));
        Assert.Equal(1, Printed("one-shot go"));
    }

    // Lever: locked until the countdown ends, then toggles throttle and sprite.
    [Fact]
    public void Lever_LockedDuringCountdownThenTogglesThrottle() {
        scene.select.Load();
        // At 4.5 s the countdown has not ended, so the lever does nothing.
        scene.Run(4.5f);
        game.MoveOrStop();
        Assert.Equal(0, game.carController.throttleInput);
        Assert.Equal("stop", game.leverSpriteUI.sprite2D.name);
        scene.Run(1);
        game.MoveOrStop();
        Assert.Equal(1, game.carController.throttleInput);
        Assert.Same(game.leverGo, game.leverSpriteUI.sprite2D);
        scene.Run(1);
        Assert.Equal(10, game.carController.speed, 1);
        game.MoveOrStop();
        Assert.Equal(0, game.carController.throttleInput);
        Assert.Same(game.leverStop, game.leverSpriteUI.sprite2D);
    }

    // The needle swings the same way for negative speeds.
    [Fact]
    public void Speedometer_NeedleFollowsSpeed() {
        VehicleController car = Drive();
        scene.Run(1.5f);
        // Speed is multiplied by 3.6 to turn m/s into km/h. At 15 m/s that is 54 km/h, and the
        // needle sits at 125 − 1.25 × 54 = 57.5 degrees.
        Assert.Equal(125 - 1.25f * 3.6f * car.speed, Angle(scene.needle.localRotation.eulerAngles.z), 2);
        Speedometer.Instance.UpdateSpeedometer(-10);
        // A speed of -10 must give the same angle as +10: 125 − 45 = 80.
        Assert.Equal(125 - 1.25f * 3.6f * 10, Angle(scene.needle.localRotation.eulerAngles.z), 2);
    }

    // The UI wheel turns twice the steer angle, mirrored; the 3D wheel on the chosen axis, keeping
    // the others; both ease from the turned object's own rotation.
    [Fact]
    public void SteeringWheels_FollowTheFrontWheel() {
        VehicleController car = Drive();
        Rudder3D wheel3D = game.player.GetComponentInChildren<Rudder3D>();
        Transform model = (wheel3D.rudder = new GameObject("Model")).transform;
        UI2DSprite sprite = scene.wheel.GetComponent<Rudder>().rudder = new GameObject("Sprite").AddComponent<UI2DSprite>();
        car.wheelData[0].steerAngle = 10;
        foreach (string axis in new[] { "x", "y", "z" }) {
            wheel3D.axisName = axis;
            // Two seconds lets the eased rotation settle on the steer angle for each axis.
            scene.Run(2);
            Vector3 angles = model.localEulerAngles;
            Assert.Equal(10, axis == "x" ? angles.x : axis == "y" ? angles.y : angles.z, 0);
        }
        // After y and z have been driven, x still holds 10, so turning one axis keeps the others.
        Assert.Equal(10, model.localEulerAngles.x, 0);
        // The steer angle of 10 shows as -20 on the UI wheel: doubled and mirrored.
        Assert.Equal(-20, Angle(sprite.transform.rotation.eulerAngles.z), 1);
    }

    // The sign over the road is hidden while it stands between the car and the camera.
    [Fact]
    public void Crash_GoesOutsideInSlowMotionAndHidesWhatBlocksTheView() {
        VehicleController car = Drive();
        // Full throttle is kept until the car reaches the wall and the outside camera is switched
        // on.
        RunUntil(() => game.cameraOutside.activeSelf);
        Assert.False(game.cameraInside.activeSelf);
        Assert.Equal(0.2f, Time.timeScale);
        Assert.All(game.crashWall.GetComponentsInChildren<MeshRenderer>(), r => Assert.False(r.enabled));
        Assert.False(game.speedometer.activeSelf);
        Assert.False(scene.select.simpleControl.activeSelf || scene.select.accelControl.activeSelf);
        // Reaching the top speed of 30 gives a multiplier of 30 / 30 = 1.
        Assert.Equal(1, car.GetComponent<VehicleDamage>().multiplier, 2);
        scene.Run(1);
        // One second after the crash the sign is hidden. Six seconds after it, it shows again.
        Assert.False(Find("Sign").GetComponent<MeshRenderer>().enabled);
        scene.Run(5);
        Assert.True(Find("Sign").GetComponent<MeshRenderer>().enabled);
        scene.Run(3);
        // Slow motion still holds 9 s after the crash and has ended by 10.5 s.
        Assert.Equal(0.2f, Time.timeScale);
        scene.Run(1.5f);
        Assert.Equal(1, Time.timeScale);
    }

    // Crash: only a "Wall" counts and only the first hit; the damage scales by speed / top speed.
    [Fact]
    public void Crash_OnlyFirstWallHitScalesTheDamage() {
        VehicleController car = Drive();
        GameObject rock = new GameObject("Rock");
        // The rock is not named "Wall", so driving into it must not trigger the crash.
        rock.AddComponent<BoxCollider>().transform.position = new Vector3(0, 1, 20);
        car.transform.position = new Vector3(0, 0.75f, 10);
        // Throttle 0.5 sets the target to 0.5 × 30 = 15, so the speed holds at 15.
        car.speed = 15;
        car.throttleInput = 0.5f;
        scene.Run(1);
        Assert.False(game.cameraOutside.activeSelf);
        // Jumps close to the wall so the crash comes quickly.
        car.transform.position = new Vector3(0, 0.75f, 146);
        RunUntil(() => game.cameraOutside.activeSelf);
        VehicleDamage damage = car.GetComponent<VehicleDamage>();
        // With speed 15 of top speed 30 the multiplier is 0.5. Each damage setting is halved:
        // radius 1 to 0.5, node radius 0.5 to 0.25, rotation 14 to 7, rate 10 to 5.
        Assert.Equal((0.5f, 0.5f, 0.25f, 7f, 5f), (damage.multiplier, damage.damageRadius, damage.nodeDamageRadius, damage.maxNodeRotation, damage.nodeRotationRate));
        Assert.True(damage.m_impacting);
        // Moving back and driving into the wall again must not scale the damage a second time or
        // send it again.
        car.transform.position = new Vector3(0, 0.75f, 140);
        scene.Run(3);
        Assert.Equal(0.5f, damage.damageRadius);
        Assert.Equal(1, Printed("damage: impact"));
    }

    // Five barriers at z = step … 5 × step, in lanes -5, 0 and 5, from the prefabs.
    [Fact]
    public void Spawner_PlacesFiveBarriersInLanes() {
        Transform[] barriers = Engine.objects.Where(o => o.name.EndsWith("(Clone)")).Select(o => o.transform).ToArray();
        // The spacing is 20, so the five barriers stand at 20 to 100.
        Assert.Equal(new[] { 20f, 40, 60, 80, 100 }, barriers.Select(b => b.position.z));
        Assert.All(barriers, b => Assert.Contains(b.position.x, new[] { -5f, 0, 5 }));
        // Each clone keeps the height of the prefab whose name it carries without "(Clone)".
        Assert.All(barriers, b => Assert.Equal(Find(b.gameObject.name.Replace("(Clone)", "")).transform.position.y, b.position.y));
    }

    AudioClip Clip(string name) => new AudioClip { name = name };

    // A missing or unknown clip warns and plays nothing.
    [Fact]
    public void Sound_PlaysLoadedClipsByNameAndWarnsOtherwise() {
        LuxAudioPlayer audio = scene.audio;
        // Only "tick" is a known clip, so one line is printed. The null and "boom" calls, for
        // one-shots and loops, make four warnings.
        audio.PlaySound(Clip("tick"));
        audio.PlaySound(null);
        audio.PlaySound(Clip("boom"));
        audio.PlayLoopSound(null);
        audio.PlayLoopSound(Clip("boom"));
        Assert.Equal((1, 1, 4), (Printed("audio:"), Printed("one-shot tick"), Printed("warning:")));
    }

    // Sound: the shared loop is not restarted; a later delayed loop replaces a pending one; stop cancels it.
    [Fact]
    public void Sound_SharedLoopAndDelayedLoop() {
        scene.select.Load();
        LuxAudioPlayer audio = scene.audio;
        AudioSource loop = audio.loopSoundSource;
        // A second loop while one is playing changes nothing: the clip stays "go" and play is
        // printed once. The spaces keep " play " from matching other words.
        audio.PlayLoopSound(Clip("go"));
        audio.PlayLoopSound(Clip("tick"));
        Assert.Equal(("go", true, 1), (loop.clip.name, loop.loop, Printed(" play ")));
        audio.StopLoopSound();
        // The later call, due at 1 s, replaces the pending one at 2 s. Nothing plays at 0.9 s;
        // "tick" plays by 1.1 s.
        audio.PlayLoopSound(Clip("go"), 2);
        audio.PlayLoopSound(Clip("tick"), 1);
        scene.Run(0.9f);
        Assert.False(loop.isPlaying);
        scene.Run(0.2f);
        Assert.Equal("tick", loop.clip.name);
        audio.StopLoopSound();
        // Stopping before the delay ends cancels the pending loop.
        audio.PlayLoopSound(Clip("go"), 1);
        audio.StopLoopSound();
        scene.Run(2);
        Assert.False(loop.isPlaying);
    }

    // Sound: a named loop has its own object; mute reaches only the sources, volume the named loops too,
    // pitch only the shared one.
    [Fact]
    public void Sound_NamedLoopsMuteVolumeAndPitch() {
        LuxAudioPlayer audio = scene.audio;
        // A named loop gets its own object and leaves the shared source idle.
        audio.PlayLoopSound(Clip("go"), 0, "engine");
        GameObject engine = Find("LoopSoundObject_engine");
        AudioSource named = engine.GetComponent<AudioSource>();
        Assert.True(named.isPlaying && named.loop && !audio.loopSoundSource.isPlaying);
        audio.MuteSounds(true);
        audio.SetLoopVolume(0.5f);
        audio.SetLoopPitch(2);
        // Mute reaches the one-shot and shared loop sources, not the named loop. Volume reaches
        // both loops; pitch only the shared one.
        Assert.Equal((true, true, false), (audio.oneShotSoundsSource.mute, audio.loopSoundSource.mute, named.mute));
        Assert.Equal((0.5f, 0.5f, 2f, 1f), (audio.loopSoundSource.volume, named.volume, audio.loopSoundSource.pitch, named.pitch));
        // Stopping an unknown name leaves the engine object in place. Stopping "engine" removes
        // it, so the reference then tests false.
        audio.StopLoopSound("other");
        Assert.True(engine);
        audio.StopLoopSound("engine");
        Assert.False(engine);
    }

    // Phone control: the gyro when the device has one, switched off on quit.
    [Fact]
    public void PhoneControl_UsesTheGyroWhenThereIsOne() {
        // A second scene, built with a device that has a gyroscope.
        Scene phone = new Scene(gyro: true);
        phone.Run(1 / 60f);
        GyroChecker checker = phone.gyroChecker;
        Assert.True(checker.IsGyro());
        checker.EnableControl(true);
        Assert.True(checker.gyroScript.enabled && Input.gyro.enabled);
        Input.gyro.attitude = Quaternion.Euler(10, 20, 30);
        phone.Run(0.1f);
        // The gyro script copies the device attitude to the inside camera unchanged.
        Assert.Equal(Input.gyro.attitude, phone.game.cameraInside.transform.rotation);
        Engine.Quit();
        Assert.False(Input.gyro.enabled);
    }

    // Phone control: else the accelerometer, on the target handed over; quitting leaves the gyro alone.
    [Fact]
    public void PhoneControl_UsesTheAccelerometerOtherwise() {
        GyroChecker checker = scene.gyroChecker;
        Assert.False(checker.IsGyro());
        GameObject target = new GameObject("Target");
        RotateCamera rotate = target.AddComponent<RotateCamera>();
        // Starts disabled so the test can see EnableControl switch the handed-over target on and
        // off.
        rotate.enabled = false;
        checker.SetControl(target);
        checker.EnableControl(true);
        Input.acceleration = new Vector3(0.2f, -0.5f, 0);
        // Set on purpose, to show that quitting without a gyro does not switch the gyro off.
        Input.gyro.enabled = true;
        scene.Run(0.1f);
        // With sensitivity 90, the tilt (0.2, -0.5) becomes pitch -(-0.5) × 90 = 45 and yaw 0.2 ×
        // 90 = 18.
        Assert.Equal(45, target.transform.rotation.eulerAngles.x, 1);
        Assert.Equal(18, target.transform.rotation.eulerAngles.y, 1);
        checker.EnableControl(false);
        Assert.False(rotate.enabled);
        Engine.Quit();
        Assert.True(Input.gyro.enabled);
    }

    // Best score: only a higher value replaces the best and is reported.
    [Fact]
    public void Currency_PaysIntoTheShopAndKeepsTheBest() {
        game.AddCurrency(120);
        game.AddCurrency(50);
        game.VideoReward();
        game.UpdateCashLabel(50);
        // The best stays 120, because 50 is not above it. Social keeps the highest score reported
        // for each board.
        Assert.Equal((470, 120), (PlayerPrefs.GetInt("Currency"), PlayerPrefs.GetInt("BestScore")));
        Assert.Equal(120, Social.scores[GPGSIds.leaderboard_train_crash_test_simulator]);
        Assert.Equal("+50", game.addedCurrencyLabel.text);
    }
}
