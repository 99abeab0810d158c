/*
 * Spins wheels by scrolling each wheel mesh's texture coordinates vertically, and pays credits
 * when enough wheels stop on the same reference position. Start must run first to build
 * refColorsUVs and the shared starting UVs. RollSlotMachine then moves the wheels each frame
 * through SetWheelUVs and scores them. The start button stays disabled from the start of a roll
 * until a loss is scored or the win animation ends.
 */
using UnityEngine;
using System.Collections;

public class SlotMachine : MonoBehaviour {

	public float refTextureRatio;

	public MeshFilter[] wheels;
	private float[] refColorsUVs;
	public int nItems;

	private Vector2 uvSize;
	private Vector2 offsetUVToCenter;

	public float startRotSpeed;
	public float minRotSpeed;
	public float speedDecRelRate;

	public float minTimeRoll;

	// Start button GameObject
	public GameObject buttonStartGO;

	public Transform slotMachineGFX;

	public Vector3 offsetPosSlidingGain;

	private IEnumerator RollSlotMachine() {

		SoundsManager.manager.PlaySound("SND_SLOT_MACHINE", 0f);

		// Disable start button
		buttonStartGO.SetActiveRecursively(false);

		float[] rotSpeeds = new float[wheels.Length];
		float dir = Mathf.Sign(Random.value  - 0.5f);
		for(int i = 0; i < rotSpeeds.Length; i++) {
			// Adjacent wheels spin in opposite directions, each within 30% of startRotSpeed;
			// startRotSpeed 2 with dir +1 gives wheel 0 a speed in [1.4, 2.6] and wheel 1 a speed
			// in [-2.6, -1.4].
			rotSpeeds[i] = startRotSpeed * dir * Mathf.Pow(-1f, i) * (1f + (Random.value - 0.5f) * 2f * 0.3f);
		}

		float elapsedTime = 0f;
		bool[] wheelOver = new bool[wheels.Length];
		for(int i = 0; i < wheelOver.Length; i++) {
			wheelOver[i] = false;
		}
		bool over = false;
		// A target of 0 marks a wheel whose stop position has not been chosen yet.
		float[] wheelTarget = new float[wheels.Length];
		for(int i = 0; i < wheels.Length; i++) {
			wheelTarget[i] = 0;
		}

		// While the slot machine has not stopped
		while(!over) {

			over = true;
			for(int i = 0; i < wheels.Length; i++) {

				if(!wheelOver[i]) {

					// If time limit is elapsed and if no target has been defined yet.
					if(elapsedTime > minTimeRoll && wheelTarget[i] == 0) {

						Vector2[] uvs = wheels[i].mesh.uv;
						float uvy0 = uvs[0].y;
						if(rotSpeeds[i] > 0) {
							// Shifts the current UV by whole units so the next reference ahead in
							// the spin direction can be found; with references 1, 1.25, 1.5 and
							// 1.75 and a positive speed, 3.6 becomes 1.6.
							while(uvy0>refColorsUVs[refColorsUVs.Length-1]) {
								uvy0--;
							}
						}
						else {
							while(uvy0<refColorsUVs[0]) {
								uvy0++;
							}
						}
						Debug.Log((i+1) * Mathf.Sign(rotSpeeds[i])+ " uvy0 AFTER = " + uvy0);

						float deltaY = uvy0 - uvs[0].y;
						for(int j=0; j<uvs.Length; j++) {
							uvs[j].y += deltaY;
						}

						wheels[i].mesh.uv = uvs;

						// Picks the first reference beyond uvy0 in the spin direction: 1.6 moving
						// up targets 1.75, while 1.7 moving down targets 1.5.
						int index = 0;
						if(rotSpeeds[i] > 0) {
							for(index = 0; index < wheels.Length; index++) {
								if(uvy0 < refColorsUVs[index]) {
									break;
								}
							}
						}
						else {
							for(index = wheels.Length-1; index >= 0; index--) {
								if(uvy0 > refColorsUVs[index]) {
									break;
								}
							}
						}
						wheelTarget[i] = refColorsUVs[index];

						Debug.Log(i + " target = " + wheelTarget[i]);
					}

					if(wheelTarget[i]!=0) {
						if(SetWheelUVs(i, Time.deltaTime, rotSpeeds[i], true, wheelTarget[i])) {
							wheelOver[i] = true;
						}
					}
					else {
						SetWheelUVs(i, Time.deltaTime, rotSpeeds[i]);
					}
					// Speed shrinks by speedDecRelRate each frame, but its magnitude never goes
					// below minRotSpeed, and its sign is kept.
					rotSpeeds[i] = Mathf.Max(Mathf.Abs(rotSpeeds[i] * speedDecRelRate), minRotSpeed) * Mathf.Sign(rotSpeeds[i]);

					
				}
				
				// The roll ends only after every wheel has reached its target.
				over &= wheelOver[i];
			}

			elapsedTime += Time.deltaTime;

			yield return null;
		}

		// Number of identic colors for each color of wheels
		int[] nColors = new int[wheels.Length];
		// init every case to zero
		for(int i=0; i<wheels.Length; i++) {
			nColors[i] = 0;
		}
		// Counts the wheels stopped on each reference; the exact float comparison matches because
		// each target was copied from refColorsUVs.
		for(int i=0; i<wheels.Length; i++) {
			int j = 0;
			for(j=0; j<wheels.Length; j++) {
				if(wheelTarget[i]==refColorsUVs[j]) {
					break;
				}
			}
			nColors[j]++;
		}
		bool win = false;
		// The final gain
		int gain = 0;
		// Four matching wheels pay gainSlotGame2 and three pay gainSlotGame1; any other spread
		// loses. Reading nColors[0..3] requires at least four wheels.
		if(nColors[0]==4 || nColors[1]==4 || nColors[2]==4 || nColors[3]==4) {
			gain = (int)GameParameters.manager.gainSlotGame2;
			win = true;
		}
		else if(nColors[0]==3 || nColors[1]==3 || nColors[2]==3 || nColors[3]==3) {
			win = true;
			gain = (int)GameParameters.manager.gainSlotGame1;
		}

		if(win) {
            FlurryCustomManager.manager.LogWinSlotMachine(gain);
            CreditsManager.manager.credits += gain;

			// play win sound
			SoundsManager.manager.PlaySound("SND_KASHING", 0f);

			// display this gain sliding
			var gainSlidingGO = GameObject.Instantiate(PrefabsManager.manager.GetPrefab("GAIN_SLIDING_FADE_OUT")) as GameObject;
			// set the position of the sliding gain
			gainSlidingGO.transform.position = this.transform.position + this.offsetPosSlidingGain;
			// set the gain value in the label
			gainSlidingGO.GetComponent<SpriteText>().Text = "+"+gain.ToString("N0", LANG.manager.cultureInfo);

			// The start button is re-enabled only when this animation finishes.
			StartCoroutine(WinAnimCoroutine());

			InAppPurchaseTracking.manager.TrackInAppWin("SlotGame", gain);
		}
		else {
			// Enable start button
			buttonStartGO.SetActiveRecursively(true);
		}
	}

