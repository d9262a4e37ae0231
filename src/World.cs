/*
 * Builds a tall, vertically scrolling world as per-layer lists of WorldObject records, then
 * streams pooled GameObjects in and out around a moving observer. Generate or GenerateVoid first
 * calls Clear and then appends records through AddObject, which also files each record into a
 * fixed-height cell and registers checkpoints; Generate ends by sorting every layer by y. Each
 * frame, Update picks a travel direction and has UpdateLayer spawn the records that fall inside a
 * window around the observer and return far-behind ones to the pool. Heights move between parallax
 * layers through LayerToLayerTransform. Radius queries use the cells, and checkpoint queries scan
 * the checkpoints list.
 */
using Lean;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Start must run before any generation, because it creates one empty list, dictionary and cell
/// list per parallax layer, and Clear and AddObject index into those.
/// </summary>
public class World : MonoBehaviour {
  public Camera cam;
  public GameObject observer; 
  public PlayScreen play_screen;
  public List<GameObject> prefabs;
  public List<Sprite> sprites;
  public Gradient void_bg_gradient;
  public WorldID world_id;

  /// <summary>
  /// Indexed by layer; Generate sorts each inner list by ascending y, and UpdateLayer's directional
  /// scan depends on that order.
  /// </summary>
  public List<List<WorldObject>> layer_objects = new List<List<WorldObject>>(); // Stuff that will be spawned.

  public List<WorldObject> checkpoints = new List<WorldObject>();

  /// <summary>
  /// Set in Start only after Generate has run, so it is still zero during the first generation.
  /// </summary>
  float visible_height; // How much vertical "world space" can we see from the current camera.

  /// <summary>
  /// One search cursor per layer, 14 entries to match the 14 parallax multipliers; -1 means "start
  /// from the list end that faces the travel direction".
  /// </summary>
  private List<int> last_loaded_idxs = new List<int>() {-1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1};
  /// <summary>
  /// Per layer, maps an index in layer_objects to the pooled GameObject spawned for it.
  /// </summary>
  public List<Dictionary<int, GameObject>> extant_layer_objects = new List<Dictionary<int, GameObject>>(); // Stuff that has been spawned.

  /// <summary>
  /// cells[layer][cell] holds the records whose layer-space y falls in that band of cell_height
  /// units; AddObject grows it on demand.
  /// </summary>
  private List<List<List<WorldObject>>> cells = new List<List<List<WorldObject>>>();
  /// <summary>
  /// With 50 units per cell, a height of 120 lands in cell 2 and a height of 49.9 in cell 0.
  /// </summary>
  private float cell_height = 50.0f;
  private float wupp = 0.01f;
  private Direction last_travel_dir = Direction.UP;
  /// <summary>
  /// Only Generate fills this ("moon" and "saturn"), and Clear does not empty it, so values from
  /// the last Generate survive a later GenerateVoid.
  /// </summary>
  private Dictionary<string, float> markers = new Dictionary<string, float>();
  /// <summary>
  /// Scratch lists reused by UpdateLayer, so it does not allocate each frame and does not modify
  /// the dictionary while enumerating it.
  /// </summary>
  private List<int> to_kill = new List<int>(1000);
  private List<int> to_despawn = new List<int>(1000);

  private GameObject root_go;

                                                // 0    1    2    3    4    5    6    7    8     9    10   11     12
  public static List<float> parallax_multipliers = new List<float>() {0.0f, 0.1f, 0.2f, 0.3f, 0.4f, 0.5f, 0.6f, 0.7f, 0.8f, 0.81f, 0.82f, 0.83f, 0.84f, 1.0f};

  /// <summary>
  /// The camera's parent object is taken as the observer whose y position drives spawning and
  /// parallax.
  /// </summary>
  public void Start() {
    cam = Camera.main;
    observer = cam.transform.parent.gameObject;
    root_go = Util.GetRoot();

    // Could be some interesting flubs if dynamically adjust the number of layers.
    for(int i = 0; i < parallax_multipliers.Count; ++i) {
      // One entry per multiplier (14 layers). Each cell list starts with a single empty cell, and
      // AddObject adds more as needed.
      layer_objects.Add(new List<WorldObject>());
      extant_layer_objects.Add(new Dictionary<int, GameObject>());
      cells.Add(new List<List<WorldObject>>());
      cells[i].Add(new List<WorldObject>());
    }

    Generate();
    // Queried after Generate, so the spawn window does not exist until the first Update.
    visible_height = cam.transform.parent.GetComponent<CameraController>().GetWorldDimensions().y;
  }

