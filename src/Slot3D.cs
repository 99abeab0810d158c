/*
 * Handles drag-and-drop events on this object; every event is ignored except a completed drop,
 * which only logs the dropped object's name.
 */
using UnityEngine;

public class Slot3D : MonoBehaviour {

	void OnEZDragDrop( EZDragDropParams parms ) 
	{
		switch( parms.evt )
		{
		case EZDragDropEvent.Begin:
			break;

		case EZDragDropEvent.Update:
			break;
		case EZDragDropEvent.DragEnter:
			break;
		case EZDragDropEvent.DragExit:
			break;
		case EZDragDropEvent.Dropped:
			Debug.Log( parms.dragObj.name + " was dropped!" );
			break;
		case EZDragDropEvent.Cancelled:
			break;
		case EZDragDropEvent.CancelDone:
			break;
		}
	}
}
