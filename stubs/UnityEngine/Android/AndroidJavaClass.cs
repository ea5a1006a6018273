// Stand-in for Unity's UnityEngine.AndroidJavaClass: a device without the Java side; each
// CallStatic is logged and kept in Calls (so the notifications the game schedules can be checked).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaClass
    {
        public static readonly List<(string ClassName, string Method, object[] Args)> Calls = new List<(string, string, object[])>();

        readonly string _className;

        public AndroidJavaClass(string className)
        {
            _className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Calls.Add((_className, methodName, args));
            Debug.Log("AndroidJavaClass " + _className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }
    }
}