  /// <summary>
  /// Stacks the world bottom to top with a LayerHeights cursor holding one height per layer. Each
  /// section returns the height it used per layer; the code adds that to the cursors or re-bases
  /// them on one layer, so the next section starts where the previous one ended.
  /// </summary>
  public void Generate() {
    Clear();

    cam.backgroundColor = new Color(0.113725491f, 0.101960786f, 0.16078432f);
    world_id = WorldID.EARTH;

    // layer_y_cursors is the main cursor; sections that scatter prefabs work on a DeepCopy so
    // their offsets never move it.
    var layer_y_cursors = LayerHeights.Create();
    var scale = root_go.transform.lossyScale.x;

    // Added first, so the ground record is checkpoints[0] (AddObject registers "ground" paths as
    // checkpoints).
    AddObject(WorldObjectFactory.MakeGround(0, scale));
    var groundlevel_offsets = AddGroundLevel(layer_y_cursors);
    layer_y_cursors.Add(groundlevel_offsets);
    // Here and later, cursors are pulled back by 3 * wupp so neighbouring background panels
    // overlap slightly, the same overlap PanelizedExecOverLayerDistance uses.
    layer_y_cursors.l_12 -= 3.0f * wupp;

    // Sky height is 3.4 (one panel) times a random 30–45, given in layer-0 units; AddSky converts
    // it to each layer's own scale.
    var sky_offsets = AddSky(layer_y_cursors, 3.4f * Random.Range(30.0f, 45.0f));
    // AddPrefab takes a layer-0 y, so the layer-12 cursor is converted to layer 0 first.
    AddPrefab(Resources.Load("prefabs/panels/intro_booster_panel") as GameObject, LayerToLayerTransform(12, 0, layer_y_cursors.l_12) + 23.800001f);
    layer_y_cursors.Add(sky_offsets);

    AddObject(WorldObjectFactory.MakeSimple(0, layer_y_cursors.l_12, 12, "sky_bg", -20, "Default"));

    AddObject(WorldObjectFactory.MakeSimple(0, layer_y_cursors.l_12 + 1.7f, 12, "sky-clouds_transition_0", 1, "Default"));
    AddObject(WorldObjectFactory.MakeSimple(0, LayerToLayerTransform(12, 10, layer_y_cursors.l_12 + 1.7f), 10, "sky-clouds_transition_1", 2, "Default"));
    AddObject(WorldObjectFactory.MakeSimple(0, LayerToLayerTransform(12, 8, layer_y_cursors.l_12 + 1.7f), 8, "sky-clouds_transition_2", 5, "Default"));

    // A checkpoint placed on layer 10 at the height of the sky top, converted from layer 12; it
    // starts inactive (false).
    AddObject(WorldObjectFactory.MakeCheckpoint(0, LayerToLayerTransform(12, 10, layer_y_cursors.l_12), false, "I BELIEVE YOU CAN FLY", 100));

    // From here every layer's cursor is re-based on the layer-12 cursor; the layer-8 cursor is
    // then nudged by 0.25 before the booster prefab is placed.
    layer_y_cursors.SetAllRelative(layer_y_cursors.l_12, 12);
    layer_y_cursors.AddRelative(3.4f, 12);
    layer_y_cursors.l_8 += 0.25f;

    // Util.Choose picks one of the two booster panel prefabs for this run.
    AddPrefab(Resources.Load(Util.Choose(new string[] {"prefabs/panels/boost/left_double_boosters_0", "prefabs/panels/boost/right_double_boosters_0"})) as GameObject, LayerToLayerTransform(8, 0, layer_y_cursors.l_8));

    // AddClouds sets only the layer-8 padding, so after Add the following SetAllRelative re-bases
    // the other layers on layer 8.
    var clouds_offsets = AddClouds(layer_y_cursors, 3.4f * Random.Range(45.0f, 50.0f));
    layer_y_cursors.Add(clouds_offsets);
    layer_y_cursors.SetAllRelative(layer_y_cursors.l_8, 8);

    AddObject(WorldObjectFactory.MakeSimple(0, layer_y_cursors.l_10, 10, "clouds-atmosphere_transition_0", -6, "Default"));
    AddObject(WorldObjectFactory.MakeSimple(0, layer_y_cursors.l_9, 9, "clouds-atmosphere_transition_1", 1, "Default"));
    AddObject(WorldObjectFactory.MakeSimple(0, layer_y_cursors.l_8, 8, "clouds-atmosphere_transition_2", 8, "Default"));

    // Each pass draws a new Random.Range(4, 8) in the condition (int overload, 4 to 7). The loop
    // always runs at least 4 times and at most 7, and each extra panel needs a fresh draw above
    // the current i.
    layer_y_cursors.AddRelative(3.2f, 0);
    layer_y_cursors.l_12 -= 3.0f * wupp;

    for(int i = 0; i < Random.Range(4, 8); ++i) {
      AddObject(WorldObjectFactory.MakeSimple(0, layer_y_cursors.l_12, 12, "atmosphere_bg", -7, "Default"));
      layer_y_cursors.AddRelative(3.4f - 3.0f * wupp, 12);
    }

    AddObject(WorldObjectFactory.MakeSimple(0, LayerToLayerTransform(12, 11, layer_y_cursors.l_12), 11, "atmosphere-space_transition_0", -9, "Default"));
    AddObject(WorldObjectFactory.MakeSimple(0, LayerToLayerTransform(12, 10, layer_y_cursors.l_12), 10, "atmosphere-space_transition_1", -8, "Default"));
    AddObject(WorldObjectFactory.MakeSimple(0, layer_y_cursors.l_12, 12, "atmosphere-space_transition_2", -6, "Default"));
    AddObject(WorldObjectFactory.MakeSimple(0, layer_y_cursors.l_12, 12, "atmosphere-space_transition", -5, "Default"));

    // The checkpoint sits 0.85 below the atmosphere top on layer 10.
    AddObject(WorldObjectFactory.MakeCheckpoint(0, LayerToLayerTransform(12, 10, layer_y_cursors.l_12) - 0.85f, false, "TOP O' THE WORLD", 500));
    layer_y_cursors.AddRelative(1.25f, 12);


    // Each later region follows this pattern: pick a random height, add the background panels,
    // scatter prefabs on a copy of the cursors shifted up by a fixed amount on layer 0, then
    // advance the main cursors by the returned offsets.
    var space_height = 3.4f * Random.Range(35.0f, 40.0f);
    var space_offsets = AddSpace(layer_y_cursors, space_height);
    var space_hcursor_offsets = Util.DeepCopy(layer_y_cursors);
    space_hcursor_offsets.AddRelative(23.800001f, 0);
    // The prefab space is the section height minus a fixed margin, so FillWithFabs stops before
    // the top of the section.
    FillWithFabs(space_hcursor_offsets, space_height - 24.650002f, 1.0f, new string[] {
      "prefabs/panels/boost/right_single_booster_0",
      "prefabs/panels/boost/right_single_booster_1",
      "prefabs/panels/boost/horizontal_double_boosters_0"
    });
    layer_y_cursors.Add(space_offsets);


    // The moon transition is placed one panel (3.4) below the layer-12 cursor, measured on layer
    // 10. The cursors are then re-based just above it, so the moon panels start at its top edge,
    // minus 2 * wupp of overlap.
    AddObject(WorldObjectFactory.MakeSimple(0, LayerToLayerTransform(12, 10, layer_y_cursors.l_12 - 3.4f), 10, "moon_transition", 0, "Default"));
    layer_y_cursors.SetAllRelative(LayerToLayerTransform(12, 10, layer_y_cursors.l_12 - 3.4f) + 3.4f - 2 * wupp, 10);
    // Marks a layer-0 height half a panel below the moon's starting cursor; GetMarker("moon")
    // returns it.
    markers["moon"] = layer_y_cursors.l_0 - 1.7f;

    var moon_height = 3.4f * Random.Range(60.0f, 70.0f);
    var moon_offsets = AddMoon(layer_y_cursors, moon_height);
    var moon_hcursors_offsets = Util.DeepCopy(layer_y_cursors);
    moon_hcursors_offsets.AddRelative(23.800001f, 0);
    FillWithBoostsAndGems(moon_hcursors_offsets, moon_height - 24.650002f, 1.0f, 1.0f, 
      new string[] {"prefabs/panels/boost/left_double_boosters_0", "prefabs/panels/boost/right_double_boosters_0"},
      new string[] {"prefabs/panels/gems/left_double_gem_stripe_0", "prefabs/panels/gems/center_double_gem_stripe_0", "prefabs/panels/gems/right_single_gem_stripe_0"}
    );
    layer_y_cursors.Add(moon_offsets);

    AddObject(WorldObjectFactory.MakeSimple(0, layer_y_cursors.l_10 - 2 * wupp, 10, "moon-space_transition_moon_topcap", 1, "Default"));
    AddObject(WorldObjectFactory.MakeSimple(0, LayerToLayerTransform(10, 12, layer_y_cursors.l_10), 12, "moon-space_transition_earth", 0, "Default"));
    AddObject(WorldObjectFactory.MakeCheckpoint(0, layer_y_cursors.l_10 - 0.85f, false, "PALE BLUE DOT", 1000));

    layer_y_cursors.SetAllRelative(layer_y_cursors.l_10, 10);

    // This uses the int overload of Random.Range, so the multiplier is a whole number from 80 to
    // 89 before being scaled by 3.4.
    var space_height_2 = 3.4f * Random.Range(80, 90);
    var space_offsets_2 = AddSpace(layer_y_cursors, space_height_2);
    var space_hcursor_offsets_2 = Util.DeepCopy(layer_y_cursors);
    space_hcursor_offsets_2.AddRelative(23.800001f, 0);
    // The available space is the layer-12 extent of this space section, less one panel, converted
    // to layer 0, minus the same offset the copied cursors were shifted by.
    FillWithBoostsAndGems(space_hcursor_offsets_2, LayerToLayerTransform(12, 0, space_offsets_2.l_12 - 3.4f) - 23.800001f, 1.0f, 1.0f,
      new string[] {
        "prefabs/panels/boost/center_single_booster_0",
        "prefabs/panels/boost/right_double_boosters_0",
        "prefabs/panels/boost/left_double_boosters_0"
      },
      new string[] {
        "prefabs/panels/gems/center_x_gems_0",
        "prefabs/panels/gems/right_double_gem_stripe_0",
        "prefabs/panels/gems/left_single_gem_stripe_0"
      }
    );
    layer_y_cursors.Add(space_offsets_2);
    layer_y_cursors.SetAllRelative(LayerToLayerTransform(12, 10, layer_y_cursors.l_12 - 3.4f), 10);

    var mars_height = 3.4f * Random.Range(110.0f, 130.0f);
    // The mars definition includes a second checkpoint; sprite index 0 is marked unique, so
    // AddSimplePlanet shows "mars_0" at most once.
    var mars_planet_def = new SimplePlanetDef("mars", 5, "THEY ARE ANCIENT", 2000, "AND THEY ARE WATCHING", 2000, Random.Range(-0.2f, -0.4f), Vector3.zero, Random.Range(0.3f, 0.5f), null); 
    mars_planet_def.unique_sprite_indices.Add(0);
    var mars_offsets = AddSimplePlanet(layer_y_cursors, mars_height, mars_planet_def);
    var mars_hcursor_offsets = Util.DeepCopy(layer_y_cursors);
    mars_hcursor_offsets.AddRelative(23.800001f, 0);
    FillWithBoostsAndGems(mars_hcursor_offsets, mars_height - 24.650002f, 2.0f, 1.0f,
      new string[] {
        "prefabs/panels/boost/center_double_boosters_0",
        "prefabs/panels/boost/left_double_boosters_1",
        "prefabs/panels/boost/right_diagonal_boosters_0"
      },
      new string[] {
        "prefabs/panels/gems/center_x_gems_0",
        "prefabs/panels/gems/center_triple_gem_stripe_0",
        "prefabs/panels/gems/center_double_gem_stripe_0"
      }
    );
    // AddSimplePlanet returns only how far it advanced on layer 10, so the next section is based
    // on the planet's start height plus that advance.
    layer_y_cursors.SetAllRelative(mars_offsets.l_10 + layer_y_cursors.l_10, 10);

    var asteroid_belt_height = 3.4f * Random.Range(100.0f, 120.0f);
    var asteroid_belt_space_offsets = AddSpace(layer_y_cursors, asteroid_belt_height, true);
    // The height of one layer-10 panel, expressed on layer 7, where the asteroids live.
    var asteroid_belt_asteroid_height = LayerToLayerTransform(10, 7, 3.4f);
    // Asteroids get the space section's layer-12 height converted to layer 7, minus one
    // panel-height margin at each end.
    var asteroid_belt_available_asteroid_space = LayerToLayerTransform(12, 7, asteroid_belt_space_offsets.l_12) - asteroid_belt_asteroid_height * 2;
    var asteroid_belt_hcursor_offsets = Util.DeepCopy(layer_y_cursors);
    // Both asteroid and prefab filling start one margin above the section bottom on layer 7.
    asteroid_belt_hcursor_offsets.AddRelative(asteroid_belt_asteroid_height, 7);
    FillWithAsteroids(asteroid_belt_hcursor_offsets, asteroid_belt_available_asteroid_space, 7.0f);
    FillWithBoostsAndGems(asteroid_belt_hcursor_offsets, LayerToLayerTransform(7, 0, asteroid_belt_available_asteroid_space), 2.0f, 1.0f, 
      new string[] {
        "prefabs/panels/boost/center_triple_boosters_0", 
        "prefabs/panels/boost/left_triangle_boosters_1", 
        "prefabs/panels/boost/left_triangle_boosters_0"
      },
      new string[] {
        "prefabs/panels/gems/center_x_gems_0",
        "prefabs/panels/gems/center_triple_gem_stripe_1",
        "prefabs/panels/gems/right_double_gem_stripe_0"
      }
    );
    layer_y_cursors.Add(asteroid_belt_space_offsets);
    layer_y_cursors.SetAllRelative(LayerToLayerTransform(12, 10, layer_y_cursors.l_12 - 3.4f), 10);

    var jupiter_height = 3.4f * Random.Range(100.0f, 110.0f);
    // Jupiter has no second checkpoint (empty name), so AddSimplePlanet skips it.
    var jupiter_offsets = AddSimplePlanet(layer_y_cursors, jupiter_height, new SimplePlanetDef("jupiter", 5, "JUPITER POOPITER", 2500, string.Empty, 0, 0.0f, new Vector3(-0.4f, 0.4f, 0.85f), 0.0f, null)); 
    var jupiter_hcursor_offsets = Util.DeepCopy(layer_y_cursors);
    jupiter_hcursor_offsets.AddRelative(23.800001f, 0);
    FillWithFabs(jupiter_hcursor_offsets, jupiter_height - 23.800001f, 2.0f, new string[] {
      "prefabs/panels/boost/right_triangle_boosters_0",
      "prefabs/panels/boost/center_triangle_boosters_0",
                "prefabs/panels/boost/center_triangle_boosters_1",
      "prefabs/panels/boost/center_double_boosters_0"
    });
    layer_y_cursors.SetAllRelative(jupiter_offsets.l_10 + layer_y_cursors.l_10, 10);

    var space_height_4 = 3.4f * Random.Range(30.0f, 40.0f);
    var space_offsets_4 = AddSpace(layer_y_cursors, space_height_4);
    var space_hcursor_offsets_4 = Util.DeepCopy(layer_y_cursors);
    space_hcursor_offsets_4.AddRelative(23.800001f, 0);
    FillWithFabs(space_hcursor_offsets_4, LayerToLayerTransform(12, 0, space_offsets_4.l_12 - 3.4f) - 23.800001f, 3.0f, new string[] {
      "prefabs/panels/gems/left_single_gem_stripe_0",
      "prefabs/panels/gems/left_wow_gems_0",
      "prefabs/panels/gems/center_triple_gem_stripe_1"
    });
    layer_y_cursors.Add(space_offsets_4);
    layer_y_cursors.SetAllRelative(LayerToLayerTransform(12, 10, layer_y_cursors.l_12 - 3.4f), 10);

    var europa_height = 3.4f * Random.Range(50.0f, 60.0f);
    var europa_offsets = AddSimplePlanet(layer_y_cursors, europa_height, new SimplePlanetDef("europa", 5, "LACTOSE OVERDOSE", 2500, string.Empty, 0));
    var europa_hcursor_offsets = Util.DeepCopy(layer_y_cursors);
    europa_hcursor_offsets.AddRelative(23.800001f, 0);
    FillWithFabs(europa_hcursor_offsets, LayerToLayerTransform(10, 0, europa_offsets.l_10) - 23.800001f, 1.0f, new string[] {
        "prefabs/panels/boost/horizontal_double_boosters_0",
        "prefabs/panels/boost/right_single_booster_0",
        "prefabs/panels/boost/left_single_booster_0"
      }
    );
    layer_y_cursors.SetAllRelative(europa_offsets.l_10 + layer_y_cursors.l_10, 10);

    var space_height_5 = 3.4f * Random.Range(100.0f, 120.0f);
    var space_offsets_5 = AddSpace(layer_y_cursors, space_height_5);
    var space_hcursor_offsets_5 = Util.DeepCopy(layer_y_cursors);
    space_hcursor_offsets_5.AddRelative(23.800001f, 0);
    FillWithBoostsAndGems(space_hcursor_offsets_5, LayerToLayerTransform(12, 0, space_offsets_5.l_12 - 3.4f) - 23.800001f, 1.0f, 1.0f, 
      new string[] {
        "prefabs/panels/boost/right_triangle_boosters_0",
        "prefabs/panels/boost/right_triple_diagonal_boosters_0"
      }, 
      new string[] {
        "prefabs/panels/gems/center_triple_gem_stripe_0",
                  "prefabs/panels/gems/center_triple_gem_stripe_1",
        "prefabs/panels/gems/center_double_gem_stripe_0",
        "prefabs/panels/gems/center_x_gems_0"
      }
    );
    layer_y_cursors.Add(space_offsets_5);
    layer_y_cursors.SetAllRelative(LayerToLayerTransform(12, 10, layer_y_cursors.l_12 - 3.4f), 10);
    // The layer-0 height where saturn begins; GetMarker("saturn") returns it.
    markers["saturn"] = LayerToLayerTransform(12, 0, layer_y_cursors.l_12);

    var saturn_height = 3.4f * Random.Range(130.0f, 140.0f);
    // Rings are placed on layer 9 at the planet's start here, and again at its end after the
    // panels.
    AddObject(new WorldObject(new Vector2(0, LayerToLayerTransform(12, 9, layer_y_cursors.l_12)), "saturn_rings", 9));

    var saturn_planet_def = new SimplePlanetDef("saturn", 11, "THE RING PROTECTS", 2500, "WE HOPE YOU ENJOYED YOUR STAY", 2500, 0.25f, new Vector3(-0.5f, 0.5f, 1.0f), 0, null);
    // Sprite index 2 is unique, so "saturn_2" appears at most once among the panels.
    saturn_planet_def.unique_sprite_indices.AddRange(new int[] {2});
    var saturn_offsets = AddSimplePlanet(layer_y_cursors, saturn_height, saturn_planet_def);
    var saturn_hcursor_offsets = Util.DeepCopy(layer_y_cursors);
    saturn_hcursor_offsets.AddRelative(23.800001f, 0);
    FillWithBoostsAndGems(saturn_hcursor_offsets, saturn_height - 23.800001f, 2.0f, 1.0f,
      new string[] {
        "prefabs/panels/boost/center_triple_boosters_0",
        "prefabs/panels/boost/left_triple_boosters_0",
        "prefabs/panels/boost/right_triple_boosters_0",
        "prefabs/panels/boost/right_diagonal_boosters_0",
        "prefabs/panels/boost/left_triangle_boosters_0",
        "prefabs/panels/boost/right_triangle_boosters_0"
      },
      new string[] {
        "prefabs/panels/gems/center_triple_gem_stripe_0",
        "prefabs/panels/gems/center_yoyo_gems_0",
        "prefabs/panels/gems/center_x_gems_0",
      }
    );
    layer_y_cursors.SetAllRelative(saturn_offsets.l_10 + layer_y_cursors.l_10, 10);
    AddObject(new WorldObject(new Vector2(0, LayerToLayerTransform(12, 9, layer_y_cursors.l_12)), "saturn_rings", 9));

    var asteroid_belt_height_2 = 3.4f * Random.Range(90.0f, 100.0f);
    var asteroid_belt_space_offsets_2 = AddSpace(layer_y_cursors, asteroid_belt_height_2, true);
    var asteroid_belt_available_asteroid_space_2 = LayerToLayerTransform(12, 7, asteroid_belt_space_offsets_2.l_12) - asteroid_belt_asteroid_height * 2;
    var asteroid_belt_hcursor_offsets_2 = Util.DeepCopy(layer_y_cursors);
    asteroid_belt_hcursor_offsets_2.AddRelative(asteroid_belt_asteroid_height, 7);
    FillWithAsteroids(asteroid_belt_hcursor_offsets_2, asteroid_belt_available_asteroid_space_2, 7.0f);
    FillWithBoostsAndGems(asteroid_belt_hcursor_offsets_2, LayerToLayerTransform(7, 0, asteroid_belt_available_asteroid_space_2), 2.0f, 1.0f, 
      new string[] {
        "prefabs/panels/boost/left_triangle_boosters_0",
        "prefabs/panels/boost/right_triple_diagonal_boosters_0",
        "prefabs/panels/boost/center_triple_boosters_0",
        "prefabs/panels/boost/center_triangle_boosters_1"
      }, 
      new string[] {
        "prefabs/panels/gems/center_triple_gem_stripe_0", 
        "prefabs/panels/gems/center_x_gems_0", 
        "prefabs/panels/gems/left_wow_gems_0"
      }
    );
    layer_y_cursors.Add(asteroid_belt_space_offsets_2);
    layer_y_cursors.SetAllRelative(LayerToLayerTransform(12, 10, layer_y_cursors.l_12 - 3.4f), 10);

    var neptune_height = 3.4f * Random.Range(160.0f, 170.0f);
    // Passing null for the slide parameters makes the checkpoint a plain non-sliding one, as long
    // as the definition turns null into Vector3.zero, which AddSimplePlanet tests for.
    var neptune_offsets = AddSimplePlanet(layer_y_cursors, neptune_height, new SimplePlanetDef("neptune", 5, "THE FINAL STRETCH", 3500, string.Empty, 0, 0.0f, null, 0.0f, null));
    var neptune_hcursor_offsets = Util.DeepCopy(layer_y_cursors);
    neptune_hcursor_offsets.AddRelative(23.800001f, 0);
    FillWithBoostsAndGems(neptune_hcursor_offsets, neptune_height - 23.800001f, 3.0f, 2.0f, new string[] {
        "prefabs/panels/boost/center_triple_boosters_0",
        "prefabs/panels/boost/left_single_booster_0",
        "prefabs/panels/boost/right_triple_diagonal_boosters_0",
        "prefabs/panels/boost/right_double_boosters_0"
      }, new string[] {
        "prefabs/panels/gems/center_triple_gem_stripe_1",
        "prefabs/panels/gems/center_x_gems_0",
        "prefabs/panels/gems/left_wow_gems_0",
        "prefabs/panels/gems/center_yoyo_gems_0"
      }
    );

    layer_y_cursors.SetAllRelative(neptune_offsets.l_10 + layer_y_cursors.l_10, 10);
    // The portal goes at the top of the neptune section on layer 10.
    AddObject(new WorldObject(new Vector2(0, layer_y_cursors.l_10), "void_portal", 10));
    
    // Main world objects were added above.
    AddSpace(layer_y_cursors, 50.0f);

    // Sorting is required by UpdateLayer. Without ascending y, its early break after the first
    // out-of-window record would skip records that are still in range.
    foreach(var layer_list in layer_objects) {
      layer_list.Sort(delegate(WorldObject a, WorldObject b) {
        if(a.position.y > b.position.y) return 1;
        else if(a.position.y < b.position.y) return -1;
        else return 0;
      });
    }
  }

