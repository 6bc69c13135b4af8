/*
 * Switches the weapon a Spine character holds, playing hide and pick animations and sounds and
 * swapping the "weapon" slot attachment on both the character skeleton and its shadow. configurate
 * must run first to supply the animation objects. A switch while armed is a chain: hide animation,
 * then weaponIsOut swaps the attachment and plays pick, then weaponIsIn raises
 * onWeaponIsChanged_evnt. Each step subscribes the next to onAnimationFinished_evnt and
 * unsubscribes itself, and the weapon "hands" never gets an attachment.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WeaponsControl : MonoBehaviour
{
    #region componentn
    /// <summary>
    /// Set true when changeWeapon draws from the unarmed state; hideWeapon sets it false, while
    /// outWeapon leaves it unchanged.
    /// </summary>
    public bool isWithWeaponNow = false;

    private SkeletonAnimation skeletonAnimation;
    private BaseSkeletonAnimation animationGraphix;
    private BaseSkeletonAnimation shadow;
    private string _currentWeaponName;
    #endregion

    public event Action<WeaponsControl> onWeaponIsChanged_evnt;
    public event Action<WeaponsControl> onWeaponIsOutComplete_evnt;

    public string currentWeaponType = string.Empty;
    string oldWeaponType = string.Empty;
    string oldWeaponName = string.Empty;

    //				INIT	//
    public void configurate(BaseSkeletonAnimation animationGraphix_in, string currentWeaponName_in)
    {
        animationGraphix = animationGraphix_in;
        shadow = animationGraphix.connectedAnimation;
        skeletonAnimation = animationGraphix.getSkeletonAnimation();
        // Setting the property also looks up currentWeaponType from the item config.
        currentWeaponName = currentWeaponName_in;
        
    }

    public void changeWeapon(string weaponName_in)
    {
        // A repeat call for the weapon already drawn does nothing; when unarmed the same weapon is
        // drawn again, which showCurrentWeapon relies on.
        if(currentWeaponName == weaponName_in && isWithWeaponNow)
        {
            return;
        }

        //JUST TO BE SURE
        animationGraphix.onAnimationFinished_evnt -= weaponOutEnded;
        // All chain handlers are removed so steps left from an earlier switch or put-away cannot
        // fire into this one.
        animationGraphix.onAnimationFinished_evnt -= weaponIsOut;
        animationGraphix.onAnimationFinished_evnt -= weaponIsIn;

        // The previous name and type are kept because the hide step animates and sounds the
        // previous weapon.
        oldWeaponName = currentWeaponName;
        oldWeaponType = currentWeaponType;
        currentWeaponName = weaponName_in;

        Dictionary<string, string> config = InventoryItemsConfigsBase.getI.getConfigForItem(weaponName_in);
        currentWeaponType = config["weapon_type"];

        if(isWithWeaponNow)
        {
            // The previous weapon is attached so the hide animation shows it.
            if(oldWeaponName != "hands")
                changeAttachmentWeapon(oldWeaponName);
            animationGraphix.onAnimationFinished_evnt += weaponIsOut;
            animationGraphix.changeAnimation(oldWeaponType+"_hide", false, false);
            // Sound events use "cold" for any type containing it and the type itself otherwise, so
            // a type "x" plays "hero_x_hide".
            string ncs = "cold";
            if(!oldWeaponType.Contains("cold"))
            {
                ncs = oldWeaponType;
            }
            Character.getInstance().eventSounds.ReceiveEvent("hero_"+ncs+"_hide");
        }
        else
        {
            isWithWeaponNow = true;
            animationGraphix.onAnimationFinished_evnt += weaponIsIn;
            if(currentWeaponName != "hands")
                changeAttachmentWeapon(currentWeaponName);
            animationGraphix.changeAnimation(currentWeaponType+"_pick", false, false);
            string ncs = "cold";
            if(!currentWeaponType.Contains("cold"))
            {
                ncs = currentWeaponType;
            }
            Character.getInstance().eventSounds.ReceiveEvent("hero_"+ncs+"_pick");
        }
    }

    private void weaponIsOut(BaseSkeletonAnimation animationGraphix_in)
    {
        // The previous attachment is cleared and the new one set before the pick animation starts.
        if(oldWeaponName!= "hands")
            changeAttachmentWeapon(null);
        if(currentWeaponName!= "hands")
            changeAttachmentWeapon(currentWeaponName);
        animationGraphix.onAnimationFinished_evnt -= weaponIsOut;
        animationGraphix.onAnimationFinished_evnt += weaponIsIn;
        animationGraphix.changeAnimation(currentWeaponType+"_pick", false, false);
        string ncs = "cold";
        if(!currentWeaponType.Contains("cold"))
        {
            ncs = currentWeaponType;
        }
        Character.getInstance().eventSounds.ReceiveEvent("hero_"+ncs+"_pick");
    }

    private void weaponIsIn(BaseSkeletonAnimation animationGraphix_in)
    {
        animationGraphix.onAnimationFinished_evnt -= weaponIsIn;
        if(onWeaponIsChanged_evnt != null)
            onWeaponIsChanged_evnt(this);
    }

    /// <summary>
    /// Plays the hide animation; weaponOutEnded then clears the attachment and raises
    /// onWeaponIsOutComplete_evnt.
    /// </summary>
    public void outWeapon()
    {
        animationGraphix.onAnimationFinished_evnt += weaponOutEnded;
        animationGraphix.changeAnimation(currentWeaponType+"_hide", false, false);
        string ncs = "cold";
        if(!currentWeaponType.Contains("cold"))
        {
            ncs = currentWeaponType;
        }
        Character.getInstance().eventSounds.ReceiveEvent("hero_"+ncs+"_hide");
    }

    void weaponOutEnded(BaseSkeletonAnimation animation_in)
    {
        animationGraphix.onAnimationFinished_evnt -= weaponOutEnded;
        if(currentWeaponName!= "hands")
            changeAttachmentWeapon(null, false);

        if(onWeaponIsOutComplete_evnt != null)
            onWeaponIsOutComplete_evnt(this);
    }

    /// <summary>
    /// Hides at once with no animation, sound or event; the next changeWeapon then draws with a
    /// pick animation.
    /// </summary>
    public void hideWeapon()
    {
        if(currentWeaponName!= "hands")
            changeAttachmentWeapon(null, false);
        isWithWeaponNow = false;
    }
    public void showCurrentWeapon()
    {
        // Drops a pending put-away handler, then redraws the current weapon only if
        // isWithWeaponNow is false.
        animationGraphix.onAnimationFinished_evnt -= weaponOutEnded;
        changeWeapon(currentWeaponName);
    }

    public void changeAttachmentWeapon(string weaponName_in, bool isOld = true)
    {
        // null clears the weapon slot on both the character and the shadow skeleton.
        if(weaponName_in == null)
        {
            if(isOld)
            {
                skeletonAnimation.skeleton.Data.FindSlot("weapon").AttachmentName = null;
                shadow.skeletonAnimation.skeleton.Data.FindSlot("weapon").AttachmentName = null;
            }
            else
            {
                skeletonAnimation.skeleton.Data.FindSlot("weapon").AttachmentName = null;
                shadow.skeletonAnimation.skeleton.Data.FindSlot("weapon").AttachmentName = null;
            }

            return;
        }        
        string weaponSkinName = weaponName_in;

        // Attachment names are "char_images/weapons/" plus the weapon name, set on the skeleton
        // data of both the character and the shadow.
        skeletonAnimation.skeleton.Data.FindSlot("weapon").AttachmentName = "char_images/weapons/"+weaponSkinName;

        shadow.skeletonAnimation.skeleton.Data.FindSlot("weapon").AttachmentName = "char_images/weapons/"+weaponSkinName;
    }

    public string currentWeaponName
    {
        get
        {
            return _currentWeaponName;
        }
        set
        {
            // The item config must contain a "weapon_type" entry, or the dictionary lookup throws.
            _currentWeaponName = value;
            Dictionary<string, string> config = InventoryItemsConfigsBase.getI.getConfigForItem(_currentWeaponName);
            currentWeaponType = config["weapon_type"];
        }
    }
}
