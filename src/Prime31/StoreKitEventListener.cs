/*
 * Removes itself from its GameObject as soon as Unity wakes it.
 */
using UnityEngine;
using Prime31;


namespace Prime31
{
	public class StoreKitEventListener : MonoBehaviour
	{
        public static StoreKitEventListener _obj;

		void Awake()
		{
            Destroy (this);
		}
	}
}