  /// <summary>
  /// Builds the alternate world from a given layer-0 height: one active checkpoint, fixed animated
  /// backgrounds and 1000 cats. Unlike Generate, it does not sort the layers.
  /// </summary>
  public void GenerateVoid(float world_y_offset = 0.0f) {
    Clear();
    world_id = WorldID.VOID;

    var cursors = LayerHeights.Create();
    // Re-bases every layer cursor from the layer-0 offset.
    cursors.SetAllRelative(world_y_offset, 0);

    // Passing true makes this the only checkpoint that starts active.
    AddObject(WorldObjectFactory.MakeCheckpoint(0, cursors.l_10, true, string.Empty, 0));
    AddObject(WorldObjectFactory.MakeAnimated(0, cursors.l_12, 12, "void_illuminati_stars", 0, "bg"));
    // Layer 13 has multiplier 1.0, so UpdateLayer computes its screen height as 0 + observer y.
    // Its relative height is then always 0, so these records stay inside the window and move with
    // the observer.
    AddObject(WorldObjectFactory.MakeAnimated(0, 0, 13, "void_sides", 1, "bg"));
    AddObject(WorldObjectFactory.MakeAnimated(0, 0, 13, "void_dust", 3, "bg"));

    // The first cat starts below the offset by 0.5 layer-11 units converted to layer 0: 0.5 / (1 −
    // 0.83) ≈ 2.94.
    var y_cursor_offset = world_y_offset - LayerToLayerTransform(11, 0, 0.5f);  

    var cat_controllers = new string[] {
      "void_gray_cat_cw",
      "void_gray_cat_ccw",
      "void_siamese_cat_cw",
      "void_siamese_cat_ccw",
      "void_black_cat_cw",
      "void_black_cat_ccw"
    };
    for(int i = 0; i < 1000; ++i) {
      // Six controllers cycle in blocks of six. Each block is reshuffled at its start, so cats
      // 0–5, 6–11 and so on each use every controller once, in random order.
      var cat_position_idx = i % cat_controllers.Length;

      if(cat_position_idx == 0) {
        Util.Shuffle(cat_controllers);
      }

      // Each cat picks layer 11, 9 or 7. Its y is converted from layer 0 into that layer, so all
      // cats keep the same layer-0 spacing whatever their layer.
      var cat_parallax_layer = Util.Choose(new int[] { 11, 9, 7 });

      // Sorting depth follows the layer: 11→0, 9→1, 7→2. A nearer layer (smaller multiplier) draws
      // on top.
      AddObject(WorldObjectFactory.MakeAnimated(Random.Range(-0.75f, 0.75f), LayerToLayerTransform(0, cat_parallax_layer, y_cursor_offset), 
        cat_parallax_layer, 
        cat_controllers[cat_position_idx],
        (cat_parallax_layer == 11) ? 0 :
        (cat_parallax_layer == 9) ? 1 :
        (cat_parallax_layer == 7) ? 2 : -1
        , "bg"));
      // Cats are spaced 1 to 1.5 layer-0 units apart, so 1000 cats span roughly 1000–1500 units
      // above the start.
      y_cursor_offset += Random.Range(1.0f, 1.5f);
    }
  }

