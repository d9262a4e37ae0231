// Stand-in for the sprite-mask plug-in's SpriteMask component (the plug-in is not here): keeps the
// masked roots; nothing is drawn, so updating their sprites' masking changes nothing.
using System.Collections.Generic;
using UnityEngine;

public class SpriteMask : MonoBehaviour
{
    public List<Transform> maskedObjects = new List<Transform>();

    public void updateSprites(Transform t) { }
}
