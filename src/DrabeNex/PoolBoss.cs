/*
 * Serializable pool settings and a component marking an object's pool name and pooled state.
 */
using UnityEngine;
using System;

namespace DrabeNex
{
		[Serializable]
		public class
				PoolInfo
		{
				public	string poolName;
				public	GameObject prefab;
				public	int poolSize;
				public	bool fixedSize;
		}

		public class
				PoolObject : MonoBehaviour
		{
				public	string
						poolName;
				public bool
						isPooled;
		}
}
