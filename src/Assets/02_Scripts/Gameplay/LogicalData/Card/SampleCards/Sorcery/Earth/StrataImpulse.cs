/*
 * Declares a sorcery card with no behavior beyond the Sorcery base class.
 */
using UnityEngine;

public class StrataImpulse : Sorcery {
    public StrataImpulse():base() {
        
    }
}
