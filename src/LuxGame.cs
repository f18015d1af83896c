/*
 * Runs a level. Time is frozen in Start until Open picks the car model for the chosen index,
 * points both vehicle cameras at it, resets the time scale and sets isStart. Update then runs a
 * countdown of sprites with sounds and feeds the car's speed to the speedometer. On a crash,
 * Player calls SwitchCamera and SlowMo, moving to the outside camera at 0.2 time scale.
 * FixedUpdate restores normal speed once timeToEnd has run out. MoveOrStop toggles full throttle,
 * but only after the countdown ends.
 */
using UnityEngine;
using EVP;

public class LuxGame : MonoBehaviour {
    public static LuxGame Instance;

    public int videoReward = 300;

    public bool isStart;

    public VehicleController carController;
    public GameObject player;
    public GameObject[] carModels;
    public GameObject[] items;
    public GameObject activeItem;
    public int levelIndex;
    public AudioClip[] sounds;

    public float timerCountdown;
    public UI2DSprite countdownSprite;
    public Sprite[] countdown;

    public GameObject cameraInside;
    public GameObject cameraOutside;
    VehicleCameraController insideCameraController;
    VehicleCameraController outsideCameraController;

    public void VideoReward() {
        ShopController.Instance.AddCurrency(videoReward);
    }

    public GameObject speedometer;
    public GameObject damage;
    public UILabel damageLabel;
    public UILabel addedCurrencyLabel;
    public GameObject crashWall;

    [Header("Lever")]
    public UI2DSprite leverSpriteUI;
    public Sprite leverGo;
    public Sprite leverStop;


    public float timeToEnd;
    float timer;

    bool isMove = false;

    void Awake() {
        Instance = this;
        // Starting at 4 leaves one second before the first sprite change; see Countdown.
        timerCountdown = 4;
        insideCameraController = cameraInside.GetComponent<VehicleCameraController>();
        outsideCameraController = cameraOutside.GetComponent<VehicleCameraController>();

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void Start()
    {
        // Keeps the scene frozen while the select screen is up; Open sets the scale back to 1.
        Time.timeScale = 0;
        AudioListener.volume = 1;
        timer = timeToEnd;
    }

    void Update()
    {
        if (isStart) {
            Countdown();
            Speedometer.Instance.UpdateSpeedometer(carController.speed);
        }
    }

    void FixedUpdate()
    {
        if (cameraOutside.activeSelf)
        {
            if (timer > 0)
            {
                // The timer counts scaled game time, so under SlowMo's 0.2 scale timeToEnd lasts
                // five times as long in real seconds.
                timer -= Time.deltaTime;
            }
            else if (Time.timeScale != 1)
            {
                Time.timeScale = 1;
            }
        }
    }

    public void SlowMo()
    {
        // Slow motion only starts from normal speed, so repeated calls have no further effect and
        // a frozen scale of 0 is left alone.
        if (Time.timeScale != 1)
            return;
        Time.timeScale = 0.2f;
    }

    void Countdown() {
        // The counter stops falling once it is at or below -1, the same point at which MoveOrStop
        // starts accepting presses.
        if (timerCountdown > -1) {
            timerCountdown -= Time.deltaTime;
            if (countdownSprite.gameObject.activeSelf == false) {
                countdownSprite.gameObject.SetActive(true);
            }
        }

        // Trace from 4: from 4 to 3 no sprite change; 3 to 2 shows countdown[0], 2 to 1
        // countdown[1], 1 to 0 countdown[2], each with sounds[1]. From 0 to -0.9 it shows
        // countdown[3] with sounds[0]; below that the sprite is hidden. Comparing against the
        // current sprite plays each sound once per stage.
        if (timerCountdown >= 3f) {

        }
        else if (timerCountdown >= 2f) {
            if (countdownSprite.sprite2D != countdown[0]) {
                countdownSprite.sprite2D = countdown[0];
                LuxAudioPlayer.Instance.PlaySound(sounds[1]);
            }
        }
        else if (timerCountdown >= 1f) {
            if (countdownSprite.sprite2D != countdown[1]) {
                countdownSprite.sprite2D = countdown[1];
                LuxAudioPlayer.Instance.PlaySound(sounds[1]);
            }
        }
        else if (timerCountdown >= 0f) {
            if (countdownSprite.sprite2D != countdown[2]) {
                countdownSprite.sprite2D = countdown[2];
                LuxAudioPlayer.Instance.PlaySound(sounds[1]);
            }
        }
        else if (timerCountdown >= -0.9f) {
            if (countdownSprite.sprite2D != countdown[3]) {
                countdownSprite.sprite2D = countdown[3];
                LuxAudioPlayer.Instance.PlaySound(sounds[0]);
            }
        }
        else {
            countdownSprite.gameObject.SetActive(false);
        }
    }

    public void SwitchCamera()
    {
        cameraOutside.SetActive(true);
        cameraInside.SetActive(false);
        // Only the renderers are turned off, so the wall becomes invisible while its objects stay
        // in the scene.
        Renderer[] walls = crashWall.GetComponentsInChildren<Renderer>();
        foreach (var wall in walls)
        {
            wall.enabled = false;
        }
    }

    public void Open(int levelIndex) {
        this.levelIndex = levelIndex;
        Time.timeScale = 1;

        if (carModels.Length > 0) {
            // levelIndex has to be a valid index into carModels; it comes from LuxSelect's
            // carousel.
            player = carModels[levelIndex];
            player.SetActive(true);
            carController = player.GetComponentInChildren<VehicleController>();

            Transform trans = player.transform.FindChild("targetFixedPosition_InsideCamera");
            insideCameraController.targetFixedPosition = trans;
            insideCameraController.enabled = true;

            outsideCameraController.targetFixedPosition = player.transform.FindChild("targetFixedPosition_OutsideCamera");
            // The outside camera targets the inside camera's anchor rather than the car root.
            outsideCameraController.target = trans;
            outsideCameraController.enabled = true;
        }
        
        isStart = true;
    }

    public void UpdateCashLabel(int value) {
        addedCurrencyLabel.text = "+" + value;
    }

    public void MoveOrStop() {
        // Lever presses during the countdown are ignored.
        if (timerCountdown > -1) {
            return;
        }

        isMove = !isMove;

        if (isMove) {
            carController.throttleInput = 1;
            leverSpriteUI.sprite2D = leverGo;
        }
        else {
            carController.throttleInput = 0;
            leverSpriteUI.sprite2D = leverStop;
        }
    }

    public void AddCurrency(int value) {
        ShopController.Instance.AddCurrency(value);
        if (BestScore.Instance) {
            BestScore.Instance.SaveRecords(value);
        }
        
    }
}
