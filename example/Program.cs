/*
 * Drives the game from text: each input line is one command, either a built-in one that runs time
 * or sets a sensor, or the name of a public method on a game script, called by reflection with the
 * rest of the line as its arguments. An exception from any command is caught and printed with its
 * line, so the loop goes on and the status line still follows. When input ends, Engine.Quit sends
 * the quit message.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using EVP;
using UnityEngine;

// Does the engine's part: builds the scene, runs the frames and hands the player's taps, one a line
// of standard input, to the game's scripts, printing one status line after each.
Scene scene = new Scene(args.Contains("gyro"));
// A single 1/60 s frame (Scene.Run rounds it to one Engine.Step) gives Awake and Start to scripts
// on active objects before the first command is read.
scene.Run(1 / 60f);
for (string line; (line = Console.ReadLine()) != null;) {
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try {
        Tap(words);
    }
    catch (Exception e) {
        Console.WriteLine($"{line}: {e.Message}");
    }
    PrintStatus();
}
Engine.Quit();

void Tap(string[] words) {
    // Word i is read as a number in the invariant culture; a missing word throws
    // IndexOutOfRangeException, which the loop prints.
    float N(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
    switch (words.FirstOrDefault()) {
        // A blank line has no words and does nothing.
        case null:
            return;
        case "wait":
            scene.Run(N(1));
            return;
        case "steer":
            scene.game.carController.wheelData[0].steerAngle = N(1);
            return;
        case "tilt":
            Input.acceleration = new Vector3(N(1), N(2), N(3));
            return;
        case "attitude":
            Input.gyro.attitude = Quaternion.Euler(N(1), N(2), N(3));
            return;
    }
    // Any other first word is read as "Type.Method"; the type is looked up by name in the game's
    // assembly.
    string[] name = words[0].Split('.');
    Type type = typeof(LuxGame).Assembly.GetType(name[0]);
    // The target is the first component of that type in Engine.objects order, inactive objects
    // included.
    Component target = type == null ? null : Engine.objects.Select(o => o.GetComponent(type)).FirstOrDefault(c => c != null);
    if (target == null || name.Length != 2) {
        Console.WriteLine($"{words[0]}: no such component in the scene");
        return;
    }
    var method = type.GetMethod(name[1]);
    if (method == null) {
        Console.WriteLine($"{words[0]}: {name[0]} has no public method {name[1]}");
        return;
    }
    // Word i+1 becomes parameter i, later parameters take their declared defaults, and extra words
    // are ignored; DoNotWrapExceptions lets the loop print the script's own exception message.
    method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Select((p, i) => i + 1 < words.Length ? Argument(words[i + 1], p.ParameterType) : p.DefaultValue).ToArray(), null);
}

// A GameObject argument is found by exact name (null if none), an AudioClip is a new clip with
// that name, and anything else goes through Convert.ChangeType.
object Argument(string word, Type type) {
    if (type == typeof(GameObject)) {
        return Engine.objects.FirstOrDefault(o => o.name == word);
    }
    return type == typeof(AudioClip) ? new AudioClip { name = word } : Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
}

void PrintStatus() {
    LuxGame game = scene.game;
    VehicleController car = game.carController;
    string countdown = game.countdownSprite.gameObject.activeSelf ? game.countdownSprite.sprite2D?.name ?? "-" : "hidden";
    Vector3 view = game.cameraInside.transform.rotation.eulerAngles;
    string hidden = string.Join(",", Engine.objects.Where(o => o.GetComponent<MeshRenderer>() is { enabled: false }).Select(o => o.name));
    string cash = game.addedCurrencyLabel.text;
    // car is tested through Object's bool conversion, so speed and damage print "-" once the car
    // is null or destroyed.
    Console.WriteLine($"t={F(scene.seconds)} scale={F(Time.timeScale)} countdown={countdown} lever={game.leverSpriteUI.sprite2D.name} "
        + $"speed={(car ? F(car.speed) : "-")} needle={A(scene.needle.localRotation.eulerAngles.z)} wheel={A(scene.wheel.transform.rotation.eulerAngles.z)} "
        + $"camera={(game.cameraOutside.activeSelf ? "outside" : "inside")} view={A(view.x)},{A(view.y)},{A(view.z)} hidden={(hidden == "" ? "none" : hidden)} "
        + $"damage={(car ? F(car.GetComponent<VehicleDamage>().multiplier) : "-")} wallet={PlayerPrefs.GetInt("Currency")} "
        + $"best={PlayerPrefs.GetInt("BestScore")} cash={(string.IsNullOrEmpty(cash) ? "-" : cash)}");
}

// Adding 0f turns -0 into +0, so -0.04 prints "0.0" rather than "-0.0".
static string F(float value) => (MathF.Round(value, 1) + 0f).ToString("0.0", CultureInfo.InvariantCulture);

// eulerAngles gives 0 to 360; values above 180 print as negatives, so 350 prints as -10.0.
static string A(float degrees) => F(degrees > 180 ? degrees - 360 : degrees);
