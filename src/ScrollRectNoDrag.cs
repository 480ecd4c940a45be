/*
 * Passes drag and scroll events received by this element on to a ScrollRect, so dragging over it
 * still scrolls that view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollRectNoDrag : MonoBehaviour , IDragHandler, IBeginDragHandler, IEndDragHandler, IScrollHandler { 

    public ScrollRect MainScroll;

    public void Start() {
        
        // Without an assigned ScrollRect, takes the first one found on this object or its parents.
        if(MainScroll==null) {
            MainScroll=transform.GetComponentInParent<ScrollRect>();
        }
        
    }

    public void OnBeginDrag(PointerEventData eventData) {
        MainScroll.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData){
        MainScroll.OnDrag(eventData);
    }
    
    public void OnEndDrag(PointerEventData eventData){
        MainScroll.OnEndDrag(eventData);
    }

    public void OnScroll(PointerEventData data) {
        MainScroll.OnScroll(data);
    }
}
