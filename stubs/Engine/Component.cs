// Stand-in for the Unity engine (no registry serves it): Component, Behaviour, MonoBehaviour
// (messages such as Awake and Update are sent by the Host through reflection).
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, enableSent, started;

        public GameObject gameObject
        {
            get
            {
                if (destroyed)
                {
                    throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
                }
                return go;
            }
        }

        public Transform transform => gameObject.tr;

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        internal override string NameCore
        {
            get { return go?.name; }
            set { go.name = value; }
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public Component GetComponent(System.Type type) => gameObject.GetComponent(type);

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        // Called by the Host once a frame, after Update, while the object is active (and enabled).
        internal virtual void EngineUpdate(float deltaTime, float unscaledDeltaTime)
        {
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                if (value)
                {
                    Host.Activate(this);
                }
                else
                {
                    Host.Deactivate(this);
                }
            }
        }

        public bool isActiveAndEnabled => enabledFlag && !destroyed && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
    }
}
