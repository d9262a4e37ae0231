/*
 * A Dependency that becomes ready once Util.GetProfile() has finished Init.
 */
using UnityEngine;

public class ProfileDependency : Dependency {

	public override bool IsReady() {
        return Util.GetProfile().HasInited();
	}
}