	/// <summary>
	/// Shifts every UV of one wheel by duration times speed, which keeps the quad's height. With
	/// targetSet, the shift is clamped so it stops at target. The return value reports arrival; it
	/// is exact because Min and Max return target itself.
	/// </summary>
	private bool SetWheelUVs(int index, float duration, float speed, bool targetSet = false, float target = 0) {

		float deltaY = duration * speed;

		MeshFilter wheel = wheels[index];
		Vector2[] uvs = wheel.mesh.uv;

		float newUVY = (uvs[0].y + deltaY);
		if(targetSet) {
			if(speed > 0) {
				newUVY = Mathf.Min(newUVY, target);
			}
			else {
				newUVY = Mathf.Max(newUVY, target);
			}
		}

		float trueDeltaY = newUVY - uvs[0].y;

		for(int j=0; j<uvs.Length; j++) {
			uvs[j].y += trueDeltaY;
		}
		
		wheel.mesh.uv = uvs;

		return newUVY == target;
	}

	// Use this for initialization
	void Start () {

		refColorsUVs = new float[wheels.Length];

		// The wheel's z/y scale ratio stretches the texture window; with ratio 2 and
		// refTextureRatio 0.5, the height is 1 and the offset is -0.25.
		float i_ref_wheel = wheels[0].transform.localScale.z / wheels[0].transform.localScale.y;

		uvSize = new Vector2(1.0f, i_ref_wheel * refTextureRatio);
		offsetUVToCenter = new Vector2(0, -(i_ref_wheel * refTextureRatio - refTextureRatio) / 2f);
		for(int i = 0; i < wheels.Length; i++) {
			// Reference stops lie a quarter apart, starting at 1 plus the offset; an offset of
			// -0.25 gives 0.75, 1.0, 1.25 and 1.5.
			refColorsUVs[i] = offsetUVToCenter.y + i * (1 / 4f) + 1.0f;
			Debug.Log("refColorsUVs[i] = " + refColorsUVs[i]);
		}

		Vector2[] uvs = new Vector2[4];
		// Every wheel starts on the fourth reference.
		uvs[0] = new Vector2(0.0f, 0.0f) + new Vector2(0, refColorsUVs[3]);
		uvs[1] = new Vector2(uvSize.x, 0.0f) + new Vector2(0, refColorsUVs[3]);
		uvs[2] = new Vector2(0.0f, uvSize.y) + new Vector2(0, refColorsUVs[3]);
		uvs[3] = new Vector2(uvSize.x, uvSize.y) + new Vector2(0, refColorsUVs[3]);

		foreach(MeshFilter wheel in wheels) {
			wheel.mesh.uv = uvs;
		}
	}

	void StartSlotMachine() {
		Debug.Log("StartSlotMachine");

        FlurryCustomManager.manager.LogPlaySlotMachine();

		StartCoroutine("RollSlotMachine");
	}

	private IEnumerator WinAnimCoroutine() {

		float elapsedTime = 0f;
		float duration = 1f;

		Vector3 initScale = slotMachineGFX.localScale;
		float targetScaleCoef = 1.1f;

		// While the animation is not over
		while(elapsedTime < duration) {

			float k = elapsedTime / duration;
			// k runs from 0 to 1 over one second, and |sin(6πk)| peaks six times, pulsing the
			// scale up to 1.1 times its original value.
			slotMachineGFX.localScale = Vector3.Lerp(initScale, initScale * targetScaleCoef, Mathf.Abs(Mathf.Sin(Mathf.PI * 2f * k * 3f)));
			elapsedTime += Time.deltaTime;

			yield return null;
		}

		slotMachineGFX.localScale = initScale;

		// Enable start button
		buttonStartGO.SetActiveRecursively(true);
		
	}
}
