/*
 * Declares the Action interface, which has one parameterless DoAction method.
 */
using System;
using UnityEngine;

namespace WELVEREN
{
    public interface Action
    {
        void DoAction();
    }
}
