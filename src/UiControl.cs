using UnityEngine;
using UnityEngine.UI;

//// FaderSpriteSetup ////

public class FaderSpriteSetup : MonoBehaviour
{
    void Awake()
    {
        GetComponent<Image>().sprite = GameSpriteProvider.GetPlane();
        // Only sets the fader image once, then removes itself.
        Destroy(this);
    }
}

//// GameLevelSetting ////

public class GameLevelSetting : MonoBehaviour
{
    private readonly string itsPrefsKey = "UserPrefs_GameLevel";

    [SerializeField]
    private GameFieldController itsGameField;
    [SerializeField]
    private Toggle[] itsToggle = new Toggle[5];
    private UiToggleSwitcher[] itsToggleSwitcher = new UiToggleSwitcher[5];
    private int itsGameLevel = 2;

    private bool itsOperationFlag;

    void Awake()
    {
        for (int theIndex = 0; theIndex < 5; theIndex++)
            itsToggleSwitcher[theIndex] = itsToggle[theIndex].GetComponent<UiToggleSwitcher>();

        // Saved levels outside 0..4 are replaced by 2, as the level indexes the circuit size
        // table.
        itsGameLevel = PlayerPrefs.GetInt(itsPrefsKey, 2);
        if (itsGameLevel < 0 || itsGameLevel > 4)
            itsGameLevel = 2;
    }

    /// <summary>
    /// Sent in Start so the field is awake before the level is set.
    /// </summary>
    void Start()
    {
        itsGameField.SetGameLevel(itsGameLevel);
    }

    public void ChangeGameLevel(int theLevel)
    {
        if(theLevel != itsGameLevel)
        {
            itsGameLevel = theLevel;
            itsGameField.SetGameLevel(itsGameLevel);
            SetToggles();
        }
    }

    public void SetOperationAvail(bool theValue)
    {
        itsOperationFlag = theValue;
        // Toggles are refreshed only when operation is enabled.
        if(itsOperationFlag)
            SetToggles();
    }

    private void SetToggles()
    {
        for(int theIndex = 0; theIndex < 5; theIndex++)
        {
            if(theIndex == itsGameLevel)
            {
                // The current level's toggle is locked on, so one level is always chosen; the set
                // does not trigger callbacks.
                itsToggle[theIndex].SetIsOnWithoutNotify(true);
                itsToggleSwitcher[theIndex].SetInteractable(false);
            }
            else
            {
                itsToggle[theIndex].SetIsOnWithoutNotify(false);
                itsToggleSwitcher[theIndex].SetInteractable(true);
            }
            // Writes the same value on each pass.
            PlayerPrefs.SetInt(itsPrefsKey, itsGameLevel);
        }
    }
}
