/*
 * Represents a playing card whose suit and rank select a texture tile on one of two atlas
 * materials, and which iTween moves, rotates and scales toward a destination transform. Init must
 * run before any animation, because it caches the GameObject and Transform and builds per-instance
 * tween names; Start calls it with the serialized logCard. Each movement method does nothing
 * without a destination. Otherwise it stops the card's four named tweens and reparents the card
 * under the destination while keeping its local scale. Two methods then tween toward the
 * destination; TeleportToDestination snaps to it instead.
 */
using UnityEngine;
using System.Collections;

public class Card : MonoBehaviour
{
	public Material cardMaterial1;
	public Material cardMaterial2;
	public MeshRenderer cardMeshRenderer;
	
	private iTween.EaseType easeTypeTranslation = iTween.EaseType.easeOutQuad;
	private iTween.EaseType easeTypeRotation = iTween.EaseType.easeOutQuad;
	
	private GameObject _gameObject;
	private Transform _transform;
	
	public Transform destination;
	
	/// <summary>
	/// Each name gets the instance ID appended in Init, so every card's tweens carry distinct
	/// names.
	/// </summary>
	private string translationAnimationName;
	private string rotationAnimationName;
	private string fadeAnimationName;
	private string scaleAnimationName;
	
    /// <summary>
    /// SetCardMaterial casts these values to int, so their order fixes the atlas tiles: trefle 0 to
    /// pique 3, and deux 0 to As 12, with joker 13.
    /// </summary>
    public enum CARDCOLOR {trefle,carreau,coeur,pique}
    public enum CARDVALUE {deux,trois,quatre,cinq,six,sept,huit,neuf,dix,valet,dame,roi,As,joker}

    [System.Serializable]
	public class LOGCARD
	{
		public CARDCOLOR color = CARDCOLOR.trefle;
		public CARDVALUE value = CARDVALUE.deux;
		
		public LOGCARD(CARDCOLOR initialColor, CARDVALUE initialValue)
		{
			color = initialColor;
			value = initialValue;
		}
	}
	
	public enum FadeTransition {FADE_IN, FADE_OUT, NONE};
	
	[HideInInspector]
    public LOGCARD logCard;
	
	private void Start()
	{
		Init(logCard);
	}
	
	/// <summary>
	/// Also the way to reinitialise a card with a new rank and suit, since it rebuilds the
	/// material.
	/// </summary>
	public void Init(LOGCARD lc)
	{
		_gameObject = gameObject;
		_transform = transform;
		
		logCard = lc;
		SetCardMaterial();
		
		translationAnimationName = "CardMoveTo" + _gameObject.GetInstanceID();
		rotationAnimationName = "CardRotateTo" + _gameObject.GetInstanceID();
		fadeAnimationName = "CardFadeTo" + _gameObject.GetInstanceID();
		scaleAnimationName = "CardScaleTo" + _gameObject.GetInstanceID();
	}

    public iTween.EaseType GetEaseTypeOfTranslation()
    {
        return this.easeTypeTranslation;
    }

    /// <summary>
    /// Atlas rows are a quarter of the texture high, counted from the top: row 0 gives offset 0.75
    /// and row 3 gives 0.
    /// </summary>
    private float MatYPos(float row)
    {
        return 0.75f - (row * 0.25f);
    }

    /// <summary>
    /// Face cards score 10 and the ace 1; a joker falls to the default case, logs a warning and
    /// scores 0.
    /// </summary>
    public static int GetCardValue(LOGCARD card)
    {
        int result = 0;
        switch (card.value)
        {
            case CARDVALUE.deux: result = 2; break;
            case CARDVALUE.trois: result = 3; break;
            case CARDVALUE.quatre: result = 4; break;
            case CARDVALUE.cinq: result = 5; break;
            case CARDVALUE.six: result = 6; break;
            case CARDVALUE.sept: result = 7; break;
            case CARDVALUE.huit: result = 8; break;
            case CARDVALUE.neuf: result = 9; break;
            case CARDVALUE.dix: result = 10; break;
            case CARDVALUE.valet: result = 10; break;
            case CARDVALUE.dame: result = 10; break;
            case CARDVALUE.roi: result = 10; break;
            case CARDVALUE.As: result = 1; break;
            default: Debug.LogWarning("Incorrect CARDVALUE in GetCardValue"); break;
        }
        return result;
    }
	
