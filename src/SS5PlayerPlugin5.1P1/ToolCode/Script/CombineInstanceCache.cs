/*
 * Keeps one reusable CombineInstance buffer per GameObject. The buffer grows to the next power of
 * two and never shrinks. GetDirtyBuffer may hand back stale entries from earlier calls.
 * CleanBufferTail points the unused tail at an empty mesh, which Awake creates and OnDestroy
 * destroys.
 */
using UnityEngine;
 
namespace SpriteStudioOptimization
{
	public class CombineInstanceCache : MonoBehaviour
	{
		private CombineInstance[] array;
	 
		private Mesh dummyMesh;
	 
		public static CombineInstanceCache GetOrAdd(GameObject gameObject)
		{
			var cache = gameObject.GetComponent<CombineInstanceCache>();
	 
			if(cache) return cache;
	 
			return gameObject.AddComponent<CombineInstanceCache>();
		}
	 
		void Awake()
		{
			dummyMesh = new Mesh();
		}
	 
		void OnDestroy()
		{
			Destroy(dummyMesh);
		}
	 
		public CombineInstance[] GetDirtyBuffer(int count)
		{
			int capacity = NextHigherPowOfTwo(count);
			
			// The array is reallocated only when it is too small, so a reused array keeps whatever
			// earlier callers wrote into it.
			if(array == null || array.Length < capacity)
			{
				array = new CombineInstance[capacity];
			}
			
			return array;
		}
	 
		/// <summary>
		/// The parameter shadows the field, so any array passed in gets its entries from startIndex
		/// to the end pointed at the empty mesh.
		/// </summary>
		public void CleanBufferTail(CombineInstance[] array, int startIndex)
		{
			for(int i = startIndex; i < array.Length; i++)
			{
				array[i].mesh = dummyMesh;
			}
		}
		
		/// <summary>
		/// Rounds up by copying the highest set bit into every lower bit and adding one. For
		/// example, 5 becomes 4, then 7, then 8. Exact powers stay the same (8 gives 7, then 8),
		/// and 0 gives 0.
		/// </summary>
		static int NextHigherPowOfTwo(int count)
		{
			if(count < 0) return 0;
	 
			--count;
			count |= count >> 1;
			count |= count >> 2;
			count |= count >> 4;
			count |= count >> 8;
			count |= count >> 16;
			return ++count;
		}
	}
}
