/*
 * Builds and tracks the 3D piles of chip prefabs shown at three table slots, at their split hands
 * and at their insurance bets. A value is broken into counts of four chip denominations, turned
 * into an ordered prefab list, and instantiated as children of a new root object at the world
 * origin. Callers then move that root onto a placeholder transform. Main bet piles live in six
 * fields reached only through the Get/Set slot lookups, and insurance piles use three fields of
 * their own. Replacing or destroying a pile stops its tweens before destroying it, while the
 * fading methods only scale piles to zero without removing them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChipsManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake to the waking instance, so other scripts reach this component through
	/// ChipsManager.manager; with several instances, the last one to wake wins.
	/// </summary>
	public static ChipsManager manager;

	/// <summary>
	/// Scene anchors for insurance piles, one per slot, shared by that slot's split hands.
	/// </summary>
	public Transform chipsMontainPlaceholder_ForInsurance_Slot1;
	public Transform chipsMontainPlaceholder_ForInsurance_Slot2;
	public Transform chipsMontainPlaceholder_ForInsurance_Slot3;
	/// <summary>
	/// Anchors for main bet piles: the base anchor serves the slot and its first split, and the
	/// _Split anchor serves the second split.
	/// </summary>
	public Transform chipsMontainPlaceholder_Slot1;
	public Transform chipsMontainPlaceholder_Slot1_Split;
	public Transform chipsMontainPlaceholder_Slot2;
	public Transform chipsMontainPlaceholder_Slot2_Split;
	public Transform chipsMontainPlaceholder_Slot3;
	public Transform chipsMontainPlaceholder_Slot3_Split;
	
	/// <summary>
	/// Current pile objects, set and cleared by the create and destroy methods; null while nothing
	/// is shown there.
	/// </summary>
	GameObject chipsMontain_ForInsurance_Slot1;
	GameObject chipsMontain_ForInsurance_Slot2;
	GameObject chipsMontain_ForInsurance_Slot3;
	GameObject chipsMontain_Slot1;
	GameObject chipsMontain_Slot1_Split;
	GameObject chipsMontain_Slot2;
	GameObject chipsMontain_Slot2_Split;
	GameObject chipsMontain_Slot3;
	GameObject chipsMontain_Slot3_Split;
	
	/// <summary>
	/// prefabOfChip1 pairs with valueOfChip1 and prefabOfChip4 with valueOfChip4; the counting
	/// starts from valueOfChip4.
	/// </summary>
	public GameObject prefabOfChip1;
	public GameObject prefabOfChip2;
	public GameObject prefabOfChip3;
	public GameObject prefabOfChip4;

	/// <summary>
	/// Vertical step between stacked chips: chip i of a stack sits i times this value above the
	/// stack's base.
	/// </summary>
	public float epaisseurPourUnJeton;
	
	/// <summary>
	/// Horizontal offsets of the secondary stacks in CreateMountainOfChips, with x mapped to world
	/// x and y to world z. OffsetOfRightStack holds the second group of chips and OffsetOfLeftStack
	/// the third.
	/// </summary>
	public Vector2 OffsetOfLeftStack;
	public Vector2 OffsetOfRightStack;
	/// <summary>
	/// Exclusive upper bound of the integer Random.Range used to spin each chip about its up axis,
	/// so a value of 0 or 1 gives no spin.
	/// </summary>
	public int randomRotationOffsetForChips;

	// Use this for initialization
	void Awake () {
		manager = this;
	}
	
	void Start () {

	}

	/// <summary>
	/// Returns one vertical stack whose chips add up to valueOfChipsMountain. Unless maxChips
	/// forces a recount, each denomination from valueOfChip4 down takes its count minus one,
	/// floored at zero, leaving value for smaller chips. For example, 137 with 1/5/20/50 gives
	/// 1×50, 3×20, 4×5 and 7×1, which is 15 chips.
	/// </summary>
	public GameObject CreateStackOfChips(int valueOfChipsMountain, int valueOfChip1, int valueOfChip2, int valueOfChip3, int valueOfChip4, int maxChips = -1)
	{
		// Calcul du nombre de jeton à Générer de chaque ----------------

		int numberOfAs = 0;		// Chips de valeurs d'1
		int numberOfAs5 = 0;	// Chips de valeurs de 5
		int numberOfAs20 = 0;	// Chips de valeurs de 20
		int numberOfAs50 = 0;	// Chips de valeurs de 50
		int numberOf = 0;		// Nombre total de jeton horizontaux s'affichant en bas à gauche, puis en bas à droite et enfin en haut à gauche (pour jouer avec maximum 10 jetons) 

		int valueCalculation = valueOfChipsMountain;

		numberOfAs50 = Mathf.Max((valueCalculation / valueOfChip4)-1,0);
		valueCalculation -= numberOfAs50 * valueOfChip4;

		numberOfAs20 = Mathf.Max((valueCalculation / valueOfChip3)-1,0);
		valueCalculation -= numberOfAs20 * valueOfChip3;

		numberOfAs5 = Mathf.Max((valueCalculation / valueOfChip2)-1,0);
		valueCalculation -= numberOfAs5 * valueOfChip2;

		numberOfAs = (valueCalculation / valueOfChip1);
		valueCalculation -= numberOfAs * valueOfChip1;

		numberOf = numberOfAs + numberOfAs5 + numberOfAs20 + numberOfAs50;


		// When there are too many chips, recount greedily without holding any back: 137 becomes
		// 2×50, 1×20, 3×5 and 2×1, which is 8 chips. If even that exceeds maxChips, the build loop
		// stops at maxChips and the shown chips fall short of the value.
		if(maxChips != -1 &&  numberOf > maxChips)
		{
			valueCalculation = valueOfChipsMountain;
			
			numberOfAs50 = (valueCalculation / valueOfChip4);
			valueCalculation -= numberOfAs50 * valueOfChip4;
			
			numberOfAs20 = (valueCalculation / valueOfChip3);
			valueCalculation -= numberOfAs20 * valueOfChip3;
			
			numberOfAs5 = (valueCalculation / valueOfChip2);
			valueCalculation -= numberOfAs5 * valueOfChip2;
			
			numberOfAs = (valueCalculation / valueOfChip1);
			valueCalculation -= numberOfAs * valueOfChip1;
			
			numberOf = numberOfAs + numberOfAs5 + numberOfAs20 + numberOfAs50;
		}

		// A non-zero remainder means valueOfChip1 does not divide what is left, so that part of
		// the value is not shown as chips.
		if(valueCalculation > 0)
		{
			Debug.LogWarning("Le Reste du calcul de la montagne de jeton est non nul : " + valueCalculation.ToString());
		}
		
		numberOf = numberOfAs + numberOfAs5 + numberOfAs20 + numberOfAs50;




		// Génération de la liste des prefab à utiler pour créer la pile ------------

		int i;
		
		// The largest denomination is added first, so it ends up at the bottom of the stack.
		List<GameObject> l = new List<GameObject>();
		
		for(i = 0; i < numberOfAs50; i++)
		{
			l.Add(prefabOfChip4);
		}
		
		for(i = 0; i < numberOfAs20; i++)
		{
			l.Add(prefabOfChip3);
		}
		
		for(i = 0; i < numberOfAs5; i++)
		{
			l.Add(prefabOfChip2);
		}
		
		for(i = 0; i < numberOfAs; i++)
		{
			l.Add(prefabOfChip1);
		}


		// Création de la pile à l'origine (zéro) -----------



		Vector3 pos = Vector3.zero;
		Quaternion meRot = Quaternion.identity;
		
		// The root is built at the origin with identity rotation, so each chip's world position at
		// creation equals its local offset once the caller moves the root.
		GameObject chipMountain = new GameObject();
		chipMountain.transform.position = pos;
		chipMountain.transform.rotation = meRot;
		
		for(i = 0; i < numberOf; i++)
		{
			// -1 means no cap; otherwise only the first maxChips entries of the list are
			// instantiated.
			if(maxChips != -1 && i >= maxChips)
			{
				break;
			}
			
			GameObject go = Instantiate(l[i], pos + (Vector3.up * (epaisseurPourUnJeton*i)), meRot) as GameObject;
			go.transform.parent = chipMountain.transform;
			// Spins each chip about its local up axis by a random whole amount below
			// randomRotationOffsetForChips.
			go.transform.RotateAroundLocal(Vector3.up, Random.Range(0, randomRotationOffsetForChips));
		}

		chipMountain.name = "StackOfChips";

		return chipMountain;
	}
	
	/// <summary>
	/// Takes the same held-back breakdown as CreateStackOfChips and spreads it over up to three
	/// stacks: the first at the root, the second at OffsetOfRightStack and the third at
	/// OffsetOfLeftStack. It has no chip cap.
	/// </summary>
	public GameObject CreateMountainOfChips(int valueOfChipsMountain, int valueOfChip1, int valueOfChip2, int valueOfChip3, int valueOfChip4)
	{
		// Calcul du nombre de jeton à Générer de chaque ----------------

		int numberOfAs = 0;		// Chips de valeurs d'1
		int numberOfAs5 = 0;	// Chips de valeurs de 5
		int numberOfAs20 = 0;	// Chips de valeurs de 20
		int numberOfAs50 = 0;	// Chips de valeurs de 50
		int numberOfTotal = 0;		// Nombre total de jeton horizontaux s'affichant en bas à gauche, puis en bas à droite et enfin en haut à gauche (pour jouer avec maximum 10 jetons) 

		int valueCalculation = valueOfChipsMountain;
		
		numberOfAs50 = Mathf.Max((valueCalculation / valueOfChip4)-1,0);
		valueCalculation -= numberOfAs50 * valueOfChip4;
		
		numberOfAs20 = Mathf.Max((valueCalculation / valueOfChip3)-1,0);
		valueCalculation -= numberOfAs20 * valueOfChip3;
		
		numberOfAs5 = Mathf.Max((valueCalculation / valueOfChip2)-1,0);
		valueCalculation -= numberOfAs5 * valueOfChip2;
		
		numberOfAs = (valueCalculation / valueOfChip1);
		valueCalculation -= numberOfAs * valueOfChip1;
		
		if(valueCalculation > 0)
		{
			Debug.LogWarning("Le Reste du calcul de la montagne de jeton est non nul : " + valueCalculation.ToString());
		}
		
		
		numberOfTotal = numberOfAs + numberOfAs5 + numberOfAs20 + numberOfAs50;

		// The third stack gets 2/11 of the chips rounded up, but only when there are more than
		// five. The second gets 3/11 rounded down, and the first takes the rest. For 15 chips that
		// is 3, 4 and 8; for 4 chips it is 0, 1 and 3.
		int numberOnTop = Mathf.CeilToInt(numberOfTotal>5?(numberOfTotal * (2f/11f)):0);
		int numberOnRight = Mathf.FloorToInt(numberOfTotal * (3f/11f));
		int numberOnLeft = numberOfTotal - numberOnTop - numberOnRight;

		// Génération de la liste des prefab à utiler pour créer la pile ------------
		
		int i;
		
		List<GameObject> l = new List<GameObject>();
		
		for(i = 0; i < numberOfAs50; i++)
		{
			l.Add(prefabOfChip4);
		}
		
		for(i = 0; i < numberOfAs20; i++)
		{
			l.Add(prefabOfChip3);
		}
		
		for(i = 0; i < numberOfAs5; i++)
		{
			l.Add(prefabOfChip2);
		}
		
		for(i = 0; i < numberOfAs; i++)
		{
			l.Add(prefabOfChip1);
		}
		
		
		// Création des piles à l'origine (zéro) -----------
		
		
		
		Vector3 pos = Vector3.zero;
		Quaternion meRot = Quaternion.identity;
		
		GameObject chipMountain = new GameObject();
		chipMountain.transform.position = pos;
		chipMountain.transform.rotation = meRot;
		

		// The list is consumed in order, so the first stack takes the largest denominations, and
		// each later loop starts its index after the chips already placed.
		for(i = 0; i < numberOnLeft; i++)
		{
			GameObject go = Instantiate(l[i], pos + (Vector3.up * (epaisseurPourUnJeton*i)), meRot) as GameObject;
			go.transform.parent = chipMountain.transform;
			go.transform.RotateAroundLocal(Vector3.up, Random.Range(0, randomRotationOffsetForChips));
		}

		// The root is still at the origin here, so adding its position leaves just the offset.
		pos = new Vector3(OffsetOfRightStack.x, 0, OffsetOfRightStack.y) + chipMountain.transform.position;
		for(i = 0; i < numberOnRight; i++)
		{
			GameObject go = Instantiate(l[i+numberOnLeft], pos + (Vector3.up*(epaisseurPourUnJeton*i)), meRot) as GameObject;
			go.transform.parent = chipMountain.transform;
			go.transform.RotateAroundLocal(Vector3.up, Random.Range(0, randomRotationOffsetForChips));
		}
		
		pos = new Vector3(OffsetOfLeftStack.x, 0, OffsetOfLeftStack.y) + chipMountain.transform.position;
		for(i = 0; i < numberOnTop; i++)
		{
			GameObject go = Instantiate(l[i+numberOnLeft+numberOnRight], pos + (Vector3.up*(epaisseurPourUnJeton*i)), meRot) as GameObject;
			go.transform.parent = chipMountain.transform;
			go.transform.RotateAroundLocal(Vector3.up, Random.Range(0, randomRotationOffsetForChips));
		}

		chipMountain.name = "ChipsMountain";

		return chipMountain;
		
	}

	/// <summary>
	/// Replaces a slot's main pile. The old pile is destroyed first, then the new one is placed on
	/// the slot's placeholder and parented under it, so it follows that anchor. Slot and Split1
	/// share a field, so creating on either replaces the other's pile.
	/// </summary>
	public void CreateMountainOfChipsOn(int valueOfChipsMountain, CutsceneManager.DealDestination slotPlacement, int valueOfChip1, int valueOfChip2, int valueOfChip3, int valueOfChip4)
	{
        SoundsManager.manager.PlaySound("SND_CHIPS", 0f);
		DestroyMountainOfChipsOn(slotPlacement);

		Transform myTransform = GetTransformForSlotPlacement(slotPlacement);
		GameObject mountain = CreateMountainOfChips(valueOfChipsMountain, valueOfChip1, valueOfChip2, valueOfChip3, valueOfChip4);
		mountain.transform.position = myTransform.position;
		mountain.transform.rotation = myTransform.rotation;
		mountain.transform.parent = myTransform;
		mountain.name = mountain.name + " " + slotPlacement.ToString();
		SetMountainForSlotPlacement(slotPlacement, mountain);
	}
	
	/// <summary>
	/// Keeps one insurance pile per slot, whatever split is passed. An unmapped destination logs
	/// and returns before anything is destroyed or created. The new pile is copied to the anchor's
	/// position and rotation but is not parented to it.
	/// </summary>
	public void CreateMountainOfChipsForInsuranceOn(int valueOfChipsMountain, CutsceneManager.DealDestination slotPlacement, int valueOfChip1, int valueOfChip2, int valueOfChip3, int valueOfChip4)
	{
        SoundsManager.manager.PlaySound("SND_CHIPS", 0f);

		GameObject oldMountain = null;
        Transform refSpot = null;

        switch (slotPlacement)
        {
        case CutsceneManager.DealDestination.Slot1:
        case CutsceneManager.DealDestination.Slot1_Split1:
        case CutsceneManager.DealDestination.Slot1_Split2:
            oldMountain = chipsMontain_ForInsurance_Slot1;
            refSpot = chipsMontainPlaceholder_ForInsurance_Slot1;
            break;
        case CutsceneManager.DealDestination.Slot2:
        case CutsceneManager.DealDestination.Slot2_Split1:
        case CutsceneManager.DealDestination.Slot2_Split2:
            oldMountain = chipsMontain_ForInsurance_Slot2;
            refSpot = chipsMontainPlaceholder_ForInsurance_Slot2;
            break;
        case CutsceneManager.DealDestination.Slot3:
        case CutsceneManager.DealDestination.Slot3_Split1:
        case CutsceneManager.DealDestination.Slot3_Split2:
            oldMountain = chipsMontain_ForInsurance_Slot3;
            refSpot = chipsMontainPlaceholder_ForInsurance_Slot3;
            break;
        default:
            Debug.LogWarning("Should not be in default case in GetTransformForSlotPlacement");
            return;
        }

        // Running tweens, such as the fade from StartDisappearingOfMountainOfChipsForInsurance,
        // are stopped before the old pile is destroyed.
        if (oldMountain != null)
        {
            iTween.Stop(oldMountain, true);
            Destroy(oldMountain);
        }

        // No maxChips is passed, so this stack is uncapped.
        GameObject newMountain = CreateStackOfChips(valueOfChipsMountain, valueOfChip1, valueOfChip2, valueOfChip3, valueOfChip4);
        newMountain.transform.position = refSpot.position;
        newMountain.transform.rotation = refSpot.rotation;
        newMountain.name = newMountain.name + " ForInsurance " + slotPlacement.ToString();

        // Stores the new pile in the field that matches the first switch's choice, so the next
        // call finds it as the old pile.
        switch (slotPlacement)
        {
        case CutsceneManager.DealDestination.Slot1:
        case CutsceneManager.DealDestination.Slot1_Split1:
        case CutsceneManager.DealDestination.Slot1_Split2:
            chipsMontain_ForInsurance_Slot1 = newMountain;
            break;
        case CutsceneManager.DealDestination.Slot2:
        case CutsceneManager.DealDestination.Slot2_Split1:
        case CutsceneManager.DealDestination.Slot2_Split2:
            chipsMontain_ForInsurance_Slot2 = newMountain;
            break;
        case CutsceneManager.DealDestination.Slot3:
        case CutsceneManager.DealDestination.Slot3_Split1:
        case CutsceneManager.DealDestination.Slot3_Split2:
            chipsMontain_ForInsurance_Slot3 = newMountain;
            break;
        default:
            Debug.LogWarning("Should not be in default case in GetTransformForSlotPlacement");
            break;
        }

	}
	
	/// <summary>
	/// Slot1 also covers Slot1_Split1 because both map to one field, so two calls per slot clear
	/// the base and split piles; the insurance piles are cleared afterwards.
	/// </summary>
	public void DestroyAllMountains()
	{
		DestroyMountainOfChipsOn(CutsceneManager.DealDestination.Slot1);
		DestroyMountainOfChipsOn(CutsceneManager.DealDestination.Slot1_Split2);
		DestroyMountainOfChipsOn(CutsceneManager.DealDestination.Slot2);
		DestroyMountainOfChipsOn(CutsceneManager.DealDestination.Slot2_Split2);
		DestroyMountainOfChipsOn(CutsceneManager.DealDestination.Slot3);
		DestroyMountainOfChipsOn(CutsceneManager.DealDestination.Slot3_Split2);
		
		DestroyMountainsForInsurance();
	}

	/// <summary>
	/// Each field is nulled right after Destroy, which removes the object only at the end of the
	/// frame, so later checks see the slot as empty at once.
	/// </summary>
	public void DestroyMountainsForInsurance()
	{
		if(chipsMontain_ForInsurance_Slot1 != null)
		{
			iTween.Stop(chipsMontain_ForInsurance_Slot1, true);
			Destroy(chipsMontain_ForInsurance_Slot1);
			chipsMontain_ForInsurance_Slot1 = null;
		}
		
		if(chipsMontain_ForInsurance_Slot2 != null)
		{
			iTween.Stop(chipsMontain_ForInsurance_Slot2, true);
			Destroy(chipsMontain_ForInsurance_Slot2);
			chipsMontain_ForInsurance_Slot2 = null;
		}
		
		if(chipsMontain_ForInsurance_Slot3 != null)
		{
			iTween.Stop(chipsMontain_ForInsurance_Slot3, true);
			Destroy(chipsMontain_ForInsurance_Slot3);
			chipsMontain_ForInsurance_Slot3 = null;
		}
    }

	/// <summary>
	/// Looks the pile up through GetMountainForSlotPlacement on each use and clears its field, so a
	/// later create or destroy on this slot finds nothing.
	/// </summary>
	public void DestroyMountainOfChipsOn(CutsceneManager.DealDestination slotPlacement)
	{
		if( GetMountainForSlotPlacement(slotPlacement) != null)
		{
			iTween.Stop( GetMountainForSlotPlacement(slotPlacement), true );
			Destroy( GetMountainForSlotPlacement(slotPlacement) );
			SetMountainForSlotPlacement(slotPlacement, null);
		}
	}

	/// <summary>
	/// Starts a one-second ease-in-sine shrink to zero scale on the slot's main pile. The pile
	/// stays in its field until a destroy call, which also stops this tween.
	/// </summary>
	public void StartDisappearingOfMountainOfChips(CutsceneManager.DealDestination slotPlacement)
	{
		Hashtable optionHash = new Hashtable();
		optionHash.Add("scale",Vector3.zero);
		optionHash.Add("easetype", iTween.EaseType.easeInSine);
		optionHash.Add("time",1d);
		iTween.ScaleTo( GetMountainForSlotPlacement(slotPlacement), optionHash);
	}
	
	/// <summary>
	/// Applies the same shrink to each existing insurance pile and skips empty slots.
	/// </summary>
	public void StartDisappearingOfMountainOfChipsForInsurance()
	{
		Hashtable optionHash = new Hashtable();
		optionHash.Add("scale",Vector3.zero);
		optionHash.Add("easetype", iTween.EaseType.easeInSine);
		optionHash.Add("time",1d);
		
		if(chipsMontain_ForInsurance_Slot1 != null)
		{
			iTween.ScaleTo( chipsMontain_ForInsurance_Slot1, optionHash);
		}
		
		if(chipsMontain_ForInsurance_Slot2 != null)
		{
			iTween.ScaleTo( chipsMontain_ForInsurance_Slot2, optionHash);
		}
		
		if(chipsMontain_ForInsurance_Slot3 != null)
		{
			iTween.ScaleTo( chipsMontain_ForInsurance_Slot3, optionHash);
		}
	}

	#region data

	/// <summary>
	/// Maps a destination to its main-pile anchor: the base and Split1 share the slot's anchor, and
	/// Split2 uses the _Split anchor. Unknown values log a warning and return null.
	/// </summary>
	Transform GetTransformForSlotPlacement(CutsceneManager.DealDestination slotPlacement)
	{
		Transform myTransform = null;
		
		switch(slotPlacement)
		{
		case CutsceneManager.DealDestination.Slot1:
		case CutsceneManager.DealDestination.Slot1_Split1:
			myTransform = chipsMontainPlaceholder_Slot1;
			break;
		case CutsceneManager.DealDestination.Slot1_Split2:
			myTransform = chipsMontainPlaceholder_Slot1_Split;
			break;
		case CutsceneManager.DealDestination.Slot2:
		case CutsceneManager.DealDestination.Slot2_Split1:
			myTransform = chipsMontainPlaceholder_Slot2;
			break;
		case CutsceneManager.DealDestination.Slot2_Split2:
			myTransform = chipsMontainPlaceholder_Slot2_Split;
			break;
		case CutsceneManager.DealDestination.Slot3:
		case CutsceneManager.DealDestination.Slot3_Split1:
			myTransform = chipsMontainPlaceholder_Slot3;
			break;
		case CutsceneManager.DealDestination.Slot3_Split2:
			myTransform = chipsMontainPlaceholder_Slot3_Split;
			break;
		default:
			Debug.LogWarning("Should not be in default case in GetTransformForSlotPlacement");
			break;
		}
		
		return myTransform;
	}

	/// <summary>
	/// Uses the same mapping as GetMountainForSlotPlacement, so a pile stored here is found again
	/// there. Unknown values log a warning and store nothing.
	/// </summary>
	void SetMountainForSlotPlacement(CutsceneManager.DealDestination slotPlacement, GameObject newGameObject)
	{
		switch(slotPlacement)
		{
		case CutsceneManager.DealDestination.Slot1:
		case CutsceneManager.DealDestination.Slot1_Split1:
			chipsMontain_Slot1 = newGameObject;
			break;
		case CutsceneManager.DealDestination.Slot1_Split2:
			chipsMontain_Slot1_Split = newGameObject;
			break;
		case CutsceneManager.DealDestination.Slot2:
		case CutsceneManager.DealDestination.Slot2_Split1:
			chipsMontain_Slot2 = newGameObject;
			break;
		case CutsceneManager.DealDestination.Slot2_Split2:
			chipsMontain_Slot2_Split = newGameObject;
			break;
		case CutsceneManager.DealDestination.Slot3:
		case CutsceneManager.DealDestination.Slot3_Split1:
			chipsMontain_Slot3 = newGameObject;
			break;
		case CutsceneManager.DealDestination.Slot3_Split2:
			chipsMontain_Slot3_Split = newGameObject;
			break;
		default:
			Debug.LogWarning("Should not be in default case in GetMountainForSlotPlacement");
			break;
		}
	}
	
	/// <summary>
	/// Reads the field chosen by that shared mapping; unknown destinations log a warning and return
	/// null.
	/// </summary>
	GameObject GetMountainForSlotPlacement(CutsceneManager.DealDestination slotPlacement)
	{
		GameObject newGameObject = null;
		
		switch(slotPlacement)
		{
		case CutsceneManager.DealDestination.Slot1:
		case CutsceneManager.DealDestination.Slot1_Split1:
			newGameObject = chipsMontain_Slot1;
			break;
		case CutsceneManager.DealDestination.Slot1_Split2:
			newGameObject = chipsMontain_Slot1_Split;
			break;
		case CutsceneManager.DealDestination.Slot2:
		case CutsceneManager.DealDestination.Slot2_Split1:
			newGameObject = chipsMontain_Slot2;
			break;
		case CutsceneManager.DealDestination.Slot2_Split2:
			newGameObject = chipsMontain_Slot2_Split;
			break;
		case CutsceneManager.DealDestination.Slot3:
		case CutsceneManager.DealDestination.Slot3_Split1:
			newGameObject = chipsMontain_Slot3;
			break;
		case CutsceneManager.DealDestination.Slot3_Split2:
			newGameObject = chipsMontain_Slot3_Split;
			break;
		default:
			Debug.LogWarning("Should not be in default case in GetMountainForSlotPlacement");
			break;
		}
		
		return newGameObject;
	}
	#endregion
}