	public void SetDestination(GameObject newDestination)
    {
		SetDestination(newDestination.transform);
	}
	
	public void SetDestination(Transform newDestination)
    {
		destination = newDestination;
	}
	
	public static Card GetCardComponentIn(GameObject cardGameObject)
	{
		return cardGameObject.GetComponent(typeof(Card)) as Card;
	}
	
	/// <summary>
	/// A finalScale of 0 means the scale is left alone; any other value tweens to that uniform
	/// scale over the translation time.
	/// </summary>
	public void StartTranslationBasedOnTime(float translationTime, float rotationTime, float finalScale = 0f) // will handle position, rotation anD scale
    {
		if(destination != null)
        {
			iTween.StopByName(_gameObject, translationAnimationName);
			iTween.StopByName(_gameObject, rotationAnimationName);
			iTween.StopByName(_gameObject, fadeAnimationName);
			iTween.StopByName(_gameObject, scaleAnimationName);
			
			Vector3 currentScale = _transform.localScale;
			// Reparenting preserves the world transform, so the old local scale is written back to
			// keep the card's scale relative to its new parent.
			_transform.parent = destination;
			_transform.localScale = currentScale;
			
			// TRANSLATION
			Hashtable args = new Hashtable();
			args.Add("name", translationAnimationName);
			// Given a Transform, iTween moves the card to that transform's position.
			args.Add("position", destination);
			args.Add("easetype", easeTypeTranslation);
			args.Add("time", translationTime);
			iTween.MoveTo(gameObject, args);
			
			// ROTATION
			Hashtable rotationArgs = new Hashtable();
			rotationArgs.Add("name", rotationAnimationName);
			rotationArgs.Add("rotation", destination);
			rotationArgs.Add("easetype", easeTypeRotation);
			rotationArgs.Add("time", rotationTime);
			iTween.RotateTo(gameObject, rotationArgs);
			
			if (finalScale != 0) 
			{
				Hashtable scaleArgs = new Hashtable();
				scaleArgs.Add("name", scaleAnimationName);
				scaleArgs.Add("scale", Vector3.one * finalScale);
				scaleArgs.Add("easetype", easeTypeTranslation);
				scaleArgs.Add("time", translationTime);
				iTween.ScaleTo(gameObject, scaleArgs);
			}
		}
	}
	
	/// <summary>
	/// Like StartTranslationBasedOnTime, but the scale tween always runs, and the card is destroyed
	/// through DestroyAtEndOfAnimation when the move tween completes.
	/// </summary>
	public void StartDisappearing(float translationTime, float rotationTime, float finalScale) // will handle position, rotation and scale
    {
		if(destination != null)
        {
			iTween.StopByName(_gameObject, translationAnimationName);
			iTween.StopByName(_gameObject, rotationAnimationName);
			iTween.StopByName(_gameObject, fadeAnimationName);
			iTween.StopByName(_gameObject, scaleAnimationName);
			
			Vector3 currentScale = _transform.localScale;
			_transform.parent = destination;
			_transform.localScale = currentScale;
			
			// TRANSLATION
			Hashtable args = new Hashtable();
			args.Add("name", translationAnimationName);
			args.Add("position", destination);
			args.Add("easetype", easeTypeTranslation);
			args.Add("time", translationTime);
			args.Add("oncompletetarget", _gameObject);
			args.Add("oncomplete", "DestroyAtEndOfAnimation");
			iTween.MoveTo(gameObject, args);
			
			// ROTATION
			Hashtable rotationArgs = new Hashtable();
			rotationArgs.Add("name", rotationAnimationName);
			rotationArgs.Add("rotation", destination);
			rotationArgs.Add("easetype", easeTypeRotation);
			rotationArgs.Add("time", rotationTime);
			iTween.RotateTo(gameObject, rotationArgs);
			
			Hashtable scaleArgs = new Hashtable();
			scaleArgs.Add("name", scaleAnimationName);
			scaleArgs.Add("scale", Vector3.one * finalScale);
			scaleArgs.Add("easetype", easeTypeTranslation);
			scaleArgs.Add("time", translationTime);
			iTween.ScaleTo(gameObject, scaleArgs);
		}
	}
	
