/*
 * Plain value record of one yoyo's id, particle count, gold price and display name, which defaults
 * to empty.
 */
using UnityEngine;

public struct YoyoDef {

    public YoyoID id;
    public int num_particles;
    public int gold_price;
    public string fun_name;
    
    public YoyoDef(YoyoID id, int num_particles, int gold_price, string fun_name = "") {
        this.id = id;
        this.num_particles = num_particles;
        this.gold_price = gold_price;
        this.fun_name = fun_name;
    }

}
