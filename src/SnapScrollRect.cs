using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

[RequireComponent(typeof(ScrollRect))]
public class SnapScrollRect : MonoBehaviour, IBeginDragHandler, IEndDragHandler {
	[System.Serializable]
	public class ObjectEvent: UnityEvent<int, GameObject> { }
	public ObjectEvent OnSnapChanged;
	
	public bool Horizontal = true;
	/// <summary>
	/// Passed to SmoothDamp as the smooth time; the range attribute limits the inspector to 0..1
	/// while the default is 5.
	/// </summary>
	[Range(0, 1)]public float DecelerationRate= 5;
	
	/// <summary>
	/// Snapping waits until scroll speed drops below this; it also caps the SmoothDamp speed.
	/// </summary>
	public int FastSwipeThreshold = 100;
	
	ScrollRect scrollRect;
	RectTransform container;
	List<Vector2> positions;
	bool lerp;
	int elementsCount;
	
	int nearestElement;
	
	// Use this for initialization
	void Start () {
		
		scrollRect = GetComponent<ScrollRect>();
		container = scrollRect.content;
		
		positions = GetPositions(container);
	}
	
	int lastElement = -1;
	// Update is called once per frame
	void Update () {
		elementsCount = container.childCount;
		positions = GetPositions(container);
		
		// With no children GetNearestElement returns 0 and GetChild(0) throws.
		nearestElement = GetNearestElement();
		
		if (nearestElement != lastElement) {
			if(OnSnapChanged != null) OnSnapChanged.Invoke(nearestElement, container.GetChild(nearestElement).gameObject);
			lastElement = nearestElement;
		}
		
		if (lerp) {
			
			float velocity;
			if (Horizontal) {
				velocity = scrollRect.velocity.x;
			} else {
				velocity = scrollRect.velocity.y;
			}
			
			
			if (Mathf.Abs(velocity) < FastSwipeThreshold) {
				Vector2 pos = positions[nearestElement];
				// Velocity is reset every frame, so SmoothDamp keeps no momentum between frames.
				Vector2 vel = Vector2.zero;
				
				container.anchoredPosition = Vector2.SmoothDamp(container.anchoredPosition, pos,ref vel, DecelerationRate, FastSwipeThreshold, Time.deltaTime);
				
				// Within half a unit, the content jumps to the target and snapping stops.
				if(Vector2.SqrMagnitude(container.anchoredPosition - pos) < 0.25f){
					container.anchoredPosition = pos;
					scrollRect.velocity = Vector2.zero;
					lerp = false;
				}
			}
		}
	}
	
	public int GetNearestElement(){
		Vector2 pos = container.anchoredPosition;
		
		float distance = float.MaxValue;
		
		int id = 0;
		for(int i=0; i<elementsCount; i++) {
			float curDistance = Vector2.SqrMagnitude(pos - positions[i]);
			
			if (curDistance < distance) {
				distance = curDistance;
				id = i;
			}
		}
		
		return id;
	}
	
	public void SetElement(int index){
		// Clamps out-of-range indexes; elementsCount is only set in Update, so before the first
		// Update this clamps to -1.
		index = Mathf.Clamp(index, 0, elementsCount - 1);
		
		container.anchoredPosition = positions[index];
	}
	
	
	public void OnBeginDrag(PointerEventData eventData) {
		lerp = false;
		
	}
	
	public void OnEndDrag(PointerEventData eventData) {
		lerp = true;
	}
	
	
	List<Vector2> GetPositions(Transform tform) {
		List<Vector2> vec = new List<Vector2>();
		for (int i = 0; i< tform.childCount; i++) {
			vec.Add(tform.GetChild(i).localPosition);
		}
		// Reversed to match the ordering used by ScaleScrollRect.
		vec.Reverse();
		return vec;
	}
}
