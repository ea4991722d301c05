/*
 * Holds a package ID and an app index string, both empty by default.
 */
using UnityEngine;

public class AppStripeDetails : MonoBehaviour
{
	public string _packageID = string.Empty;
	public string _appIndex = string.Empty;

	private void Start ()
	{
	
	}
}
