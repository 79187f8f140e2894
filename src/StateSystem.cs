using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Photon.Pun;

/// <summary>
/// The constructor of this system requires a default state to be given.
/// If the PhotonView is added to the input thats used to create this system AND you specify
/// that the system must use photon, the system will handle syncing the state of the system to all
/// other players. This is only required for states that need to be sycned across multiple machines.
/// </summary>
[System.Serializable]
public class StateSystem
{
    bool usePhotonUpdate;
    MonoBehaviour optionalMono;
    /// <summary>
    /// The default state replaces this in the constructor, so it is never active after
    /// construction.
    /// </summary>
    private State activeState = new State();
    List<State> states = new List<State>();
    private string activeStateType;

    /// <summary>
    /// usePhotonUpdate is set after Init, so the default state's Activate still sees it as false.
    /// </summary>
    public StateSystem(Type defaultState, MonoBehaviour optionalMono, bool usePhotonUpdate)
    {
        Init(defaultState, optionalMono);
        this.usePhotonUpdate = usePhotonUpdate;
    }

    public State ActiveState
    {
        get { return activeState; }
    }

    /// <summary>
    /// Calling this again discards every cached state and re-enters the default.
    /// </summary>
    public virtual void Init(Type defaultState, MonoBehaviour optionalMono = null)
    {
        this.optionalMono = optionalMono;
        states = new List<State>();
        SetState(defaultState);
    }

    public void Update()
    {
        if (activeState != null)
        {
            activeState.Update();
        }
    }

    /// <summary>
    /// Reads or writes exactly one value, or nothing when disabled. Both ends must agree on
    /// usePhotonUpdate, or later stream values shift.
    /// </summary>
    public virtual void PhotonUpdate(PhotonStream stream)
    {
        if (!usePhotonUpdate)
        {
            return;
        }

        // Only the type name travels. Names that are unknown, not a State subclass or abstract are
        // ignored.
        if (stream.IsReading)
        {
            string typeName = stream.ReceiveNext() as string;
            Type receivedType = typeName != null ? Type.GetType(typeName, false) : null;
            if (receivedType != null && typeof(State).IsAssignableFrom(receivedType) && !receivedType.IsAbstract)
            {
                SetState(receivedType);
            }
        }
        else
        {
            // ToString gives the namespace-qualified name, nested types included, which
            // Type.GetType resolves within this assembly.
            stream.SendNext(activeState.GetType().ToString());
        }
    }


    /// <summary>
    /// Each state type is created once and reused. Reactivating calls Activate again but not Init.
    /// </summary>
    public void SetState(Type stateType)
    {
        for (int i = 0; i < states.Count; i++)
        {
            if (stateType == states[i].GetType())
            {
                states[i].Activate();
                activeState = states[i];
                return;
            }
        }


        // The type needs a public parameterless constructor, or this throws.
        activeState = (State) Activator.CreateInstance(stateType);
        activeStateType = (activeState.GetType()).ToString();
        // Added before Init, so a state that sets its own type during Init or Activate finds
        // itself cached.
        states.Add(activeState);
        activeState.Init(this, optionalMono);
        activeState.Activate();
    }
    
    public Type GetStateType()
    {
        return activeState.GetType();
    }

    public class State
    {
        protected StateSystem stateSystem;

        public virtual void Init(StateSystem stateSystem, MonoBehaviour optionalMono = null)
        {
            this.stateSystem = stateSystem;
        }

        public virtual void Activate()
        {
        }

        public virtual void Update()
        {
            
        }
    }
}
