/*
 * Sequences the app's opening and quitting around the global fader. Awake hands GlobalFader the
 * opening coroutine, which runs after the 0.5 s fade-in. That coroutine enables click dispatch and
 * the menu buttons, then a frame later opens the game field. Quitting reverses this: inputs go
 * off, the field closes, a 0.5 s fade-out runs, and the application quits.
 */
using UnityEngine;

public class GameMasterController : MonoBehaviour
{
    [SerializeField]
    private GameFieldController itsGameField;
    [SerializeField]
    private UiButtonSwitcher itsQuitButton;
    [SerializeField]
    private UiButtonSwitcher itsHelpButton;
    [SerializeField]
    private UiButtonSwitcher itsLevelButton;
    [SerializeField]
    private UiButtonSwitcher itsAudioButton;
    [SerializeField]
    private UiButtonSwitcher itsWinSizeButton;

    void Awake()
    {
        // This must run before GlobalFader.Start reads the start action.
        GlobalFader.SetStartAction(0.5f, () => { StartCoroutine(OpeningSequence()); });
    }

    private System.Collections.IEnumerator OpeningSequence()
    {
        yield return new WaitForSeconds(0.1f);
        GetComponent<MouseClickDispatcher>().SetActive(true);
        itsQuitButton.SetInteractable(true);
        itsHelpButton.SetInteractable(true);
        itsLevelButton.SetInteractable(true);
        itsAudioButton.SetInteractable(true);
        itsWinSizeButton.SetInteractable(true);
        yield return null;
        itsGameField.OpenGame();
    }

    public void CommandQuit()
    {
        itsQuitButton.SetInteractable(false);
        itsHelpButton.SetInteractable(false);
        itsLevelButton.SetInteractable(false);
        itsAudioButton.SetInteractable(false);
        itsWinSizeButton.SetInteractable(false);
        GetComponent<MouseClickDispatcher>().SetActive(false);
        StartCoroutine(QuitSequence1());
    }

    private System.Collections.IEnumerator QuitSequence1()
    {
        yield return null;
        itsGameField.CloseGame();
        yield return new WaitForSeconds(0.1f);
        GlobalFader.FadeOut(0.5f, () => { StartCoroutine(QuitSequence2()); });
    }

    private System.Collections.IEnumerator QuitSequence2()
    {
        yield return new WaitForSeconds(0.1f);
        // Application.Quit does nothing in the editor, so only a message is printed there.
        if(Application.isEditor)
            print("QUIT");
        else
            Application.Quit();
    }
}
