/// <summary>
/// This script, when pressed, plays the prefixed sprite animation, fades the label and sends a message to the target.
/// </summary>
 
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
 
[AddComponentMenu("NGUI/NorviVia/Interaction/Animated Button")]
[RequireComponent(typeof(UISprite))]
[RequireComponent(typeof(BoxCollider))]
public class UIAnimatedButton : MonoBehaviour
{
	/// <summary>
	/// Only atlas sprites whose names start with this prefix become animation frames, sorted by
	/// name; an empty prefix takes every sprite in the atlas.
	/// </summary>
	public string prefix;
	
	public GameObject Label;
	public float duration = 0.2f;
	
	public Trigger trigger = Trigger.OnPress;
	
	public Color newColor = Color.white;
	public Color Transparent = new Color(1,1,1,0);

    // Play these sounds at start/end
    public AudioClip startClip;
    public AudioClip endClip;
	
	// Who to send the message to
	public GameObject target;
	public bool includeChildren = false;
 
	// Name of the function to call on the target
	public string functionName;
	
	public int param;
 
 	private UISprite mSprite;
	
    public UITweener Tweener;
    /// <summary>
    /// StartPlaying asks Update to launch a coroutine on the next frame. Reverse picks it: false
    /// plays the frames forward and fades the label in, while true plays them backward, fades the
    /// label out and then sends the message.
    /// </summary>
    private bool StartPlaying = true;
    private bool Reverse = false;
    private float mDelta;
	
	public bool animateOnPress = true;
	
	// List of prefixed sprite names
	List<string> mSpriteNames = new List<string>();

	public void Start () { RebuildSpriteList(); }
	
	public void OnEnable()  
	{
		// Enabling makes the label transparent and queues a forward play, so the button animates
		// in whenever it is shown.
		UILabel label = Label.GetComponent(typeof(UILabel)) as UILabel;
		label.color = Transparent;
		StartPlaying = true;
		Reverse = false;
	}
	
	public void OnPress (bool isPressed)
	{
		// Input is ignored while the game manager is fading or loading.
		if (Game.Manager.isFading || Game.Manager.isLoading){
			return;
		}
		if (animateOnPress) {
			if(((isPressed) && (trigger == Trigger.OnPress)) || 
			((!isPressed) && (trigger == Trigger.OnRelease))){
				// The return keeps the release branch below from also running for this event.
				OnAnim(1);
				return;
			}
		}
		else if (!isPressed) {
			// With animateOnPress off, release plays the end sound and sends at once, with no
			// animation.
			Audio.PlaySound(endClip, false);
			Send();
		}
	}
	
	public IEnumerator PlayAnim(int i) 
	{
		if(i==1){		
			if (mSpriteNames.Count > 0 && Application.isPlaying)
			{
                if(startClip!=null)
                    Audio.PlaySound(startClip, false);
				// Each frame is held for one frame's deltaTime, read as the loop runs, so 8 frames
				// at 60 fps take about 0.13 s.
				for (int n = 0; n < mSpriteNames.Count; n++)
				{
					mDelta = Time.deltaTime;
					mSprite.spriteName = mSpriteNames[n];
					yield return new WaitForSeconds(mDelta);
				}
				// The label fades to newColor over duration, but only after the last frame.
				var fadeinTweener = TweenColor.Begin(Label, duration, newColor);
			}
		}
		else if (i==2){
			if (mSpriteNames.Count > 0 && Application.isPlaying)
			{
				var fadeoutTweener = TweenColor.Begin(Label, duration, Transparent);
                if(endClip!=null)
                    Audio.PlaySound(endClip, false);
				for (int n = mSpriteNames.Count - 1; n >= 0; n--)
				{
					mDelta = Time.deltaTime;
					mSprite.spriteName = mSpriteNames[n];
					yield return new WaitForSeconds(mDelta);
				}
				// Send is skipped if a fade or load began while the frames were playing.
				if(!Game.Manager.isFading && !Game.Manager.isLoading)
					Send();
			}
		}
	}
	
	public void FadeInCallback(){
		// Tints the label toward red over 0.5 s and ping-pongs back and forth.
		UITweener tweener = TweenColor.Begin(Label, 0.5f, Color.red);
		tweener.style = UITweener.Style.PingPong;
	}

	public void OnAnim (int i)
	{
		// Each call flips the direction: from the shown state a press queues the backward play
		// that ends in Send, and the next press clears Reverse and queues the forward play again.
		if(Reverse){
			StartPlaying = true;
			Reverse = false;	
		}
		else{
			Reverse = i == 1;
			StartPlaying = true;
		}
	}
	
	public void Update () 
	{
		if(StartPlaying && Reverse) {
			StartCoroutine(PlayAnim(2));
			StartPlaying = false;;
		}
		else if(StartPlaying && !Reverse) {
			StartCoroutine(PlayAnim(1));
			StartPlaying = false;
		}
	}
	
	public void Send ()
	{
		// With includeChildren, GetComponentsInChildren also returns the target's own Transform,
		// so the target and every descendant get the message. DontRequireReceiver skips objects
		// without the method silently.
		if (!enabled || !gameObject.active)return;
		if (target != null && !string.IsNullOrEmpty(functionName))
		{
			if (includeChildren)
			{
				Transform[] transforms = target.GetComponentsInChildren<Transform>();
				foreach(Transform t in transforms) t.gameObject.SendMessage(functionName, param, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				target.SendMessage(functionName, param, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	public void RebuildSpriteList ()
	{
		// The sprite is cached on the first call, and the name list is rebuilt from scratch on
		// every call.
		if (mSprite == null)
       		mSprite = GetComponent(typeof(UISprite)) as UISprite;
 
		mSpriteNames.Clear();
 
		if (mSprite != null && mSprite.atlas != null)
		{
			List<UIAtlas.Sprite> sprites = mSprite.atlas.spriteList;
 
			foreach (UIAtlas.Sprite s in sprites)
			{
				if (string.IsNullOrEmpty(prefix) || s.name.StartsWith(prefix))
				{
					mSpriteNames.Add(s.name);
				}
			}
			mSpriteNames.Sort();
		}
	}
}
