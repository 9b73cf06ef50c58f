// Stand-in for the Android platform (Mono.Android, not served here): just what Droid/FirebaseService.cs uses.
using System;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer, TransferLocalRef, TransferGlobalRef }
}

namespace Android.Content
{
    public class Context
    {
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    public class Application : Android.Content.Context
    {
        protected Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
        {
        }

        public virtual void OnCreate()
        {
        }
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes { O = 26, P = 28 }

    public static class Build
    {
        public static class VERSION
        {
            // API level of the stand-in phone (Android 9).
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }
}
