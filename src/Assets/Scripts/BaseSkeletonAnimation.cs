/*
 * Wraps a Spine SkeletonAnimation so callers can switch animations and skins by name, flip it
 * horizontally, and pause or resume it. Awake caches the skeleton data's skin and animation lists,
 * and the name checks search these before anything changes. Animation and flip changes are also
 * passed to an optional connected instance, which Update can move along with this one. Playback
 * speed follows EnemiesManager's current gameplay speed unless paused, and Spine's complete and
 * custom events are re-raised as C# events.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine;
using System.Linq;

public class BaseSkeletonAnimation : MonoBehaviour
{
    public BaseSkeletonAnimation connectedAnimation;
    public bool isTrackPosition;

    public bool isFlippedX;
    bool isFlippedY;
    public SkeletonAnimation skeletonAnimation;

    List<Skin> skins;
    List<Spine.Animation> animations;

    private bool isPaused;
    public event System.Action<BaseSkeletonAnimation> onAnimationFinished_evnt;
    public event System.Action<string> onAnimationEvent_evnt;

    void OnEnable()
    {
        play();
    }

    void Awake()
    {
        if (skeletonAnimation==null)
        {
            skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
        }
        skins = skeletonAnimation.skeletonDataAsset.GetSkeletonData(false).Skins;
        animations = skeletonAnimation.skeletonDataAsset.GetAnimationStateData().SkeletonData.Animations;

        // changeTimeScale is registered for the "gameplaySpeedChanged" notification, and Update
        // also pulls the speed back into step every frame.
        NotificationCenter.getI.addCallback("gameplaySpeedChanged", changeTimeScale);
    }
    //-------------------------------
    public void changeAnimation(string animationName_in, bool isLoop_in, bool isHard = false)
    {
        // The connected animation is told first and runs its own checks, so it can switch even
        // when this one rejects the name or is already playing it.
        if (connectedAnimation != null)
        {
            connectedAnimation.changeAnimation(animationName_in, isLoop_in, isHard);
        }

        if (!checkAnimationForAvailible(animationName_in)) return;

        // checkCurrentAnimation is true when the names differ, so this returns early when the
        // requested animation is already current, unless isHard forces the reset below.
        if (!checkCurrentAnimation(animationName_in) && !isHard) return;

        skeletonAnimation.AnimationName = animationName_in;

        skeletonAnimation.loop = isLoop_in;

        resetAnimation();

        // Removing before adding leaves one subscription per handler, however many times this
        // method runs.
        skeletonAnimation.state.Complete -= animationIsEnded;
        skeletonAnimation.state.Complete += animationIsEnded;

        skeletonAnimation.state.Event -= onAnimationEvent;
        skeletonAnimation.state.Event += onAnimationEvent;
    }
    //---
    private bool checkAnimationForAvailible(string animationName_in)
    {
        // With no cached list, every name is rejected without a log line.
        if (animations == null) return false;
        bool result = false;
        for (int i = 0; i < animations.Count; i++)
        {
            if (animations[i].Name == animationName_in)
            {
                result = true;
                break;
            }
        }

        if (!result)
        {
            Debug.Log("No animation with name = " + animationName_in + " for object with name = " + skeletonAnimation.skeletonDataAsset.GetSkeletonData(false).Name);
        }
        return result;
    }
    //---
    private bool checkCurrentAnimation(string animationName_in)
    {
        return skeletonAnimation.AnimationName != animationName_in;
    }    
    //-------------------------------
    public void changeSkin(string skinName_in)
    {
        if (!checkSkin(skinName_in)) return;
        skeletonAnimation.skeleton.SetSkin(skinName_in);
        // Storing the name as initialSkinName before the reset keeps the component's starting skin
        // in step with the skin just set.
        skeletonAnimation.initialSkinName = skinName_in;
        resetAnimation();
    }
    //---
    bool checkSkin(string skinName_in)
    {
        bool result = false;
        for (int i = 0; i < skins.Count; i++)
        {
            if (skins[i].Name == skinName_in)
            {
                result = true;
                break;
            }
        }
        if (!result)
        {
            Debug.Log("No skin with name = " + skinName_in + " for object with name = " + skeletonAnimation.skeletonDataAsset.GetSkeletonData(false).Name);
        }
        return result;
    }
    //-------------------------------
    private void resetAnimation()
    {
        skeletonAnimation.Reset();
    }
    //--
    public void changeFlipX(bool flipX_in)
    {
        if (flipX_in == isFlippedX) return;

        isFlippedX = flipX_in;

        // Only the sign of each axis changes and Abs keeps the size, so an x scale of 2 becomes -2
        // when flipped and 2 again when unflipped. Z is always set to 1.
        int signX = isFlippedX ? -1 : 1;
        int signY = isFlippedY ? -1 : 1;

        this.transform.localScale = new Vector3(System.Math.Abs(this.transform.localScale.x) * signX, System.Math.Abs(this.transform.localScale.y * signY), 1);

        if (connectedAnimation != null)
        {
            // The animation name is copied before the connected instance flips. Its changeFlipX
            // returns at once if its flip already matches.
            connectedAnimation.skeletonAnimation.AnimationName = skeletonAnimation.AnimationName;
            connectedAnimation.changeFlipX(flipX_in);
        }
    }
    //---
    private void animationIsEnded(AnimationState state, int trackIndex, int loopCount)
    {
        if (onAnimationFinished_evnt != null) onAnimationFinished_evnt(this);
    }

    public SkeletonAnimation getSkeletonAnimation(){
        return skeletonAnimation;
    }
    //-------------------------------
    public void randomSkin(){
        string skinName = getRandomSkinName();
        // An empty name means no skin list was loaded, so the skin is left unchanged.
        if(skinName != string.Empty){
            changeSkin(skinName);
        }
    }

    //--
    string getRandomSkinName(){
        System.Random rnd = new System.Random();
        int id=0;
        // With two or more skins the index is drawn from 1 to Count-1, so the first skin is never
        // picked. With three skins, id is 1 or 2. With a single skin, id stays 0.
        if(skins != null && skins.Count > 1){
            id = rnd.Next(1, skins.Count);
        }
        string result=string.Empty;
        if(skins != null){
            result = skins[id].ToString();
        } 
        return result;
    }

    void Update(){
        if(connectedAnimation != null && isTrackPosition){
            // The connected object's x trails this one by 7% of its distance from 568. At x = 668,
            // delta is 100 and deltaFactor is 7, so the connected x becomes 661. Its y and z are
            // left alone.
            float delta = (transform.position.x - 568);
            float deltaFactor = (delta/100)*7;
            connectedAnimation.transform.position = new Vector3(transform.position.x-deltaFactor, connectedAnimation.transform.position.y, connectedAnimation.transform.position.z);
        }
        // A zero time scale means paused, so it stays zero. Any other value is reset to the
        // gameplay speed each frame.
        if(skeletonAnimation.timeScale != 0 && skeletonAnimation.timeScale != EnemiesManager.getI.currentGameplaySpeed){
            skeletonAnimation.timeScale = EnemiesManager.getI.currentGameplaySpeed;
        }
    }

    public void changeTimeScale(object sender_in){
        if(!isPaused){
            skeletonAnimation.timeScale =  EnemiesManager.getI.currentGameplaySpeed;  
        }
    }

    public void pause(){
        isPaused = true;
        if(skeletonAnimation != null){
           skeletonAnimation.timeScale = 0;
        }
    }


    public void play(){
        isPaused = false;
        // OnEnable calls this, so re-enabling the object also unpauses it.
        skeletonAnimation.timeScale = EnemiesManager.getI.currentGameplaySpeed;
    }

    private void onAnimationEvent(AnimationState state, int trackIndex, Spine.Event e){
        if(onAnimationEvent_evnt != null) onAnimationEvent_evnt(e.Data.Name);
    }
}
