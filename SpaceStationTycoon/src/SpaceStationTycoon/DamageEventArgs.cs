/*
 * Event data that carries one integer damage amount, set once at construction.
 */
using System;

namespace SpaceStationTycoon
{
  public class DamageEventArgs : EventArgs
  {
    public int Amount { get; }

    public DamageEventArgs(int amount)
    {
      Amount = amount;
    }
  }
}
