using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class PPComponent : MonoBehaviour
{
	private bool has_init = false;
	public List<string> dependencies;	// list of names of game objects we are dependant on. Insist that they get initialized before us.

	/// <summary>	Called immediately before the second frame is shown. </summary>
	/// 	
	/// <param name="live_depends">	All of our dependencies that exist. Full list should equal the length of our dependancies list. </param>
	public virtual void PPInit(List<GameObject> live_depends)
	{
	}

	/// <summary>	Called every frame, after init. </summary>
	public virtual void PPUpdate()
	{
	}
	
	/// <summary>	Wait for all dependencies to exist, and call initialization for this object.
	/// 			This method should not be overridden in the child classes. </summary>
	private IEnumerator Start()
	{
		// Dependencies are matched by name only. With an empty list the counts match at once, and
		// init still waits for the end of the frame.
		List<GameObject> live_depends = FindLiveDependencies();

		if(live_depends.Count == dependencies.Count)
		{
			yield return new WaitForEndOfFrame();
			
			PPInit(live_depends);
			has_init = true;
		}
		else
		{
			// Polls once per frame. The list is searched again only while some dependency is still
			// absent.
			yield return new WaitUntil(() => {
				
				if(live_depends.Count == dependencies.Count)
					return true;
				
				live_depends = FindLiveDependencies();
				return false;
			});
			
			yield return new WaitForEndOfFrame();
			
			PPInit(live_depends);
			has_init = true;
		}
	}

	private List<GameObject> FindLiveDependencies()
	{
		List<GameObject> live_depends = new List<GameObject>();

		foreach(string dependency_path in dependencies)
		{
			// Only the part after the last '/' is used, so "ui/panel" is looked up as "panel".
			// GameObject.Find skips inactive objects.
			string name = dependency_path.Substring(dependency_path.LastIndexOf('/') + 1);

			GameObject dep = GameObject.Find(name);
			
			if(dep)
			{
				live_depends.Add(dep);
			}
		}

		return live_depends;
	}

    private void Update()
    {
		// PPUpdate never runs before PPInit has finished.
		if(has_init)
		{
			PPUpdate();
		}
    }
}
