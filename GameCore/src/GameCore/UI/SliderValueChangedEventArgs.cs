/*
 * Immutable event data carrying a slider's value before and after a change, both set once.
 */
using System;
namespace GameCore.UI
{
    public class SliderValueChangedEventArgs : EventArgs
    {
        public float OldValue { get; }
        public float NewValue { get; }

        public SliderValueChangedEventArgs(float oldValue, float newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
    }
}
