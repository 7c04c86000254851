/*
 * Turns mouse clicks and arrow key presses into callbacks. MouseClickDispatcher, while switched on
 * by SetActive, polls buttons 0 to 2 each frame, finds the collider under the cursor and hands the
 * button to that object's MouseClickReceiver, whose delegate acts on it. ArrowKeyInput calls its
 * delegate with direction 0 to 3 for each arrow pressed. Each delegate must be set before input
 * arrives.
 */
using UnityEngine;

//// MouseClickDispatcher ////

public class MouseClickDispatcher : MonoBehaviour
{
    private bool itsActiveFlag;

    void Update()
    {
        for (int theButton = 0; theButton < 3; theButton++)
        {
            if (itsActiveFlag && Input.GetMouseButtonDown(theButton))
            {
                // Closed and started cells have their collider off, so only open cells are hit.
                Collider2D theCollider = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                // A click that hits no collider is dropped, and any object that is hit must carry
                // a MouseClickReceiver.
                if (theCollider)
                    theCollider.GetComponent<MouseClickReceiver>().MouseClicked(theButton);
            }
        }
    }

    public void SetActive(bool theValue)
    {
        itsActiveFlag = theValue;
    }
}

//// MouseClickReceiver ////

public class MouseClickReceiver : MonoBehaviour
{
    private System.Action<int> itsDelegate;

    public void MouseClicked(int theButton)
    {
        itsDelegate(theButton);
    }

    public void SetDelegate(System.Action<int> theDelegate)
    {
        itsDelegate = theDelegate;
    }
}

//// ArrowKeyInput ////

public class ArrowKeyInput : MonoBehaviour
{
    /// <summary>
    /// Keys by direction 0..3 (up, right, down, left), the order of CurrentMarkController's move
    /// table.
    /// </summary>
    private readonly KeyCode[] itsKeyTable = { KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.LeftArrow };
    private System.Action<int> itsDelegate;

    void Update()
    {
        // Arrows pressed in the same frame each fire, in table order.
        for (int theDirection = 0; theDirection < 4; theDirection++)
        {
            if (Input.GetKeyDown(itsKeyTable[theDirection]))
                itsDelegate(theDirection);
        }
    }

    public void SetDelegate(System.Action<int> theDelegate)
    {
        itsDelegate = theDelegate;
    }
}