  /// <summary>
  /// Any y velocity below zero counts as DOWN; zero or positive counts as UP.
  /// </summary>
  public void Update() {
    var travel_dir = Direction.UP;
    if(observer.GetComponent<InferredVelocity>().GetInferredVelocity().y < 0.0f) {
      travel_dir = Direction.DOWN;
    }
    // On a direction change every layer cursor is reset to -1, so the next UpdateLayer scans from
    // the end of each list that faces the new direction instead of continuing from the old
    // position.
    if(travel_dir != last_travel_dir) {
      last_travel_dir = travel_dir;
      for(int i = 0; i < last_loaded_idxs.Count; ++i) {
        last_loaded_idxs[i] = -1;
      }
    }

    SyncInDirection(travel_dir);

    // Slide the slidable paddles.
    for(int i = 0; i < checkpoints.Count; ++i) {
      // The checkpoint data is read, changed and then written back to checkpoints[i].data, so the
      // change is kept on the record.
      var data = (CheckpointData)checkpoints[i].data;
      if(!data.is_slider) continue;

      var parms = data.slide_parms; // x = min, y = max, z = period
      var half_width = (parms.y - parms.x) / 2.0f;

      // paddle_x swings between min and max around their midpoint; z multiplies real time inside
      // the sine. For example, with min −0.5 and max 0.5, half_width is 0.5 and paddle_x moves
      // over [−0.5, 0.5].
      data.paddle_x = parms.x + half_width + half_width * Mathf.Sin(Time.realtimeSinceStartup * parms.z);
      checkpoints[i].data = data;
    }

    if(world_id == WorldID.VOID) {
      // Time.time % 0.75 loops every 0.75 s and only reaches the 0 to 0.75 part of the gradient's
      // 0–1 range.
      cam.backgroundColor = void_bg_gradient.Evaluate(Time.time % 0.75f);
    }
  }

  // Algorithm: Keep a window of objects in front of the observer. So keep track of the last_loaded_idx. Just 
  // iterate from there until we satisfy all of the invariants (not dead or not exist, exist in world and in the observable space).
  // Next, check the incorrectly loaded items. Killing or despawn them appropriately.
  public void SyncInDirection(Direction dir) {
    // Runs every layer in index order with the same direction each frame.
    for(int i = 0; i < layer_objects.Count; ++i) {
      UpdateLayer(i, dir);
    }
  }

  /// <summary>
  /// Spawn pass first, then a cleanup pass. Layer positions are multiplied by the root's x scale to
  /// get world units.
  /// </summary>
  void UpdateLayer(int layer_idx, Direction travel_dir) {
    var layer_list = layer_objects[layer_idx];
    var scale = root_go.transform.lossyScale.x;

    // Figure out where we should start a search from. This lets us leverage the sorted ordering of the world objects and criteria.
    var id_inc = (travel_dir == Direction.UP) ? 1 : -1;
    int last_idx = last_loaded_idxs[layer_idx];
    // With a cursor, scanning resumes one step past the last spawned index in the travel
    // direction. Otherwise it starts at index 0 going up, or at the last index going down.
    int idx = (last_idx != -1) ? last_idx + id_inc : (travel_dir == Direction.UP) ? 0 : layer_list.Count - 1;

    // Check for items that need to be made to exist.
    for(int k = idx; k >= 0 && k < layer_list.Count; k += id_inc) {
      var wo = layer_list[k];
      // Records that already have an active object, or that have been killed, are passed over but
      // do not stop the scan.
      if((wo.go != null && wo.go.activeInHierarchy) || !wo.is_alive) continue;

      var mult = parallax_multipliers[layer_idx];
      var layer_parallax_offset = mult * observer.transform.position.y;
      // Screen height is the layer y scaled to world units plus multiplier × observer y, so a
      // layer with multiplier m scrolls at (1 − m) of the observer's speed. Layer 0 moves fully
      // and layer 13 is fixed to the observer.
      var proper_screen_height = (wo.position.y * scale) + layer_parallax_offset;
      var relative_height_to_screen = proper_screen_height - observer.transform.position.y; // Observer sits at 0.5 in Y.

      // Do existential checks on the object.
      // Is in range checks.
      if(!(travel_dir == Direction.UP && relative_height_to_screen >= -visible_height && relative_height_to_screen <= visible_height * 3.0f) && 
         !(travel_dir == Direction.DOWN && relative_height_to_screen <= visible_height && relative_height_to_screen >= -visible_height * 3.0f)) {
        // Item is not in our observable "window", so we can break backing out to our "cache" of things.
        if(last_loaded_idxs[layer_idx] != -1) break;
        // Before anything has spawned on this layer (cursor −1), out-of-window records are skipped
        // so the scan can reach the window. Once something has spawned, the first out-of-window
        // record ends the scan, since sorting puts the rest further away.
        continue;
      }

      // It is in our observable "window", so we can spawn it (capacity policy mods here).
      var prefab_path = wo.prefab_path;
      // The prefab is found by matching its name to the record's prefab_path string.
      var ngo = LeanPool.Spawn(prefabs.Find(delegate(GameObject candidate) {
        return candidate.name == prefab_path;
      }));

      // Initialize the object parameters (position/scale/rotations/data)
      ngo.transform.SetParent(transform, false);

      // Compensates for how far the observer has moved from the Parallax component's home
      // position, in layer units, scaled by this layer's multiplier.
      var spawn_at_observer_height_relative = (observer.transform.position.y - ngo.GetComponent<Parallax>().observer_home.y) / scale;
      ngo.transform.localPosition = new Vector3(wo.position.x, wo.position.y + spawn_at_observer_height_relative * mult, transform.position.z); // NOTE: Factoring out the multiplier didn't work here...
      ngo.GetComponent<Parallax>().observer = observer.transform;
      ngo.GetComponent<Parallax>().multiplier = mult;
      ngo.GetComponent<Parallax>().layer_position = new Vector2(wo.position.x, wo.position.y) * scale;
      ngo.GetComponent<Parallax>().Reset();

      // The record and the GameObject reference each other, which lets KillWorldObject(GameObject)
      // and DestroyWorldObject map back to the record.
      wo.go = ngo;
      ngo.GetComponent<WorldObjectRef>().wo = wo;
      ngo.GetComponent<WorldObjectRef>().world = this;

      // The per-type setup casts wo.data to the parameter type that belongs to that prefab path.
      if(wo.prefab_path == "simple_world_object") {
        var data = (SimpleSpawnParams)wo.data;
        var sprite_name = data.sprite_name;
        var sr = ngo.GetComponent<SpriteRenderer>();
        sr.sprite = sprites.Find(delegate(Sprite sprite) {
          return sprite.name == sprite_name;
        });
        sr.sortingOrder = data.depth;
        sr.sortingLayerName = data.group;
      }
      else if(wo.prefab_path == "animated_world_object") {
        var data = (AnimatedSpawnParams)wo.data;
        var anim = ngo.GetComponent<Animator>();
        anim.runtimeAnimatorController = root_go.GetComponent<RuntimeAnimatorControllerProvider>().Get(data.controller_name);
        var sr = ngo.GetComponent<SpriteRenderer>();
        sr.sortingOrder = data.depth;
        sr.sortingLayerName = data.group;
      }
      else if(wo.prefab_path == "booster") {
        ngo.GetComponent<Booster>().Reset();
      }
      else if(wo.prefab_path == "checkpoint") {
        var data = (CheckpointData)wo.data;
        ngo.GetComponent<Checkpoint>().Reset();
        ngo.GetComponent<Checkpoint>().Init(play_screen);
        ngo.GetComponent<Checkpoint>().SetActive(data.is_active);
        ngo.GetComponent<Checkpoint>().trick = new Trick(data.trick_name, data.trick_value);
        ngo.GetComponent<Checkpoint>().GetPaddle().GetComponent<CircularYoyoCollider>().Reset();
      }

      // Any spawned object that has a CircularYoyoCollider has it reset, as well as the checkpoint
      // paddle reset above.
      if(ngo.GetComponent<CircularYoyoCollider>() != null) {
        ngo.GetComponent<CircularYoyoCollider>().Reset();
      }

      // Dictionary.Add needs index k not to be present yet; the cursor then points at this record
      // so the next frame resumes after it.
      extant_layer_objects[layer_idx].Add(k, ngo);
      last_loaded_idxs[layer_idx] = k;
    }

    // Check for objects that do not exist anymore or are dead. And then remove them from our known "alive" records.
    var it = extant_layer_objects[layer_idx].GetEnumerator();
    to_kill.Clear();
    to_despawn.Clear();

    while(it.MoveNext()) {
      var pair = it.Current;

      // A pooled object deactivated elsewhere shows up here and is treated as dead.
      if(pair.Value == null || !pair.Value.activeInHierarchy) {
        to_kill.Add(pair.Key);
        continue;
      }

      var go = pair.Value;

      var go_screen_height = go.transform.position.y;
      var relative_height_to_screen = go_screen_height - observer.transform.position.y;

      // Going up, "behind" means below the observer; going down, it means above.
      var is_behind = (travel_dir == Direction.UP && relative_height_to_screen < 0.0f) || (travel_dir == Direction.DOWN && relative_height_to_screen > 0.0f);

      // The 3.5 × threshold is wider than the 3 × look-ahead, so an object does not despawn as
      // soon as it leaves the window. For example, with visible_height 10 going up, a record 36
      // below is despawned, while one 25 above would have been spawned.
      if(is_behind && Mathf.Abs(relative_height_to_screen) > visible_height * 3.5f) {
        to_despawn.Add(pair.Key);
      }
    }

    // Keys were collected first and removed here, because removing from a dictionary while
    // enumerating it would break the enumerator.
    for(int i = 0; i < to_kill.Count; ++i) {
      KillWorldObject(layer_idx, to_kill[i]);
    }
    for(int i = 0; i < to_despawn.Count; ++i) {
      DespawnWorldObject(layer_idx, to_despawn[i]);
    }
  }

