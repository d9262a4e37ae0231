/*
 * Describes spawnable objects as plain data records holding a position, a prefab path, a layer and
 * an optional boxed parameter struct. WorldObjectFactory builds each kind with its own fixed
 * prefab path, fixes the layer for some kinds and attaches the matching parameter struct in data.
 * Code that reads data back must cast it to that same struct type. go starts null and is_alive
 * starts true.
 */
using UnityEngine;

public class WorldObject {
    public Vector2 position;
    public string prefab_path;
    public GameObject go;
    /// <summary>
    /// Holds a boxed struct such as SimpleSpawnParams, AnimatedSpawnParams or CheckpointData, or
    /// null; reading it needs a cast to the exact struct type.
    /// </summary>
    public object data;
    public bool is_alive = true;
    public int layer;

    /// <summary>
    /// layer defaults to 0 and data to null; the asteroid, pizza box, booster, wedge and point
    /// factories pass no data, so theirs stays null.
    /// </summary>
    public WorldObject(Vector2 position, string prefab_path, int layer = 0, object data = null) {
        this.position = position;
        this.prefab_path = prefab_path;
        this.layer = layer;
        this.data = data;
    }
}

public static class WorldObjectFactory {
    /// <summary>
    /// Sprite-based objects share the simple_world_object prefab, and the sprite name, depth and
    /// group travel in SimpleSpawnParams; MakeAnimated does the same with a controller name.
    /// </summary>
    public static WorldObject MakeSimple(float x, float y, int layer, string sprite_name, int depth, string group = "Default") {
        return new WorldObject(
            new Vector2(x, y),
            "simple_world_object",
            layer: layer,
            data: SimpleSpawnParams.Make(sprite_name, depth, group)
        );
    }

    public static WorldObject MakeAnimated(float x, float y, int layer, string controller_name, int depth, string group = "Default") {
        return new WorldObject(
            new Vector2(x, y),
            "animated_world_object",
            layer: layer,
            data: AnimatedSpawnParams.Make(controller_name, depth, group)
        );
    }

    public static WorldObject MakeAsteroid(float x, float y, int layer) {
        return new WorldObject(
            new Vector2(x, y),
            "asteroid",
            layer: layer
        );
    }

    public static WorldObject MakeVIPizza(float x, float y, int layer) {
        return new WorldObject(
            new Vector2(x, y),
            "pizza_box",
            layer: layer
        );
    }

    public static WorldObject MakeBooster(float x, float y, int layer) {
        return new WorldObject(
            new Vector2(x, y),
            "booster",
            layer: layer
        );
    }

    /// <summary>
    /// The Vector3 converts implicitly to a Vector2, placing ground at y -1 on layer 10, the same
    /// layer as checkpoints, with an active CheckpointData.
    /// </summary>
    public static WorldObject MakeGround(float start_x, float root_scale) {
        return new WorldObject(
            new Vector3(start_x, -1),
            "ground",
            layer: 10,
            data: new CheckpointData(true)
        );
    }

    public static WorldObject MakeCheckpoint(
        float x,
        float y,
        bool is_active,
        string trick_name,
        int trick_value,
        float paddle_x = -.065f,
        bool is_slider = false,
        Vector3? slider_parms = null
    ) {
        // idx is always 0 here, and a null slider_parms becomes Vector3.zero in the CheckpointData
        // constructor.
        var data = new CheckpointData(
            is_active: is_active,
            trick_name: trick_name,
            trick_value: trick_value,
            idx: 0,
            paddle_x: paddle_x,
            is_slider: is_slider,
            slide_parms: slider_parms
        );
        return new WorldObject(
            new Vector2(x, y),
            "checkpoint",
            layer: 10,
            data: data
        );
    }

    /// <summary>
    /// Wedges are fixed on layer 7 and carry no data.
    /// </summary>
    public static WorldObject MakeWedge(float x, float y) {
        return new WorldObject(
            new Vector2(x, y),
            "wedge",
            layer: 7
        );
    }

