/*
 * Raises a one-time event as the yoyo body climbs past a series of height milestones, each tied to
 * a named trick worth points. Start fills the list in ascending height order, Update checks the
 * next unreached milestones each frame while the body is alive, and Reset realigns progress with
 * the current height.
 */
using UnityEngine;
using System.Collections.Generic;

public class TricksDetector : MonoBehaviour
{
    public List<MilestoneTrick> milestone_tricks = new List<MilestoneTrick>();
    /// <summary>
    /// Index of the last milestone already reported; -1 means none yet.
    /// </summary>
    private int last_milestone_idx = -1;

    public delegate void OnTrickDetectedFun(Trick trick);
    public event OnTrickDetectedFun OnTrickDetected;

    void Start()
    {
        milestone_tricks.Add(new MilestoneTrick(new Trick("I BELIEVE YOU CAN FLY", 100), 30));
        milestone_tricks.Add(new MilestoneTrick(new Trick("CAN'T HOLD ME DOWN", 300), 200));
        milestone_tricks.Add(new MilestoneTrick(new Trick("SPAAAAAAACE!", 150), 300));
        milestone_tricks.Add(new MilestoneTrick(new Trick("IT'S COLD UP HERE", 1000), 400));
        milestone_tricks.Add(new MilestoneTrick(new Trick("COMATOSIS APOPTOSIS", 1000), 800));
    }

    // Update is called once per frame
    void Update()
    {
        float cur_height = Util.GetYoyoBody().transform.localPosition.y;
        if (last_milestone_idx + 1 == milestone_tricks.Count || Util.GetYoyoBody().is_alive == false)
        {
            return;
        }
        // Only milestones after the last reported one are searched, and the height must strictly
        // exceed the trigger, so a single jump from 0 to 250 reports the 30 milestone on one frame
        // and the 200 milestone on the next.
        int found_milestone_idx = milestone_tricks.FindIndex(last_milestone_idx + 1, (MilestoneTrick trick) => { if (trick.trigger_height < cur_height) { return true; } else { return false; } });
        if (found_milestone_idx != -1)
        {
            last_milestone_idx = found_milestone_idx;
            if (OnTrickDetected != null)
            {
                OnTrickDetected.Invoke(milestone_tricks[found_milestone_idx].trick);
            }
        }
    }

    public void Reset()
    {
        float cur_height = Util.GetYoyoBody().transform.localPosition.y;
        // Marks every milestone already below the current height as done, so none of them fires
        // again; at height 250 this yields 1 and the next award is at 300.
        last_milestone_idx = milestone_tricks.FindLastIndex((MilestoneTrick trick) => { if (trick.trigger_height < cur_height) { return true; } else { return false; } });
    }
}
