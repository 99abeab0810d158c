/*
 * Builds a fan of empty placeholder objects laid out on an arc under this object; cards are placed
 * at them through GetTransform. SetNumberOfCards rebuilds the fan. Start caches the transform and
 * turns the degree fields into radians, so RefreshPlaceHolders must run after Start.
 */
using UnityEngine;
using System.Collections.Generic;


public class Eventail : MonoBehaviour {
	
	public int nCards;
	
	private List<GameObject> ListPlaceholders = new List<GameObject>();
	private List<Transform> ListPlaceholdersTransform = new List<Transform>();

	public Vector3 localPosOffsetEventail;
	public float angleEventail;
	public float maxAngleBetweenTwoCards;
	public float radiusEventail;
	public float cardZOffset;

	public bool isCardZOffsetRelative = true;

    private Transform _transform;
	
	void Start () {
        _transform = transform;
		angleEventail *= Mathf.Deg2Rad;
		maxAngleBetweenTwoCards *= Mathf.Deg2Rad;
    }
    
    public Transform GetTransform( int index ) {
        if(index < ListPlaceholdersTransform.Count) {
            return ListPlaceholdersTransform[ index ];
        } else {
            Debug.LogError("Index "+index+" Out of range of ListPlaceholdersTransform ("+ListPlaceholdersTransform.Count+")");
            // An out-of-range index falls back to the first placeholder, or to null if there are
            // none.
            return ListPlaceholdersTransform.Count > 0 ? GetTransform(0) : null;
        }
    }
	
    public void SetNumberOfCards( int newNbCards ) {
		if ( newNbCards > 0 ) {
			nCards = newNbCards;
			RefreshPlaceHolders();
		}
		else {
			Debug.LogError("newNbCards should not be null or negative : " + newNbCards );
		}
    }
	
	public void RefreshPlaceHolders() {
		
		for ( int i = 0 ; i < ListPlaceholders.Count ; i++ ) {
			// Detaches the children first so that cards parented to a placeholder are not
			// destroyed along with it.
			ListPlaceholdersTransform[ i ].DetachChildren();
			Destroy( ListPlaceholders[ i ] );
			
		}
		ListPlaceholders.Clear();
		ListPlaceholdersTransform.Clear();

		if ( nCards > 0)
		{
			for ( int i = 0 ; i < nCards ; i++ ) {
				
				GameObject placeholder = new GameObject();
				placeholder.name = "Placeholder_" + ( i+1 );
				Tools.SetLayerRecursive( placeholder.transform, LayerMask.NameToLayer("gui") );
				
				ListPlaceholders.Add( placeholder );
				ListPlaceholdersTransform.Add( placeholder.transform );
				placeholder.transform.parent = _transform;
				placeholder.transform.localScale = Vector3.one;
			}
			
			// For example, a 60° fan with a 10° maximum and 4 cards gives min(15°, 10°) = 10°, a
			// total of 30°, and a start angle of 90+15 = 105°. The cards then sit at 105°, 95°,
			// 85° and 75°, from left to right.
			float angleBetweenTwoCards = Mathf.Min( angleEventail / nCards, maxAngleBetweenTwoCards );
			float totalAngle = (nCards - 1) * angleBetweenTwoCards;
			
			float localAngle = Mathf.PI / 2 + totalAngle / 2;
			
			for ( int i = 0 ; i < ListPlaceholders.Count ; i++ ) {
				
    			// The arc's centre is one radius below the offset, so the card at 90° lands
    			// exactly on the offset.
    			Vector3 localPos = localPosOffsetEventail + new Vector3 ( 0, -radiusEventail, 0);
				float angle = localAngle - i * angleBetweenTwoCards;

				if ( isCardZOffsetRelative ) {
    				// In relative mode the z step is scaled by the radius; otherwise it is applied
    				// as given.
    				localPos += radiusEventail * new Vector3( Mathf.Cos( angle ) , Mathf.Sin( angle ), -i * cardZOffset );
				} else {
    				localPos += radiusEventail * new Vector3( Mathf.Cos( angle ) , Mathf.Sin( angle ), 0 );
    				localPos += -i * cardZOffset * new Vector3( 0, 0, 1 );
				}
				

				ListPlaceholdersTransform[ i ].localPosition = localPos;
				// Tilts each card along its radius; a card at 90° gets no rotation.
				ListPlaceholdersTransform[ i ].localEulerAngles = new Vector3( 0, 0, (angle - Mathf.PI/2) * Mathf.Rad2Deg );
			}			
		}
	}
}
