/*
 * ThingProvider fixed to AudioClip, adding no members of its own.
 */
using UnityEngine;

public class AudioProvider : ThingProvider<AudioClip>
{
}
