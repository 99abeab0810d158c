using UnityEngine;
using System.Collections.Generic;

public class TestEvantail : MonoBehaviour {

	public GameObject cardGOPrefab;
	public int nCards;
	public Vector3 localPosOffsetEventail;
	public float angleEventail;
	public float radiusEventail;
	public float cardZOffset;
	private List<GameObject> listCards = new List<GameObject>();
	void Start () {
		// Converted once here, so the inspector value is entered in degrees.
		angleEventail *= Mathf.Deg2Rad;
		for(int i = 0; i < nCards; i++) {
			GameObject card = Instantiate(cardGOPrefab) as GameObject;
			card.name = "CARD_"+(i+1);
			Tools.SetLayerRecursive(card.transform, LayerMask.NameToLayer("gui"));
			listCards.Add(card);
			card.transform.parent = transform;
		}
		for(int i = 0; i < listCards.Count; i++) {
			Vector3 pos = localPosOffsetEventail+new Vector3(0,-radiusEventail,0);
			// Cards are spread evenly over angleEventail, centred on straight up. With 5 cards and
			// 60°, theta runs from 60° to 120° in 15° steps. A single card stands straight up.
			float theta = listCards.Count > 1 ? Mathf.PI/2-angleEventail/2+i*angleEventail/(listCards.Count-1) : Mathf.PI/2;
			// The z term pushes each later card by i*cardZOffset, scaled by the radius, to set the
			// stacking order.
			pos+=radiusEventail * new Vector3(Mathf.Cos(theta),Mathf.Sin(theta),i*cardZOffset);
			listCards[i].transform.localPosition = pos;
			// Each card is turned to face outward from the fan centre.
			listCards[i].transform.localEulerAngles = new Vector3(0,0,(theta-Mathf.PI/2)*Mathf.Rad2Deg);
		}
	}
}
