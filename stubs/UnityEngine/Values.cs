// A plain stand-in of the Unity engine: the value types that the game's scripts use.
namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float theX, float theY)
        {
            x = theX;
            y = theY;
        }

        public static implicit operator Vector2(Vector3 theVector)
        {
            return new Vector2(theVector.x, theVector.y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public static Vector3 zero => new Vector3(0.0f, 0.0f, 0.0f);

        public Vector3(float theX, float theY, float theZ)
        {
            x = theX;
            y = theY;
            z = theZ;
        }

        /// <summary>
        /// Only addition is defined here; Unity's Vector3 also has subtraction, scaling and ==
        /// operators.
        /// </summary>
        public static Vector3 operator +(Vector3 theLeft, Vector3 theRight)
        {
            return new Vector3(theLeft.x + theRight.x, theLeft.y + theRight.y, theLeft.z + theRight.z);
        }
    }

    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float theX, float theY, float theZ, float theW)
        {
            x = theX;
            y = theY;
            z = theZ;
            w = theW;
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float theX, float theY, float theWidth, float theHeight)
        {
            x = theX;
            y = theY;
            width = theWidth;
            height = theHeight;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float theR, float theG, float theB, float theA)
        {
            r = theR;
            g = theG;
            b = theB;
            a = theA;
        }
    }
}
