// A plain stand-in of the Unity engine: sprites, renderers, the camera and 2D colliders. It draws nothing.
namespace UnityEngine
{
    public enum SpriteMeshType
    {
        FullRect,
    }

    public class Texture2D : Object
    {
        public Texture2D(int theWidth, int theHeight)
        {
        }
    }

    /// <summary>
    /// Holds no pixels.
    /// </summary>
    public class Sprite : Object
    {
        public static Sprite Create(Texture2D theTexture, Rect theRect, Vector2 thePivot, float thePixelsPerUnit, uint theExtrude, SpriteMeshType theMeshType)
        {
            return new Sprite();
        }

        public static Sprite Create(Texture2D theTexture, Rect theRect, Vector2 thePivot, float thePixelsPerUnit, uint theExtrude, SpriteMeshType theMeshType, Vector4 theBorder)
        {
            return Create(theTexture, theRect, thePivot, thePixelsPerUnit, theExtrude, theMeshType);
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite { get; set; }
    }

    /// <summary>
    /// The main camera is the last one made; one screen unit is one world unit.
    /// </summary>
    public class Camera : Behaviour
    {
        public static Camera main { get; private set; }

        public Camera()
        {
            main = this;
        }

        public Vector3 ScreenToWorldPoint(Vector3 thePosition)
        {
            return thePosition;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    /// <summary>
    /// A 1x1 box round its object's position.
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
    }

    public static class Physics2D
    {
        public static Collider2D OverlapPoint(Vector2 thePoint)
        {
            foreach (Component theComponent in EngineLoop.Components())
            {
                if (theComponent is BoxCollider2D theBox && theBox.enabled)
                {
                    Vector3 theCenter = theBox.transform.position;
                    if (System.Math.Abs(thePoint.x - theCenter.x) <= 0.5f && System.Math.Abs(thePoint.y - theCenter.y) <= 0.5f)
                        return theBox;
                }
            }
            return null;
        }
    }
}
