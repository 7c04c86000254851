/*
 * Holds each grid cell's state and the path logic that runs cell to cell through neighbor links.
 * Cells register in a static 256-slot array, and the static entry points let the mark address a
 * cell by id. A step is LinkCellIn on the head cell, which asks the next cell to Expand or the
 * previous one to Retract, and each returns how many cells the mark moves. The status field is
 * both the sprite index and the path shape.
 */
using UnityEngine;

public class GameCellController : MonoBehaviour
{
    private BoxCollider2D itsCollider;
    private SpriteRenderer itsRenderer;
    private int itsId;
    private GameCellController[] itsNeighbor;
    /// <summary>
    /// Directions index itsNeighbor as 0 up (+16), 1 right, 2 down and 3 left. The opposite of d is
    /// (d + 2) % 4, and -1 means unset.
    /// </summary>
    private int itsInDirection = -1;
    private int itsOutDirection = -1;
    private int itsOverDirection = -1;
    /// <summary>
    /// Values: -1 is closed, 0 to 5 is a path shape from itsStatusTable, 6 and 7 bridge over status
    /// 4 or 5, 8 + d is an endpoint linked only toward d, 12 is open and 13 is failed.
    /// </summary>
    private int itsStatus = -1;

    private enum enumCellPhase
    {
        INIT,
        CLOSE,
        OPEN,
        RUN,
    }
    private enumCellPhase itsPhase;

    private static GameCellController[] itsCellInstance = new GameCellController[256];
    private static int itsInstanceCount = 0;
    private static Sprite[] itsSprites;
    /// <summary>
    /// Indexed by in * 4 + out; the table is symmetric with -1 on the diagonal. For example, in 0
    /// and out 2 gives 4, and in 3 and out 1 gives 5, the two straight shapes.
    /// </summary>
    private static readonly int[] itsStatusTable = {
         -1,  0,  4,  3,
          0, -1,  1,  5,
          4,  1, -1,  2,
          3,  5,  2, -1 };
    private static System.Action<int> itsMouseClickSignal;

    void Awake()
    {
        // Only the first cell fetches the sprites, so GameSpriteProvider must have built them
        // already.
        if (itsInstanceCount == 0)
        {
            itsSprites = GameSpriteProvider.GetCell();
        }
        // The slot follows Awake order rather than the id from Setup, so cells must be created in
        // id order for id lookups to reach the right cell.
        itsCellInstance[itsInstanceCount] = this;
        ++itsInstanceCount;
        itsCollider = GetComponent<BoxCollider2D>();
        itsRenderer = GetComponent<SpriteRenderer>();
        GetComponent<MouseClickReceiver>().SetDelegate(MouseClicked);
        ResetCell();
    }

    private void MouseClicked(int theButton)
    {
        if(itsPhase == enumCellPhase.OPEN)
        {
            itsMouseClickSignal(itsId);
        }
    }

    public void OpenCell()
    {
        if (itsPhase == enumCellPhase.CLOSE)
        {
            itsStatus = 12;             // OPEN sprite
            itsRenderer.sprite = itsSprites[itsStatus];
            itsRenderer.enabled = true;
            itsCollider.enabled = true;
            itsPhase = enumCellPhase.OPEN;
        }
    }
    
    private void StartCell()
    {
        if (itsPhase == enumCellPhase.OPEN)
        {
            itsCollider.enabled = false;
            itsPhase = enumCellPhase.RUN;
        }
    }

    public static void StartAll()
    {
        foreach (GameCellController theInstance in itsCellInstance)
            theInstance.StartCell();
    }

    private void ResetCell()
    {
        itsInDirection = -1;
        itsOutDirection = -1;
        itsOverDirection = -1;
        itsStatus = -1;
        itsCollider.enabled = false;
        itsRenderer.enabled = false;
        itsPhase = enumCellPhase.CLOSE;
    }

    public static void ResetAll()
    {
        foreach (GameCellController theInstance in itsCellInstance)
            theInstance.ResetCell();
    }

    private int LinkCellIn(int theDirection)
    {
        int theResult = 0;
        // Moving back along the incoming direction undoes one step. The previous cell retracts and
        // reports how many cells to go back, and this cell returns to open.
        if (theDirection == itsInDirection || theDirection < 0)
        {
            theResult = itsNeighbor[itsInDirection].Retract();
            itsInDirection = -1;
            itsStatus = 12;         // OPEN sprite
            itsRenderer.sprite = itsSprites[itsStatus];
        }
        else if(itsNeighbor[theDirection])
        {
            theResult = itsNeighbor[theDirection].Expand(theDirection);
            if(theResult > 0)
            {
                itsOutDirection = theDirection;
                // With no incoming direction this is the start cell, so it shows an endpoint
                // toward its outgoing side.
                if (itsInDirection < 0)
                    itsStatus = 8 + itsOutDirection;
                else
                    itsStatus = itsStatusTable[itsInDirection * 4 + itsOutDirection];
                itsRenderer.sprite = itsSprites[itsStatus];
            }
        }
        return theResult;
    }

