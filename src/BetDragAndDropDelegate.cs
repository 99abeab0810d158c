/*
 * Handles drag-and-drop events for bet chips. A drop on a target asks the GUI manager to change
 * the bet on that slot; if it accepts, the chip returns instantly (cancel duration 0), otherwise
 * it animates back at its usual speed.
 */
using UnityEngine;

public class BetDragAndDropDelegate : MonoBehaviour
{
	/// <summary>
	/// The chip's own return duration, saved at drag start and on drop, and restored when the
	/// cancel completes.
	/// </summary>
	private float cancelDragDurationSave;
	
	public void OnEZDragDrop(EZDragDropParams parms)
	{
		switch(parms.evt)
		{
			case EZDragDropEvent.Begin:
				InGameGUIManager.manager.StopBankButtonAnimation();
				cancelDragDurationSave = parms.dragObj.CancelDragDuration;
				break;
			case EZDragDropEvent.Dropped:
				if (parms.dragObj.DropTarget != null)
				{
					cancelDragDurationSave = parms.dragObj.CancelDragDuration;
					if (InGameGUIManager.manager.ChangeBetOnSlot(parms.dragObj.DropTarget, parms.dragObj as UIButton)) // on met à jour UNIQUEMENT si l'emplacement est selctionnable
					{
						parms.dragObj.CancelDragDuration = 0;
					}
					parms.dragObj.CancelDrag();
				}
				break;
			case EZDragDropEvent.Cancelled:
				parms.dragObj.CancelDragDuration = cancelDragDurationSave;
				break;
			default:
				break;
		}
	}
}
