/*
 * Builds the whole scene in code, wiring each script's fields to the objects it drives, and keeps
 * the handles that Program reads for its status line. Objects switched off here still sit in
 * Engine.objects but get no Awake until they are switched on. Run then advances time in fixed 1/60
 * s frames.
 */
using System;
using System.Linq;
using EVP;
using UnityEngine;

// The game's scene, built in code as the scene file would hold it: the game object with its
// managers, two cameras, three cars, the crash wall, the barriers and the two screens.
public class Scene {
    public LuxGame game;
    public LuxSelect select;
    public LuxAudioPlayer audio;
    public GyroChecker gyroChecker;
    public UI2DSprite wheel;
    public Transform needle;
    public float seconds;

    public Scene(bool gyro = false) {
        // Must come first: every GameObject constructor adds to Engine.objects, and a later reset
        // would drop them; it also clears supportsGyroscope, so the next line must follow.
        Engine.Reset();
        SystemInfo.supportsGyroscope = gyro;

        GameObject root = Make("Game");
        game = root.AddComponent<LuxGame>();
        audio = root.AddComponent<LuxAudioPlayer>();
        audio.oneShotSoundsSource = Make("OneShotSound", root).AddComponent<AudioSource>();
        audio.loopSoundSource = Make("LoopSound", root).AddComponent<AudioSource>();
        audio.sources = new[] { audio.oneShotSoundsSource, audio.loopSoundSource };
        gyroChecker = root.AddComponent<GyroChecker>();
        root.AddComponent<ShopController>();
        root.AddComponent<BestScore>();
        game.sounds = Resources.LoadAll("Sounds").Cast<AudioClip>().ToArray();
        game.timeToEnd = 2;

        game.cameraInside = Make("CameraInside");
        // A disabled behaviour gets neither Start nor Update until something enables it.
        game.cameraInside.AddComponent<VehicleCameraController>().enabled = false;
        // Both sensor scripts set the inside camera's rotation in Update, so if both were enabled,
        // the later component (RotateCamera) would win each frame.
        gyroChecker.gyroScript = game.cameraInside.AddComponent<GyroController>();
        gyroChecker.gyroScript.enabled = false;
        gyroChecker.accelScript = game.cameraInside.AddComponent<RotateCamera>();
        gyroChecker.accelScript.enabled = false;
        game.cameraOutside = Make("CameraOutside");
        game.cameraOutside.AddComponent<VehicleCameraController>().enabled = false;
        game.cameraOutside.SetActive(false);

        GameObject selectScreen = Make("SelectScreen");
        // LuxSelect sits on the always-active Game object, so it keeps running while either screen
        // is hidden.
        select = root.AddComponent<LuxSelect>();
        select.selectContainer = selectScreen;
        select.gameContainer = Make("GameScreen");
        select.controlsContainer = Make("ControlsChooser", selectScreen);
        select.controlsContainer.SetActive(false);
        select.simpleControl = Make("SimpleControl", select.gameContainer);
        select.accelControl = Make("AccelControl", select.gameContainer);
        select.accelControl.SetActive(false);
        game.carModels = new GameObject[3];
        select.items = new GameObject[3];
        for (int i = 0; i < 3; i++) {
            // Each car starts inactive, 0.75 up so its 1.5-high box rests on y 0, with top speeds
            // of 24, 30 and 36.
            GameObject car = game.carModels[i] = Make("Car" + i, null, 0, 0.75f, 0);
            car.AddComponent<VehicleController>().maxSpeedForward = 24 + 6 * i;
            car.AddComponent<VehicleDamage>();
            car.AddComponent<Player>();
            car.AddComponent<BoxCollider>().size = new Vector3(2, 1.5f, 4);
            Make("targetFixedPosition_InsideCamera", car, 0, 0.5f, 0.5f);
            Make("targetFixedPosition_OutsideCamera", car, 0, 2.5f, -6);
            Rudder3D steeringWheel = Make("SteeringWheel", car, 0, 0.3f, 1).AddComponent<Rudder3D>();
            steeringWheel.axisName = "z";
            steeringWheel.factorRotate = 1;
            steeringWheel.smooth = 5;
            car.SetActive(false);
            select.items[i] = Make("Preview" + i, selectScreen);
            select.items[i].SetActive(false);
        }

        // The wall's boxes span z 149.5 to 150.5, so a car (4 long) touches it once its origin
        // passes z 147.5.
        game.crashWall = Make("CrashWall", null, 0, 0, 150);
        for (int i = 0; i < 3; i++) {
            Box("Wall" + i, game.crashWall, (i - 1) * 5, 2, 0, new Vector3(5, 4, 1), false).tag = "Wall";
        }
        GameObject prefabs = Make("Prefabs");
        // Templates under an inactive parent never wake or collide; Instantiate gives clones no
        // parent, so they are active.
        prefabs.SetActive(false);
        Spawner spawner = Make("Spawner").AddComponent<Spawner>();
        spawner.step = 20;
        spawner.barrierPrefabs = new[] { Box("Barrier", prefabs, 0, 0.5f, 0, new Vector3(4, 1, 1)), Box("Cone", prefabs, 0, 0.4f, 0, new Vector3(1, 0.8f, 1)) };
        // A sign over the road past the wall: the ray from the car to the outside camera crosses it
        // while the car rolls on under it after the crash.
        Box("Sign", null, 0, 2, 159, new Vector3(2, 1, 20));

        GameObject gameScreen = select.gameContainer;
        game.countdownSprite = Make("Countdown", gameScreen).AddComponent<UI2DSprite>();
        game.countdownSprite.gameObject.SetActive(false);
        game.countdown = new[] { "3", "2", "1", "go" }.Select(n => new Sprite { name = n }).ToArray();
        game.leverSpriteUI = Make("Lever", gameScreen).AddComponent<UI2DSprite>();
        game.leverGo = new Sprite { name = "go" };
        game.leverStop = game.leverSpriteUI.sprite2D = new Sprite { name = "stop" };
        game.speedometer = Make("Speedometer", gameScreen);
        Speedometer speedometer = game.speedometer.AddComponent<Speedometer>();
        speedometer.speedometerSprite = needle = Make("Needle", game.speedometer).transform;
        speedometer.maxSpeed = 200;
        speedometer.fullAngle = 250;
        speedometer.startAngle = -125;
        speedometer.fakeFactor = 3.6f;
        wheel = Make("Wheel", gameScreen).AddComponent<UI2DSprite>();
        Rudder rudder = wheel.gameObject.AddComponent<Rudder>();
        rudder.rudder = wheel;
        rudder.smooth = 10;
        game.damage = Make("Damage", gameScreen);
        game.damageLabel = Make("DamageLabel", game.damage).AddComponent<UILabel>();
        game.addedCurrencyLabel = Make("CashLabel", game.damage).AddComponent<UILabel>();
    }

    // Runs the engine for that many seconds at 60 frames a second.
    public void Run(float time) {
        // Rounds to whole frames: 0.5 s gives 30, and anything under 1/120 s gives none.
        for (int frame = (int)MathF.Round(time * 60); frame > 0; frame--) {
            // Engine.Step scales each frame by Time.timeScale, while seconds counts unscaled time.
            Engine.Step(1 / 60f);
            seconds += 1 / 60f;
        }
    }

    /// <summary>
    /// Positions are local to the parent; a null parent leaves the object at the root.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0) {
        GameObject made = new GameObject(name);
        made.transform.parent = parent?.transform;
        made.transform.localPosition = new Vector3(x, y, z);
        return made;
    }

    /// <summary>
    /// hides false leaves out VisibleOrInvisible.
    /// </summary>
    static GameObject Box(string name, GameObject parent, float x, float y, float z, Vector3 size, bool hides = true) {
        GameObject box = Make(name, parent, x, y, z);
        box.AddComponent<BoxCollider>().size = size;
        box.AddComponent<MeshRenderer>();
        if (hides) {
            box.AddComponent<VisibleOrInvisible>();
        }
        return box;
    }
}
