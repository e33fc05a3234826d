/*
 * Looks up four scene objects by name in Start and exposes their transforms statically. They stay
 * null until Start has run, and DistractingFemale.Leave reads Entrance.
 */
using UnityEngine;

public class Destinations : MonoBehaviour {
    public static Transform Entrance;
    public static Transform SubEntrance1;
    public static Transform SubEntrance2;
    public static Transform SubEntrance3;

    private void Start() {
        Entrance = GameObject.Find("Entrance").transform;
        SubEntrance1 = GameObject.Find("SubEntrance1").transform;
        SubEntrance2 = GameObject.Find("SubEntrance2").transform;
        SubEntrance3 = GameObject.Find("SubEntrance3").transform;
    }
}
