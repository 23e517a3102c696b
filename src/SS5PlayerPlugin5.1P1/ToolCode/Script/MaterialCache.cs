/*
 * Hands out Material arrays for a GameObject. During play, lengths 0 to 31 come from arrays that
 * Awake preallocates and every caller shares, so their contents carry over between calls. Other
 * lengths, and calls outside play mode, get a new array.
 */
using UnityEngine;
 
namespace SpriteStudioOptimization
{
	public class MaterialCache : MonoBehaviour
	{
		private Material[][] arrays;
	 
		public static MaterialCache GetOrAdd(GameObject gameObject)
		{
			var cache = gameObject.GetComponent<MaterialCache>();
	 
			if(cache) return cache;
	 
			return gameObject.AddComponent<MaterialCache>();
		}
	 
		public Material[] GetDirtyBuffer(int count)
		{
			if(Application.isPlaying)
			{
				if(0 <= count && count < 32)
				{
					// The index equals the length, so count 5 returns the shared five-element
					// array.
					return arrays[count];
				}
				
				return new Material[count];
			}
			
			return new Material[count];
		}
	 
		void Awake()
		{
			arrays = new Material[32][];
	 
			for(int i = 0; i < arrays.Length; i++)
			{
				arrays[i] = new Material[i];
			}
		}
	}
}
