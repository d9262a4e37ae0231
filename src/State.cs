using UnityEngine;

// This is the parent state.
public abstract class State : MonoBehaviour {
    protected State () {
    }

    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {
    }

    /// <summary>
    /// The handlers are empty virtuals so each state overrides only the input and physics events it
    /// uses.
    /// </summary>
    public virtual void OnPointerDown (TKTouch touch) {
    }

    public virtual void OnPointerDrag () {
    }

    public virtual void OnPointerUp (TKTouch touch) {
    }

    public virtual void OnCollisionEnter2D (Collision2D coll) {
    }

    public virtual void OnTriggerEnter2D (Collider2D coll) {
    }

    public virtual void OnTriggerStay2D (Collider2D coll) {
    }
}
