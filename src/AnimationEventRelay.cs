/*
 * Forwards two animation-event callbacks unchanged to the shared CutsceneManager instance.
 */
using UnityEngine;

public class AnimationEventRelay : MonoBehaviour
{
	void CardShouldMoveToDestination()
	{
		CutsceneManager.manager.CardShouldMoveToDestination();
	}
	
	void ChipsHasBeenGiven()
	{
		CutsceneManager.manager.ChipsHasBeenGiven();
	}
}
