/*
 * Enemy variant whose poison attack deals double damage but can only come after at least one
 * normal attack. Any attack whose completed animation is not named hit ends in this enemy's own
 * death. After a poison attack that death uses a second dead pose and poisons the character unless
 * the last hit missed. On configuration, either saved dead-2 state is restored directly.
 */
using UnityEngine;
using Daedalic.Dbtool;
using System;

public class EnemySix : BaseEnemy 
{
    public bool isPoison = false;
    public float poisonDamage;
    
    private float nativeDamage;
    private bool canAttackWithPoison = false;
    
    private int poisonChance = 20;
    
    private System.Random rnd = new System.Random();
    
    public EnemySix() 
    {
    }

    public override void configurate(DbObject DbObject_in, bool isKnownRoom)
    {
        base.configurate(DbObject_in, isKnownRoom);
        
        if (isKnownRoom)
            initialize();
        else
            return;
        
        // Later attacks derive both normal and doubled damage from this saved value, so repeated
        // hard hits do not stack.
        nativeDamage = damage;
        
        // dead_not_used_2 keeps the corpse active with its dead click zone, while dead_2
        // deactivates it; both jump the non-looping dead2 animation to time 1 instead of replaying
        // it.
        if (state == "dead_not_used_2")
        {
            deadAnimName = "dead2";
            switchClickZone(clickZoneDead);   
            isDead = true;
            isActive = true;
            animationGraphix.getSkeletonAnimation().loop = false;
            if (animationGraphix.connectedAnimation != null)
                Destroy(animationGraphix.connectedAnimation.gameObject);
            animationGraphix.getSkeletonAnimation().AnimationName = "dead2";
            animationGraphix.getSkeletonAnimation().skeleton.Time = 1;
        }
        if (state == "dead_2")
        {
            deadAnimName = "dead2";
            nonActive();
            isDead = true;
            isActive = false;
            animationGraphix.getSkeletonAnimation().loop = false;
            animationGraphix.getSkeletonAnimation().AnimationName = "dead2";
            if (animationGraphix.connectedAnimation != null)
                Destroy(animationGraphix.connectedAnimation.gameObject);
            animationGraphix.getSkeletonAnimation().skeleton.Time = 1;
        }
    }
    
    public override void attack(bool isNative)
    {
        // canAttackWithPoison starts false and is set by the first normal attack, so the first
        // attack is never poison; after that 20 of the 101 values choose it.
        if (rnd.Next(0, 101) < poisonChance && canAttackWithPoison)
        {
            damage = nativeDamage * 2;
            changeState("attack_2", true);
            eventSounds.ReceiveEvent(enemyType + "_hit2");
            base.attack(false);
            // Set after the base attack so death() can choose the poison ending.
            isPoison = true;
        }
        else
        {
            canAttackWithPoison = true;
            damage = nativeDamage;
            base.attack(true);
        }
    }
    
    public override void onAttackComplete(BaseSkeletonAnimation animation_in)
    {
        // Only a completed hit animation goes to the base handler; any other completed attack
        // animation kills this enemy.
        if (animation_in.skeletonAnimation.AnimationName == "hit")
            base.onAttackComplete(animation_in);
        else
            death();
    }
    
    protected override void death()
    {
        eventSounds.ReceiveEvent("enemy_mute");
        base.death();
        if (isPoison)
        {
            deadAnimName = "dead2";
            eventSounds.ReceiveEvent("enemy_mute");
            isActive = true;
            // This is the same state value that configurate restores as an active corpse.
            state = "dead_not_used_2";
            if (!isMissedLastHit)
                Character.getInstance().poisoned();
            changeState("dead2", false);
            checkClickZone(false);
            switchClickZone(clickZoneDead);
            NotificationCenter.getI.postNotification("checkRoomsAroundForLock", transform.parent.parent.gameObject);
        }
    }
}
