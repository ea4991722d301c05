/*
 * Component whose Start method is empty, so it adds no behaviour.
 */
using UnityEngine;

public class BoundaryScript : MonoBehaviour
{

	void Start ()
	{
	}
}
