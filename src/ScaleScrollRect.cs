using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

[RequireComponent(typeof(ScrollRect))]
public class ScaleScrollRect : MonoBehaviour {
	
	public AnimationCurve ScaleCurve;
	
	RectTransform container;
	public List<Vector2> positions;
	
	float _defaultDistance;
	public float DistanceForScale = 1;
	
	
	void Start() {
		container = GetComponent<ScrollRect>().content;
		RectTransform rect = GetComponent<RectTransform>();
		
		_defaultDistance = rect.rect.width;
	}
	
	void Update() {
		positions = GetPositions(container);
		
		Vector2 pos = container.anchoredPosition;
		for(int i = 0; i < positions.Count; i++){
			Vector2 diff = pos - positions[i];
			
			// Normalised closeness: 1 when centred, 0 at one viewport width times
			// DistanceForScale. Example: width 400, factor 1, distance 100 gives 0.75.
			float scale = ScaleCurve.Evaluate(1 - diff.magnitude / (_defaultDistance * DistanceForScale));
			float def = ScaleCurve.keys[0].value;
			
			// Beyond the range, children fall back to the curve's first key value.
			if (diff.magnitude < _defaultDistance * DistanceForScale) {
				container.GetChild(i).localScale = new Vector3(scale, scale, scale);
			} else {
				container.GetChild(i).localScale = new Vector3(def, def, def);
			}
		}
	}
	
	public List<Vector2> GetPositions(Transform tform) {
		List<Vector2> vec = new List<Vector2>();
		// Positions are collected last child first: in a row laid out about the content's centre,
		// child count-1-i sits where the content must move to centre child i.
		for (int i = tform.childCount - 1; i>=0; i--) {
			vec.Add(tform.GetChild(i).localPosition);
		}
		return vec;
	}
}
