/*
 * Moves the cursor mark across the 16 by 16 cell grid while the player draws a closed path. Arrow
 * keys and the Retract button become LinkCell calls on GameCellController, and the returned step
 * count moves the mark. TestCell then decides whether the loop closed or the head is stuck, and a
 * closed loop hides the mark and fires the stop delegate.
 */
using UnityEngine;

public class CurrentMarkController : MonoBehaviour
{
    private Transform itsTransform;
    private SpriteRenderer itsRenderer;
    private enum enumMarkPhase
    {
        INIT,
        STOP,
        MOVE,
        DONE,
    }
    private enumMarkPhase itsPhase;
    /// <summary>
    /// These are id offsets per direction index, in the same order as the cell neighbor arrays: +16
    /// is one row up and +1 is one column right.
    /// </summary>
    private readonly int[] itsMoveTable = { 16, 1, -16, -1 };
    /// <summary>
    /// The cell id is row * 16 + column; for example, id 37 is column 5, row 2.
    /// </summary>
    private int itsPosition;
    private Vector3 itsPosition3;
    private System.Action itsStopSignal;

    void Awake()
    {
        itsTransform = transform;
        itsPosition3 = itsTransform.localPosition;
        itsRenderer = GetComponent<SpriteRenderer>();
        itsRenderer.sprite = GameSpriteProvider.GetCell()[15];      // Backtrack cell
        itsRenderer.enabled = false;
        GetComponent<ArrowKeyInput>().SetDelegate(ArrowKey);
        itsPhase = enumMarkPhase.STOP;
    }

    // Update is called once per frame
    void Update()
    {
        if(itsPhase == enumMarkPhase.MOVE && Input.GetButtonDown("Retract"))
        {
            // Stepping back along the head's incoming direction makes LinkCell retract. A value of
            // -1 means the mark is on the start cell, so there is nothing to undo.
            int theDirection = GameCellController.RefInDirection(itsPosition);
            if(theDirection < 0)
                AudioClipPlayer.PlayBoo();
            else
                ArrowKey(theDirection);
        }
    }

    private void ArrowKey(int theDirection)
    {
        if (itsPhase == enumMarkPhase.MOVE)
        {
            int theResult = GameCellController.LinkCell(itsPosition, theDirection);
            if (theResult == 0)
                AudioClipPlayer.PlayBoo();
            else
            {
                AudioClipPlayer.PlayMove();
                // LinkCell counts the cells covered, which is 2 when a bridge was crossed. For
                // example, moving right (1) from id 40 with result 2 lands on 42.
                itsPosition += itsMoveTable[theDirection] * theResult;
                itsPosition3.x = itsPosition % 16;
                itsPosition3.y = itsPosition / 16;
                itsTransform.localPosition = itsPosition3;
                int theTestResult = GameCellController.TestCell(itsPosition);
                // A result of 2 means the path re-entered the start cell and closed. A result of 1
                // means no side can still be entered, so only the dead-end cue plays.
                if(theTestResult > 0)
                {
                    if(theTestResult == 2)
                    {
                        itsRenderer.enabled = false;
                        itsPhase = enumMarkPhase.DONE;
                        itsStopSignal();
                    }
                    else
                        StartCoroutine(DeadendMove());
                }
            }
        }
    }

    System.Collections.IEnumerator DeadendMove()
    {
        yield return new WaitForSeconds(0.1f);
        AudioClipPlayer.PlayDeadend();
    }

    public void StartMove(int thePosition)
    {
        if (itsPhase == enumMarkPhase.STOP)
        {
            itsPosition = thePosition;
            itsPosition3.x = itsPosition % 16;
            itsPosition3.y = itsPosition / 16;
            itsTransform.localPosition = itsPosition3;
            itsRenderer.enabled = true;
            itsPhase = enumMarkPhase.MOVE;
        }
    }

    public void ResetMark()
    {
        itsRenderer.enabled = false;
        itsPhase = enumMarkPhase.STOP;
    }

    public void SetDelegate(System.Action theStopSignal)
    {
        itsStopSignal = theStopSignal;
    }
}
