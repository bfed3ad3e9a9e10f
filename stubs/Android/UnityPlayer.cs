// Stands in for com.unity3d.player.UnityPlayer, the Unity host activity's class on Android:
// only `currentActivity`, the activity object the scripts hand to the app's other classes.
namespace AndroidApp
{
    [UnityEngine.JavaClass("com.unity3d.player.UnityPlayer")]
    public class UnityPlayer
    {
        /// <summary>The running activity; scripts get it wrapped as an AndroidJavaObject.</summary>
        public static readonly Activity currentActivity = new Activity();

        public class Activity
        {
            public override string ToString() => "com.unity3d.player.UnityPlayerActivity";
        }
    }
}
