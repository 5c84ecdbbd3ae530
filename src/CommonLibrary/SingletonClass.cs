/*
 * Lazily builds one shared T with its parameterless constructor on the first read of Instance and
 * returns that same object on later reads, logging an error if it is still null.
 */
namespace CommonLibrary
{
    using UnityEngine;

    public class SingletonClass<T> where T : new()
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new T();
                    if (instance == null)
                    {
                        Debug.LogError(typeof(T) + "is nothing");
                    }
                }

                return instance;
            }
        }
    }
}
