/*
 * Declares a contract for objects that take damage through OnTakeDamage and expose a TakeDamage
 * event.
 */
using System;

namespace SpaceStationTycoon
{
    interface IDamageable
    {
        event EventHandler<DamageEventArgs> TakeDamage;
        void OnTakeDamage(int amount);
    }
}
