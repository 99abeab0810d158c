// Small working replacement for EZ GUI's drag and drop types (EZDragDropEvent, EZDragDropParams, EZDragDropDelegate, IUIObject).
using UnityEngine;

public enum EZDragDropEvent
{
	Begin,
	Update,
	DragEnter,
	DragExit,
	Dropped,
	Cancelled,
	CancelDone
}

// A control that can be dragged (UIButton here).
public interface IUIObject
{
	string name { get; }
	GameObject DropTarget { get; set; }
	float CancelDragDuration { get; set; }
	void CancelDrag();
}

public struct EZDragDropParams
{
	public EZDragDropEvent evt;
	public IUIObject dragObj;

	public EZDragDropParams(EZDragDropEvent evt, IUIObject dragObj)
	{
		this.evt = evt;
		this.dragObj = dragObj;
	}
}

public delegate void EZDragDropDelegate(EZDragDropParams parms);
