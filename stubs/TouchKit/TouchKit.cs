// Stand-in for the TouchKit plug-in's TouchKit component, TKTouch and TKRect (the plug-in is not
// here): each frame the engine's touches (Input) become TKTouch objects, one per finger kept until it
// ends and updated in place, and are handed to the added gesture recognizers. Positions in pixels.
using System.Collections.Generic;
using UnityEngine;

public class TouchKit : MonoBehaviour
{
    static TouchKit _instance;
    readonly List<TKAbstractGestureRecognizer> recognizers = new List<TKAbstractGestureRecognizer>();
    readonly Dictionary<int, TKTouch> live = new Dictionary<int, TKTouch>();
    readonly List<TKTouch> frame = new List<TKTouch>();

    public static TouchKit instance
    {
        get
        {
            if (!_instance) _instance = FindObjectOfType<TouchKit>();
            if (!_instance)
            {
                var go = new GameObject("TouchKit");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<TouchKit>();
            }
            return _instance;
        }
    }

    public static void addGestureRecognizer(TKAbstractGestureRecognizer recognizer) => instance.recognizers.Add(recognizer);

    public static void removeGestureRecognizer(TKAbstractGestureRecognizer recognizer)
    {
        if (_instance) _instance.recognizers.Remove(recognizer);
    }

    void Update()
    {
        frame.Clear();
        for (int i = 0; i < Input.touchCount; i++)
        {
            var t = Input.GetTouch(i);
            if (!live.TryGetValue(t.fingerId, out var tk) || t.phase == TouchPhase.Began)
                live[t.fingerId] = tk = new TKTouch { fingerId = t.fingerId };
            tk.Set(t.position, t.phase);
            frame.Add(tk);
        }
        foreach (var tk in live.Values)
            if (!frame.Contains(tk)) { tk.Set(tk.position, TouchPhase.Canceled); frame.Add(tk); }
        foreach (var r in recognizers.ToArray()) r.Dispatch(frame);
        foreach (var tk in frame)
            if (tk.phase == TouchPhase.Ended || tk.phase == TouchPhase.Canceled) live.Remove(tk.fingerId);
    }
}

public class TKTouch
{
    public int fingerId;
    public Vector2 position, deltaPosition;
    public TouchPhase phase;
    internal Vector2 startPosition;
    internal float startTime;
    public Vector2 previousPosition => position - deltaPosition;

    internal void Set(Vector2 pos, TouchPhase newPhase)
    {
        if (newPhase == TouchPhase.Began) { startPosition = pos; startTime = Time.unscaledTime; deltaPosition = Vector2.zero; }
        else deltaPosition = pos - position;
        position = pos;
        phase = newPhase;
    }
}

public struct TKRect
{
    public float x, y, width, height;

    public TKRect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    public TKRect(float width, float height, Vector2 center) : this(center.x - width / 2, center.y - height / 2, width, height) { }

    public bool contains(Vector2 point) => point.x >= x && point.x <= x + width && point.y >= y && point.y <= y + height;
}
