/// <summary>
/// Plain value types: a named trick with its point value, and a trick paired with a trigger_height.
/// </summary>
public struct Trick {
	public string name;
	public int point_value;

	public Trick (string name, int point_value) {
		this.name = name;
		this.point_value = point_value;
	}
}

public struct MilestoneTrick {
	public Trick trick;
	public float trigger_height;

	public MilestoneTrick (Trick trick, float trigger_height) {
		this.trick = trick;
		this.trigger_height = trigger_height;
	}
}
