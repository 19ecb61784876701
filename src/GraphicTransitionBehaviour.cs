/*
 * Base for components that animate graphics between states. Init builds a table that maps each
 * animated state to its per-frame Update method. Update advances a shared timer by unscaled time
 * and calls the entry for the current state. Subclasses reset m_timer and enable the component to
 * start a transition.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public abstract class GraphicTransitionBehaviour : MonoBehaviour {

	//private members
	protected TransitonState m_transitionState;
	Dictionary<TransitonState, Action> m_transitionBehaviour;
	bool m_isInitialized;

	//transition type
	public enum TransitonState{
		NONE,
		NORMAL,
		PRESS,
		HIGHLIGHT,
		DISABLE
	}

	protected abstract void UpdatePress();
	protected abstract void UpdateHighlight();
	protected abstract void UpdateNormal();

	protected float m_timer = float.MaxValue;

	void Awake(){
		Init();
	}

	public virtual void Init(){
		if(!m_isInitialized){
			m_transitionBehaviour = new Dictionary<TransitonState, Action>{
				{TransitonState.NORMAL, UpdateNormal},
				{TransitonState.HIGHLIGHT, UpdateHighlight},
				{TransitonState.PRESS, UpdatePress}
			};
			enabled = false;
			m_isInitialized = true;
		}
	}

	//state change trigger
	public abstract void Press();

	public abstract void Highlight();

	public abstract void Normal();

	public abstract void Disable();

	public abstract void Enable();

	protected void Update(){
		m_timer += Time.unscaledDeltaTime;
		// NONE and DISABLE have no table entry, so the component must stay disabled while in those
		// states.
		m_transitionBehaviour[m_transitionState].Invoke();
	}
}
