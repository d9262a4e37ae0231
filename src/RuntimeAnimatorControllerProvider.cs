/*
 * A ThingProvider for RuntimeAnimatorController assets; it adds no members of its own.
 */
using UnityEngine;

public class RuntimeAnimatorControllerProvider : ThingProvider<RuntimeAnimatorController> {

}
