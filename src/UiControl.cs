/*
 * Small UI helpers: a one-shot setter for the fader image, the game level selector saved in
 * PlayerPrefs, the screen fader, and wrappers that set a Button's or Toggle's interactable state.
 * The fader runs timed alpha fades and then a callback.
 */
using UnityEngine;
using UnityEngine.UI;

//// FaderSpriteSetup ////

public class FaderSpriteSetup : MonoBehaviour
{
    void Awake()
    {
        GetComponent<Image>().sprite = GameSpriteProvider.GetPlane();
        // Only this component is removed after its one assignment; the Image keeps the sprite.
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

        // A stored value outside 0 to 4 falls back to level 2, because the field indexes a
        // five-entry table with it.
        itsGameLevel = PlayerPrefs.GetInt(itsPrefsKey, 2);
        if (itsGameLevel < 0 || itsGameLevel > 4)
            itsGameLevel = 2;
    }

    void Start()
    {
        itsGameField.SetGameLevel(itsGameLevel);
    }

    public void ChangeGameLevel(int theLevel)
    {
        // Re-selecting the active level changes nothing and skips the toggle refresh and save.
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
        SetToggles();
    }

    private void SetToggles()
    {
        for(int theIndex = 0; theIndex < 5; theIndex++)
        {
            if(theIndex == itsGameLevel)
            {
                // The selected toggle is set without raising onValueChanged and locked; the others
                // are unlocked only while itsOperationFlag is true.
                itsToggle[theIndex].SetIsOnWithoutNotify(true);
                itsToggleSwitcher[theIndex].SetInteractable(false);
            }
            else
            {
                itsToggle[theIndex].SetIsOnWithoutNotify(false);
                itsToggleSwitcher[theIndex].SetInteractable(itsOperationFlag);
            }
            PlayerPrefs.SetInt(itsPrefsKey, itsGameLevel);
        }
    }
}

//// GlobalFader ////

public class GlobalFader : MonoBehaviour
{
    private static GlobalFader itsInstance;
    private static float itsStartTime;
    private static System.Action itsStartAction;
    private Image itsImage;

    void Awake()
    {
        itsInstance = this;
        itsImage = GetComponent<Image>();
    }

    void Start()
    {
        // SetStartAction must have supplied the time and action before this runs; the fade goes
        // from opaque to clear.
        StartCoroutine(Fade(1.0f, 0.0f, itsStartTime, itsStartAction));
    }

    public static void SetStartAction(float theTime, System.Action theAction)
    {
        itsStartTime = theTime;
        itsStartAction = theAction;
    }

    public static void FadeOut(float theTime, System.Action theAction)
    {
        itsInstance.StartCoroutine(itsInstance.Fade(0.0f, 1.0f, theTime, theAction));
    }

    private System.Collections.IEnumerator Fade(float theFrom, float theTo, float theTime, System.Action theAction)
    {
        Color theColor = itsImage.color;
        // Alpha moves linearly. From 1 to 0 over 0.5 s, at 0.2 s elapsed it is 1 + (0 - 1) * 0.2 /
        // 0.5 = 0.6.
        for (float theElapsed = 0.0f; theElapsed < theTime; theElapsed += Time.deltaTime)
        {
            theColor.a = theFrom + (theTo - theFrom) * theElapsed / theTime;
            itsImage.color = theColor;
            yield return null;
        }
        // The loop stops short of the end value, so it is set exactly here. With theTime at 0 the
        // loop is skipped and only this assignment applies.
        theColor.a = theTo;
        itsImage.color = theColor;
        theAction();
    }
}

//// UiButtonSwitcher ////

public class UiButtonSwitcher : MonoBehaviour
{
    public void SetInteractable(bool theValue)
    {
        // The Button is looked up on each call, so this object must carry one.
        GetComponent<Button>().interactable = theValue;
    }
}

//// UiToggleSwitcher ////

public class UiToggleSwitcher : MonoBehaviour
{
    public void SetInteractable(bool theValue)
    {
        GetComponent<Toggle>().interactable = theValue;
    }
}
