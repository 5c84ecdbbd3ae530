// Stand-in for the Android device bridge of the Unity engine (no registry serves it):
// AndroidJavaClass, which prints each static call instead of calling Java.
using System;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaClass : IDisposable
    {
        private readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            var text = string.Join(", ", (args ?? new object[0]).Select(a => Convert.ToString(a, CultureInfo.InvariantCulture)));
            Console.WriteLine("AndroidJavaClass " + className + "." + methodName + "(" + text + ")");
        }

        public void Dispose()
        {
        }
    }
}
