/*
 * Blinks a text by setting its alpha to 0.3 + 0.7·|sin(time·speed)| with the color kept; a speed
 * of π gives one cycle per second.
 */
using UnityEngine;

// -- UNITY SCRIPT ! -----------------------------------
public class TexteClignote : MonoBehaviour
{

	// -- PUBLIC DATA MEMBERS ---------------------------
	public SpriteText sprTxt ; 
	public float speed ;

	// -- INTRINSICS METHODS -----------------------------
	void Start ()
	{
	
	}

	void Update ()
	{
		Color c = new Color(	sprTxt.color.r,
		                    	sprTxt.color.g,
		                    	sprTxt.color.b,
		                    	0.3f + 0.7f * Mathf.Abs (Mathf.Sin (Time.time * speed))) ;
		sprTxt.SetColor(c);
	}
}
