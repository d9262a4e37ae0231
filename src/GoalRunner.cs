/*
 * Steps through an ordered list of timed goals, raising OnGoalChanged as each is met: Start builds
 * two height goals, Update checks the current goal each frame and advances, and Reset returns to
 * the first. After the last goal the new goal passed is null and checking stops.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TimeLimitedGoal {
  public string announcement;
  public float time_limit;
  public Func<bool> is_achieved;
}

public class GoalRunner : MonoBehaviour {
  public delegate void OnGoalChangedFun(TimeLimitedGoal new_goal, TimeLimitedGoal old_goal);
  public event OnGoalChangedFun OnGoalChanged;

  public List<TimeLimitedGoal> primary_goals = new List<TimeLimitedGoal>();
  private int current_goal_idx;

  private void Start() {
    var goal_0 = new TimeLimitedGoal();
    goal_0.announcement = "Get out of the atmosphere in 2 minutes";
    goal_0.time_limit = 120f;
    // The captured flag keeps the goal met even if the body later dies or drops below height 100.
    bool is_achieved = false;
    goal_0.is_achieved = () => {
      if (is_achieved) {
        return true;
      }
      if (Util.GetYoyoBody().is_alive) {
        if (Util.GetYoyoBody().transform.localPosition.y > 100) {
          is_achieved = true;
          return true;
        }
      }
      return false;
    };

    primary_goals.Add(goal_0);

    var goal_1 = new TimeLimitedGoal();
    goal_1.announcement = "Get to Mars in 2 minutes";
    goal_1.time_limit = 120f;
    bool is_achieved_1 = false;
    goal_1.is_achieved = () => {
      if (is_achieved_1) {
        return true;
      }
      if (Util.GetYoyoBody().is_alive) {
        if (Util.GetYoyoBody().transform.localPosition.y > 500) {
          is_achieved_1 = true;
          return true;
        }
      }
      return false;
    };

    primary_goals.Add(goal_1);
  }

  void Update() {
    // The index check ends polling once every goal is done, when current_goal_idx equals the
    // count.
    if (primary_goals.Count > current_goal_idx &&
      primary_goals[current_goal_idx].is_achieved()) {
      TimeLimitedGoal old_goal = primary_goals[current_goal_idx];
      TimeLimitedGoal new_goal = null;
      current_goal_idx++;
      if (primary_goals.Count > current_goal_idx) {
        new_goal = primary_goals[current_goal_idx];
      }
      // announce it
      if (OnGoalChanged != null) {
        OnGoalChanged(new_goal, old_goal);
      }
    }
  }


  /// <summary>
  /// Announces goal 0 with a null old goal; it reads index 0 unchecked, so Start must have filled
  /// the list first.
  /// </summary>
  public void Reset() {
    current_goal_idx = 0;
    if (OnGoalChanged != null) {
      OnGoalChanged(primary_goals[0], null);
    }
  }
}
