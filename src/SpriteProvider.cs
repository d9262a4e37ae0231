/*
 * Looks up Sprite assets by name, with all of its behaviour coming from ThingProvider.
 */
using UnityEngine;

public class SpriteProvider : ThingProvider<Sprite> {}
