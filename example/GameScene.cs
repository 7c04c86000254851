/*
 * Builds a headless copy of the game's scene: it creates each object with its components, fills
 * their private serialized fields with the references and values the scene would hold, and only
 * then wakes all objects in creation order through EngineLoop. Command then turns one typed line
 * into a simulated key press, mouse press or button click, and calls Run. Run advances the frame
 * loop and renders the sounds, the 16×16 field, the interactable buttons and the toggles that are
 * on, all as text. Program and the tests each keep one instance, so state carries over from
 * command to command.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the scene's part: creates the game's objects, sets their serialized fields as the scene
/// holds them and wakes them; then plays the player's typed commands and shows the game.
/// </summary>
public class GameScene
{
    /// <summary>
    /// The order here is the order of Run's buttons line. Each name N gives the object N + "Button"
    /// and the private field itsNButton that SetField fills, so a name must match that field.
    /// </summary>
    private static readonly string[] itsButtonNames = { "Start", "Retry", "Quit", "Help", "Level", "Audio", "WinSize" };
    /// <summary>
    /// Each name N fills the player's fields itsNClip and itsNVolume; the clip's name N is what
    /// AudioSource.played records and Run prints as "sound: N".
    /// </summary>
    private static readonly string[] itsClipNames = { "Start", "Move", "Boo", "Deadend", "Clear", "Fail" };
    /// <summary>
    /// One character a cell sprite 0..13: path pieces, crossed bridges, single ends, open, fail.
    /// </summary>
    private const string itsCellCharacters = "└┌┐┘│─╪╫^>v<ox";
    /// <summary>
    /// Returned instead of Run's output for any line Command does not take: an unknown word, a
    /// blank line, a click without two integers, or a level number outside 0..4. No frames run in
    /// that case.
    /// </summary>
    private const string itsUsage = "commands: click X Y, up, right, down, left, retract, start, retry, quit, level, level N\n";

    /// <summary>
    /// Public so the tests can drive the field and the level directly, which skips the interactable
    /// checks that Command applies.
    /// </summary>
    public readonly GameFieldController itsField;
    public readonly GameLevelSetting itsLevel;
    public readonly Toggle[] itsToggles = new Toggle[5];
    private readonly GameMasterController itsMaster;
    private readonly SpriteRenderer itsMark;
    /// <summary>
    /// Filled in the constructor for each name in itsButtonNames; Command and Run look buttons up
    /// here by name.
    /// </summary>
    private readonly Dictionary<string, Button> itsButtons = new Dictionary<string, Button>();

    public GameScene()
    {
        // Every object made through Add lands here in creation order, and the loop at the end
        // wakes them in that order. All SetField calls come before that loop, so each Awake
        // already sees its fields set.
        List<GameObject> theScene = new List<GameObject>();
        GameObject theMaster = Add(theScene, "GameMaster", null);
        SetField(theMaster.AddComponent<GameSpriteProvider>(), "itsBaseTexture", new Texture2D(1024, 256));
        theMaster.AddComponent<AudioSource>();
        AudioClipPlayer thePlayer = theMaster.AddComponent<AudioClipPlayer>();
        foreach (string theClip in itsClipNames)
        {
            SetField(thePlayer, "its" + theClip + "Clip", new AudioClip { name = theClip });
            SetField(thePlayer, "its" + theClip + "Volume", 1.0f);
        }
        itsMaster = theMaster.AddComponent<GameMasterController>();
        theMaster.AddComponent<MouseClickDispatcher>();

        GameObject theFader = Add(theScene, "Fader", null);
        theFader.AddComponent<Image>();
        theFader.AddComponent<FaderSpriteSetup>();
        theFader.AddComponent<GlobalFader>();

        GameObject theField = Add(theScene, "GameField", null);
        itsField = theField.AddComponent<GameFieldController>();
        SetField(itsMaster, "itsGameField", itsField);
        // The inner Add runs first, so GameCells (a child of GameField) comes before CurrentMark
        // (its child) in theScene and wakes first.
        GameObject theMark = Add(theScene, "CurrentMark", Add(theScene, "GameCells", theField));
        itsMark = theMark.AddComponent<SpriteRenderer>();
        theMark.AddComponent<ArrowKeyInput>();
        theMark.AddComponent<CurrentMarkController>();
        // The cell prefab is never added to theScene, so it is neither woken nor updated; it is
        // only the template handed to the field as itsGameCellPrefab.
        GameObject theCell = new GameObject("GameCell");
        theCell.AddComponent<SpriteRenderer>();
        theCell.AddComponent<BoxCollider2D>();
        theCell.AddComponent<MouseClickReceiver>();
        theCell.AddComponent<GameCellController>();
        SetField(itsField, "itsGameCellPrefab", theCell);

        foreach (string theName in itsButtonNames)
        {
            // Every button starts non-interactable; Click ignores a button until something makes
            // it interactable.
            GameObject theButton = Add(theScene, theName + "Button", null);
            itsButtons[theName] = theButton.AddComponent<Button>();
            itsButtons[theName].interactable = false;
            // Start and Retry switchers go to the field controller, the rest to the master: "Help"
            // sets itsMaster.itsHelpButton, while "Retry" sets itsField.itsRetryButton.
            object theOwner = (theName == "Start" || theName == "Retry") ? itsField : itsMaster;
            SetField(theOwner, "its" + theName + "Button", theButton.AddComponent<UiButtonSwitcher>());
        }

        GameObject theLevel = Add(theScene, "GameLevel", null);
        itsLevel = theLevel.AddComponent<GameLevelSetting>();
        SetField(itsLevel, "itsGameField", itsField);
        // Five toggles, Level0..Level4 under GameLevel; the same count bounds the level numbers
        // Command accepts and the toggle loop in Run.
        for (int theIndex = 0; theIndex < 5; theIndex++)
        {
            GameObject theToggle = Add(theScene, "Level" + theIndex, theLevel);
            itsToggles[theIndex] = theToggle.AddComponent<Toggle>();
            itsToggles[theIndex].interactable = false;
            theToggle.AddComponent<UiToggleSwitcher>();
        }
        SetField(itsLevel, "itsToggle", itsToggles);

        Add(theScene, "Main Camera", null).AddComponent<Camera>();
        // GameSpriteProvider is on the first object, so it wakes first, as the script execution
        // order has it.
        foreach (GameObject theObject in theScene)
            EngineLoop.Wake(theObject);
    }

    /// <summary>
    /// Creates a named object, under the parent if one is given, and records it for the wake loop.
    /// </summary>
    private static GameObject Add(List<GameObject> theScene, string theName, GameObject theParent)
    {
        GameObject theObject = new GameObject(theName);
        if (theParent != null)
            theObject.transform.SetParent(theParent.transform);
        theScene.Add(theObject);
        return theObject;
    }

    /// <summary>
    /// The serializer's part: sets a [SerializeField] field.
    /// </summary>
    private static void SetField(object theTarget, string theField, object theValue)
    {
        // GetField with Instance|NonPublic finds only non-public instance fields of the target's
        // own type. A public field or a misspelt name gives null, and SetValue then throws a
        // NullReferenceException.
        theTarget.GetType().GetField(theField, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(theTarget, theValue);
    }

    /// <summary>
    /// Plays one command, then about a second of game time; returns what the game shows.
    /// </summary>
    public string Command(string theLine)
    {
        // Empty entries are dropped, so extra spaces are harmless; a blank line yields no words,
        // becomes the empty command and falls through to the usage text.
        string[] theWords = theLine.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        string theCommand = theWords.Length > 0 ? theWords[0] : "";
        // theX is reused: for "level N" it holds N.
        int theX = 0;
        int theY = 0;
        // A click needs exactly two integer coordinates: "click 8 6" presses mouse button 0 at
        // screen point 8,6, while "click 8" or "click a b" reaches the final else.
        if (theCommand == "click" && theWords.Length == 3 && int.TryParse(theWords[1], out theX) && int.TryParse(theWords[2], out theY))
            Input.PressMouseButton(0, new Vector3(theX, theY, 0.0f));
        else if (theCommand == "up")
            Input.PressKey(KeyCode.UpArrow);
        else if (theCommand == "right")
            Input.PressKey(KeyCode.RightArrow);
        else if (theCommand == "down")
            Input.PressKey(KeyCode.DownArrow);
        else if (theCommand == "left")
            Input.PressKey(KeyCode.LeftArrow);
        else if (theCommand == "retract")
            Input.PressButton("Retract");
        else if (theCommand == "start")
            Click("Start", itsField.CommandStart);
        else if (theCommand == "retry")
            Click("Retry", itsField.CommandRetry);
        else if (theCommand == "quit")
            Click("Quit", itsMaster.CommandQuit);
        else if (theCommand == "level" && theWords.Length == 1)
            Click("Level", () => itsLevel.SetOperationAvail(true));
        else if (theCommand == "level" && theWords.Length == 2 && int.TryParse(theWords[1], out theX) && theX >= 0 && theX < 5)
        {
            // A level toggle acts only while it is interactable, so "level 1" does nothing until
            // "level" (the Level button) has called SetOperationAvail(true).
            if (itsToggles[theX].interactable)
                itsLevel.ChangeGameLevel(theX);
        }
        else
            return itsUsage;
        // Each accepted command, even one that was ignored, runs the default 50 frames before the
        // output is built.
        return Run();
    }

    /// <summary>
    /// A click on a button reaches it only while it is interactable.
    /// </summary>
    private void Click(string theButton, System.Action theAction)
    {
        // Checked at call time, so the same command can work in one state and be silently ignored
        // in another; the frames still run either way.
        if (itsButtons[theButton].interactable)
            theAction();
    }

    /// <summary>
    /// Runs frames (about a second of game time), or up to the quit; returns the sounds played,
    /// the field (top row first), the interactable buttons and the level toggles that are on.
    /// </summary>
    public string Run(int theFrames = 50)
    {
        // At Time.deltaTime 0.02 the default 50 frames are one second of game time; the loop stops
        // early after the frame that sets Application.hasQuit.
        for (int theFrame = 0; theFrame < theFrames && !Application.hasQuit; theFrame++)
            EngineLoop.RunFrame();
        StringBuilder theText = new StringBuilder();
        foreach (string theSound in AudioSource.played)
            theText.Append("sound: ").Append(theSound).Append('\n');
        // Cleared after printing, so each output lists only the sounds since the last Run.
        AudioSource.played.Clear();
        // A sprite's index in this list picks its character from itsCellCharacters, so both must
        // keep the same order.
        List<Sprite> theSprites = new List<Sprite>(GameSpriteProvider.GetCell());
        // localPosition is relative to GameCells; the mark shows only when it equals a cell's
        // integer coordinates exactly.
        Vector3 theMark = itsMark.transform.localPosition;
        // Rows are printed top first, from y 15 down to y 0.
        for (int theY = 15; theY >= 0; theY--)
        {
            for (int theX = 0; theX < 16; theX++)
            {
                // Cells are stored row by row: x 8, y 6 is index 6*16+8 = 104.
                SpriteRenderer theCell = GameCellController.RefInstance()[theY * 16 + theX].GetComponent<SpriteRenderer>();
                // The enabled mark shows as '@' over the cell beneath it; a cell whose renderer is
                // off prints '.'.
                if (itsMark.enabled && theMark.x == theX && theMark.y == theY)
                    theText.Append('@');
                else if (theCell.enabled)
                    theText.Append(itsCellCharacters[theSprites.IndexOf(theCell.sprite)]);
                else
                    theText.Append('.');
            }
            theText.Append('\n');
        }
        theText.Append("buttons:");
        // Buttons appear in itsButtonNames order, e.g. "buttons: Quit Help Level Audio WinSize"
        // after the opening.
        foreach (string theName in itsButtonNames)
        {
            if (itsButtons[theName].interactable)
                theText.Append(' ').Append(theName);
        }
        theText.Append("\nlevel:");
        // Prints the indices of the toggles that are on, e.g. "level: 1"; with none on, the line
        // is "level:" alone.
        for (int theIndex = 0; theIndex < 5; theIndex++)
        {
            if (itsToggles[theIndex].isOn)
                theText.Append(' ').Append(theIndex);
        }
        return theText.Append('\n').ToString();
    }
}
