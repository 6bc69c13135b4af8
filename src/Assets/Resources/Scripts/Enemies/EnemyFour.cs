/*
 * Enemy variant that saves its configured damage and, on each attack, sometimes strikes with
 * doubled damage, the attack_2 animation and a second hit sound instead of a normal attack; a
 * normal attack puts the saved damage back.
 */
using UnityEngine;
using Daedalic.Dbtool;
using System;

public class EnemyFour : BaseEnemy 
{
    private float nativeDamage;
    private int hardDamagePercents = 40;
    
    public EnemyFour() 
    {
    }

    public override void configurate(DbObject DbObject_in, bool isKnownRoom)
    {
        base.configurate(DbObject_in, isKnownRoom);
        
        if (isKnownRoom)
            initialize();
        else
            return;
        
        nativeDamage = damage;
    }
    
    public override void attack(bool isNative = true)
    {
        System.Random rnd = new System.Random();
        
        // Next(0, 101) returns 0 to 100, so 40 of the 101 values (about 39.6%) pick the hard hit.
        if (rnd.Next(0, 101) < hardDamagePercents)
        {
            damage = nativeDamage * 2;
            changeState("attack_2", true);
            eventSounds.ReceiveEvent(enemyType + "_hit2");
            base.attack(false);
        }
        else
        {
            damage = nativeDamage;
            base.attack(true); 
        }
    }
}
