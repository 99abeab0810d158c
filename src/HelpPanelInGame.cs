/*
 * Closes the in-game help panel by destroying its GameObject, and can first set the
 * never-show-again flag.
 */
using UnityEngine;

public class HelpPanelInGame : MonoBehaviour {

	private void OKButtonHasBeenHit()
	{
		Destroy(this.gameObject);
	}

	private void NeverShowAgainButtonHasBeenHit()
	{
		FlagsManager.manager.SetFlag("NEVERSHOWAGAIN_INGAME_HELP1",true);
		Destroy(this.gameObject);
	}
}
