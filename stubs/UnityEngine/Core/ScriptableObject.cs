// Stand-in for Unity's ScriptableObject (UnityEngine.CoreModule): a data asset; CreateInstance sends Awake and OnEnable.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var s = (T)Serial.New(typeof(T));
            EngineLoop.Created(s);
            return s;
        }
    }
}
