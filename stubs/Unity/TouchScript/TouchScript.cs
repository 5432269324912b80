// Stand-in for the TouchScript library (touch gestures, a device): a flick gesture that the
// console player raises through Flick, telling its listeners it was recognized.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class Gesture : MonoBehaviour
    {
        public enum GestureState
        {
            Recognized
        }

        public event EventHandler<TouchScript.Events.GestureStateChangeEventArgs> StateChanged;

        protected void RaiseStateChanged(GestureState state)
        {
            EventHandler<TouchScript.Events.GestureStateChangeEventArgs> handler = StateChanged;
            if (handler != null)
            {
                handler(this, new TouchScript.Events.GestureStateChangeEventArgs(state));
            }
        }
    }

    public class FlickGesture : Gesture
    {
        public Vector2 ScreenFlickVector { get; private set; }

        // The finger flicked across the screen by vector (pixels).
        public void Flick(Vector2 vector)
        {
            ScreenFlickVector = vector;
            RaiseStateChanged(GestureState.Recognized);
        }
    }
}

namespace TouchScript.Events
{
    public class GestureStateChangeEventArgs : EventArgs
    {
        public GestureStateChangeEventArgs(TouchScript.Gestures.Gesture.GestureState state)
        {
            State = state;
        }

        public TouchScript.Gestures.Gesture.GestureState State { get; private set; }
    }
}
