/*
 * Carries a request's outcome to event handlers, defaulting to RequestState.Success when no state
 * is given.
 */
using UnityEngine;
using System;

namespace Network
{
    public class RequestEventArgs : EventArgs
    {
        public RequestEventArgs(RequestState returnState = RequestState.Success)
        {
            State = returnState;
        }

        public RequestState State { get; protected set; }
    }
}
