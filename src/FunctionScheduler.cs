/*
 * Runs actions after a delay in real time: CallDelayed queues an action with its due time, Update
 * runs and removes each overdue one, and CancelAll drops the whole queue.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

class DelayedFunction {
  public Action fun;
  public float time_due;

  public DelayedFunction(Action fun, float time_due) {
    this.fun = fun;
    this.time_due = time_due;
  }
}

public class FunctionScheduler : MonoBehaviour {
  List<DelayedFunction> delayed_functions = new List<DelayedFunction>();

  void Update() {
    // Real time, so delays still come due when Time.timeScale is zero.
    float now = Time.realtimeSinceStartup;
    // Removed before it runs, and the loop ends if the function shrank the list (CancelAll).
    for(int i = delayed_functions.Count - 1; i >= 0 && i < delayed_functions.Count; i--) {
      var func = delayed_functions[i];
      if(func.time_due < now) {
        delayed_functions.RemoveAt(i);
        func.fun();
      }
    }
  }

  public void CallDelayed(Action fun, float delay) {
    delayed_functions.Add(new DelayedFunction(fun, Time.realtimeSinceStartup + delay));
  }

  public void CancelAll() {
    delayed_functions.Clear();
  }
}
