/*
 * Each frame this rereads the content's child positions and finds the entry nearest the content's
 * anchored position. It raises OnSnapChanged whenever that entry changes. After a drag ends, it
 * eases the content toward the entry once scrolling on the chosen axis slows below
 * FastSwipeThreshold. Starting a drag stops the easing, and ending one restarts it from rest.
 */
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
	/// Passed to SmoothDamp as the smooth time.
	/// </summary>
	[Range(0, 1)]public float DecelerationRate= 0.2f;
	
	/// <summary>
	/// This value is used twice: as the speed below which snapping takes over from the ScrollRect's
	/// inertia, and as SmoothDamp's maximum speed.
	/// </summary>
	public int FastSwipeThreshold = 100;
	
	ScrollRect scrollRect;
	RectTransform container;
	List<Vector2> positions;
	/// <summary>
	/// True from drag end until the content reaches its snap target; OnBeginDrag clears it.
	/// </summary>
	bool lerp;
	int elementsCount;
	
	int nearestElement;
	/// <summary>
	/// SmoothDamp's carried velocity. OnEndDrag zeroes it so each snap starts from rest.
	/// </summary>
	Vector2 vel;
	
	// Use this for initialization
	void Start () {
		
		scrollRect = GetComponent<ScrollRect>();
		container = scrollRect.content;
		
		positions = GetPositions(container);
	}
	
	/// <summary>
	/// Starting at -1 makes the first frame with children always raise OnSnapChanged.
	/// </summary>
	int lastElement = -1;
	// Update is called once per frame
	void Update () {
		elementsCount = container.childCount;
		positions = GetPositions(container);
		// With no children there is nothing to report or snap to.
		if (elementsCount == 0) return;
		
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
			
			
			// While the scroll is faster than the threshold, the ScrollRect's own inertia keeps
			// moving the content.
			if (Mathf.Abs(velocity) < FastSwipeThreshold) {
				Vector2 pos = positions[nearestElement];
				container.anchoredPosition = Vector2.SmoothDamp(container.anchoredPosition, pos,ref vel, DecelerationRate, FastSwipeThreshold, Time.deltaTime);
				
				// A squared distance under 0.25 means the content is within 0.5 units. It is then
				// placed exactly on the target, and the ScrollRect velocity is cleared so inertia
				// cannot pull it away.
				if(Vector2.SqrMagnitude(container.anchoredPosition - pos) < 0.25f){
					container.anchoredPosition = pos;
					scrollRect.velocity = Vector2.zero;
					lerp = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Uses the elementsCount and positions refreshed in Update. The strict comparison keeps the
	/// lower index when two entries are equally close.
	/// </summary>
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
	
	/// <summary>
	/// Jumps straight to the entry without easing. For example, with 3 elements an index of 5
	/// clamps to 2.
	/// </summary>
	public void SetElement(int index){
		// Clamps out-of-range indexes; with no elements there is nothing to snap to.
		index = Mathf.Clamp(index, 0, positions.Count - 1);
		
		if (index >= 0) container.anchoredPosition = positions[index];
	}
	
	
	public void OnBeginDrag(PointerEventData eventData) {
		lerp = false;
		
	}
	
	public void OnEndDrag(PointerEventData eventData) {
		lerp = true;
		vel = Vector2.zero;
	}
	
	
	/// <summary>
	/// Reversing means entry i holds child count-1-i's position, which is the content position that
	/// centres child i.
	/// </summary>
	List<Vector2> GetPositions(Transform tform) {
		List<Vector2> vec = new List<Vector2>();
		for (int i = 0; i< tform.childCount; i++) {
			vec.Add(tform.GetChild(i).localPosition);
		}
		vec.Reverse();
		return vec;
	}
}