    public static int LinkCell(int theId, int theDirection)
    {
        return itsCellInstance[theId].LinkCellIn(theDirection);
    }

    private int Expand(int theDirection)
    {
        int theResult = 0;
        // An open cell (12) or an endpoint (8 to 11) accepts the path. Entering an endpoint that
        // already has an outgoing side means re-entering the start cell, which then gets a
        // two-sided shape.
        if(itsStatus >= 8)
        {
            itsInDirection = (theDirection + 2) % 4;
            if (itsOutDirection < 0)
                itsStatus = 8 + itsInDirection;
            else
                itsStatus = itsStatusTable[itsInDirection * 4 + itsOutDirection];
            itsRenderer.sprite = itsSprites[itsStatus];
            theResult = 1;
        }
        else if(itsStatus == 4)
        {
            // A vertical straight (4) can only be crossed on odd directions, and the cell beyond
            // must accept too. The result counts both cells, for example 1 + 1 = 2.
            if(((theDirection % 2) == 1) &&  itsNeighbor[theDirection])
            {
                int theOverResult = itsNeighbor[theDirection].Expand(theDirection);
                if(theOverResult > 0)
                {
                    // The over direction points back toward where the path came from, so Retract
                    // can walk back across the bridge.
                    itsOverDirection = (theDirection + 2) % 4;
                    itsStatus = 6;          // BRIDGE_02 sprite
                    itsRenderer.sprite = itsSprites[itsStatus];
                    theResult = 1 + theOverResult;
                }
            }
        }
        else if(itsStatus == 5)
        {
            if((theDirection % 2) == 0 && itsNeighbor[theDirection])
            {
                int theOverResult = itsNeighbor[theDirection].Expand(theDirection);
                if(theOverResult > 0)
                {
                    itsOverDirection = (theDirection + 2) % 4;
                    itsStatus = 7;          // BRIDGE_13 sprite
                    itsRenderer.sprite = itsSprites[itsStatus];
                    theResult = 1 + theOverResult;
                }
            }
        }
        return theResult;
    }

    private int Retract()
    {
        int theResult = 1;
        if(itsOverDirection >= 0)
        {
            theResult += itsNeighbor[itsOverDirection].Retract();
            itsOverDirection = -1;
            // Removing the crossing turns bridge 6 back into 4 and 7 back into 5. The returned
            // count includes the cell behind the bridge.
            itsStatus -= 2;
            itsRenderer.sprite = itsSprites[itsStatus];
        }
        else if(itsOutDirection >= 0)
        {
            itsOutDirection = -1;
            if (itsInDirection < 0)
                itsStatus = 12;         // OPEN sprite
            else
                itsStatus = 8 + itsInDirection;
            itsRenderer.sprite = itsSprites[itsStatus];
        }
        return theResult;
    }

    private int TestCellIn()
    {
        int theResult = 1;
        // In the mark's flow, a status below 6 only arises when the path re-entered the start
        // cell, so 2 signals a closed loop.
        if (itsStatus < 6)
            theResult = 2;
        else
        {
            // Otherwise the result is 1 (a dead end) unless some side other than the incoming one
            // passes Expand's rules, which gives 0.
            for (int theIndex = 0; theIndex < 4; theIndex++)
            {
                if (theIndex != itsInDirection && itsNeighbor[theIndex] && itsNeighbor[theIndex].TestCellSub(theIndex))
                    theResult = 0;
            }
        }
        return theResult;
    }

    private bool TestCellSub(int theDirection)
    {
        bool theResult = false;
        if (itsStatus >= 8)
            theResult = true;
        else if (itsStatus == 4)
        {
            if ((theDirection % 2) == 1 && itsNeighbor[theDirection])
                theResult = itsNeighbor[theDirection].TestCellSub(theDirection);
        }
        else if (itsStatus == 5)
        {
            if (theDirection % 2 == 0 && itsNeighbor[theDirection])
                theResult = itsNeighbor[theDirection].TestCellSub(theDirection);
        }
        return theResult;
    }

    public static int TestCell(int theId)
    {
        return itsCellInstance[theId].TestCellIn();
    }

    public bool TestFree()
    {
        return itsStatus == 12;         // OPEN cell is detected
    }

    public void FailCell()
    {
        if (itsStatus == 12)
        {
            itsStatus = 13;         // FAIL sprite
            itsRenderer.sprite = itsSprites[itsStatus];
        }
    }
    
    public static int RefInDirection(int theId)
    {
        return itsCellInstance[theId].itsInDirection;
    }
    
    public void Setup(int theId)
    {
        itsId = theId;
    }
    
    public void SetNeighbor(GameCellController[] theNeighbor)
    {
        itsNeighbor = theNeighbor;
    }

    public static void SetupClass(System.Action<int> theMouseClickSignal)
    {
        itsMouseClickSignal = theMouseClickSignal;
    }

    public static GameCellController[] RefInstance()
    {
        return itsCellInstance;
    }

}
