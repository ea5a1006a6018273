// Stand-in for Unity's UnityEngine.AndroidJavaClass: a device without the Java side; each
// CallStatic is logged and does nothing else.
namespace UnityEngine
{
    public class AndroidJavaClass
    {
        readonly string _className;

        public AndroidJavaClass(string className)
        {
            _className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Debug.Log("AndroidJavaClass " + _className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }
    }
}
