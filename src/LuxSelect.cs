/*
 * Selection screen. It shows one entry of items at a time and cycles left or right with
 * wraparound. Load passes the current index to LuxGame.Open, then swaps the select container for
 * the game container. It also toggles the control-scheme panels; CloseControls hides both of them.
 */
using UnityEngine;

public class LuxSelect : MonoBehaviour {
    public static LuxSelect Instance;

    public GameObject selectContainer;
    public GameObject gameContainer;

    // UI
    public GameObject controlsContainer;
    public GameObject simpleControl;
    public GameObject accelControl;

    public GameObject[] items;

    int levelIndex;
    int maxIndex;
    int prevIndex;
    void Awake() {
        Instance = this;
        // Indices wrap between 0 and maxIndex. With a single item, both switches keep index 0.
        maxIndex = items.Length-1;
        // levelIndex starts at 0, so the first item is the visible one; an empty array makes this
        // index throw.
        items[0].SetActive(true);
    }

    void Start() {
        ShowSelect();
    }

    public void SwitchLeft() {
        prevIndex = levelIndex;

        if (levelIndex == 0) {
            levelIndex = maxIndex;
        }
        else {
            levelIndex--;
        }
        // Deactivating before activating leaves the item active when the old and new index are the
        // same.
        items[prevIndex].SetActive(false);
        items[levelIndex].SetActive(true);
    }

    public void SwitchRight() {
        prevIndex = levelIndex;

        if (levelIndex == maxIndex) {
            levelIndex = 0;
        }
        else {
            levelIndex++;
        }
        items[prevIndex].SetActive(false);
        items[levelIndex].SetActive(true);
    }

    public void ShowSelect() {
        selectContainer.SetActive(true);
        gameContainer.SetActive(false);
    }

    public void CloseSelect() {
        selectContainer.SetActive(false);
        gameContainer.SetActive(true);
    }

    public void Load()
    {
        // The index shown in the carousel is the one LuxGame uses to pick from carModels.
        LuxGame.Instance.Open(levelIndex);
        CloseSelect();
    }

    public void OpenControlsChooser() {
        controlsContainer.SetActive(true);
    }

    public void CloseControlsChooser() {
        controlsContainer.SetActive(false);
    }

    public void SelectAcceleration() {
        simpleControl.SetActive(false);
        accelControl.SetActive(true);
    }

    public void SelectSimpleControls() {
        simpleControl.SetActive(true); 
        accelControl.SetActive(false);
    }

    public void CloseControls() {
        simpleControl.SetActive(false); 
        accelControl.SetActive(false);
    }

}
