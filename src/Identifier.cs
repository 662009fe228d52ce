/*
 * Empty class with only a parameterless constructor; it holds no state.
 */
using UnityEngine;
using UnityEngine.UI;

public class Identifier {

    public Identifier () {
    }

}
