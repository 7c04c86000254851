/*
 * Builds the 16 by 16 cell grid, generates each puzzle field and runs a round from first click to
 * clear or fail. Awake instantiates the cells and wires their neighbors, and MakeField opens a
 * random cluster of cells. A click starts the mark on the clicked cell, and the mark's stop signal
 * leads to MoveStopped, which judges the result. Start and Retry reset the cells and the mark a
 * frame later, then after 0.2 s build a new field or reopen the one saved in itsOpenTable.
 */
using UnityEngine;

public class GameFieldController : MonoBehaviour
{
    [SerializeField]
    private GameObject itsGameCellPrefab;
    private GameCellController[] itsGameCells;
    [SerializeField]
    private UiButtonSwitcher itsStartButton;
    [SerializeField]
    private UiButtonSwitcher itsRetryButton;
    private CurrentMarkController itsCurrentMark;
    /// <summary>
    /// Records which ids the last MakeField opened, so Retry can rebuild the same field.
    /// </summary>
    private bool[] itsOpenTable = new bool[256];

    /// <summary>
    /// This indexes itsCircuitSize, so it must stay within 0 to 4.
    /// </summary>
    private int itsGameLevel = 2;

    /// <summary>
    /// Growth steps per level, each adding three cells to the four-cell seed. Level 2 opens at most
    /// 4 + 3 * 22 = 70 cells.
    /// </summary>
    private readonly int[] itsCircuitSize = { 7, 12, 22, 32, 52 };

    void Awake()
    {
        Transform theTransform = transform.Find("GameCells");
        itsCurrentMark = theTransform.Find("CurrentMark").GetComponent<CurrentMarkController>();
        itsCurrentMark.SetDelegate(MoveStopped);
        Vector3 theLocalPosition = Vector3.zero;
        string theCellName = "GameCell_";
        GameCellController.SetupClass(CellClicked);
        for (int idy = 0; idy < 16; ++idy)
        {
            theLocalPosition.y = idy;
            for (int idx = 0; idx < 16; ++idx)
            {
                theLocalPosition.x = idx;
                int theId = idy * 16 + idx;
                GameObject theGameCell = Instantiate(itsGameCellPrefab, theTransform);
                theGameCell.transform.localPosition = theLocalPosition;
                // The name uses column * 100 + row, so column 3, row 12 gives GameCell_0312. The
                // id is row * 16 + column instead.
                theGameCell.name = theCellName + (idx * 100 + idy).ToString("D4");
                theGameCell.GetComponent<GameCellController>().Setup(theId);
            }
        }
        // The static array was filled in creation order, which matches theId here, so
        // itsGameCells[theId] is that cell.
        itsGameCells = GameCellController.RefInstance();
        itsGameCellPrefab = null;
        for (int idy = 0; idy < 16; ++idy)
        {
            for (int idx = 0; idx < 16; ++idx)
            {
                int theId = idy * 16 + idx;
                GameCellController[] theNeighbor = new GameCellController[4];
                // Slots follow the direction order the cells and the mark use: up, right, down,
                // left. Grid edges get null.
                theNeighbor[0] = (idy < 15) ? itsGameCells[theId + 16] : null;
                theNeighbor[1] = (idx < 15) ? itsGameCells[theId + 0001] : null;
                theNeighbor[2] = (idy > 00) ? itsGameCells[theId - 16] : null;
                theNeighbor[3] = (idx > 00) ? itsGameCells[theId - 0001] : null;
                itsGameCells[theId].SetNeighbor(theNeighbor);
            }
        }
    }
    public void OpenGame()
    {
        MakeField();
    }

    public void CloseGame()
    {
        itsStartButton.SetInteractable(false);
        itsRetryButton.SetInteractable(false);
        itsCurrentMark.ResetMark();
        GameCellController.ResetAll();
    }

    public void CommandStart()
    {
        itsStartButton.SetInteractable(false);
        itsRetryButton.SetInteractable(false);
        StartCoroutine(GameStartSequence());
    }

    private System.Collections.IEnumerator GameStartSequence()
    {
        yield return null;
        itsCurrentMark.ResetMark();
        GameCellController.ResetAll();
        yield return new WaitForSeconds(0.2f);
        MakeField();
    }

