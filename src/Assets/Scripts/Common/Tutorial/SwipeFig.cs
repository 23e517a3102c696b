/*
 * Turns a drag on this object into a tutorial page step: a rightward drag goes back and a leftward
 * drag goes forward.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(EventTrigger))]
public class SwipeFig : MonoBehaviour, IBeginDragHandler, IEndDragHandler {

	public TutorialPrefab prefab;
    Vector3 _startPos;
    public bool hasNext = true;
    public bool hasBack = true;

    #region IBeginDragHandler implementation

    public void OnBeginDrag (PointerEventData eventData)
    {
        _startPos = eventData.position;
    }

    #endregion

    #region IEndDragHandler implementation

    public void OnEndDrag (PointerEventData eventData)
    {
        Vector3 endPos = eventData.position;

        // Both branches need a total movement above 3, and vertical motion counts toward it: a
        // drag of 10 up and 1 right calls Back, while a drag with equal start and end x calls
        // neither.
        if ((_startPos - endPos).magnitude > 3f && _startPos.x < endPos.x) {
            if (!hasBack)
            {
                return;
            }
            prefab.Back ();
        } else if ( - (_startPos - endPos).magnitude < -3f && _startPos.x > endPos.x) {
            if (!hasNext)
            {
                return;
            }
            prefab.Next ();
        }
    }

    #endregion
}