  // x = index of minimum cell, y = index of maximum cell.
  public List<Vector2> FindCellsInRadius(Vector2 pos, float r) {
    // Returns one (min, max) cell-index pair per layer. Both ends of the layer-0 range [pos.y − r,
    // pos.y + r] are converted into each layer's units before binning.
    var candidates = new List<Vector2>(layer_objects.Count);

    var pos_max = pos.y + r;
    var pos_min = pos.y - r;

    for(int i = 0; i < layer_objects.Count; ++i) {
      // For example, pos.y 120 and r 10 give cells 2 to 2 on layer 0, but on layer 12 (multiplier
      // 0.84) 110–130 becomes 17.6–20.8, which is cell 0. For layer 13 every height becomes 0.
      var max = LayerToLayerTransform(0, i, pos_max);
      var min = LayerToLayerTransform(0, i, pos_min);

      var minBound = HeightToCellIndex(min);
      var maxBound = HeightToCellIndex(max);
      candidates.Add(new Vector2(minBound, maxBound));
    }

    return candidates;
  }
  /// <summary>
  /// Floors height / cell_height and clamps negatives to cell 0, so a record at y −30 shares cell 0
  /// with y 0–49.9.
  /// </summary>
  public int HeightToCellIndex(float height) { // NOTE: This is layer agnostic, you must transform the height appropriately.
    return Mathf.Max(0, Mathf.FloorToInt(height / cell_height));
  }

  /// <summary>
  /// Scans the candidate cells for each layer, converts each record to layer 0, and keeps those
  /// within r of pos.
  /// </summary>
  public List<WorldObject> FindWorldObjectsInRadius(Vector2 pos, float r) {
    MultiDictionary<float, WorldObject> distances = new MultiDictionary<float, WorldObject>();

    var candidates = FindCellsInRadius(pos, r);
    for(int i = 0; i < candidates.Count; ++i) {
      for(var j = (int)candidates[i][0]; j <= candidates[i][1]; ++j) {
        // An index past the built cells ends this layer's range. An empty cell is skipped.
        if(cells.Count <= i || cells[i].Count <= j) break;
        if(cells[i][j].Count <= 0) continue;

        for(int k = 0; k < cells[i][j].Count; ++k) {
          var wo = cells[i][j][k];
          var wopos = LayerToLayerTransform(i, 0, wo.position);

          // Squared distance is compared against r², which avoids a square root; the same squared
          // value is the dictionary key.
          var distance = (wopos - pos).sqrMagnitude;
          if(distance <= r * r) {
            distances.Add(distance, wo);
          }
        }
      }
    }

    // Returns the Values of the multi-dictionary keyed by squared distance.
    return distances.Values;
  }

  /// <summary>
  /// direction −1 looks only below pos, 1 only above, and 0 in both. Checkpoint positions are
  /// converted to layer 0 before comparing.
  /// </summary>
  public WorldObject FindNearestCheckpoint(Vector2 pos, int direction = -1, bool is_active = true) {
    WorldObject best = null;
    float min = -1.0f;
    foreach(var cp in checkpoints) {
      var data = (CheckpointData)cp.data;
      var layer_pos = LayerToLayerTransform(cp.layer, 0, cp.position);

      if(!data.is_active) continue;
      // Inactive checkpoints and those on the wrong side are skipped. The result is null if
      // nothing qualifies.
      if(!(direction == -1 && layer_pos.y < pos.y || direction == 1 && layer_pos.y > pos.y || direction == 0)) continue;

      var d = Vector2.Distance(layer_pos, pos);
      // min starts at −1 as a "nothing yet" marker, so the first qualifying checkpoint is always
      // taken.
      if(d < min || min == -1.0f) {
        best = cp;
        min = d ;
      }
    }
    return best;
  }

  /// <summary>
  /// Scans from the end of checkpoints, which keeps AddObject's insertion order, and returns the
  /// last active one, or null if none is active.
  /// </summary>
  public WorldObject FindHighestActiveCheckpoint() {
    for(int i = checkpoints.Count - 1; i >= 0; i--) {
      var cp = checkpoints[i];
      var data = (CheckpointData)cp.data;
      if(data.is_active) {
        return cp;
      }
    }
    return null;
  }

  /// <summary>
  /// idx is the index AddObject stored in the checkpoint's data; an out-of-range index throws from
  /// the List indexer.
  /// </summary>
  public WorldObject GetCheckpoint(int idx) {
    return checkpoints[idx];
  }

  /// <summary>
  /// An id that is not in markers throws KeyNotFoundException.
  /// </summary>
  public float GetMarker(string id) {
    return markers[id];
  }

  /// <summary>
  /// Finds the extant entry for this GameObject in any layer, removes it and returns the object to
  /// the pool. The record's go and is_alive are left unchanged.
  /// </summary>
  public void DestroyWorldObject(GameObject go) {
    for(int i = 0; i < extant_layer_objects.Count; ++i) {
      foreach(var kvp in extant_layer_objects[i]) {
        if(kvp.Value == go) {
          extant_layer_objects[i].Remove(kvp.Key);
          // Breaking right after Remove keeps the foreach from advancing an enumerator over a
          // dictionary that has just changed.
          break;
        }
      }
    }

    LeanPool.Despawn(go);
  }

  /// <summary>
  /// Returns the object to the pool and forgets it. The record stays alive, so it can spawn again
  /// when it re-enters the window.
  /// </summary>
  public void DespawnWorldObject(int layer_idx, int wo_id) {
    if(extant_layer_objects[layer_idx].ContainsKey(wo_id)) {
      LeanPool.Despawn(extant_layer_objects[layer_idx][wo_id]);
      extant_layer_objects[layer_idx].Remove(wo_id);
    }
    if(layer_objects[layer_idx].Count > wo_id) {
      // Clearing go lets UpdateLayer treat the record as not spawned.
      layer_objects[layer_idx][wo_id].go = null;
    }
  }

  /// <summary>
  /// Like a despawn, but also marks the record dead, so UpdateLayer skips it until ResurrectPoints.
  /// </summary>
  public void KillWorldObject(int layer_idx, int wo_id) {
    DespawnWorldObject(layer_idx, wo_id);
    if(layer_objects[layer_idx].Count > wo_id) {
      layer_objects[layer_idx][wo_id].is_alive = false;
    }
  }

  public void KillWorldObject(GameObject go) {
    var wo = go.GetComponent<WorldObjectRef>().wo;
    var layer = wo.layer;
    // The index is looked up by reference in the layer list, which is the key used in
    // extant_layer_objects.
    var idx = layer_objects[layer].FindIndex(delegate(WorldObject cand) {
      return cand == wo;
    });
    KillWorldObject(layer, idx);
  }

  /// <summary>
  /// Marks every record alive again. Records that still have an active object are not spawned
  /// twice, because UpdateLayer checks go first.
  /// </summary>
  public void ResurrectPoints() {
    foreach(var layer_list in layer_objects) {
      foreach(var wo in layer_list) {
        wo.is_alive = true;
      }
    }
  }

  /// <summary>
  /// Ground entries are left unchanged; other checkpoints get is_active = false written back into
  /// cp.data.
  /// </summary>
  public void DeactivateCheckpoints() {
    foreach(var cp in checkpoints) {
      var data = (CheckpointData)cp.data;
      if(cp.prefab_path != "ground") {
        data.is_active = false;
        cp.data = data;
      }
    }
  }

  /// <summary>
  /// Replaces the list with 14 fresh −1 cursors, the same as after a direction change.
  /// </summary>
  public void ResetSpawnAlgo() {
    last_loaded_idxs = new List<int>() {-1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1};
  }

  /// <summary>
  /// Converts a height from one layer's units to another through layer 0: y / (1 − m_origin) × (1 −
  /// m_dest), where m is the layer's multiplier. The x value passes through unchanged.
  /// </summary>
  public static Vector2 LayerToLayerTransform(int origin_layer, int dest_layer, Vector2 pos) {
    // For example, 3.4 on layer 12 (0.84) becomes 21.25 on layer 0, which is 3.825 on layer 10
    // (0.82).
    var layer_0_pos = new Vector2(pos.x, pos.y / (1.0f - parallax_multipliers[origin_layer]));
    return new Vector2(layer_0_pos.x, layer_0_pos.y - layer_0_pos.y * parallax_multipliers[dest_layer]);
  }

