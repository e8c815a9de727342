/*
 * Declares a sorcery card with no behavior beyond the Sorcery base class.
 */
using UnityEngine;

public class FallingStone : Sorcery {
    public FallingStone():base() {
        
    }
}