    private void MakeField()
    {
        // Eight neighbors per id, clockwise from up: even slots are up, right, down and left, and
        // odd slots are the diagonals between them. A value of -1 marks off-grid.
        int[][] theNeighborTable = new int[256][];
        for (int theId = 0; theId < 256; theId++)
        {
            int theX = theId % 16;
            int theY = theId / 16;
            theNeighborTable[theId] = new int[8];
            theNeighborTable[theId][0] = (theY < 15) ? theId + (1 * 16) : -1;
            theNeighborTable[theId][1] = (theX < 15 && theY < 15) ? theId + (1 * 17) : -1;
            theNeighborTable[theId][2] = (theX < 15) ? theId + (1 * 1) : -1;
            theNeighborTable[theId][3] = (theX < 15 && theY > 0) ? theId + (-1 * 15) : -1;
            theNeighborTable[theId][4] = (theY > 0) ? theId + (-1 * 16) : -1;
            theNeighborTable[theId][5] = (theX > 0 && theY > 0) ? theId + (-1 * 17) : -1;
            theNeighborTable[theId][6] = (theX > 0) ? theId + (-1 * 1) : -1;
            theNeighborTable[theId][7] = (theX > 0 && theY < 15) ? theId + (1 * 15) : -1;
        }

        {
            int[] theCellTable = new int[256];
            int theCellCount = 0;
                
            System.Action<int> AddCell = (int theCellId) =>
            {
                itsGameCells[theCellId].OpenCell();
                itsOpenTable[theCellId] = true;
                theCellTable[theCellCount++] = theCellId;
            };

            int thePointer = 0;
            int theSelect;

            int[] theDirectionCandidate = new int[8];
            bool[] theCandidateFlag = new bool[8];
            int[] theDirectionMask = new int[256];
            
            System.Array.Fill(itsOpenTable, false);
            // The seed is the 2 by 2 block at columns 7 and 8, rows 7 and 8.
            AddCell(119);
            AddCell(120);
            AddCell(135);
            AddCell(136);
            {
                int theCellRef;
                int theMask;
                int theSwapId;
                // Cells before thePointer have no room to grow and never regain it, since cells
                // only get opened, so each pass rescans from thePointer only.
                for (int theCount = 0; theCount < itsCircuitSize[itsGameLevel]; ++theCount)
                {
                    if (thePointer >= theCellCount)
                        break;
                    for (theCellRef = thePointer; theCellRef < theCellCount; ++theCellRef)
                    {
                        for(theMask = 0; theMask < 8; ++theMask)
                        {
                            theDirectionCandidate[theMask] = theNeighborTable[theCellTable[theCellRef]][theMask];
                            if(theDirectionCandidate[theMask] >= 0)
                                theCandidateFlag[theMask] = !itsOpenTable[theDirectionCandidate[theMask]];
                            else
                                theCandidateFlag[theMask] = false;
                        }
                        // A diagonal qualifies only when it and both orthogonal cells beside it
                        // are in bounds and unopened, so growth always adds a 2 by 2 corner.
                        if (theCandidateFlag[1] && theCandidateFlag[0] && theCandidateFlag[2])
                            theDirectionMask[theCellRef] = 1;
                        else if (theCandidateFlag[3] && theCandidateFlag[2] && theCandidateFlag[4])
                            theDirectionMask[theCellRef] = 3;
                        else if (theCandidateFlag[5] && theCandidateFlag[4] && theCandidateFlag[6])
                            theDirectionMask[theCellRef] = 5;
                        else if (theCandidateFlag[7] && theCandidateFlag[6] && theCandidateFlag[0])
                            theDirectionMask[theCellRef] = 7;
                        else
                        {
                            // The exhausted cell is swapped to thePointer, keeping cells with a
                            // valid mask packed between thePointer and theCellCount. The cell
                            // moved forward was already checked this pass, so its mask moves with
                            // it.
                            if (theCellRef != thePointer)
                            {
                                theSwapId = theCellTable[theCellRef];
                                theCellTable[theCellRef] = theCellTable[thePointer];
                                theCellTable[thePointer] = theSwapId;
                                theDirectionMask[theCellRef] = theDirectionMask[thePointer];
                            }
                            ++thePointer;
                        }
                    }
                    if (thePointer < theCellCount)
                    {
                        theSelect = Random.Range(thePointer, theCellCount);
                        // For example, cell 136 with mask 1 opens 153 (the diagonal), 152 (slot 0)
                        // and 137 (slot 2).
                        AddCell(theNeighborTable[theCellTable[theSelect]][theDirectionMask[theSelect]]);
                        AddCell(theNeighborTable[theCellTable[theSelect]][(theDirectionMask[theSelect] + 7) % 8]);
                        AddCell(theNeighborTable[theCellTable[theSelect]][(theDirectionMask[theSelect] + 1) % 8]);
                    }
                }
            }
        }
    }

    public void CommandRetry()
    {
        itsStartButton.SetInteractable(false);
        itsRetryButton.SetInteractable(false);
        StartCoroutine(GameRetrySequence());
    }

    private System.Collections.IEnumerator GameRetrySequence()
    {
        yield return null;
        itsCurrentMark.ResetMark();
        GameCellController.ResetAll();
        yield return new WaitForSeconds(0.2f);
        // Reopens exactly the cells of the last generated field, without generating a new one.
        for (int theId = 0; theId < 256; ++theId)
        {
            if (itsOpenTable[theId])
                itsGameCells[theId].OpenCell();
        }
    }

    private void MoveStopped()
    {
        bool theFailFlag = false;
        foreach (GameCellController theInstance in itsGameCells)
        {
            // Any cell still open means the closed loop missed part of the field.
            if (theInstance.TestFree())
                theFailFlag = true;
        }
        if(theFailFlag)
            StartCoroutine(GameFailSequence());
        else
            StartCoroutine(GameClearSequence());
    }

    private System.Collections.IEnumerator GameClearSequence()
    {
        yield return new WaitForSeconds(0.25f);
        AudioClipPlayer.PlayClear();
        itsStartButton.SetInteractable(true);
        itsRetryButton.SetInteractable(true);
    }

    private System.Collections.IEnumerator GameFailSequence()
    {
        yield return new WaitForSeconds(0.25f);
        AudioClipPlayer.PlayFail();
        foreach (GameCellController theInstance in itsGameCells)
            theInstance.FailCell();
        itsStartButton.SetInteractable(true);
        itsRetryButton.SetInteractable(true);
    }

    private void CellClicked(int theCellId)
    {
        AudioClipPlayer.PlayStart();
        // StartAll disables every open cell's collider, so later clicks cannot start a second
        // path.
        GameCellController.StartAll();
        itsCurrentMark.StartMove(theCellId);
    }

    /// <summary>
    /// The new level takes effect at the next MakeField and leaves the current field as it is.
    /// </summary>
    public void SetGameLevel(int theValue)
    {
        itsGameLevel = theValue;
    }
}