  /// <summary>
  /// The float form of the same conversion. A destination of layer 13 (multiplier 1.0) always
  /// yields 0.
  /// </summary>
  public static float LayerToLayerTransform(int origin_layer, int dest_layer, float val) {
    var layer_0_val = val / (1.0f - parallax_multipliers[origin_layer]);
    return layer_0_val - layer_0_val * parallax_multipliers[dest_layer];
  }

  /// <summary>
  /// Every generated record passes through here, so the layer lists, the checkpoint registry and
  /// the cell index stay consistent.
  /// </summary>
  private void AddObject(WorldObject wo) {
    layer_objects[wo.layer].Add(wo);
    // Any prefab path containing "checkpoint" or "ground" is registered, and its data gets idx =
    // its position in checkpoints.
    if(wo.prefab_path.Contains("checkpoint") || wo.prefab_path.Contains("ground")) {
      checkpoints.Add(wo);
      var data = (CheckpointData)wo.data;
      data.idx = checkpoints.Count - 1;
      wo.data = data;
    }

    // Binned by the record's own layer-space y, unscaled, which matches the per-layer conversion
    // in FindCellsInRadius.
    int cell_idx = HeightToCellIndex(wo.position.y);
    while(cells[wo.layer].Count <= cell_idx) {
      cells[wo.layer].Add(new List<WorldObject>());
    }
    cells[wo.layer][cell_idx].Add(wo);
  }

  /// <summary>
  /// Empties all records, spawned maps, cells and checkpoints, despawns every child object and
  /// resets the search cursors. markers is not touched.
  /// </summary>
  private void Clear() {
    for(int i = 0; i < layer_objects.Count; ++i) {
      layer_objects[i].Clear();
    }
    for(int i = 0; i < extant_layer_objects.Count; ++i) {
      extant_layer_objects[i].Clear();
    }
    for(int i = 0; i < cells.Count; ++i) {
      cells[i].Clear();
    }
    checkpoints.Clear();
    Util.DespawnAllChildren(this.gameObject);

    ResetSpawnAlgo();
  }

  /// <summary>
  /// Splits a layer-0 distance into whole panels on the given layer, calls fun(panel index, offset)
  /// for each, and returns the layer-space height covered.
  /// </summary>
  private float PanelizedExecOverLayerDistance(int layer, float distance, float panel_height, System.Action<int, float> fun) {
    var scaled_dist = LayerToLayerTransform(0, layer, distance);
    // For example, layer 12 and 136 units gives 136 × 0.16 = 21.76 layer units, so floor(21.76 /
    // 3.4) = 6 panels. A zero or negative distance runs no panels and returns zero or a negative
    // height.
    var num_panels = Mathf.FloorToInt(scaled_dist / panel_height);

    var running_layer_y_offset = 0.0f;
    for(int i = 0; i < num_panels; ++i) {
      fun(i, running_layer_y_offset);
      // Each step is 3 × wupp shorter than a panel, so neighbouring panels overlap. With the 3.4
      // panels above, the offsets are 0, 3.37, 6.74, … and the return value is 6 × 3.37 = 20.22.
      running_layer_y_offset += panel_height - 3 * wupp;
    }
    return num_panels * (panel_height - 3 * wupp);
  }

  /// <summary>
  /// Places fixed ground-level scenery relative to the current cursors and returns offsets for the
  /// caller to Add.
  /// </summary>
  private LayerHeights AddGroundLevel(LayerHeights y_offsets) {
    AddObject(WorldObjectFactory.MakeSimple(0, y_offsets.l_12, 12, "sky_bg", -6, "Default"));
    AddObject(WorldObjectFactory.MakeSimple(-0.977f, y_offsets.l_10 + 0.9f, 10, "cloud_4", 0, "Default"));
    AddObject(WorldObjectFactory.MakeSimple(1.062f, y_offsets.l_10 + 1.0f, 10, "cloud_4", 0, "Default"));
    AddObject(WorldObjectFactory.MakeSimple(0, y_offsets.l_10 - 0.8f, 10, "ground_platform_grass_bg", -2, "Default"));
    AddObject(new WorldObject(new Vector2(0.5f, y_offsets.l_10 - 0.68f), "satellite_dish", 10, null));
    AddObject(WorldObjectFactory.MakeSimple(-0.71f, y_offsets.l_10 - 0.84f, 10, "bush", -1, "Default"));
    AddObject(WorldObjectFactory.MakeSimple(-0.63f, y_offsets.l_10 - 0.91f, 10, "grass_1", 0, "Default"));
    AddObject(WorldObjectFactory.MakeSimple(0.62f, y_offsets.l_10 - 0.93f, 10, "grass_2", 0, "Default"));

    var mountain_y = y_offsets.l_12 - 0.2f;
    AddObject(WorldObjectFactory.MakeSimple(0, mountain_y, 12, "left_mountain", -4, "Default"));
    AddObject(WorldObjectFactory.MakeSimple(0, mountain_y, 12, "right_mountain", -4, "Default"));
    AddObject(WorldObjectFactory.MakeSimple(0, mountain_y - 0.615f, 12, "plains_bg", -3, "Default"));

    // Every layer's offset is set to 0.5 × 6.8 = 3.4.
    var offsets = LayerHeights.Create();
    offsets.SetAll(0.5f * 6.8f);
    return offsets;
  }

  /// <summary>
  /// Fills layer 12 with sky panels and layer 10 with cloud arrangements, and returns the height
  /// used on those two layers only.
  /// </summary>
  private LayerHeights AddSky(LayerHeights y_offsets, float height) {
    var padding = LayerHeights.Create();
    var panel_height = 3.4f;

    padding.l_12 = PanelizedExecOverLayerDistance(12, height, panel_height, delegate(int panel_idx, float layer_y_offset) {
      AddObject(WorldObjectFactory.MakeSimple(0, y_offsets.l_12 + layer_y_offset, 12, "sky_bg", -20, "Default"));
    });

    // The five arrangements 0–4 are shuffled and dealt in order; after the last one in a round,
    // the order is reshuffled.
    var variation_indices = new int[] {0, 1, 2, 3, 4};
    Util.Shuffle(variation_indices);

    padding.l_10 = PanelizedExecOverLayerDistance(10, height, panel_height, delegate(int panel_idx, float layer_y_offset) {
      var variation_idx = panel_idx % variation_indices.Length;
      var variation = variation_indices[variation_idx];

      // Panel 3 always uses arrangement 5 instead of its dealt one.
      if(panel_idx == 3) variation = 5;

      var ls_y_offset = y_offsets.l_10 + layer_y_offset;
      if(variation == 0) {
        AddObject(WorldObjectFactory.MakeSimple(-0.462f, 0.026f + ls_y_offset, 8, "cloud_4", 1, "Default"));
        AddObject(WorldObjectFactory.MakeSimple(0.667f, 1.058f + ls_y_offset, 10, "cloud_2", 1, "Default"));
        AddObject(WorldObjectFactory.MakeSimple(-0.21f, LayerToLayerTransform(8, 12, 0.5f + ls_y_offset), 12, "cloud_flat_6", 0, "Default"));
      }
      else if(variation == 1) {
        AddObject(WorldObjectFactory.MakeSimple(-0.976f, 1 + ls_y_offset, 8, "cloud_4", 1, "Default"));
        AddObject(WorldObjectFactory.MakeSimple(0.657f, 1.058f + ls_y_offset, 10, "cloud_2", 1, "Default"));
        AddObject(WorldObjectFactory.MakeSimple(0.621f, LayerToLayerTransform(8, 12, 1 + ls_y_offset), 12, "cloud_flat_4", 0, "Default"));
      }
      else if(variation == 2) {
        AddObject(WorldObjectFactory.MakeSimple(0.029f, 0.26f + ls_y_offset, 10, "cloud_3", 1, "Default"));
      }
      else if(variation == 3) {
        AddObject(WorldObjectFactory.MakeSimple(0.116f, LayerToLayerTransform(8, 12, 0.85f + ls_y_offset), 12, "cloud_flat_2", 0, "Default"));
        AddObject(WorldObjectFactory.MakeSimple(0.026f, 0.266f + ls_y_offset, 8, "cloud_1", 1, "Default"));
        AddObject(WorldObjectFactory.MakeSimple(-0.423f, -0.417f + ls_y_offset, 8, "cloud_5", 1, "Default"));
      }
      else if(variation == 4) {
        AddPrefab(Resources.Load("prefabs/panels/sky_panel_0") as GameObject, LayerToLayerTransform(10, 0, y_offsets.l_10 + layer_y_offset));
      }
      else if(variation == 5) {
        AddObject(WorldObjectFactory.MakeSimple(1.06f, -0.378f + ls_y_offset, 10, "cloud_3", 1, "Default"));
        AddObject(WorldObjectFactory.MakeSimple(-0.752f, 1.028f + ls_y_offset, 8, "cloud_sun", 1, "Default"));
      }

      // The round-end check uses the dealt position, so the reshuffle still happens when panel 3's
      // arrangement was replaced.
      if(variation_idx >= variation_indices.Length - 1) {
        Util.Shuffle(variation_indices);
      }
    });

    return padding;
  }

  /// <summary>
  /// Stacks random cloud panels on layer 8. The returned padding is pulled back 0.25, which cancels
  /// the 0.25 Generate added to the layer-8 cursor before this call.
  /// </summary>
  private LayerHeights AddClouds(LayerHeights y_offsets, float height) {
    var padding = LayerHeights.Create();
    var panel_height = 3.4f;
    padding.l_8 = PanelizedExecOverLayerDistance(8, height, panel_height, delegate(int panel_idx, float layer_y_offset) {
      // Random.value covers 0 to 1, so the floor of its product with 4.99 is 0–4, giving names
      // clouds_0 to clouds_4.
      var name = "clouds_" + Mathf.FloorToInt(Random.value * 4.99f);
      AddObject(WorldObjectFactory.MakeSimple(0, y_offsets.l_8 + layer_y_offset, 8, name, 7, "Default"));
    });
    padding.l_8 -= 0.25f;
    return padding;
  }

