/*
 * Holds an integer state that is -1 until set. Only ChangeState also saves the previous value in
 * lastState.
 */
using UnityEngine;

public class StateMachine : MonoBehaviour
{
	public int state;
	protected int lastState;

	public int State {
		get { return state; }
		set { state = value; }
	}
	
	public StateMachine () {
		state = -1;
	}
	
	public void ChangeState(int newState) {
		lastState = state;
		state = newState;
	}
	
	void Update () {
	}
}
