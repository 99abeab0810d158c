/*
 * Fills a label once from LANG.manager's text for textID, then removes this component.
 */
using UnityEngine;

public class SetButtonText : MonoBehaviour
{
	public SpriteText spriteText;
	public string textID;

	void Start(){

		if(LANG.manager)
		{
			spriteText.Text = LANG.manager.TEXT(textID);
		}
		else
		{
			Debug.LogWarning("No LANG.manager found");
		}
		// Always Destroy since useless at runtime
		Destroy(this);
	}
}
