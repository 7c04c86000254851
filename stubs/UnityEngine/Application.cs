// A plain stand-in of the Unity engine: the application, random numbers and player prefs.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isEditor => false;

        /// <summary>
        /// Set by Quit; the start's loop ends on it.
        /// </summary>
        public static bool hasQuit { get; private set; }

        public static void Quit()
        {
            hasQuit = true;
        }
    }

    public static class Random
    {
        private static System.Random itsRandom = new System.Random();

        public static void InitState(int theSeed)
        {
            itsRandom = new System.Random(theSeed);
        }

        public static int Range(int theMin, int theMax)
        {
            return itsRandom.Next(theMin, theMax);
        }
    }

    /// <summary>
    /// Kept as key=value lines in a plain file: PLAYERPREFS_PATH when set, else beside the program.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string FilePath => System.Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")
            ?? Path.Combine(System.AppContext.BaseDirectory, "PlayerPrefs.txt");

        private static Dictionary<string, int> Load()
        {
            Dictionary<string, int> theValues = new Dictionary<string, int>();
            if (File.Exists(FilePath))
            {
                foreach (string theLine in File.ReadAllLines(FilePath))
                {
                    string[] thePair = theLine.Split('=');
                    theValues[thePair[0]] = int.Parse(thePair[1]);
                }
            }
            return theValues;
        }

        public static int GetInt(string theKey, int theDefault)
        {
            return Load().TryGetValue(theKey, out int theValue) ? theValue : theDefault;
        }

        public static void SetInt(string theKey, int theValue)
        {
            Dictionary<string, int> theValues = Load();
            theValues[theKey] = theValue;
            List<string> theLines = new List<string>();
            foreach (KeyValuePair<string, int> thePair in theValues)
                theLines.Add(thePair.Key + "=" + thePair.Value);
            File.WriteAllLines(FilePath, theLines);
        }
    }
}