	/// <summary>
	/// Called by iTween's oncomplete; it stops the remaining tweens first, since rotation can
	/// outlast translation.
	/// </summary>
	public void DestroyAtEndOfAnimation()
	{
		iTween.StopByName(_gameObject, translationAnimationName);
		iTween.StopByName(_gameObject, rotationAnimationName);
		iTween.StopByName(_gameObject, fadeAnimationName);
		iTween.StopByName(_gameObject, scaleAnimationName);
		
		Destroy(_gameObject);
	}
	
	/// <summary>
	/// Snaps the card to zero local position and rotation under the destination, with its scale
	/// unchanged.
	/// </summary>
	public void TeleportToDestination() // will handle position and rotation
	{
		if(destination != null)
        {
			iTween.StopByName(_gameObject, translationAnimationName);
			iTween.StopByName(_gameObject, rotationAnimationName);
			iTween.StopByName(_gameObject, fadeAnimationName);
			iTween.StopByName(_gameObject, scaleAnimationName);
			
			Vector3 currentScale = _transform.localScale;
			_transform.parent = destination;
			_transform.localScale = currentScale;
            _transform.localPosition = Vector3.zero;
            _transform.localEulerAngles = Vector3.zero;
		}
	}
	
	/// <summary>
	/// _gameObject is null if Init never ran, and stopping tweens is skipped in that case.
	/// </summary>
	private void OnDestroy()
	{
		if (_gameObject != null) 
		{
			iTween.Stop(_gameObject);
		}
	}
	
	private void SetColorAndValue(CARDCOLOR newColor, CARDVALUE newValue)
	{
		SetLogCard(new LOGCARD(newColor, newValue));
	}
	private void SetLogCard(LOGCARD newLogcard)
	{
		logCard = newLogcard;
		SetCardMaterial();
	}
	
	private void SetCardMaterial()
	{
		// The suit picks the atlas row.
		float yPos = MatYPos((int) logCard.color);
		Material newMaterial;
		
		if(logCard.value == CARDVALUE.joker)
        {
			newMaterial = new Material(cardMaterial2);
			// The joker always uses the first row, last column of the second material, whatever
			// its suit.
			newMaterial.mainTextureOffset = new Vector2( (6f/7f), 0.75f); // trefle
		}
		else if(logCard.value == CARDVALUE.As)
        {
			newMaterial = new Material(cardMaterial1);
			// The ace takes column 0 of the first material.
			newMaterial.mainTextureOffset = new Vector2( 0, yPos);
		}
		else if((int) logCard.value <= 5) //first texture
        {
			newMaterial = new Material(cardMaterial1);
			// deux to sept (0 to 5) take columns 1 to 6 of 7; for example, cinq (3) gives 4/7.
			newMaterial.mainTextureOffset = new Vector2( ((int) logCard.value +1f)/7f, yPos);
		}
		else
        {
			newMaterial = new Material(cardMaterial2);
			// huit to roi (6 to 11) take columns 0 to 5 of the second material; for example, dame
			// (10) gives 4/7.
			newMaterial.mainTextureOffset = new Vector2(((int) logCard.value - 6f)/7f, yPos);
		}
		
		// A new material instance per card keeps the texture offsets separate between cards; the
		// one it replaces is destroyed.
		Destroy(cardMeshRenderer.material);
		cardMeshRenderer.material = newMaterial;
	}
	
	public static string GetSuffixNameOfCard(Card card)
	{
		return GetSuffixNameOfLogCard(card.logCard);
	}
	
	public static string GetSuffixNameOfLogCard(LOGCARD lc)
	{
		// Uses the enum names with a leading space, e.g. " dame coeur".
		return " " + lc.value + " " + lc.color;
	}
}
