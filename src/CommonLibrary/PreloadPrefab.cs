using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CommonLibrary
{
	/// <summary>
	/// プレハブを事前に生成して使い回す
	/// Load is called on the prefab itself, which keeps the pool of its copies.
	/// </summary>
	public class PreloadPrefab<T> : MonoBehaviour where T : PreloadPrefab<T>
	{
		private List<T> pool = new List<T>();
		private Transform parent;
		private bool worldPositionStays;

		/// <summary> 事前生成 </summary>
		public void Load(Transform parent, int count, bool worldPositionStays)
		{
			this.parent = parent;
			this.worldPositionStays = worldPositionStays;
			for (int i = 0; i < count; ++i)
			{
				pool.Add(Create());
			}
		}

		/// <summary>
		/// Hands out an unused copy, placed and active; a new copy is made when all are in use.
		/// </summary>
		public T GetPrefab(Vector3 position, Quaternion rotation)
		{
			T prefab = pool.FirstOrDefault(x => !x.gameObject.activeSelf);
			if (prefab == null)
			{
				prefab = Create();
				pool.Add(prefab);
			}
			prefab.transform.position = position;
			prefab.transform.rotation = rotation;
			prefab.gameObject.SetActive(true);
			return prefab;
		}

		/// <summary> プールに戻す </summary>
		public void Release()
		{
			gameObject.SetActive(false);
		}

		private T Create()
		{
			T prefab = Instantiate(this as T, parent, worldPositionStays);
			prefab.gameObject.SetActive(false);
			return prefab;
		}
	}
}
