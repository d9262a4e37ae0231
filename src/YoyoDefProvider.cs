/*
 * Holds a fixed table of yoyo definitions keyed by YoyoID and filled once in Awake, so lookups
 * work only after this component has woken. Get returns the struct by value, or a zeroed one for
 * an unknown id. GetAll exposes the live dictionary itself, which the browser walks to build one
 * scroller item per entry.
 */
using System.Collections.Generic;

using UnityEngine;

public class YoyoDefProvider : MonoBehaviour {

    /// <summary>
    /// One definition per YoyoID; a repeated id in AddDef replaces the earlier entry rather than
    /// adding a second one.
    /// </summary>
    Dictionary<YoyoID, YoyoDef> defs;

    void Awake() {
        defs = new Dictionary<YoyoID, YoyoDef>();

        // Entries are grouped by gold price, which rises down the list; the display names feed the
        // browser labels, which upper-case them.
        AddDef(YoyoID.BASIC,    num_particles: 0,   gold_price: 200, fun_name: "Ol' Faithful");
        AddDef(YoyoID.COIN_1,   num_particles: 0,   gold_price: 300, fun_name: "Penny Pincher");
        AddDef(YoyoID.WOOD_1,   num_particles: 0,   gold_price: 300, fun_name: "Woody");
        AddDef(YoyoID.ROCK,     num_particles: 0,   gold_price: 400, fun_name: "The Rock");
        AddDef(YoyoID.CHERRY,   num_particles: 0,   gold_price: 700, fun_name: "Ch-Ch-Ch-Cherry");

        AddDef(YoyoID.DISC,     num_particles: 0,   gold_price: 700, fun_name: "CD+RW");
        AddDef(YoyoID.WOOD_2,   num_particles: 1,   gold_price: 700, fun_name: "Tree's Plenty");
        AddDef(YoyoID.MUSHROOM, num_particles: 2,   gold_price: 700, fun_name: "Fungus Amungus");
        AddDef(YoyoID.COOKIE,   num_particles: 0,   gold_price: 700, fun_name: "Crumb and Get It");
        AddDef(YoyoID.PIE,      num_particles: 0,   gold_price: 700, fun_name: "Pie in the Sky");

        AddDef(YoyoID.WAFFLE,    num_particles: 0,   gold_price: 700, fun_name: "WAFFLES R US");
        AddDef(YoyoID.SNOWGLOBE, num_particles: 0,   gold_price: 900, fun_name: "Let It Snow");
        AddDef(YoyoID.ORNAMENT,  num_particles: 0,   gold_price: 900, fun_name: "BAUBLE TRAUBLE");
        AddDef(YoyoID.DREIDEL,   num_particles: 0,   gold_price: 900, fun_name: "NO GELT, NO GLORY");
        AddDef(YoyoID.WREATH,    num_particles: 0,   gold_price: 900, fun_name: "EVERGREEN");

        AddDef(YoyoID.LILY_3,       num_particles: 1,   gold_price: 1000, fun_name: "Bloomin' Lily");
        AddDef(YoyoID.GLASS,        num_particles: 0,   gold_price: 1000, fun_name: "Clearview");
        AddDef(YoyoID.WHEEL,        num_particles: 0,   gold_price: 1000, fun_name: "The Wheel Thing");
        AddDef(YoyoID.POOP,         num_particles: 0,   gold_price: 1000, fun_name: "Poop");
        AddDef(YoyoID.WEIGHT,       num_particles: 0,   gold_price: 1000, fun_name: "Worth The Weight");
        AddDef(YoyoID.BOTTLECAP,    num_particles: 0,   gold_price: 1000, fun_name: "Bottle Popper");
        AddDef(YoyoID.XBRAIN,       num_particles: 0,   gold_price: 1000, fun_name: "Genius");

        AddDef(YoyoID.SPIRAL,       num_particles: 0,   gold_price: 1300, fun_name: "Hypno");
        AddDef(YoyoID.BUZZSAW,      num_particles: 0,   gold_price: 1300, fun_name: "Ripsaw");
        AddDef(YoyoID.FROG,         num_particles: 0,   gold_price: 1500, fun_name: "Bill");
        AddDef(YoyoID.ROBOT,        num_particles: 0,   gold_price: 1500, fun_name: "DEATH TO HUMANS");
        AddDef(YoyoID.CLOCK,        num_particles: 1,   gold_price: 1500, fun_name: "Time Flyer");
        AddDef(YoyoID.MOON,         num_particles: 3,   gold_price: 1500, fun_name: "MooniNICE");
        AddDef(YoyoID.REGULAR,      num_particles: 0,   gold_price: 1500, fun_name: "Hellscream");
        
        AddDef(YoyoID.DONUT,        num_particles: 4,   gold_price: 1500, fun_name: "Coffee Companion");
        AddDef(YoyoID.PEACH,        num_particles: 3,   gold_price: 1500, fun_name: "Just Peachy");

        AddDef(YoyoID.TRIANGLE,     num_particles: 0,   gold_price: 1700, fun_name: "Euclid's Nightmare");

        AddDef(YoyoID.DOGE,         num_particles: 0,   gold_price: 2000, fun_name: "Doge");
        AddDef(YoyoID.CAT,          num_particles: 0,   gold_price: 2000, fun_name: "KITTY!");
        AddDef(YoyoID.HAMSTER,      num_particles: 0,   gold_price: 2000, fun_name: "HAMSTAR");
        AddDef(YoyoID.TURTLE,       num_particles: 0,   gold_price: 2000, fun_name: "Orbital Half Shell");
        AddDef(YoyoID.COIN_2,       num_particles: 0,   gold_price: 2000, fun_name: "To The Moon");
        AddDef(YoyoID.SKULL,        num_particles: 1,   gold_price: 2000, fun_name: "Doom Bringer");

        AddDef(YoyoID.LEAF,         num_particles: 1,   gold_price: 2420, fun_name: "Industrial Hemp");

        AddDef(YoyoID.DOLPHIN,      num_particles: 0,   gold_price: 2500, fun_name: "Flippy Dolphin");

        AddDef(YoyoID.GOLD,         num_particles: 2,   gold_price: 3000, fun_name: "[Au]some");

        AddDef(YoyoID.BURGER,       num_particles: 3,   gold_price: 4000, fun_name: "McWendo's Supreme");
        AddDef(YoyoID.PIZZA,        num_particles: 3,   gold_price: 4000, fun_name: "That's Amore");

        AddDef(YoyoID.ILLUMINATI,   num_particles: 0,   gold_price: 6666, fun_name: "Conspiracy Theory");
        
        AddDef(YoyoID.HELICOPTER,   num_particles: 0,   gold_price: 7000, fun_name: "Black Hawk Up");
    }

    public YoyoDef Get(YoyoID id) {
        if (defs.ContainsKey(id)) return defs[id];
        // An unknown id gets a zeroed struct: id with value 0, no particles, a price of 0 and a
        // null name, so a caller reading the price sees 0 rather than an error.
        return new YoyoDef(); // default
    }

    /// <summary>
    /// Lets a caller check an id first, since Get cannot signal a miss.
    /// </summary>
    public bool Has(YoyoID id) {
        return defs.ContainsKey(id);
    }

    /// <summary>
    /// Returns the dictionary this component itself uses, not a copy, so a caller's changes alter
    /// every later lookup.
    /// </summary>
    public Dictionary<YoyoID, YoyoDef> GetAll() {
        return defs;
    }

    /// <summary>
    /// Indexer assignment means a later call with the same id overwrites instead of throwing.
    /// </summary>
    void AddDef(YoyoID id, int num_particles, int gold_price, string fun_name = "") {
        defs[id] = new YoyoDef(
            id: id,
            num_particles: num_particles, 
            gold_price: gold_price,
            fun_name: fun_name
        );
    }

}
