/*
 * A MonoBehaviour whose constructor, Start and Update do nothing.
 */
using UnityEngine;

public class BilinearInterpolation : MonoBehaviour
{
	public BilinearInterpolation ()
	{}

	void Start ()
	{}

	void Update ()
	{}
}