  /// <summary>
  /// Adds starfield panels on layers 12, 11, 10, 8 and 7 for the same layer-0 distance, and returns
  /// the height used on each. Asteroid-belt mode adds bottom and top belt panels on layers 10 and
  /// 8.
  /// </summary>
  private LayerHeights AddSpace(LayerHeights y_offsets, float distance, bool is_asteroid_belt = false) {
    var padding = LayerHeights.Create();
    var panel_height = 3.4f;

    padding.l_12 = PanelizedExecOverLayerDistance(12, distance, panel_height, delegate(int panel_idx, float layer_y_offset) {
      AddObject(WorldObjectFactory.MakeSimple(0, y_offsets.l_12 + layer_y_offset, 12, "space_bg", -10, "Default"));
      var pick = Util.Choose(new string[] {"stars_bg_0", "stars_bg_1", "stars_bg_2"});
      AddObject(WorldObjectFactory.MakeSimple(0, y_offsets.l_12 + layer_y_offset, 12, pick, -9, "Default"));
    });

    // The layer-12 coverage, converted back to layer 0, sizes the layer-7 dust so it matches the
    // background panels actually placed.
    var layer_0_height = LayerToLayerTransform(12, 0, padding.l_12);
    padding.l_11 = PanelizedExecOverLayerDistance(11, distance, panel_height, delegate(int panel_idx, float layer_y_offset) {
      var choice = Util.Choose(new string[] {"star_pink_flicker", "star_blue_flicker", "star_red_flicker"});
      AddObject(WorldObjectFactory.MakeAnimated(Random.Range(-0.89f, 0.89f), y_offsets.l_11 + layer_y_offset, 11, choice, -8, "Default"));
    });

    padding.l_10 = PanelizedExecOverLayerDistance(10, distance, panel_height, delegate(int panel_idx, float layer_y_offset) {
      var pick = Util.Choose(new string[] {"stars_fg_0", "stars_fg_1"});
      AddObject(WorldObjectFactory.MakeSimple(0, y_offsets.l_10 + layer_y_offset, 10, pick, -8, "Default"));

      if(is_asteroid_belt) {
        AddObject(WorldObjectFactory.MakeSimple(0, y_offsets.l_10 + layer_y_offset, 10, "asteroid_belt_bottom_" + Util.Choose(new int[] {0, 1, 2, 3}), -6, "Default"));
      }
    });

    padding.l_8 = PanelizedExecOverLayerDistance(8, distance, panel_height, delegate(int panel_idx, float layer_y_offset) {
      var choice = Util.Choose(new string[] {"star_1", "star_2", "star_3", "star_4"});
      AddObject(WorldObjectFactory.MakeAnimated(Random.Range(-0.89f, 0.89f), y_offsets.l_8 + layer_y_offset, 8, choice, -7, "Default"));

      if(is_asteroid_belt) {
        AddObject(WorldObjectFactory.MakeSimple(0, y_offsets.l_8 + layer_y_offset, 8, "asteroid_belt_top_" + Util.Choose(new int[] {0, 1, 2, 3}), -5, "Default"));
      }
    });

    // Dust covers 13.6 (1.7 × 8) fewer layer-0 units, using shorter 2.2 panels.
    padding.l_7 = PanelizedExecOverLayerDistance(7, layer_0_height - 1.7f * 8, 2.2f, delegate(int panel_idx, float layer_y_offset) {
      AddObject(WorldObjectFactory.MakeSimple(0, y_offsets.l_7 + layer_y_offset, 7, "fg_dust_" + Util.Choose(new int[] {0, 1, 2, 3}), 5, "fg"));
    });

    return padding;
  }

  /// <summary>
  /// Fills layer 10 with moon panels and returns the layer-10 height used.
  /// </summary>
  private LayerHeights AddMoon(LayerHeights y_offsets, float distance) {
    var padding = LayerHeights.Create();
    var panel_height = 3.4f;
    padding.l_10 = PanelizedExecOverLayerDistance(10, distance, panel_height, delegate(int panel_idx, float layer_y_offset) {
      var choice = Util.Choose(new int[] {0, 2, 3, 4, 5});
      // Panels 1 and 6 always get sprites 1 and 6; all other panels draw from 0, 2, 3, 4 and 5.
      if(panel_idx == 1) {
        choice = 1; // BIG crater boy.
      } 
      else if(panel_idx == 6) {
        choice = 6; // Lone tree with tiny hole.
      }
      AddObject(WorldObjectFactory.MakeSimple(0, y_offsets.l_10 + layer_y_offset, 10, "moon_" + choice, 0, "Default"));
    });
    return padding;
  }

  /// <summary>
  /// Lays out a planet on layer 10: an optional entry checkpoint, a transition-in panel, shuffled
  /// body panels, a transition-out panel and an optional exit checkpoint. Returns how far layer 10
  /// advanced.
  /// </summary>
  private LayerHeights AddSimplePlanet(LayerHeights y_offsets, float height, SimplePlanetDef planet_def) {
    var layer_heights = LayerHeights.Create();

    // An empty checkpoint name means no checkpoint. Zero slide parameters make a fixed paddle; any
    // other value makes a sliding one.
    if(planet_def.first_checkpoint_name != string.Empty) {
      AddObject(WorldObjectFactory.MakeCheckpoint(0, 
        y_offsets.l_10 + layer_heights.l_10, 
        false, 
        planet_def.first_checkpoint_name, 
        planet_def.first_checkpoint_reward,
        planet_def.first_checkpoint_paddle_x,
        planet_def.first_checkpoint_paddle_slide_parms != Vector3.zero,
        planet_def.first_checkpoint_paddle_slide_parms));
    }

    AddObject(WorldObjectFactory.MakeSimple(0, y_offsets.l_10 + layer_heights.l_10, 10, planet_def.name + "_transition_in", 0, "Default"));
    // Advances past the transition-in panel, less the 3 × wupp overlap.
    layer_heights.l_10 += 3.4f - 3.0f * wupp;

    var panel_indices = new List<int>();
    // Candidate sprite indices 0 to num_candidate_sprites − 1 are shuffled and dealt in rounds,
    // like AddSky.
    for(int i = 0; i < planet_def.num_candidate_sprites; ++i) panel_indices.Add(i);
    Util.Shuffle(panel_indices);

    layer_heights.l_10 += PanelizedExecOverLayerDistance(10, height, 3.4f, delegate(int panel_idx, float layer_y_offset) {
      var ls_panel_idx = panel_idx % panel_indices.Count;
      var panel_choice = panel_indices[ls_panel_idx];
      AddObject(WorldObjectFactory.MakeSimple(0, y_offsets.l_10 + layer_heights.l_10 + layer_y_offset, 10, planet_def.name + "_" + panel_choice, 0, "Default"));

      // A unique index is removed after its first use, so it cannot appear again, and later rounds
      // are one shorter.
      if(planet_def.unique_sprite_indices.Contains(panel_choice)) {
        panel_indices.Remove(panel_choice);
      }

      // Reshuffles once the last position of the current round has been dealt.
      if(ls_panel_idx >= panel_indices.Count - 1) {
        Util.Shuffle(panel_indices);
      }
    });
    // The transition-out panel sits on top of the body panels, again overlapping by 3 × wupp.
    AddObject(WorldObjectFactory.MakeSimple(0, y_offsets.l_10 + layer_heights.l_10 - 3.0f * wupp, 10, planet_def.name + "_transition_out", 1, "Default"));

    // The exit checkpoint is placed 0.85 below the planet's top on layer 10.
    if(planet_def.second_checkpoint_name != string.Empty) {
      AddObject(WorldObjectFactory.MakeCheckpoint(0, 
        y_offsets.l_10 + layer_heights.l_10 - 0.85f, 
        false, 
        planet_def.second_checkpoint_name, 
        planet_def.second_checkpoint_reward,
        planet_def.second_checkpoint_paddle_x,
        planet_def.second_checkpoint_paddle_slide_parms != Vector3.zero,
        planet_def.second_checkpoint_paddle_slide_parms));
    }
    return layer_heights;
  }

  private LayerHeights AddVoid(LayerHeights y_offsets, float distance) {
    var cursors = LayerHeights.Create();

    cursors.l_12 = PanelizedExecOverLayerDistance(12, distance, 3.4f, delegate(int panel_idx, float layer_y_offset) {
      AddObject(WorldObjectFactory.MakeSimple(0, y_offsets.l_12 + layer_y_offset, 12, "space_bg", -10, "Default"));
    });

    cursors.l_11 = PanelizedExecOverLayerDistance(11, distance/2, 3.4f, delegate(int panel_idx, float layer_y_offset) {
      var name = Util.Choose(new string[] {"stars_a_0", "stars_b_0"});
      AddObject(WorldObjectFactory.MakeSimple(0, y_offsets.l_11 + layer_y_offset, 11, name, -9, "Default"));
    });

    cursors.l_10 = PanelizedExecOverLayerDistance(10, distance/2, 3.4f, delegate(int panel_idx, float layer_y_offset) {
      var name = Util.Choose(new string[] {"stars_a_1", "stars_b_1"});
      AddObject(WorldObjectFactory.MakeSimple(0, y_offsets.l_10 + layer_y_offset, 10, name, -8, "Default"));
      AddObject(WorldObjectFactory.MakeAnimated(Random.Range(-0.89f, 0.89f), y_offsets.l_10 + layer_y_offset, 10, "star_pink_flicker", -8, "Default"));
    });

    cursors.l_8 = PanelizedExecOverLayerDistance(8, distance/4, 3.4f, delegate(int panel_idx, float layer_y_offset) {
      var name = Util.Choose(new string[] {"stars_a_2", "stars_b_2"});
      AddObject(WorldObjectFactory.MakeSimple(0, y_offsets.l_8 + layer_y_offset, 8, name, -7, "Default"));
      var choice = Util.Choose(new string[] {"star_1", "star_2", "star_3", "star_4"});
      AddObject(WorldObjectFactory.MakeAnimated(Random.Range(-0.89f, 0.89f), y_offsets.l_8 + layer_y_offset, 8, choice, -7, "Default"));
    });

    cursors.l_5 = PanelizedExecOverLayerDistance(5, distance/2.5f, 4.4f, delegate(int panel_idx, float layer_y_offset) {
      AddObject(WorldObjectFactory.MakeSimple(0, y_offsets.l_5 + layer_y_offset, 5, "fg_dust_panel", 5, "fg"));
    });

    return cursors;
  }
 
