// Small working replacement for EZ GUI's controls (UIButton, UVAnimation, UIPanelManager): taps, drag and drop, panels; no drawing.
using System;
using System.Reflection;
using UnityEngine;

// A sprite animation of a button: frameCount frames shown at framerate frames per second.
public class UVAnimation
{
	public string name;
	public int frameCount;
	public float framerate = 15f;

	public float GetDuration()
	{
		return framerate > 0f ? frameCount / framerate : 0f;
	}
}

public class UIButton : SpriteRoot, IUIObject
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public bool controlIsEnabled = true;
	public UVAnimation[] animations = new UVAnimation[0];

	public GameObject DropTarget { get; set; }
	public float CancelDragDuration { get; set; } = 0.5f;

	private EZDragDropDelegate dragDropDelegates;
	private Vector3 dragStart;
	private Vector3 cancelFrom;
	private float cancelTime;
	private float cancelDuration;
	private bool cancelling;
	private int playingAnim = -1;
	private float animTime;

	// Host hook: what a finger tap on the button does. Calls methodToInvoke by name on
	// scriptWithMethodToInvoke (private methods too) while the object is active and the control
	// enabled. Returns true when the method was called.
	public bool Tap()
	{
		if (!gameObject.activeInHierarchy || !controlIsEnabled || scriptWithMethodToInvoke == null || string.IsNullOrEmpty(methodToInvoke))
			return false;
		MethodInfo method = null;
		for (Type t = scriptWithMethodToInvoke.GetType(); t != null && method == null; t = t.BaseType)
			method = t.GetMethod(methodToInvoke, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
		if (method == null)
		{
			Debug.LogError("Trying to Invoke method: " + scriptWithMethodToInvoke.GetType().Name + "." + methodToInvoke + " couldn't be called.");
			return false;
		}
		try
		{
			method.Invoke(scriptWithMethodToInvoke, null);
		}
		catch (TargetInvocationException e)
		{
			// Logged and the game goes on, as Unity does with a script's exception.
			Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace);
		}
		return true;
	}

	// Host hook: drags the button onto target and drops it there. The delegates get Begin, the
	// button moves over the target (keeping its depth), DropTarget becomes target, OnEZDragDrop is
	// sent to target, then the delegates get Dropped. Returns false if the button can't be dragged.
	public bool DragTo(GameObject target)
	{
		if (!gameObject.activeInHierarchy || !controlIsEnabled || target == null)
			return false;
		if (cancelling)
			FinishCancel();
		dragStart = transform.position;
		DropTarget = null;
		SendDragDrop(EZDragDropEvent.Begin);
		Vector3 p = target.transform.position;
		transform.position = new Vector3(p.x, p.y, dragStart.z);
		DropTarget = target;
		EZDragDropParams parms = new EZDragDropParams(EZDragDropEvent.Dropped, this);
		target.SendMessage("OnEZDragDrop", parms, SendMessageOptions.DontRequireReceiver);
		if (dragDropDelegates != null)
			dragDropDelegates(parms);
		return true;
	}

	public void AddDragDropDelegate(EZDragDropDelegate del)
	{
		dragDropDelegates += del;
	}

	// Sends the button back to where the drag began over CancelDragDuration: Cancelled now,
	// CancelDone once it is back.
	public void CancelDrag()
	{
		float duration = CancelDragDuration;
		SendDragDrop(EZDragDropEvent.Cancelled);
		cancelFrom = transform.position;
		cancelTime = 0f;
		cancelDuration = duration;
		cancelling = true;
		if (duration <= 0f)
			FinishCancel();
	}

	public void PlayAnim(int index)
	{
		if (index < 0 || index >= animations.Length)
			return;
		playingAnim = index;
		animTime = 0f;
	}

	public void StopAnim()
	{
		playingAnim = -1;
	}

	void Update()
	{
		if (cancelling)
		{
			cancelTime += Time.deltaTime;
			if (cancelTime >= cancelDuration)
				FinishCancel();
			else
				transform.position = Vector3.Lerp(cancelFrom, dragStart, cancelTime / cancelDuration);
		}
		if (playingAnim >= 0)
		{
			animTime += Time.deltaTime;
			if (animTime >= animations[playingAnim].GetDuration())
				playingAnim = -1;
		}
	}

	private void FinishCancel()
	{
		cancelling = false;
		transform.position = dragStart;
		SendDragDrop(EZDragDropEvent.CancelDone);
	}

	private void SendDragDrop(EZDragDropEvent evt)
	{
		if (dragDropDelegates != null)
			dragDropDelegates(new EZDragDropParams(evt, this));
	}
}

// Shows one child panel at a time: panels are the manager's direct children, found by name.
public class UIPanelManager : MonoBehaviour
{
	public enum MENU_DIRECTION
	{
		Auto
	}

	public GameObject CurrentPanel { get; private set; }

	// The child panel of that name becomes the current one and active; the other children become inactive.
	public void BringIn(string panelName, MENU_DIRECTION direction)
	{
		GameObject panel = null;
		foreach (Transform child in transform)
			if (child.name == panelName)
				panel = child.gameObject;
		if (panel == null)
		{
			Debug.LogWarning("UIPanelManager: no panel named " + panelName);
			return;
		}
		foreach (Transform child in transform)
			child.gameObject.SetActiveRecursively(child.gameObject == panel);
		CurrentPanel = panel;
	}
}
