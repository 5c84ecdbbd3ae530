/*
 * Keeps one static T per MonoBehaviour subclass, filled either when a component runs Awake or by
 * CreateInstance building a new GameObject for it. OnDestroy empties the slot so another instance
 * can take it, and Instance is null until one of these paths has run.
 */
using UnityEngine;

namespace CommonLibrary
{
    // Monoを継承するクラスのシングルトン実装
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        // インスタンスの取得
        public static T Instance
        {
            // インスタンス変数はプライベート変数なので、このプロパティより取得する
            get
            {
                return instance;
            }
        }

        // 起動時の処理
        protected virtual void Awake()
        {
            // Only the first component to wake is stored; later ones keep running but are never
            // returned by Instance.
            if (instance == null && instance != this)
            {
                // このクラスのインスタンスをstaticなプロパティに格納する
                instance = this as T;
            }
        }

        // 別のクラスから初期化する場合
        public static void CreateInstance()
        {
            if (instance == null)
            {
                var obj = new GameObject(typeof(T).ToString());
                instance = obj.AddComponent<T>();
                // Only objects made here are kept across scene loads; components registered
                // through Awake are not.
                DontDestroyOnLoad(instance);
            }
        }

        // 破棄時の処理
        protected virtual void OnDestroy()
        {
            // インスタンスが自分ならばnullを格納する
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
