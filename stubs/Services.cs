// Stand-ins for the outside kits: the Unity Ads SDK (an ad service), the Everyplay replay SDK, the
// 2D Toolkit camera and text mesh. The services print a line when used; nothing is shown.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public bool pause;
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isSupported = true;
        public static bool allowPrecache;
        public static bool isInitialized { get; private set; }
        public static bool isShowing { get; private set; }
        public static void Initialize(string appId) { isInitialized = true; Console.WriteLine("Ads: initialized " + appId); }
        public static bool isReady() { return isInitialized; }
        /// <summary>
        /// The result is always Finished and is reported inside this call, and isShowing is false
        /// again before the callback runs; the real SDK shows the ad and reports its result later.
        /// </summary>
        public static void Show(string zoneId, ShowOptions options)
        {
            isShowing = true;
            Console.WriteLine("Ads: showing an ad");
            isShowing = false;
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
        }
    }
}

public static class Everyplay
{
    static bool recording;
    public static bool IsSupported() { return true; }
    public static bool IsRecording() { return recording; }
    public static void StartRecording() { recording = true; Console.WriteLine("Everyplay: recording"); }
    public static void StopRecording() { recording = false; Console.WriteLine("Everyplay: stopped recording"); }
    public static void SetMetadata(string key, object value) { Console.WriteLine("Everyplay: metadata " + key + " = " + value); }
    public static void PlayLastRecording() { Console.WriteLine("Everyplay: playing the last recording"); }
    public static void ShowWithPath(string path) { Console.WriteLine("Everyplay: showing " + path); }
}

public class tk2dCamera : MonoBehaviour
{
    public float ZoomFactor = 1f;
    public bool forceResolutionInEditor;
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;
    public Color color2 = Color.white;
    public int SortingOrder;
}
