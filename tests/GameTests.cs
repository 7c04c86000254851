/*
 * Plays the game headless through GameScene and checks the text it renders. One scene, built once
 * by SceneFixture with a fresh PlayerPrefs file and seed 1, is shared by every test in the "Scene"
 * collection, so each test that plays begins with NewPuzzle, which sets the level and seed and
 * starts a field directly. Play sends comma-separated commands, and Rows, Cell and Count read the
 * 16 field rows of the last output in it. The quit and launch tests run Program in a separate
 * process with its own prefs file, since Application.hasQuit never returns to false.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

//// SceneFixture ////

/// <summary>
/// One loaded scene a process, as GameCellController keeps its cells in a static table.
/// </summary>
public class SceneFixture
{
    public readonly GameScene itsScene;
    public readonly string itsFading;
    public readonly string itsOpening;

    public SceneFixture()
    {
        // A random name that names no existing file, so no saved level is found and the scene
        // opens at level 2, as the opening test checks.
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        UnityEngine.Random.InitState(1);
        itsScene = new GameScene();
        // Twenty frames (0.4 s) catch the fade, before any button or open cell shows; the next
        // Run's 50 frames reach the opened field.
        itsFading = itsScene.Run(20);
        itsOpening = itsScene.Run();
    }
}

[CollectionDefinition("Scene")]
public class SceneCollection : ICollectionFixture<SceneFixture>
{
}

//// GameTests ////

/// <summary>
/// Puzzles on seed 2 at level 0 lay out these 25 cells (x 5..11, y 5..9), which the circuit
/// below covers from 8,6 with one bridge at 6,6, closing with a step left:
/// y9 ......oooo
/// y8 ......oooo
/// y7 ......oooooo
/// y6 .....ooooooo
/// y5 .....oo..oo
/// </summary>
[Collection("Scene")]
public class GameTests
{
    /// <summary>
    /// Traced from 8,6: left three times to 5,6, down, right to 6,5, then up crosses the horizontal
    /// stretch at 6,6 by bridge and lands on 6,7. The run visits all 25 cells and ends on 9,6, so
    /// the step left the test adds closes the circuit on 8,6.
    /// </summary>
    private const string itsCircuit = "left left left down right up up up right down down right up up right down down right right down left down left up";
    /// <summary>
    /// Closes a four-cell loop through 7,7, 7,8, 8,8 and 8,7 while the other 21 cells stay open,
    /// which ends in Fail.
    /// </summary>
    private const string itsFailedCircuit = "click 7 7, up, right, down, left";
    private readonly SceneFixture itsFixture;
    private readonly GameScene itsScene;

    public GameTests(SceneFixture theFixture)
    {
        itsFixture = theFixture;
        itsScene = theFixture.itsScene;
    }

    /// <summary>
    /// A new puzzle at the level from a known seed, as the Start button lays it out.
    /// </summary>
    private string NewPuzzle(int theSeed, int theLevel)
    {
        // CommandStart is called directly, skipping the Start button's interactable check; seeding
        // right before it makes the layout depend only on seed and level.
        itsScene.itsLevel.ChangeGameLevel(theLevel);
        UnityEngine.Random.InitState(theSeed);
        itsScene.itsField.CommandStart();
        return itsScene.Run();
    }

    /// <summary>
    /// Plays commands split by commas; returns the output of all of them.
    /// </summary>
    private string Play(string theCommands)
    {
        string theOutput = "";
        // Each command is trimmed and runs its own 50 frames, so the outputs are concatenated in
        // order.
        foreach (string theCommand in theCommands.Split(','))
            theOutput += itsScene.Command(theCommand.Trim());
        return theOutput;
    }

    private static string[] Rows(string theOutput)
    {
        string[] theLines = theOutput.Split('\n');
        int theEnd = Array.FindLastIndex(theLines, theLine => theLine.StartsWith("buttons:"));
        // The last "buttons:" line ends the latest field, so the 16 lines just before it are that
        // field's rows even when several outputs are joined.
        return theLines[(theEnd - 16)..theEnd];
    }

    private static char Cell(string theOutput, int theX, int theY)
    {
        // Rows are top first, so y maps to row 15 - y: y 6 is row 9.
        return Rows(theOutput)[15 - theY][theX];
    }

    private static int Count(string theOutput, char theCharacter)
    {
        // The number of pieces minus one is the number of occurrences of the character.
        return string.Concat(Rows(theOutput)).Split(theCharacter).Length - 1;
    }

    /// <summary>
    /// Runs the start as a player does, in its own process; returns what it prints.
    /// </summary>
    private static string RunStart(string thePrefs, string theInput)
    {
        string thePrefsPath = Path.GetTempFileName();
        File.WriteAllText(thePrefsPath, thePrefs);
        ProcessStartInfo theInfo = new ProcessStartInfo("dotnet", typeof(GameScene).Assembly.Location)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        // Each run gets its own prefs file, so the given text is what the launched game reads.
        theInfo.Environment["PLAYERPREFS_PATH"] = thePrefsPath;
        using Process theProcess = Process.Start(theInfo);
        theProcess.StandardInput.Write(theInput);
        // Closing stdin makes ReadLine return null, which ends Program's loop if quit has not
        // already ended it.
        theProcess.StandardInput.Close();
        string theOutput = theProcess.StandardOutput.ReadToEnd();
        theProcess.WaitForExit();
        Assert.Equal(0, theProcess.ExitCode);
        return theOutput;
    }

    [Fact]
    public void TheOpeningFadesInThenOpensTheFieldAtLevel2()
    {
        Assert.Contains("buttons:\nlevel:\n", itsFixture.itsFading);
        Assert.Equal(0, Count(itsFixture.itsFading, 'o'));
        Assert.Contains("buttons: Quit Help Level Audio WinSize\nlevel:\n", itsFixture.itsOpening);
        // Open cells number 4 + 3 × the level's size from the sizes in the growth test: 25 at
        // level 0 (the layout above), 70 at level 2.
        Assert.Equal(4 + 3 * 22, Count(itsFixture.itsOpening, 'o'));
    }

    [Fact]
    public void ClickOnAnOpenCellStartsThereAndLocksTheCells()
    {
        NewPuzzle(2, 0);
        // 0,0 is not an open cell, so nothing starts.
        string theOutput = Play("click 0 0");
        Assert.DoesNotContain("sound", theOutput);
        Assert.Equal(0, Count(theOutput, '@'));
        // Once a start cell is chosen, the cells lock, so the later click on 9,6 is ignored.
        Assert.StartsWith("sound: Start\n", Play("click 8 6"));
        theOutput = Play("click 9 6");
        Assert.DoesNotContain("sound", theOutput);
        Assert.Equal('@', Cell(theOutput, 8, 6));
        Assert.Equal('o', Cell(theOutput, 9, 6));
    }

    [Fact]
    public void ArrowKeysDrawIntoOpenCellsAndUndoBackwards()
    {
        NewPuzzle(2, 0);
        Play("click 8 6");
        string theOutput = Play("up");
        Assert.StartsWith("sound: Move\n", theOutput);
        Assert.Equal("^@", "" + Cell(theOutput, 8, 6) + Cell(theOutput, 8, 7));
        theOutput = Play("up, right");
        // The path shows as │ at 8,7 and ┌ at 8,8. Going right from 9,8 to 10,8 leaves the open
        // cells (y 8 spans x 6..9), so the move is refused with Boo and the field does not change.
        Assert.Equal("│┌@", "" + Cell(theOutput, 8, 7) + Cell(theOutput, 8, 8) + Cell(theOutput, 9, 8));
        string theBoo = Play("right");
        Assert.StartsWith("sound: Boo\n", theBoo);
        Assert.Equal(Rows(theOutput), Rows(theBoo));
        theOutput = Play("left");
        Assert.StartsWith("sound: Move\n", theOutput);
        // Going left undoes the last step, so 9,8 becomes open again.
        Assert.Equal("@o", "" + Cell(theOutput, 8, 8) + Cell(theOutput, 9, 8));
    }

    [Fact]
    public void ABridgeJumpsAStraightStretchAndStepsBack()
    {
        NewPuzzle(2, 0);
        // The path ends on 11,7; the first left reaches 10,7, and the next meets the vertical
        // stretch at 9,7 and jumps it to 8,7.
        Play("click 9 9, down, down, down, down, right, up, right, up");
        Assert.DoesNotContain("Deadend", Play("left"));
        string theOutput = Play("left");
        Assert.Equal("@╪", "" + Cell(theOutput, 8, 7) + Cell(theOutput, 9, 7));
        theOutput = Play("right");
        Assert.Equal("@│", "" + Cell(theOutput, 10, 7) + Cell(theOutput, 9, 7));
    }

    [Fact]
    public void RetractStepsBackOverAWholeBridgeChain()
    {
        NewPuzzle(2, 0);
        Play("click 8 8");
        Assert.StartsWith("sound: Boo\n", Play("retract"));
        // The last up meets the horizontal stretches at 7,7 and 7,8 in a row and bridges both,
        // landing on 7,9.
        string theOutput = Play("left, left, down, right, right, right, down, left, left, up");
        Assert.Equal("@╫╫", "" + Cell(theOutput, 7, 9) + Cell(theOutput, 7, 8) + Cell(theOutput, 7, 7));
        // One retract undoes the whole bridge chain back to 7,6; the next retract undoes the plain
        // step from 8,6.
        theOutput = Play("retract");
        Assert.StartsWith("sound: Move\n", theOutput);
        Assert.Equal("o──@", "" + Cell(theOutput, 7, 9) + Cell(theOutput, 7, 8) + Cell(theOutput, 7, 7) + Cell(theOutput, 7, 6));
        theOutput = Play("retract");
        Assert.Equal("o@", "" + Cell(theOutput, 7, 6) + Cell(theOutput, 8, 6));
    }

    [Fact]
    public void ADeadEndSoundsAfterTheMoveAndCanBeLeftBackwards()
    {
        NewPuzzle(2, 0);
        // From 5,6 no open, unvisited cell is next to it, so the move is followed by the Deadend
        // sound.
        Play("click 7 6, left, down, left");
        Assert.StartsWith("sound: Move\nsound: Deadend\n", Play("up"));
        Assert.Equal('@', Cell(Play("down"), 5, 5));
    }

    [Fact]
    public void ClosingTheCircuitClearsOrFailsTheField()
    {
        NewPuzzle(2, 0);
        string theOutput = Play(itsFailedCircuit);
        Assert.Contains("sound: Fail\n", theOutput);
        Assert.Contains("buttons: Start Retry Quit Help Level Audio WinSize\n", theOutput);
        // The closing step draws └ at 7,7, and leftover open cells such as 9,9 turn to 'x'.
        Assert.Equal("└x", "" + Cell(theOutput, 7, 7) + Cell(theOutput, 9, 9));
        Assert.Equal(0, Count(theOutput, '@'));
        // After a fail no mark remains, so arrow keys do nothing.
        Assert.DoesNotContain("sound", Play("up"));
        NewPuzzle(2, 0);
        Assert.DoesNotContain("Deadend", Play("click 8 6, " + itsCircuit.Replace(" ", ", ")));
        theOutput = Play("left");
        Assert.StartsWith("sound: Move\nsound: Clear\n", theOutput);
        Assert.Equal(0, Count(theOutput, 'o'));
        Assert.Contains("buttons: Start Retry", theOutput);
    }

    [Fact]
    public void RetryLaysOutTheSamePuzzleAgain()
    {
        string theLayout = NewPuzzle(2, 0);
        Play(itsFailedCircuit);
        string theOutput = Play("retry");
        Assert.Equal(Rows(theLayout), Rows(theOutput));
        Assert.Contains("buttons: Quit", theOutput);
    }

    [Fact]
    public void StartLaysOutANewPuzzleAtTheLevel()
    {
        string theLayout = NewPuzzle(2, 0);
        Play(itsFailedCircuit);
        UnityEngine.Random.InitState(3);
        string theOutput = Play("start");
        // Level 0 still holds, so the new layout also has 25 open cells.
        Assert.NotEqual(Rows(theLayout), Rows(theOutput));
        Assert.Equal(4 + 3 * 7, Count(theOutput, 'o'));
    }

    [Fact]
    public void ALevelToggleSetsAndSavesTheNextStartsLevel()
    {
        NewPuzzle(2, 0);
        // The toggles are not interactable yet, so level 0 stays.
        Assert.EndsWith("level: 0\n", Play("level 1"));
        // The Level button makes the toggles interactable; choosing 1 saves it and leaves toggle 1
        // non-interactable.
        string theOutput = Play("level, level 1");
        Assert.EndsWith("level: 1\n", theOutput);
        Assert.Equal(1, PlayerPrefs.GetInt("UserPrefs_GameLevel", -1));
        Assert.False(itsScene.itsToggles[1].interactable);
        Assert.True(itsScene.itsToggles[0].interactable);
        itsScene.itsLevel.SetOperationAvail(false);
        // With operation switched off, the toggle click is ignored.
        Assert.EndsWith("level: 1\n", Play("level 0"));
        Play(itsFailedCircuit);
        // The next Start uses level 1: 4 + 3 × 12 open cells.
        Assert.Equal(4 + 3 * 12, Count(Play("start"), 'o'));
    }

    [Fact]
    public void QuitClosesTheFieldFadesOutAndEnds()
    {
        string theOutput = RunStart("", "quit\nup\n");
        // Program prints the launch output and the quit output; "up" is never read because hasQuit
        // ends the loop first.
        Assert.Equal(2, theOutput.Split("buttons:").Length - 1);
        Assert.EndsWith("buttons:\nlevel:\n", theOutput);
        // After the quit, all 256 cells of the last field print as '.'.
        Assert.Equal(256, Count(theOutput, '.'));
    }

    [Fact]
    public void TheSavedLevelIsReadAtLaunchAndOutOfRangeReadsAs2()
    {
        string theOutput = RunStart("UserPrefs_GameLevel=4", "level\n");
        // The saved level 4 gives 4 + 3 × 52 open cells at launch.
        Assert.Equal(4 + 3 * 52, Count(theOutput, 'o'));
        Assert.EndsWith("level: 4\n", theOutput);
        // A saved 9 is outside 0..4 and reads as level 2.
        Assert.EndsWith("level: 2\n", RunStart("UserPrefs_GameLevel=9", "level\n"));
    }

    [Fact]
    public void TheFieldGrowsFromTheCentreInNewTwoByTwoBlocksByLevel()
    {
        int[] theSizes = { 7, 12, 22, 32, 52 };
        for (int theLevel = 0; theLevel < 5; theLevel++)
        {
            string theOutput = NewPuzzle(5, theLevel);
            Assert.Equal(4 + 3 * theSizes[theLevel], Count(theOutput, 'o'));
            // Whatever the level, the centre block at x 7..8, y 7..8 is open.
            Assert.Equal("oooo", "" + Cell(theOutput, 7, 7) + Cell(theOutput, 8, 7) + Cell(theOutput, 7, 8) + Cell(theOutput, 8, 8));
            Func<int, int, bool> theOpen = (theX, theY) => theX >= 0 && theY >= 0 && theX < 16 && theY < 16 && Cell(theOutput, theX, theY) == 'o';
            Func<int, int, bool> theBlock = (theX, theY) => theOpen(theX, theY) && theOpen(theX + 1, theY) && theOpen(theX, theY + 1) && theOpen(theX + 1, theY + 1);
            for (int theId = 0; theId < 256; theId++)
            {
                int theX = theId % 16;
                int theY = theId / 16;
                // Each open cell lies in at least one of the four two-by-two blocks around it that
                // are open throughout.
                Assert.True(!theOpen(theX, theY) || theBlock(theX, theY) || theBlock(theX - 1, theY) || theBlock(theX, theY - 1) || theBlock(theX - 1, theY - 1));
            }
        }
    }

    [Fact]
    public void ABridgeCrossesOnlyAStraightStretchWithAnOpenCellBeyond()
    {
        NewPuzzle(2, 0);
        // The path turns at 6,6 (from 7,6 to 6,5), so going right from 5,6 meets a corner, not a
        // straight stretch, and gets Boo.
        string theOutput = Play("click 7 6, left, down, left, up");
        string theBoo = Play("right");
        Assert.StartsWith("sound: Boo\n", theBoo);
        Assert.Equal(Rows(theOutput), Rows(theBoo));
        NewPuzzle(2, 0);
        // The stretch at 6,8 is straight, but 5,8 beyond it is not open, so no bridge is laid.
        theOutput = Play("click 6 9, down, down, right, up");
        theBoo = Play("left");
        Assert.StartsWith("sound: Boo\n", theBoo);
        Assert.Equal(Rows(theOutput), Rows(theBoo));
    }
}
