/*
 * Stores a marker colour and a 0–1 alpha on an object with a BoxCollider; Start is empty.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class ColliderMarker : MonoBehaviour {

	public Color color = Color.red;
	[Range(0, 1)] public float alpha = 0.5f;
	void Start () {
		
	}
}
