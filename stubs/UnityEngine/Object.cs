// A plain stand-in of the Unity engine: objects, components and the frame loop that runs them.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    //// Object ////

    public class Object
    {
        internal bool itsDestroyed;

        public string name { get; set; }

        public static implicit operator bool(Object theObject)
        {
            return (object)theObject != null && !theObject.itsDestroyed;
        }

        /// <summary>
        /// Copies the object with a copy of each component, puts it under the parent and wakes it.
        /// </summary>
        public static GameObject Instantiate(GameObject theOriginal, Transform theParent)
        {
            // Only the object's own components are copied, not its child objects, which Unity's
            // Instantiate also copies.
            GameObject theCopy = new GameObject(theOriginal.name);
            theCopy.transform.SetParent(theParent);
            theCopy.transform.localPosition = theOriginal.transform.localPosition;
            foreach (Component theComponent in theOriginal.itsComponents)
            {
                if (!(theComponent is Transform))
                    theCopy.Attach(theComponent.Copy());
            }
            EngineLoop.Wake(theCopy);
            return theCopy;
        }

        public static void Destroy(Object theObject)
        {
            // Takes effect at once here, where Unity waits until after the current frame's Update
            // loop. A destroyed GameObject also stays in the frame loop here, and its behaviours
            // keep updating.
            theObject.itsDestroyed = true;
            if (theObject is Component theComponent)
                theComponent.gameObject.itsComponents.Remove(theComponent);
        }
    }

    //// GameObject ////

    public class GameObject : Object
    {
        internal readonly List<Component> itsComponents = new List<Component>();

        public Transform transform { get; }

        public GameObject(string theName)
        {
            name = theName;
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake is sent here, since the stub sends it only from EngineLoop.Wake; Unity
            // sends it from AddComponent on an active object.
            T theComponent = new T();
            Attach(theComponent);
            return theComponent;
        }

        internal void Attach(Component theComponent)
        {
            theComponent.gameObject = this;
            itsComponents.Add(theComponent);
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component theComponent in itsComponents)
            {
                if (theComponent is T theFound)
                    return theFound;
            }
            return null;
        }
    }

    //// Component ////

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    //// Transform ////

    public class Transform : Component
    {
        private Transform itsParent;
        private readonly List<Transform> itsChildren = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Vector3 position => itsParent ? itsParent.position + localPosition : localPosition;

        public void SetParent(Transform theParent)
        {
            // A null parent throws here, and the old parent keeps this child in its list; Unity
            // accepts null to unparent and moves the child.
            itsParent = theParent;
            theParent.itsChildren.Add(this);
        }

        public Transform Find(string theName)
        {
            // Only a direct child's exact name matches; Unity's Find also takes a slash-separated
            // path.
            return itsChildren.Find(theChild => theChild.gameObject.name == theName);
        }
    }

    //// Behaviour ////

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    //// MonoBehaviour ////

    public class MonoBehaviour : Behaviour
    {
        internal bool itsStarted;

        public void StartCoroutine(IEnumerator theRoutine)
        {
            EngineLoop.Resume(new EngineLoop.Routine { itsOwner = this, itsBody = theRoutine });
        }

        public static void print(object theMessage)
        {
            System.Console.WriteLine(theMessage);
        }

        internal void Send(string theMessage)
        {
            MethodInfo theMethod = GetType().GetMethod(theMessage, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            theMethod?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SerializeField : System.Attribute
    {
    }

    public class WaitForSeconds
    {
        internal readonly float itsSeconds;

        public WaitForSeconds(float theSeconds)
        {
            itsSeconds = theSeconds;
        }
    }

    public static class Time
    {
        public static float deltaTime => 0.02f;
    }

    //// EngineLoop ////

    /// <summary>
    /// The engine's frame loop: the start wakes the scene's objects through it, in its order, and
    /// runs frames. Game time advances Time.deltaTime a frame.
    /// </summary>
    public static class EngineLoop
    {
        internal class Routine
        {
            internal MonoBehaviour itsOwner;
            internal IEnumerator itsBody;
            internal int itsFrame;
            internal float itsTime;
        }

        private static readonly List<GameObject> itsObjects = new List<GameObject>();
        private static readonly List<Routine> itsRoutines = new List<Routine>();
        private static int itsFrame;

        private static float Now => itsFrame * Time.deltaTime;

        public static void Wake(GameObject theObject)
        {
            itsObjects.Add(theObject);
            foreach (MonoBehaviour theBehaviour in Behaviours(theObject))
                theBehaviour.Send("Awake");
        }

        public static void RunFrame()
        {
            ++itsFrame;
            List<MonoBehaviour> theBehaviours = new List<MonoBehaviour>();
            foreach (GameObject theObject in itsObjects.ToArray())
                theBehaviours.AddRange(Behaviours(theObject));
            foreach (MonoBehaviour theBehaviour in theBehaviours)
            {
                if (!theBehaviour.itsStarted && theBehaviour.enabled)
                {
                    theBehaviour.itsStarted = true;
                    theBehaviour.Send("Start");
                }
            }
            foreach (MonoBehaviour theBehaviour in theBehaviours)
            {
                if (theBehaviour.itsStarted && theBehaviour.enabled && theBehaviour)
                    theBehaviour.Send("Update");
            }
            foreach (Routine theRoutine in itsRoutines.ToArray())
            {
                if (itsFrame >= theRoutine.itsFrame && Now >= theRoutine.itsTime)
                {
                    itsRoutines.Remove(theRoutine);
                    if (theRoutine.itsOwner)
                        Resume(theRoutine);
                }
            }
            Input.Release();
        }

        internal static void Resume(Routine theRoutine)
        {
            if (theRoutine.itsBody.MoveNext())
            {
                theRoutine.itsFrame = itsFrame + 1;
                theRoutine.itsTime = Now + ((theRoutine.itsBody.Current as WaitForSeconds)?.itsSeconds ?? 0.0f);
                itsRoutines.Add(theRoutine);
            }
        }

        internal static IEnumerable<Component> Components()
        {
            foreach (GameObject theObject in itsObjects)
            {
                foreach (Component theComponent in theObject.itsComponents)
                    yield return theComponent;
            }
        }

        private static List<MonoBehaviour> Behaviours(GameObject theObject)
        {
            List<MonoBehaviour> theBehaviours = new List<MonoBehaviour>();
            foreach (Component theComponent in theObject.itsComponents)
            {
                if (theComponent is MonoBehaviour theBehaviour)
                    theBehaviours.Add(theBehaviour);
            }
            return theBehaviours;
        }
    }
}