  /// <summary>
  /// Expands a prefab's child transforms into world records, anchored at a layer-0 y offset.
  /// Returns, per layer, the highest top edge (y + half height) among the children.
  /// </summary>
  private LayerHeights AddPrefab(GameObject prefab, float y_offset) {
    var scalar = 100.0f;
    var padding = new LayerHeights();

    foreach(Transform prefab_o in prefab.transform) {
      var standin = prefab_o.GetComponent<WorldObjectStandIn>();
      // The anchor is converted into each child's layer. The child's own y (divided by 100) is
      // read as layer-8 units and converted to that layer before the two are added.
      var layer_y_offset_for_layer = LayerToLayerTransform(0, standin.layer, y_offset);

      // ("road unit" to "layer 0 unit") + layer unit to layer 0 unit.
      var target_y = layer_y_offset_for_layer + LayerToLayerTransform(8, standin.layer, prefab_o.position.y / scalar);

      // An empty prefab string also makes a simple sprite, whose sorting depth is the negated
      // layer. Prefab strings with no matching branch add nothing but still count toward the
      // padding.
      if(standin.prefab == "prefabs/simple_world_object" || standin.prefab == string.Empty) {
        AddObject(WorldObjectFactory.MakeSimple(prefab_o.position.x / scalar, target_y, standin.layer, standin.sprite_name, -standin.layer, standin.group));
      }
      else if(standin.prefab == "prefabs/asteroid") {
        AddObject(WorldObjectFactory.MakeAsteroid(prefab_o.position.x / scalar, target_y, standin.layer));
      }
      else if (standin.prefab == "prefabs/booster") {
        AddObject(WorldObjectFactory.MakeBooster(prefab_o.position.x / scalar, target_y, standin.layer));
      }
      else if (standin.prefab == "prefabs/collectible_point") {
        AddObject(WorldObjectFactory.MakePoint(prefab_o.position.x / scalar, target_y, standin.layer));
      }

      // Padding records the tallest extent per layer, which GetLargest later reduces to one
      // advance value for the fill loops.
      if (padding[standin.layer] < LayerToLayerTransform(8, standin.layer, prefab_o.position.y / scalar) + standin.height * 0.5f) {
        padding[standin.layer] = LayerToLayerTransform(8, standin.layer, prefab_o.position.y / scalar) + standin.height * 0.5f;
      }
    }

    return padding;
  }

  /// <summary>
  /// Splits the available layer-7 space into num_asteroids equal bands and drops one asteroid at a
  /// random height in each.
  /// </summary>
  private void FillWithAsteroids(LayerHeights y_cursors, float available_space, float num_asteroids) {
    var y_cursor = y_cursors.l_7;
    // For example, 70 units and 7 asteroids give bands of 10, so asteroid i falls at cursor + 10i
    // plus a random 0–10.
    var target_avg_separation = available_space / num_asteroids;
    var max_asteroid_width_offset = 0.26f;
    // The horizontal range is the screen width in hundreds of pixels, divided by the root scale,
    // minus 0.26. Asteroids are centred on 0 within ± half of that.
    var max_x_offset = (Screen.width / 100.0f) / Util.GetRootScale() - max_asteroid_width_offset;
    for(int i = 0; i < num_asteroids; ++i) {
      // Only the y jitter is random within the band; the cursor still advances by a full band, so
      // bands never overlap.
      AddObject(WorldObjectFactory.MakeAsteroid(Random.Range(-max_x_offset / 2, max_x_offset / 2), y_cursor + Random.Range(0, target_avg_separation), 7));
      y_cursor += target_avg_separation;
    }
  }

  /// <summary>
  /// Places prefabs picked from the candidates up the available space, aiming for target_num_fabs
  /// evenly spaced slots with random extra gaps. Returns the space used.
  /// </summary>
  private float FillWithFabs(LayerHeights y_cursors, float available_space, float target_num_fabs, string[] candidate_fab_paths) {
    float running_space_used = 0;
    float target_avg_separation = available_space / target_num_fabs;
    int num_fabs = 0;

    while(running_space_used < available_space) {
      // Each prefab starts no lower than its evenly spaced slot. For example, with 100 units and 2
      // targets the slots are 0 and 50.
      if(running_space_used < target_avg_separation * num_fabs) running_space_used = target_avg_separation * num_fabs;
      if(num_fabs > 0) {
        // After the first prefab, a gap of 3 to 10 panels (10.2 to 34 units) is added.
        running_space_used += Random.Range(3.0f, 10.0f) * 3.4f;
      }

      // Candidates are dealt in rounds and reshuffled at the start of each round.
      var ls_fab_idx = num_fabs % candidate_fab_paths.Length;
      if(ls_fab_idx == 0) {
        Util.Shuffle(candidate_fab_paths);
      }

      var fab_prefab = Resources.Load(candidate_fab_paths[ls_fab_idx]) as GameObject;
      var future_prefab_heights = GetPrefabHeight(fab_prefab);

      // The prefab's height is measured before anything is added, so a prefab that would overrun
      // the space is never partly placed.
      if(running_space_used + future_prefab_heights.GetLargest() > available_space) break;
      // The base is the tallest copied cursor plus the space used. Continuing the example: a
      // 5-unit prefab at 0 leaves 5 used; the next starts at 50 plus a gap, say 70, and uses 75;
      // the third would start past 100, so the loop stops.
      var future_y_cursors = AddPrefab(fab_prefab, y_cursors.GetLargest() + running_space_used);
      running_space_used += future_y_cursors.GetLargest();

      num_fabs += 1;
    }

    return running_space_used;
  }

  /// <summary>
  /// Like FillWithFabs, but shares the even spacing between boost and gem slots, each with its own
  /// candidate list and round counter.
  /// </summary>
  private float FillWithBoostsAndGems(LayerHeights y_cursors, float available_space, float target_num_boost_fabs, float target_num_gem_fabs, string[] candidate_boost_fab_paths, string[] candidate_gem_fab_paths) {
    float running_space_used = 0;
    float total_object = target_num_boost_fabs + target_num_gem_fabs;
    // For example, 2 boost and 1 gem targets split the space into thirds.
    float target_avg_separation = available_space / total_object;

    float remaining_booster_slots = target_num_boost_fabs;
    float remaining_gem_slots = target_num_gem_fabs;

    int num_boost_fabs = 0;
    int num_gem_fabs = 0;
    int chosen_fab_idx = 0;

    int last_object_type = -1;

    while(running_space_used < available_space) {
      // Same slot floor as FillWithFabs, counted over both kinds.
      if(running_space_used < target_avg_separation * (num_boost_fabs + num_gem_fabs)) running_space_used = target_avg_separation * (num_boost_fabs + num_gem_fabs);
      if(num_boost_fabs + num_gem_fabs > 0) {
        running_space_used += Random.Range(3.0f, 10.0f) * 3.4f;
      }

      // A coin flip chooses the type, but a gem (0) is always followed by a boost (1).
      var object_type = Random.value <= 0.5 ? 0 : 1; // 1 is boost, 0 is gem.
      if(last_object_type == 0) {
        object_type = 1;
      }

      string[] candidate_fab_paths;
      // The chosen type is used while it has slots; otherwise the code falls back to the other
      // type, and stops once both are used up. With 1 gem slot left and a flip of 1 while boost
      // slots are empty, a gem is still placed.
      if (remaining_gem_slots > 0 && object_type == 0 || remaining_booster_slots <= 0 && remaining_gem_slots > 0 ) {
        remaining_gem_slots -= 1;
        candidate_fab_paths = candidate_gem_fab_paths;
        chosen_fab_idx = num_gem_fabs;
        num_gem_fabs += 1;
      }
      else if (remaining_booster_slots > 0 && object_type == 1 || remaining_gem_slots <= 0 && remaining_booster_slots > 0) {
        remaining_booster_slots -= 1;
        candidate_fab_paths = candidate_boost_fab_paths;
        chosen_fab_idx = num_boost_fabs;
        num_boost_fabs += 1;
      }
      else {
        // End condition safeguard.
        break;
      }

      // The per-type count picks the position in that type's round; a new round reshuffles that
      // list.
      var ls_fab_idx = chosen_fab_idx % candidate_fab_paths.Length;
      if(ls_fab_idx == 0) {
        Util.Shuffle(candidate_fab_paths);
      }

      var fab_prefab = Resources.Load(candidate_fab_paths[ls_fab_idx]) as GameObject;
      var future_prefab_heights = GetPrefabHeight(fab_prefab);

      // A slot already counted still ends the loop here if its prefab does not fit.
      if(running_space_used + future_prefab_heights.GetLargest() > available_space) break;

      var future_y_cursors = AddPrefab(fab_prefab, y_cursors.GetLargest() + running_space_used);

      running_space_used += future_y_cursors.GetLargest();
      // This stores the flipped type, not the type actually placed, so after a fallback the next
      // pick can still be forced to boost.
      last_object_type = object_type;
    }

    return running_space_used;
  }

  /// <summary>
  /// Runs the same per-layer top-edge calculation as AddPrefab without adding records, so the fill
  /// loops can test the fit first.
  /// </summary>
  private LayerHeights GetPrefabHeight(GameObject prefab) {
    var scalar = 100.0f;
    var padding = new LayerHeights();

    foreach(Transform prefab_o in prefab.transform) {
      var standin = prefab_o.GetComponent<WorldObjectStandIn>();

      // ("road unit" to "layer 0 unit") + layer unit to layer 0 unit
      var target_y = LayerToLayerTransform(8, standin.layer, prefab_o.position.y / scalar);

      // Without a layer-0 anchor, this is the child's converted y plus half its height, the same
      // value AddPrefab's padding records.
      if (padding[standin.layer] < target_y + standin.height * 0.5f) {
        padding[standin.layer] = target_y + standin.height * 0.5f;
      }
    }
    return padding;
  }
}
