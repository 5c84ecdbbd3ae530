/*
 * Wraps a list or a dictionary so Unity's serializer can write it. The dictionary wrapper copies
 * its entries into two parallel lists before serializing and rebuilds the dictionary from them
 * afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

namespace CommonLibrary
{
	#region Json
	/// <summary>
	/// json serialization.
	/// Unity5ではJsonUtilityが用意されているのでそっちを使うように
	/// </summary>
	[Serializable]
	public class JsonSerialization<T> 
	{
		[SerializeField]
		private List<T> target;
		public JsonSerialization(List<T> target){this.target = target;}
		public List<T> ToList() {return target;}
	}
	/// <summary>
	/// Serializable	Dictionaryはシリアル化不可
	/// </summary>
	[Serializable]
	public class JsonSerialization<TKey, TValue> : ISerializationCallbackReceiver
	{
		[SerializeField]
		private List<TKey> keys;
		[SerializeField]
		private List<TValue> values;
		Dictionary<TKey, TValue> target;
		public JsonSerialization(Dictionary<TKey, TValue> target){ this.target = target;}
		public Dictionary<TKey, TValue> ToDictionary () {return target;}
		public void OnBeforeSerialize(){
			// Keys and Values enumerate in matching order, so index i in both lists is the same
			// entry.
			keys = new List<TKey> (target.Keys);
			values = new List<TValue> (target.Values);
		}
		public void OnAfterDeserialize(){
			//キーの数だけキャパを作る
			var count = System.Math.Min (keys.Count, values.Count);
			target = new Dictionary<TKey, TValue> (count);
			for (var i = 0; i < count; ++i) {
				target.Add(keys[i],values[i]);
			}
		}
	}
	#endregion

}
