/*
 * Places an object once, at Start, relative to an edge, a corner or the centre of the orthographic
 * GUI camera's view, then removes this component.
 */
using UnityEngine;

public class PositionGUIRelativeToAnchor : MonoBehaviour
{
	public Camera cameraGUI;
	public enum ANCHOR
	{
		TopLeft, TopCenter, TopRight, MiddleCenter, MiddleLeft, MiddleRight, BottomLeft, BottomCenter, BottomRight
	}
	public ANCHOR anchor;
	public Vector2 offset;
	public bool distanceInPixels;

	void Start ()
	{
		if(!cameraGUI)
		{
			// Falls back to the object named CameraGUI when no camera is assigned.
			cameraGUI = GameObject.Find("CameraGUI").camera;
		}

		if(distanceInPixels)
		{
			// Converts pixels to world units using the view height: with orthographicSize 5 and an
			// 800-pixel screen, each pixel is 0.0125 units, so 40 pixels becomes 0.5.
			offset *= (((cameraGUI.orthographicSize*2)/Screen.height));
		}

		Vector3 localTfmPos = transform.localPosition;

		switch(anchor)
		{
		case ANCHOR.TopCenter:
		case ANCHOR.MiddleCenter:
		case ANCHOR.BottomCenter:
			localTfmPos.x = offset.x;
			break;
		case ANCHOR.TopLeft:
		case ANCHOR.MiddleLeft:
		case ANCHOR.BottomLeft:
			// Half the view width is orthographicSize times aspect, so the left edge sits at its
			// negative.
			localTfmPos.x = -(cameraGUI.orthographicSize * cameraGUI.aspect) + offset.x;
			break;
		case ANCHOR.TopRight:
		case ANCHOR.MiddleRight:
		case ANCHOR.BottomRight:
			localTfmPos.x = (cameraGUI.orthographicSize * cameraGUI.aspect) + offset.x;
			break;
		}

		switch(anchor)
		{
		case ANCHOR.BottomLeft:
		case ANCHOR.BottomCenter:
		case ANCHOR.BottomRight:
			localTfmPos.y = -cameraGUI.orthographicSize + offset.y;
			break;
		case ANCHOR.MiddleCenter:
		case ANCHOR.MiddleLeft:
		case ANCHOR.MiddleRight:
			localTfmPos.y = offset.y;
			break;
		case ANCHOR.TopLeft:
		case ANCHOR.TopCenter:
		case ANCHOR.TopRight:
			localTfmPos.y = cameraGUI.orthographicSize + offset.y;
			break;
		}

		transform.localPosition = localTfmPos;

		// Removes only this component; the object keeps its new position.
		Destroy(this);
	}
}