    public static WorldObject MakePoint(float x, float y, int layer) {
        return new WorldObject(
            new Vector2(x, y),
            "collectible_point",
            layer: layer
        );
    }
}

public struct SimpleSpawnParams {
    public string sprite_name;
    public int depth;
    public string group;

    public SimpleSpawnParams(string sprite_name, int depth, string group = "Default") {
        this.sprite_name = sprite_name;
        this.depth = depth;
        this.group = group;
    }

    /// <summary>
    /// Returns the struct boxed as object so it fits WorldObject.data directly.
    /// </summary>
    public static object Make(string sprite_name, int depth=0, string group="Default") {
        return new SimpleSpawnParams(sprite_name, depth, group);
    }
}

public struct AnimatedSpawnParams {
    public string controller_name;
    public int depth;
    public string group;

    public AnimatedSpawnParams(string controller_name, int depth, string group="Default") {
        this.controller_name = controller_name;
        this.depth = depth;
        this.group = group;
    }

    public static object Make(string controller_name, int depth=0, string group="Default") {
        return new AnimatedSpawnParams(controller_name, depth, group);
    }
}

public struct CheckpointData {
    public bool is_active;
    public string trick_name;
    public int trick_value;
    public int idx;
    public float paddle_x;
    public bool is_slider;
    public Vector3 slide_parms;

    /// <summary>
    /// Vector3 cannot be a compile-time default, so slide_parms is a nullable Vector3 that defaults
    /// to null and is replaced by Vector3.zero.
    /// </summary>
    public CheckpointData (
        bool is_active,
        string trick_name = "",
        int trick_value = 0,
        int idx = 0,
        float paddle_x = 0f,
        bool is_slider = false,
        Vector3? slide_parms = null
    ) {
        this.is_active = is_active;
        this.trick_name = trick_name;
        this.trick_value = trick_value;
        this.idx = idx;
        this.paddle_x = paddle_x;
        this.is_slider = is_slider;
        this.slide_parms = slide_parms ?? Vector3.zero;
    }
}

public struct SimplePlanetDef {
    public string name;
    public int num_candidate_sprites;
    public string first_checkpoint_name;
    public int first_checkpoint_reward;
    public string second_checkpoint_name;
    public int second_checkpoint_reward;
    public float first_checkpoint_paddle_x;
    public Vector3 first_checkpoint_paddle_slide_parms;
    public float second_checkpoint_paddle_x;
    public Vector3 second_checkpoint_paddle_slide_parms;
    public System.Collections.Generic.List<int> unique_sprite_indices;

    /// <summary>
    /// Both slide parameters use the same nullable default as CheckpointData and fall back to
    /// Vector3.zero.
    /// </summary>
    public SimplePlanetDef (
        string name,
        int num_candidate_sprites,
        string first_checkpoint_name = "",
        int first_checkpoint_reward = 0,
        string second_checkpoint_name = "",
        int second_checkpoint_reward = 0,
        float first_checkpoint_paddle_x = 0f,
        Vector3? first_checkpoint_paddle_slide_parms = null,

        float second_checkpoint_paddle_x = 0f,
        Vector3? second_checkpoint_paddle_slide_parms = null
    ) {
        this.name = name;
        this.num_candidate_sprites = num_candidate_sprites;
        this.first_checkpoint_name = first_checkpoint_name;
        this.first_checkpoint_reward = first_checkpoint_reward;
        this.second_checkpoint_name = second_checkpoint_name;
        this.second_checkpoint_reward = second_checkpoint_reward;
        this.first_checkpoint_paddle_x = first_checkpoint_paddle_x;
        this.first_checkpoint_paddle_slide_parms = first_checkpoint_paddle_slide_parms ?? Vector3.zero;
        this.second_checkpoint_paddle_x = second_checkpoint_paddle_x;
        this.second_checkpoint_paddle_slide_parms = second_checkpoint_paddle_slide_parms ?? Vector3.zero;
        // Each constructed value gets its own empty list, but List is a reference type, so copies
        // of the struct share that one list and an item added through one copy appears in all of
        // them.
        unique_sprite_indices = new System.Collections.Generic.List<int>();
    }
}
