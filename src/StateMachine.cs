/*
 * Keeps one state as a child GameObject named after a component type. SetState destroys the
 * current child at once and makes a new child holding a fresh T. It then raises OnChangeState with
 * the new and old names, and the old name is empty on the first call.
 */
using UnityEngine;

public class StateMachine : MonoBehaviour {

	public delegate void OnChangeStateFun(string new_state, string old_state);
	public event OnChangeStateFun OnChangeState;

	GameObject current_state_go;

	public void SetState <T>() where T: Component {

		string old_state = string.Empty;

		if (current_state_go != null) {
			old_state = current_state_go.name;
			DestroyImmediate(current_state_go);
		}

		current_state_go = new GameObject();
		current_state_go.transform.SetParent(transform);
		current_state_go.transform.localPosition = new Vector2(0, 0);
		string new_state = typeof(T).Name;
		current_state_go.name = new_state;
		current_state_go.AddComponent<T>();

		if (OnChangeState != null) OnChangeState(new_state, old_state);
	}

	public State GetState () { return current_state_go.GetComponent<State>(); }
	public string GetCurrentStateName () {
		if (!current_state_go) return string.Empty;
		return current_state_go.name;
	}

}
