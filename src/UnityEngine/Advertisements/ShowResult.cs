using UnityEngine;
using AOT;
#if UNITY_IPHONE && !UNITY_EDITOR
using UnityEngine.iOS;
#elif UNITY_ANDROID && !UNITY_EDITOR
#endif

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    { 
        Failed,
        Skipped,
        Finished
    }
}
